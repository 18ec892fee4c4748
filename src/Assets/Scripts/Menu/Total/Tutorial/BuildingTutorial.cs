/*
 * Runs a step-by-step highlight tutorial over the building panel. Entering the home door opens the
 * GoToHousePanel. Accepting the panel starts the steps, and cancelling it detaches the panel
 * handlers. Each step highlights one element, listens for its click to advance, and disables every
 * other button under BuildingPanelUI. After the last step every collected button is enabled again
 * and the door handler is removed, so the tutorial does not restart.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class BuildingTutorial : MonoBehaviour, ITutorialScheme {
	[Header ("Tutorial steps:")]
	public TutorialStep[] StepsForTutorial;
	[HideInInspector]
    public List <Button> LockedObjects;
	[Header ("Objects:")]
	public MapInteractiveObject HomeDoor;
	public GameObject BuildingPanelUI;
    public HintPanel PanelForHints;
    /// <summary>
    /// Index into StepsForTutorial of the step now waiting for a click.
    /// </summary>
    int current;
    bool isTutorialCompleted, isRussian;

	// Use this for initialization
	void Start () {
		InitTutorial ();
	}
	public void InitTutorial () {
		isRussian = StaticData.RUL;
		if (HomeDoor) {
			HomeDoor.Enter += AddEvents;
		}
	}
	public void NextStep () {
		// The finished element is dimmed and its listener removed before advancing, so a later
		// click on it cannot call NextStep again.
		StepsForTutorial[current].HighlightedElement.SetForeground (false, AnimationsInCanvas.TypeAnimation.SwipeImage);
		StepsForTutorial[current].HighlightedElement.RemoveCallback (NextStep);
		current ++;
        // Example: with three steps, the third click sets current to 3, which ends the tutorial
        // instead of indexing past the array.
        if (current >= StepsForTutorial.Length) {
			EndTutorial ();
		}else {
			SetCurrentStep ();
		}
	}
	void SetCurrentStep () {
		StepsForTutorial[current].HighlightedElement.SetCallback (NextStep);
		StepsForTutorial[current].HighlightedElement.SetForeground (true, StepsForTutorial[current].ElementAnimationType);
		// Leaves only the current step's button enabled, so the player cannot click past the
		// highlighted element.
		LockButtons (StepsForTutorial[current].HighlightedElement.SelfButton);
	}

	/// <summary>
	/// With unlockAll, every non-null collected button is enabled. Otherwise only the button equal
	/// to unlockedButton stays enabled, and a null unlockedButton disables them all. This sets
	/// Button.enabled, not interactable.
	/// </summary>
	void LockButtons (Button unlockedButton, bool unlockAll = false) {
		if (LockedObjects.Count > 0) {
			bool isEnabled;
            foreach (Button button in LockedObjects) {
                if (button) {
					if (unlockAll) {
						isEnabled = true;
					}else {
						isEnabled = unlockedButton && button.Equals(unlockedButton);
					}
					button.enabled = isEnabled;
				}
			}
		}
	}

	void AddEvents () {
		if (GoToHousePanel.Instance) {
			GoToHousePanel.Instance.OpenPanel(HomeDoor.Type, HomeDoor.ID);
			// Clears handlers from earlier door entries before adding new ones, so repeated
			// entries never stack StartTutorial or DeleteEvents.
			DeleteEvents ();
			GoToHousePanel.Instance.ApplyHousePanelEvent += StartTutorial;
			GoToHousePanel.Instance.CancelHousePanelEvent += DeleteEvents;
		}
	}
	void DeleteEvents () {
		if (GoToHousePanel.Instance) {
			GoToHousePanel.Instance.ApplyHousePanelEvent -= StartTutorial;
			GoToHousePanel.Instance.CancelHousePanelEvent -= DeleteEvents;
		}
	}

	public void StartTutorial () {
		DeleteEvents ();
		// After completion, later panel accepts only detach the handlers and replay nothing.
		if (!isTutorialCompleted) {
			if (BuildingPanelUI) {
				// The list is rebuilt on each start from the buttons that exist under
				// BuildingPanelUI at that moment.
				LockedObjects = new List <Button>();
				Button[] buttons = BuildingPanelUI.GetComponentsInChildren <Button>();
				for (int a = 0; a < buttons.Length; a++) {
					LockedObjects.Add (buttons[a]);
				}
			}
			current = 0;
			SetCurrentStep ();
		}
	}
	public void EndTutorial () {
		isTutorialCompleted = true;
		if (HomeDoor) {
			HomeDoor.Enter -= AddEvents;
		}
        LockButtons(null, true);
	}
}
