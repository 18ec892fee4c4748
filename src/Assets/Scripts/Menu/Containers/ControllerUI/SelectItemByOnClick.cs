/*
 * Swaps a button's sprite between a default and a clicked version, and reports each click to
 * listeners so a group can highlight one button at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SelectItemByOnClick : MonoBehaviour {
	public Button SelfButton;
	public Sprite ClickedSprite;
	public Sprite DefaultSprite;
	public event UnityAction <SelectItemByOnClick> ActivateEvent;

	void Awake () {
		if (!SelfButton) {
			SelfButton = GetComponent <Button>();
		}
		if (SelfButton) {
			if (!DefaultSprite) {
				DefaultSprite = SelfButton.image.sprite;
			}
            // Every button starts in the default state.
            SetForeground(false);

            SelfButton.onClick.AddListener(ActivateForeground);
		}
	}

	void ActivateForeground () {
		// Listeners run before this button's own sprite changes. A group listener can therefore
		// reset all its buttons first, and this one still ends up highlighted.
		if (ActivateEvent != null) {
			ActivateEvent(this);
		}
        SetForeground(true);
	}

    public void SetForeground(bool active) {
        // Nothing changes when no clicked sprite is set.
        if (SelfButton && ClickedSprite) {
            if (active) {
    			SelfButton.image.sprite = ClickedSprite;
    		} else {
    			SelfButton.image.sprite = DefaultSprite;
    		}
        }
    }
}
