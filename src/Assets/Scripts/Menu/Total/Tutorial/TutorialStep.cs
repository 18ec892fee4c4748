using System;

[Serializable]
public class TutorialStep {
	public TutEleN HighlightedElement;
	public AnimationsInCanvas.TypeAnimation ElementAnimationType = AnimationsInCanvas.TypeAnimation.SwipeImage;
}
