using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The game's timed events: each is made on awake with its server event code; when the game starts
/// (StartEvent) each loads its save, or starts new, and is started. Their saves are kept under
/// EVENT_MISSION_SAVE, one entry per event type.
/// </summary>
public class EventMissionManager : ManagerBase<EventMissionManager>, ISaveGameDataHandler
{
    public enum EVENT_MISSION_TYPE
    {
        EvtInstaDress,
        EvtRioCarnival,
        EvtThanksGivingCollectStar,
        EvtEvmevanDayCollectToken
    }

    Dictionary<EVENT_MISSION_TYPE, EventMission> m_eventMissions = new Dictionary<EVENT_MISSION_TYPE, EventMission>();
    Dictionary<string, string> m_saveData = new Dictionary<string, string>();
    bool m_eventsStarted;

    protected override void InitManager()
    {
        m_eventMissions.Add(EVENT_MISSION_TYPE.EvtInstaDress, new EvtInstaDress("INSTA_DRESS_2018"));
        m_eventMissions.Add(EVENT_MISSION_TYPE.EvtRioCarnival, new EvtRioCarnival("RIO_CARNIVAL_2019"));
        m_eventMissions.Add(EVENT_MISSION_TYPE.EvtThanksGivingCollectStar, new EvtThanksGivingCollectStar("THANKSGIVING_2019"));
        m_eventMissions.Add(EVENT_MISSION_TYPE.EvtEvmevanDayCollectToken, new EvtEvmevanDayCollectToken("EVMEVAN_DAY_2020"));

        SaveSystem.RegisterSaveKey("EVENT_MISSION_SAVE", this);
    }

    public bool GetEventMission(EVENT_MISSION_TYPE type, out EventMission eventMission)
    {
        return m_eventMissions.TryGetValue(type, out eventMission);
    }

    /// <summary>Loads and starts every event; each decides from its window and unlock what it shows.</summary>
    public void StartEvent()
    {
        foreach (KeyValuePair<EVENT_MISSION_TYPE, EventMission> pair in m_eventMissions)
        {
            string data;
            if (m_saveData.TryGetValue(pair.Key.ToString(), out data) && data != null)
                pair.Value.Load(data);
            else
                pair.Value.NewStart();
        }

        m_eventsStarted = true;
        foreach (EventMission eventMission in m_eventMissions.Values)
            eventMission.Init();
    }

    public void LoadDefaultData()
    {
        m_saveData.Clear();
    }

    public string GetSaveGameData()
    {
        // Before the start the events hold no loaded state yet, so the loaded save is kept as it is.
        if (m_eventsStarted)
        {
            foreach (KeyValuePair<EVENT_MISSION_TYPE, EventMission> pair in m_eventMissions)
                m_saveData[pair.Key.ToString()] = pair.Value.GetSave();
        }
        return JsonConvert.SerializeObject(m_saveData);
    }

    public void LoadSaveGameData(int version, string data)
    {
        m_saveData = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
    }
}
