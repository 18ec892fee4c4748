/*
 * Empty component; GoToHousePanel only checks that a reference to one is assigned.
 */
using UnityEngine;

public class DataControlManager : MonoBehaviour {

}
