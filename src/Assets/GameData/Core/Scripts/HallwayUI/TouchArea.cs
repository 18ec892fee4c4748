/*
 * Forwards EventSystem pointer down and up on this UI object to subscribers of PointerDown and
 * PointerUp. Handlers are kept in private delegates behind explicit add and remove, and each
 * callback invokes them only when at least one is attached.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;

public class TouchArea : MonoBehaviour, IEventSystemHandler, IPointerDownHandler, IPointerUpHandler
{
	public int ID;
	[HideInInspector] public Image Image;
	private GameObject go;

	private Action<PointerEventData> OnPointerDownE;
	public event Action<PointerEventData> PointerDown
	{
		add{ OnPointerDownE += value; }
		remove{ OnPointerDownE -= value; }
	}
	
	private Action<PointerEventData> OnPointerUpE;
	public event Action<PointerEventData> PointerUp
	{
		add{ OnPointerUpE += value; }
		remove{ OnPointerUpE -= value; }
	}

	void Awake()
	{
		Image = GetComponent<Image>();
	}

	public void Active(bool state)
	{
		// While the GameObject is inactive, no pointer callbacks reach it.
		gameObject.SetActive(state);
	}
//-----------------------------------------------------------
	public void OnPointerDown(PointerEventData data)
	{
		if(OnPointerDownE != null)OnPointerDownE(data);
	}
	

	public void OnPointerUp(PointerEventData data)
	{
		if(OnPointerUpE != null)OnPointerUpE(data);
	}

}
