/*
 * Base for UI panel elements. It switches its GameObject on or off and raises OnActive(ID, state)
 * only when the state really changes.
 */
using System;
using UnityEngine;

public abstract class PanelElementUI : MonoBehaviour
{
	[HideInInspector]
	public int ID;

	public event Action<int, bool> OnActive;
	/// <summary>
	/// -1 means never set, so the first Active call always goes through, whether true or false.
	/// </summary>
	protected int isActive = -1;
	
	public void Active(bool state)
	{
		int value = state ? 1 : 0;
		if(isActive == value)return;
		
		isActive = value;
		gameObject.SetActive( state );
		
		if(OnActive != null) OnActive(ID, state);
	}
}
