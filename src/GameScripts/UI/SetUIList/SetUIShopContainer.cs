/*
 * Drives one shop or category button. Init stores the active and inactive sprites and resets the
 * button to the inactive look, Set fills it from a DataCategory, and SetActiveSprite switches the
 * highlight. Set and SetActiveSprite read the stored sprites, so Init must come first.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetUIShopContainer : MonoBehaviour
{
	public Image Button;
	public Text Name;
	public Image Lock;
	
	private Sprite activeSprite;
	private Sprite deactiveSprite;
	
	public void Init(Sprite active, Sprite deactive)
	{
		activeSprite = active;
		deactiveSprite = deactive;
		
		if(Lock.enabled) Lock.enabled = false;
		Name.text = string.Empty;
		Button.sprite = deactive;
	}
	public void Active(bool status)
	{
		// SetActive is called only when the state actually changes.
		if(gameObject.activeSelf != status)gameObject.SetActive(status);
	}
	public void SetActiveSprite(bool state)
	{
		Button.sprite = state ? activeSprite : deactiveSprite;
	}
	public void Set(DataCategory data)
	{
		Button.sprite = deactiveSprite;
		// Unavailable categories stop taking raycasts, so they can't be clicked, and they show the
		// lock. The check skips the write when the lock already matches.
		Button.raycastTarget = data.Available;
		if(Lock.enabled == data.Available) Lock.enabled = !data.Available;
		Name.text = data.Name;
		Active(true);
	}
}
