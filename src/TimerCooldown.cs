using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A countdown that ticks itself once started. User time counts down only while the game runs (the time
/// left is what is saved); real time ends at a fixed date of the game's clock (TimeManager), so it also
/// runs out while the game is closed. It calls its second callbacks each whole second and its complete
/// callbacks when it ends.
/// </summary>
public class TimerCooldown
{
    public DateTime m_completeDateTime;

    private bool m_ignoreTimeScale;
    private bool m_realTime;
    private float m_timeLeft;
    private int m_lastSecond;
    private bool m_started;
    private Callback m_onComplete;
    private Callback m_onSecond;

    public TimerCooldown() : this(false, false)
    {
    }

    /// <summary>ignoreTimeScale: user time ticks on unscaled time; realTime: the countdown ends at a date.</summary>
    public TimerCooldown(bool ignoreTimeScale, bool realTime)
    {
        m_ignoreTimeScale = ignoreTimeScale;
        m_realTime = realTime;
    }

    public bool CountDownStarted
    {
        get { return m_started; }
    }

    private static DateTime Now
    {
        get { return TimeManager.Instance.ServerUtcTime; }
    }

    /// <summary>Sets the duration of the next countdown, in seconds; Start runs it.</summary>
    public void SetOutTime(float duration)
    {
        m_timeLeft = duration;
        m_completeDateTime = Now.AddSeconds(duration);
    }

    /// <summary>A real-time countdown that ends at the given date (a loaded one).</summary>
    public void LoadOutTime(DateTime completeDateTime)
    {
        m_completeDateTime = completeDateTime;
        m_timeLeft = (float)(completeDateTime - Now).TotalSeconds;
    }

    public void Start()
    {
        m_started = true;
        m_lastSecond = Mathf.CeilToInt(GetDuration());
        Ticker.Instance.m_timers.Remove(this);
        Ticker.Instance.m_timers.Add(this);
    }

    public void Stop()
    {
        m_started = false;
        Ticker.Instance.m_timers.Remove(this);
    }

    /// <summary>Starts again with this duration.</summary>
    public void Refresh(float duration)
    {
        Stop();
        SetOutTime(duration);
        Start();
    }

    /// <summary>Seconds left, never below 0.</summary>
    public float GetDuration()
    {
        float left = m_realTime ? (float)(m_completeDateTime - Now).TotalSeconds : m_timeLeft;
        return Mathf.Max(0f, left);
    }

    public void SetUpdateCompleteCallback(Callback callback)
    {
        m_onComplete += callback;
    }

    public void RemoveUpdateCompleteCallback(Callback callback)
    {
        m_onComplete -= callback;
    }

    public void SetUpdateSecondCallback(Callback callback)
    {
        m_onSecond += callback;
    }

    public void RemoveUpdateSecondCallback(Callback callback)
    {
        m_onSecond -= callback;
    }

    private void Tick()
    {
        if (!m_realTime)
        {
            m_timeLeft -= m_ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        }
        float left = GetDuration();
        int second = Mathf.CeilToInt(left);
        if (second < m_lastSecond)
        {
            m_lastSecond = second;
            m_onSecond?.Invoke();
        }
        if (left <= 0f)
        {
            Stop();
            m_onComplete?.Invoke();
        }
    }

    /// <summary>Ticks the started timers each frame.</summary>
    private class Ticker : MonoSingleton<Ticker>
    {
        public readonly List<TimerCooldown> m_timers = new List<TimerCooldown>();

        void Update()
        {
            foreach (TimerCooldown timer in m_timers.ToArray())
            {
                if (timer.m_started)
                {
                    timer.Tick();
                }
            }
        }
    }
}
