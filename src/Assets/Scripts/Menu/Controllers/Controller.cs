/*
 * Keeps items grouped by category ID and steps through the selected category's list with
 * wrap-around, raising an event for each new current item. SetCategory picks the list and resets
 * the position to the first item. An unknown or missing category leaves Items null and raises the
 * empty-category event instead.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class Controller <T> : IController {
	public Dictionary <int,List <T>> ItemsList;
	public Dictionary <int, CategoryData> CategoriesInfo;
	public T Current;
	public List <T> Items;
    /// <summary>
    /// A categoryID of -1 means no category is selected.
    /// </summary>
    int cur, categoryID = -1;
    public event UnityAction DisableControllerAction;
	public event UnityAction <T> SetCurrentItemEvent;
	public event UnityAction SetEmptyCategoryEvent;

	public void Init () {
		OnChange();
	}
	void OnChange () {
        // Every category change restarts at the first item.
        cur = 0;
        if (categoryID != -1) {
			Items = ItemsList[categoryID];
			if (Items.Count > 0) {
				SetCurrent();
			} else {
				if (SetEmptyCategoryEvent != null) {
					SetEmptyCategoryEvent();
				}
			}
		} else {
			Items = null;
			if (SetEmptyCategoryEvent != null) {
					SetEmptyCategoryEvent();
				}
		}
	}
	public void NextItem () {
		cur++;
		// The index wraps around, so with 3 items, moving next from index 2 goes back to 0.
		if (cur >= Items.Count) {
			cur = 0;
		}
        SetCurrent();
	}
	public void PrevItem () {
		cur --;
		// With 3 items, moving back from index 0 goes to 2.
		if (cur < 0) {
			cur = Items.Count - 1;
		}
		SetCurrent();
	}
	void SetCurrent () {
		Current = Items[cur];
		if (SetCurrentItemEvent != null) {
			SetCurrentItemEvent (Current);
		}
	}
	public T GetCurrent () {
		if (Current == null) {
			Current = Items [cur];
		}
		return Current;
	}
	public Dictionary <int, CategoryData> GetCategoriesInfo () {
		return CategoriesInfo;
	}
	public int GetItemsCount () {
		// Returns -1 when no category is selected, so callers can tell that apart from an empty
		// category, which returns 0.
		return Items == null ? -1 : Items.Count;
	}
	public void SetCategory (int __categoryID = 0) {
		// Does nothing until ItemsList is assigned.
		if (ItemsList != null) {
            // An ID missing from ItemsList becomes -1, which leads OnChange to the empty-category
            // path.
            categoryID = !ItemsList.ContainsKey(__categoryID) ? -1 : __categoryID;
			OnChange ();
		}
	}
	public void Disable () {
		if (DisableControllerAction != null) {
			DisableControllerAction();
		}
	}
}
