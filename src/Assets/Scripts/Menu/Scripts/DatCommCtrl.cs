/*
 * Defines a component whose Awake method is empty and does nothing.
 */
using UnityEngine;

public class DatCommCtrl : MonoBehaviour {

	void Awake () {
		
	}
}
