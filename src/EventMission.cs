/// <summary>
/// A timed event of the game (one per EventMissionManager.EVENT_MISSION_TYPE), known by its server event code.
/// EventMissionManager loads it (Load, or NewStart without a save), then starts it (Init runs InitInternal,
/// where the event checks its window and unlock); GetSave gives what the manager saves.
/// </summary>
public abstract class EventMission
{
    public string m_eventCode;
    public bool m_eventStarted;
    public int m_eventStageUnlock;

    public EventMission(string eventCode)
    {
        m_eventCode = eventCode;
    }

    public void Init()
    {
        InitInternal();
    }

    protected virtual void InitInternal()
    {
    }

    public virtual void NewStart()
    {
    }

    public virtual void QuitEvent()
    {
    }

    public virtual string GetSave()
    {
        return null;
    }

    public virtual void Load(string data)
    {
    }
}
