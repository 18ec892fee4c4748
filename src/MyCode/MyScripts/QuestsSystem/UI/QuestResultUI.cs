/*
 * Shows one mission result panel at a time. When the completed, failed or canceled panel becomes
 * active, the other two are hidden, and a five-second scaled-time timer calls Deactive to hide
 * them all.
 */
using UnityEngine;

public class QuestResultUI : MonoBehaviour
{
    public UIMissionCompletedInfo Completed;
    public UIMissionFailedInfo Failed;
    public UIMissionCanceledInfo Canceled;

    private PanelElementUI[] elements;
    private int timerID = -1;
    public void Deactive()
    {
        if (timerID != -1)
            timerID = TimerController.Instance.StopTimer(timerID);

        for (int i = 0; i < elements.Length; i++)
            elements[i].Active(false);
    }
    void Awake()
    {
        elements = new PanelElementUI[] { Completed, Failed, Canceled };
        // default settings
        for (int i = 0; i < elements.Length; i++)
            elements[i].ID = i;

        Completed.Active(false);
        Failed.Active(false);
        Canceled.Active(false);
    }
    void OnEnable()
    {
        Completed.OnActive += OnActivity;
        Failed.OnActive += OnActivity;
        Canceled.OnActive += OnActivity;
    }
    void OnDisable()
    {
        Completed.OnActive -= OnActivity;
        Failed.OnActive -= OnActivity;
        Canceled.OnActive -= OnActivity;
    }
    private void OnActivity(int id, bool status)
    {
        if (!status) { return; }
        // deactivate other element
        for (int i = 0; i < elements.Length; i++)
        {
            PanelElementUI element = elements[i];
            if (element.ID != id)
                element.Active(false);
        }
        // Called with the stored id on every activation; Deactive uses the returned id to stop the
        // timer.
        timerID = TimerController.Instance.UpdateTimer(timerID, 5.0f, Deactive, isTimeScale: true, isLoop: false);
    }
}
