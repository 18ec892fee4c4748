using UnityEngine;

public class HintPan : MonoBehaviour {
}
