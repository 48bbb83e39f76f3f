/*
 * Keeps a token count for one event code and shows it on the Evmevan Day button. InitInternal
 * first checks that the event is still before its grace period and quits if it is not. Otherwise
 * it keeps the event, adds OnProgress to the player manager's m_isProgress, and shows the button
 * with a getter for the live count and a click that stacks the conversion pop-up. GetSave and Load
 * carry the code, the started flag and the count through JSON.
 */
using Newtonsoft.Json;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The Evmevan Day event. While it runs (and the player has reached the unlock stage), each step of
/// progress gives a token. Until the grace date the event button opens the conversion pop-up
/// (EvmevanDayConvertTokenPopUp), whose closing turns the tokens into light seeds, one per
/// TOKENS_PER_LIGHT_SEED tokens.
/// </summary>
public class EvtEvmevanDayCollectToken : EventMission
{
    public class EventSaveData
    {
        public string m_eventCode;
        public bool m_eventStarted;
        public int m_tokenPoints;
    }

    public const int TOKENS_PER_LIGHT_SEED = 10;

    public ObscuredInt m_tokenPoints;

    private GameEventManager.Event m_event;

    public EvtEvmevanDayCollectToken(string eventCode) : base(eventCode)
    {
    }

    /// <summary>
    /// Integer division of the count: 27 tokens give 2 light seeds, and the 7 left over are not
    /// counted here.
    /// </summary>
    public int ConvertedLightSeed
    {
        get { return m_tokenPoints / TOKENS_PER_LIGHT_SEED; }
    }

    /// <summary>
    /// Any prestige level opens the event at once; before the first prestige the stage must reach
    /// m_eventStageUnlock, which InitInternal sets to 10.
    /// </summary>
    public bool EventUnlock
    {
        get { return (int)ManagerBase<PlayerManager>.Instance.m_prestigeLevel > 0 || ManagerBase<PlayerManager>.Instance.Stage >= m_eventStageUnlock; }
    }

    protected override void InitInternal()
    {
        m_eventStageUnlock = 10;
        if (!MonoSingleton<GameEventManager>.Instance.CheckEventIsActiveBeforeGracePeriod(m_eventCode))
        {
            QuitEvent();
            return;
        }

        m_event = MonoSingleton<GameEventManager>.Instance.GetEvent(m_eventCode);
        ManagerBase<PlayerManager>.Instance.m_isProgress += OnProgress;
        ManagerBase<StageManagerUI>.Instance.m_evmevanDayButtonUI.Show(() => m_tokenPoints, () =>
        {
            ManagerBase<StageManagerUI>.Instance.DisplayEvmevanDayConvertTokenPopUp(StageManagerUI.POP_STYLE.Stack);
        });
    }

    private void OnProgress()
    {
        // Both are checked on every progress step, so a step before the unlock stage, or after the
        // event stops being active, gives no token and no punch.
        if (!m_event.IsActive || !EventUnlock)
            return;

        m_eventStarted = true;
        m_tokenPoints++;
        ManagerBase<StageManagerUI>.Instance.m_evmevanDayButtonUI.OnReceivePoint();
    }

    public override void NewStart()
    {
        m_tokenPoints = 0;
        m_eventStarted = false;
    }

    public override void QuitEvent()
    {
        ManagerBase<StageManagerUI>.Instance.m_evmevanDayButtonUI.Hide();
        SaveSystem.SaveGame(true);
    }

    public override string GetSave()
    {
        return JsonConvert.SerializeObject(new EventSaveData
        {
            m_eventCode = m_eventCode,
            m_eventStarted = m_eventStarted,
            m_tokenPoints = m_tokenPoints
        });
    }

    public override void Load(string loadData)
    {
        EventSaveData saveData = JsonConvert.DeserializeObject<EventSaveData>(loadData);
        // A save from another event code is not carried over: the count and the started flag start
        // again from zero.
        if (saveData.m_eventCode != m_eventCode)
        {
            NewStart();
            return;
        }

        m_eventStarted = saveData.m_eventStarted;
        m_tokenPoints = saveData.m_tokenPoints;
    }
}
