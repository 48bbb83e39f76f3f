using System;
using UnityEngine;

/// <summary>
/// The game's clock. Server time is the clock at the start plus the game time played since, so timers
/// and event windows move with the game; without a connection there is no server time.
/// </summary>
public class TimeManager : MonoSingleton<TimeManager>
{
    // The clock does not go back when the game starts again in the same run of the program.
    static DateTime s_latestUtcTime;

    DateTime m_startUtcTime;
    float m_startGameTime;

    protected override void init()
    {
        m_startUtcTime = DateTime.UtcNow > s_latestUtcTime ? DateTime.UtcNow : s_latestUtcTime;
        m_startGameTime = Time.unscaledTime;
    }

    public bool IsServerTimeSync
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    public DateTime ServerUtcTime
    {
        get
        {
            DateTime now = m_startUtcTime.AddSeconds(Time.unscaledTime - m_startGameTime);
            if (now > s_latestUtcTime)
                s_latestUtcTime = now;
            return now;
        }
    }

    public DateTime GetLocalTimeZone()
    {
        return ServerUtcTime.ToLocalTime();
    }
}
