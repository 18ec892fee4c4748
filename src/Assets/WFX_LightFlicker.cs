/*
 * Toggles the attached Light on or off forever, waiting at least time seconds of frame time
 * between toggles.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Light))]
public class WFX_LightFlicker:MonoBehaviour {

	float timer;
	public float time=0.05f;
	void Start () {
		timer = time;
		StartCoroutine ("Flicker");
	}

	IEnumerator Flicker() {
		while(true) {
			GetComponent<Light>().enabled = !GetComponent<Light>().enabled;
			do {
				timer-=Time.deltaTime;
				yield return null;
			} while(timer>0);
			timer=time;
		}
	}
}
