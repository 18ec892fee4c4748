/*
 * Shows timed lines of text on Panel, one coroutine at a time. Each ManualShow overload first
 * calls Hide, which stops any running sequence. It then starts Show, which displays the lines in
 * order, waits each line's time, hides the panel and raises OnDialogWasShown. A sequence stopped
 * by Hide never raises that event. IsDialogShow stays true while a sequence runs.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DialogViewer : MonoBehaviour {

    public static DialogViewer I;
    public GameObject Panel; // a child: the viewer itself stays active for its coroutine
    public Text DialogText;
    public event Action OnDialogWasShown;
    Coroutine showing;

    public struct RecordDialog {
        public string text;
        public float time;
        public RecordDialog(string text, float time) { this.text = text; this.time = time; }
    }

    public bool IsDialogShow { get { return showing != null; } }

    void Awake() {
        I = this;
        Panel.SetActive(false);
    }

    // lines one after another, each for its time (scaled time or real time)
    public void ManualShow(string[] lines, float[] times, bool isTimeScale) {
        Hide();
        showing = StartCoroutine(Show(lines, times, isTimeScale));
    }

    public void ManualShow(string[] lines, bool isTimeScale, float time) {
        // Every line gets the same duration; e.g. three lines with time 2 become the times {2, 2,
        // 2}.
        float[] times = new float[lines.Length];
        for (int i = 0; i < times.Length; i++) times[i] = time;
        ManualShow(lines, times, isTimeScale);
    }

    public void ManualShow(string line, bool isTimeScale, float time) {
        ManualShow(new string[] { line }, isTimeScale, time);
    }

    public void Hide() {
        if (showing != null) StopCoroutine(showing);
        showing = null;
        Panel.SetActive(false);
    }

    IEnumerator Show(string[] lines, float[] times, bool isTimeScale) {
        Panel.SetActive(true);
        for (int i = 0; i < lines.Length; i++) {
            DialogText.text = lines[i];
            if (isTimeScale) yield return new WaitForSeconds(times[i]);
            else for (float t = 0; t < times[i]; t += Time.unscaledDeltaTime) yield return null;
        }
        showing = null;
        Panel.SetActive(false);
        if (OnDialogWasShown != null) OnDialogWasShown();
    }
}
