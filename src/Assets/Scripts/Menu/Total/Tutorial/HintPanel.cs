/*
 * Empty component used as the type of BuildingTutorial's hint panel field.
 */
using UnityEngine;

public class HintPanel : MonoBehaviour {
}
