using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

//Group of UI buttons: raises Callback(id, true) on pointer down and Callback(id, false) on pointer up.
public class UIPointerDownUpElements : MonoBehaviour
{
    public Image[] Elements;
    public event Action<int, bool> Callback;
    /// <summary>
    /// Stays null until ActiveClickable is first called; null means every element is clickable.
    /// </summary>
    private bool[] locked;

    private void Awake()
    {
        for (int i = 0; i < Elements.Length; i++)
        {
            EventTrigger trigger = Elements[i].GetComponent<EventTrigger>();
            if (trigger == null)
            {
                trigger = Elements[i].gameObject.AddComponent<EventTrigger>();
            }
            AddEntry(trigger, EventTriggerType.PointerDown, i, true);
            AddEntry(trigger, EventTriggerType.PointerUp, i, false);
        }
    }

    /// <summary>
    /// id is a parameter, so each lambda keeps its own index instead of sharing the loop variable.
    /// </summary>
    private void AddEntry(EventTrigger trigger, EventTriggerType type, int id, bool down)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry { eventID = type };
        entry.callback.AddListener(data => OnPointer(id, down));
        trigger.triggers.Add(entry);
    }

    private void OnPointer(int id, bool down)
    {
        // A locked element drops both its down and its up events.
        if (locked != null && locked[id]) return;
        if (Callback != null)
        {
            Callback(id, down);
        }
    }

    public void SetTriggerSprite(int id, Sprite sprite)
    {
        Elements[id].sprite = sprite;
    }

    public void SetAllTriggerSprite(Sprite sprite)
    {
        for (int i = 0; i < Elements.Length; i++)
        {
            Elements[i].sprite = sprite;
        }
    }

    public void ActiveClickable(int id, bool status)
    {
        // Allocated on first use and sized to Elements at that moment.
        if (locked == null) locked = new bool[Elements.Length];
        locked[id] = !status;
    }

    public void ShowVisual(int id, bool status)
    {
        GameObject element = Elements[id].gameObject;
        if (element.activeSelf != status)
        {
            element.SetActive(status);
        }
    }

    public void ActiveAll(bool status)
    {
        for (int i = 0; i < Elements.Length; i++)
        {
            ShowVisual(i, status);
        }
    }
}
