/*
 * Keeps pause separate from the chosen time scale. Pause sets Time.timeScale to 0 and back to the
 * stored scale, and SetScaleTime only stores the value while paused, so unpausing restores the
 * last requested scale.
 */
using UnityEngine;

// Игровое время: масштаб времени и пауза.
public static class TimeManager
{
    static float scaleTime = 1f;
    static bool paused;

    public static float TimeDeltaTime
    {
        get { return paused ? 0f : Time.deltaTime; }
    }

    public static float UnscaledDeltaTime
    {
        get { return Time.unscaledDeltaTime; }
    }

    public static float TimeFixedDeltaTime
    {
        // Checked against the pause flag because Time.fixedDeltaTime is the step setting and does
        // not fall to zero with the time scale.
        get { return paused ? 0f : Time.fixedDeltaTime; }
    }

    public static float InverseTimeDeltaTime
    {
        get
        {
            float dt = TimeDeltaTime;
            // Returns zero instead of dividing by zero while paused; a dt of 0.02 gives 50.
            return dt > 0f ? 1f / dt : 0f;
        }
    }

    public static float TimeScaleTime
    {
        get { return Time.timeScale; }
    }

    public static int FPS
    {
        // Uses real frame time, so a 0.02 s frame gives 50 even when the game is slowed.
        get { return Time.unscaledDeltaTime > 0f ? Mathf.RoundToInt(1f / Time.unscaledDeltaTime) : 60; } // 60 до первого кадра
    }

    public static void SetScaleTime(float scale)
    {
        scaleTime = scale;
        if (!paused)
            Time.timeScale = scale;
    }

    public static void Pause(bool state)
    {
        paused = state;
        Time.timeScale = state ? 0f : scaleTime;
    }
}
