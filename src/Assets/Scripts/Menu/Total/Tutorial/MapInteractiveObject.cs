/*
 * Trigger zone that, on entry, asks the building controller to open an interactive object by type
 * and ID.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class MapInteractiveObject : TriggerZone {
	public ObjectType Type;
	public int ID;

	protected void Awake () {
		Enter += EnterToZone;
	}
	void AnalyticMessage () {
		AnalyticMessages.OpenInteractiveBulding (Type.ToString ());
	}
	protected virtual void EnterToZone () {
		if (ControllerGoToBuilding.I) {
			// Passes AnalyticMessage as a callback, so the analytics call happens only if the
			// controller invokes it.
			ControllerGoToBuilding.I.EnterToInteractive (Type, ID, AnalyticMessage);
		}
	}
}
