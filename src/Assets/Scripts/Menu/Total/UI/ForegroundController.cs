/*
 * Makes a set of click-highlight buttons act like radio buttons, so exactly one or none shows its
 * clicked sprite. Each added element's click event calls SetElements, which highlights the clicked
 * element and resets the others.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class ForegroundController {
    List <SelectItemByOnClick> elementsList = new List<SelectItemByOnClick>();

	void Awake () {
        Init();
	}
    public void Init () {
        elementsList = new List<SelectItemByOnClick>();
    }
    public void AddElement (SelectItemByOnClick element) {
        // Null elements and elements already in the list are ignored, so no element is subscribed
        // twice.
        if (element && !elementsList.Contains(element)) {
            elementsList.Add(element);
            element.ActivateEvent += SetElements;
        }
    }

    public void SetElements (SelectItemByOnClick element) {
        foreach (SelectItemByOnClick e in elementsList) {
            e.SetForeground( e.Equals(element) );
        }
    }

    /// <summary>
    /// Position -1 clears every highlight. Any position not below the count is ignored. With three
    /// elements, position 1 highlights only the second.
    /// </summary>
    public void SetElementByPosition (int pos) {
        if (elementsList.Count > pos) {
            SelectItemByOnClick s = pos == -1 ? null : elementsList[pos];
            foreach (SelectItemByOnClick e in elementsList) {
                if (pos == -1) {
                    e.SetForeground(false);
                }else {
                    e.SetForeground( e.Equals(s) );
                }
            }
        }
    }
}
