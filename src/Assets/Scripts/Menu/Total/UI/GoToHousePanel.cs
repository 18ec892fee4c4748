/*
 * Single shared confirmation panel for entering a building. OpenPanel shows a localized question
 * and remembers the type and id. EnterToHouse hides the panel, raises ApplyHousePanelEvent and
 * logs an analytics message. ClosePanel hides it and raises CancelHousePanelEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class GoToHousePanel : MonoBehaviour {
    public DataControlManager DCManager;
	public EnterToBuildingPanelUI EnterPanelUI;
	public Button EnterButton, ExitButton;
	public Text EnterPanelText;
    ObjectType Type;
    int nameID;
	Dictionary <ObjectType, string[]> Translations;
	public event UnityAction ApplyHousePanelEvent;
	public event UnityAction CancelHousePanelEvent;
    public static GoToHousePanel Instance {get; private set;}
	
	void Awake () {
		// The first instance becomes Instance. A later one destroys its GameObject, but Destroy is
		// deferred, so the rest of Awake still runs for it.
		if (!Instance) {
			Instance = this;
		}else {
			Destroy (gameObject);
		}
		if (EnterPanelUI) {
			EnterPanelUI.Active (false);
		}
		InitTranslations ();
	}
	void Start () {
        
    }
	public void OpenPanel (ObjectType type, int id) {
		if (EnterPanelUI) {
			EnterPanelUI.Active (true);
			if (EnterPanelText) {
				// Index 0 is shown when StaticData.RUL is true, otherwise index 1. The type must
				// have an entry in Translations, which holds only HOUSE.
				EnterPanelText.text = !StaticData.RUL ?
				Translations[type][1] : Translations[type][0];
			}
			Type = type;
			nameID = id;
		}
	}

    public void EnterToHouse () {
		EnterPanelUI.Active (false);
        if (DCManager) {
			// The apply event and the analytics message both depend on DCManager being assigned.
			if (ApplyHousePanelEvent != null) {
				ApplyHousePanelEvent();
			}
			UserAnalytics.PushMessageSent ("USER_ACTION_EVENTS:{ Open "+Type.ToString()+" }");
        }
    }
	public void ClosePanel () {
		// The stored id is set to -1 when the panel is closed.
		nameID = -1;
		EnterPanelUI.Active (false);
		if (CancelHousePanelEvent != null) {
			CancelHousePanelEvent();
		}
	}

	void InitTranslations () {
		Translations = new Dictionary <ObjectType, string[]> {
			{ObjectType.HOUSE, new [] {"ВЫ ХОТИТЕ ЗАЙТИ В ДОМ?", "你是否想进入藏身屋?"}}
		};
	}
}
