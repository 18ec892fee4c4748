using UnityEngine;
using UnityEngine.Events;

// end cutscene of the tutorial: the player stops, the closing lines (0,7), (0,8), (0,9) play in turn, then the level ends
public class TutorialCutscene3 : MonoBehaviour
{
	public event UnityAction OnEnd;

	int line;

	public void StartCS()
	{
		PlayerController.I.SetAIControl();
		line = 7;
		DialogViewer.I.OnDialogWasShown += NextLine;
		// The first line plays right away; the rest follow each OnDialogWasShown.
		NextLine();
	}

	void NextLine()
	{
		if (line <= 9)
		{
			QuestDialogs.PlayDialog(0, line++, null, false);
			return;
		}
		// Unsubscribed before OnEnd, so a later StartCS subscribes only once.
		DialogViewer.I.OnDialogWasShown -= NextLine;
		if (OnEnd != null)
			OnEnd();
	}
}
