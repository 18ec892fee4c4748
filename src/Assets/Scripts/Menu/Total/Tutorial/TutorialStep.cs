/*
 * Serializable pair of a TutorialElement to highlight and the animation it plays while
 * highlighted; BuildingTutorial walks an array of these in order.
 */
using System;

[Serializable]
public class TutorialStep {
	public TutorialElement HighlightedElement;
	public AnimationsInCanvas.TypeAnimation ElementAnimationType = AnimationsInCanvas.TypeAnimation.SwipeImage;
}
