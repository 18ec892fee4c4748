/*
 * A singleton, set in Awake, counts one TimeSpan down in one-second steps inside a coroutine. Each
 * step raises TimedEvent with the remaining time, and TimerEnd fires when the count reaches zero
 * or DeactivateTimer is called. Only one countdown runs at a time: ActivateTimer stops the
 * previous one before starting. Setting Stop pauses the decrement while the coroutine keeps
 * waiting. The realtime variant measures unscaled time, so it keeps counting when Time.timeScale
 * is 0.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System;
using System.Text;

public class SOLTAZOTimeController : MonoBehaviour
{	
	public static SOLTAZOTimeController I;
	static StringBuilder sb;

	Coroutine activeTimer;
	YieldInstruction sec;
	TimeSpan tsSec = new TimeSpan(0, 0, 1);
	public bool Stop;
	TimeSpan ts;

	public event UnityAction<TimeSpan> TimedEvent;
	public event UnityAction TimerEnd;

	/// <summary>
	/// Formats the time as mm:ss using only the Minutes and Seconds components, so 75 seconds gives
	/// "01:15". Components of zero or below print as "00". It uses the shared builder created in
	/// Awake.
	/// </summary>
	public static string TimeToString(TimeSpan sp)
	{
		if (sp.Minutes > 0)
		{
			if (sp.Minutes > 9)
			{
				sb.Append(sp.Minutes);
			}
			else
			{
				sb.Append("0").Append(sp.Minutes);
			}
		}
		else
		{
			sb.Append("00");
		}
		sb.Append(":");
		if (sp.Seconds > 0)
		{
			if (sp.Seconds > 9)
			{
				sb.Append(sp.Seconds);
			}
			else
			{
				sb.Append("0").Append(sp.Seconds);
			}
		}
		else
		{
			sb.Append("00");
		}
		string s = sb.ToString();
		// The builder is emptied after each call so the next call starts from an empty string.
		sb.Remove(0, sb.Length);
		return s;
	}

	void Awake()
	{
		sb = new StringBuilder ();
		I = this;
		sec = new WaitForSeconds(1);
	}

	public void ActivateTimer(TimeSpan newTs, bool realtime)
	{
		if (activeTimer != null)
			StopCoroutine(activeTimer);
		ts = newTs;
		activeTimer = !realtime ? StartCoroutine(TimePace()) : StartCoroutine(TimePaceRealTime());
	}

	public void AddTimeToTimer(TimeSpan newTs)
	{
		// Extends or shortens a running countdown without restarting it. The coroutine reads ts on
		// its next step.
		ts = ts.Add(newTs);
	}

	public void DeactivateTimer()
	{
		if (TimerEnd != null)
			TimerEnd();
		if (activeTimer != null)
			StopCoroutine(activeTimer);
	}

	IEnumerator TimePace()
	{
		while (ts.TotalSeconds > 0)
		{
			// WaitForSeconds follows scaled time, so this countdown freezes while the game is
			// paused through timeScale.
			yield return sec;
			if (!Stop)
			{
				ts = ts.Subtract(tsSec);
				if (TimedEvent != null)
					TimedEvent(ts);
			}
		}
		DeactivateTimer();
	}
	
	IEnumerator TimePaceRealTime()
	{
		while (ts.TotalSeconds > 0)
		{
			float time = Time.realtimeSinceStartup;
			YieldInstruction WaitFrame = new WaitForEndOfFrame();
			float waitTime = 1;
			// Waits frame by frame until at least one unscaled second has passed. With 0.3 s
			// frames that takes four frames.
			while (waitTime > 0)
			{
				yield return WaitFrame;
				waitTime -= Time.unscaledDeltaTime;
			}
			if (!Stop)
			{
				// Subtracts the real time that actually elapsed, so any overshoot past one second
				// is also counted (about 1.2 s in the four-frame example).
				ts = ts.Subtract(TimeSpan.FromSeconds(Time.realtimeSinceStartup - time));
				if (TimedEvent != null)
					TimedEvent(ts);
			}
		}
		DeactivateTimer();
	}
}
