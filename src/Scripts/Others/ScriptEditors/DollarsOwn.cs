/*
 * Drops money at the character's position when its LifeControl reports death. The handler is
 * attached only while enabled, and CharAbout must be on the same object.
 */
using UnityEngine;

public class DollarsOwn : MonoBehaviour 
{
	CharAbout character;

	void Awake ()
	{
		character = GetComponent<CharAbout>();
	}	

	void OnEnable ()
	{
		character.LifeControl.OnDeath += OnDeath;
  	}

	void OnDisable ()
	{
        character.LifeControl.OnDeath -= OnDeath;
	}

	void OnDeath (GameObject sender)
	{
		Vector3 pos = sender.transform.position;
        DropObjects.DropMoney(-1, ref pos);
	}
}
