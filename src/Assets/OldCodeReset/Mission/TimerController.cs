/*
 * Runs delayed and repeating callbacks from one scene object. AddTimer and UpdateTimer put entries
 * in a shared list, and Update counts each entry down by scaled or unscaled frame time and fires
 * it at zero. Ids come from a counter that only grows, so a stopped id is not handed out again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TimerController : MonoBehaviour {

    public static TimerController Instance { get; private set; }

    class Timer {
        public int id;
        public float time, left;
        public Action action;
        public bool isTimeScale, isLoop;
    }

    readonly List<Timer> timers = new List<Timer>();
    int nextID;

    void Awake() {
        Instance = this;
    }

    // calls action after time seconds (scaled time or real time); returns the timer's id
    public int AddTimer(float time, Action action, bool isTimeScale = false) {
        timers.Add(new Timer { id = nextID, time = time, left = time, action = action, isTimeScale = isTimeScale });
        // Returns the id before incrementing it, so the first timer gets 0.
        return nextID++;
    }

    // restarts the timer id with new values, or adds a new one if id is not running
    public int UpdateTimer(int id, float time, Action action, bool isTimeScale = false, bool isLoop = false) {
        Timer t = timers.Find(x => x.id == id);
        if (t == null) {
            AddTimer(time, action, isTimeScale);
            t = timers[timers.Count - 1];
        }
        t.time = t.left = time;
        t.action = action;
        t.isTimeScale = isTimeScale;
        t.isLoop = isLoop;
        return t.id;
    }

    public int StopTimer(int id) {
        timers.RemoveAll(x => x.id == id);
        return -1;
    }

    void Update() {
        // Iterates over a copy so actions can add or stop timers; the Contains check skips a timer
        // that an earlier action stopped in the same frame.
        foreach (Timer t in timers.ToArray()) {
            if (!timers.Contains(t)) continue;
            t.left -= t.isTimeScale ? Time.deltaTime : Time.unscaledDeltaTime;
            if (t.left > 0) continue;
            // A looping timer adds its period to the remainder instead of resetting, so a 0.02 s
            // overshoot on a 1 s loop leaves 0.98 s. A one-shot timer is removed before its action
            // runs.
            if (t.isLoop) t.left += t.time;
            else timers.Remove(t);
            t.action();
        }
    }
}
