/*
 * Wraps one UI button for the building tutorial. It attaches or detaches click listeners and
 * starts or stops a TutorialAnimations highlight with a given animation type.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TutorialElement : MonoBehaviour {
    [Header ("TutorialElement objects:")]
    public Button SelfButton;
    public TutorialAnimations AnimatedComponent;
    public SelectItemByOnClick ButtonElement;

    /// <summary>
    /// Missing references are filled from the same GameObject. The element then starts
    /// unhighlighted whatever the scene saved.
    /// </summary>
    void Awake () {
        if (!SelfButton) {
            SelfButton = GetComponent <Button>();
        }
        if (!ButtonElement) {
            ButtonElement = GetComponent <SelectItemByOnClick>();
        }
        if (!AnimatedComponent) {
            AnimatedComponent = GetComponent <TutorialAnimations>();
        }
        SetForeground(false, AnimationsInCanvas.TypeAnimation.SwipeImage);
    }

    public void SetForeground (bool active, AnimationsInCanvas.TypeAnimation typeAnimation = AnimationsInCanvas.TypeAnimation.SwipeImage) {
        if (AnimatedComponent) {
            if (active) {
                // Each highlight forces both animation speeds to 0.5, overriding inspector values.
                AnimatedComponent.SpeedPlayAnim = AnimatedComponent.SpeedBetweenAnim = 0.5f;
                AnimatedComponent.TA = typeAnimation;
                if (!AnimatedComponent.enabled) {
                    AnimatedComponent.enabled = true;
                }
                // PlayAnim is called here only when PlayOnEnable is false.
                if (!AnimatedComponent.PlayOnEnable) {
                    AnimatedComponent.PlayAnim ();
                }
            } else {
                AnimatedComponent.StopAnim ();
            }
        }
    }
    public void SetCallback (UnityAction action) {
        // Looks the button up again, so a listener can be attached even when this runs before
        // Awake.
        if (!SelfButton) {
            SelfButton = GetComponent <Button>();
        }
        if (SelfButton) {
            SelfButton.onClick.AddListener(action);
        }
    }
    public void RemoveCallback (UnityAction action) {
        if (SelfButton) {
            SelfButton.onClick.RemoveListener(action);
        }
    }
}
