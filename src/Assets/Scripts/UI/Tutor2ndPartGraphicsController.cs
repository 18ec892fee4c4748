using UnityEngine;

// hints of the 2nd part of the tutorial (low cover), shown while enabled
public class Tutor2ndPartGraphicsController : MonoBehaviour 
{
	public GameObject[] Hints = new GameObject[0];

	void OnEnable ()
	{
		for (int i = 0; i < Hints.Length; i++)
			Hints[i].SetActive(true);
	}

	void OnDisable ()
	{
		for (int i = 0; i < Hints.Length; i++)
			Hints[i].SetActive(false);
	}
}
