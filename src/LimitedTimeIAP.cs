/// <summary>
/// A started limited-time offer: its data, its running timer, and whether it was bought.
/// </summary>
public class LimitedTimeIAP
{
    public LimitedTimeIAPData m_data;
    public TimerCooldown m_timerDuration;
    public bool m_bought;

    public bool IsTimeEnds
    {
        get { return m_timerDuration.GetDuration() <= 0f; }
    }
}
