using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class ForegroundController {
    List <SelItByOnclickN> elementsList = new List<SelItByOnclickN>();

	void Awake () {
        Init();
	}
    public void Init () {
        elementsList = new List<SelItByOnclickN>();
    }
    public void AddElement (SelItByOnclickN element) {
        if (element && !elementsList.Contains(element)) {
            elementsList.Add(element);
            element.ActivateEvent += SetElements;
        }
    }

    public void SetElements (SelItByOnclickN element) {
        foreach (SelItByOnclickN e in elementsList) {
            e.SetForeground( e.Equals(element) );
        }
    }

    public void SetElementByPosition (int pos) {
        if (elementsList.Count > pos) {
            SelItByOnclickN s = pos == -1 ? null : elementsList[pos];
            foreach (SelItByOnclickN e in elementsList) {
                if (pos == -1) {
                    e.SetForeground(false);
                }else {
                    e.SetForeground( e.Equals(s) );
                }
            }
        }
    }
}
