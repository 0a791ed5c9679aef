using UnityEngine;

/// <summary>
/// A timer read by polling. Game time stops with Time.timeScale; real time does not.
/// </summary>
public class ObdeliaTimer
{
    public enum TimerMode
    {
        Gametime,
        Realtime
    }

    private readonly TimerMode mode;
    private readonly float duration;
    private readonly float startTime;

    private ObdeliaTimer(TimerMode mode, float duration)
    {
        this.mode = mode;
        this.duration = duration;
        startTime = Now;
    }

    public static ObdeliaTimer StartGametimeTimer(float seconds)
    {
        return new ObdeliaTimer(TimerMode.Gametime, seconds);
    }

    public static ObdeliaTimer StartRealtimeTimer(float seconds)
    {
        return new ObdeliaTimer(TimerMode.Realtime, seconds);
    }

    public bool TimerHasExpired
    {
        get
        {
            return Elapsed >= duration;
        }
    }

    /// <summary>
    /// From 0 to 1, and exactly 1 once the timer has expired (a zero duration included).
    /// </summary>
    public float NormalizedProgress
    {
        get
        {
            return TimerHasExpired ? 1f : Mathf.Clamp01(Elapsed / duration);
        }
    }

    public float TimeLeft
    {
        get
        {
            return Mathf.Max(0f, duration - Elapsed);
        }
    }

    private float Elapsed
    {
        get
        {
            return Now - startTime;
        }
    }

    private float Now
    {
        get
        {
            return mode == TimerMode.Gametime ? Time.time : Time.realtimeSinceStartup;
        }
    }
}
