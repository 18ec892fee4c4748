/*
 * Keeps one IBuildingInteractive per ObjectType. Asks the player through a yes/no dialog before
 * entering. Only on accept does it activate the building by id and run the caller's callback. The
 * labels follow StaticData.RUL.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UserDialogMessage;

//Entering buildings: asks the player, then opens the registered shop or house.
public class ControllerGoToBuilding : MonoBehaviour {
	public static ControllerGoToBuilding I;
	Dictionary <ObjectType, IBuildingInteractive> controllers = new Dictionary <ObjectType, IBuildingInteractive> ();

	void Awake () {
		I = this;
	}
	public void RegistryController (ObjectType type, IBuildingInteractive controller) {
		// A later registration for the same type replaces the earlier one.
		controllers[type] = controller;
	}
	public void EnterToInteractive (ObjectType type, int id, Action callback) {
		IBuildingInteractive building;
		// If no controller is registered for the type, no dialog is shown and the callback never
		// runs.
		if (!controllers.TryGetValue (type, out building)) {
			return;
		}
		UserDialogMessageControllerParams enterParams = new UserDialogMessageControllerParams {
			UIParams = new UserDialogMessageUIParams {
				main = building.WelcomeMessage,
				mainSprite = building.Icon,
				accept = StaticData.RUL ? "Да" : "是",
				cancel = StaticData.RUL ? "Нет" : "否",
				isAccept = true,
			},
			OnAccept = () => {
				// Runs only when the player accepts. Declining leaves the building inactive and
				// skips the callback.
				building.ActiveByID (id);
				if (callback != null) {
					callback ();
				}
			}
		};
		ControllerUserDialogMessage.I.SetUserDialogMessage (enterParams);
	}
}
