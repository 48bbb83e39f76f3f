using System;
using UnityEngine;

/// <summary>
/// The game's clock. Server time is the clock at the start plus the game time played since, so timers
/// and event windows move with the game; without a connection there is no server time.
/// </summary>
public class TimeManager : MonoSingleton<TimeManager>
{
    DateTime m_startUtcTime;
    float m_startGameTime;

    protected override void init()
    {
        m_startUtcTime = DateTime.UtcNow;
        m_startGameTime = Time.unscaledTime;
    }

    public bool IsServerTimeSync
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    public DateTime ServerUtcTime
    {
        get { return m_startUtcTime.AddSeconds(Time.unscaledTime - m_startGameTime); }
    }

    public DateTime GetLocalTimeZone()
    {
        return ServerUtcTime.ToLocalTime();
    }
}
