/*
 * Shows an ad-reward offer dialog and reports the player's choice through a one-shot callback.
 * SetBonus puts the text and sprite into parameters built once in Start, then either opens the
 * dialog or, when no video is loaded, reports false at once. Accepting reports true and then shows
 * an ad.
 */
using UnityEngine;
using System;
using UserDialogMessage;

public class ControllerAdBonus : MonoBehaviour
{
	public static ControllerAdBonus I;

	void Awake ()
	{
		I = this;
	}

	UserDialogMessageControllerParams adParams;

	void Start() {
		adParams = new UserDialogMessageControllerParams
		{
			UIParams = new UserDialogMessageUIParams {
				acceptSprite = SpriteData.I.AdVideoWatch,
				accept = StaticData.RUL ? "Да" : "是",
				cancel = StaticData.RUL ? "Нет" : "否",
				isAccept = true,
				TypeCancel = TypeCancelButton.Red,
			},
			OnAccept = OnTakeBonus,
			OnCancel = OnClosePanelBonus
		};
	}

	Action<bool> local_callBack;

	/// <summary>
	/// Requires Start to have run, because adParams is only created there.
	/// </summary>
	public void SetBonus(String text, Sprite sprite, Action<bool> callback)
	{
		adParams.UIParams.mainSprite = sprite;
		adParams.UIParams.main = text;

		local_callBack = callback;

		if (Advertising.AdCernel.IsLoadedRewardedVideoOrInterstitial())
			ControllerUserDialogMessage.I.SetUserDialogMessage(adParams);
		else OnClosePanelBonus();
	}

	void OnTakeBonus()
	{
		if (local_callBack != null)
			local_callBack(true);

		AdGenerator.I.ShowAnyAD(true, 1);
	}

	void OnClosePanelBonus()
	{
		if (local_callBack != null)
			local_callBack(false);
	}
}
