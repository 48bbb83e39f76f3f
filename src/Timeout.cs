using UnityEngine;

/// <summary>
/// A deadline in game time (unscaled), for a coroutine that waits on the server: HasReached once it has
/// passed. Made by TimeoutHelper.CreateTimeout.
/// </summary>
public class Timeout
{
    readonly float m_endTime;

    public Timeout(float seconds)
    {
        m_endTime = Time.unscaledTime + seconds;
    }

    public bool HasReached
    {
        get { return Time.unscaledTime >= m_endTime; }
    }
}
