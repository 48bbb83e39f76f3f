/*
 * Runs one Thanksgiving event the same way as the carnival, but without a shop. InitInternal quits
 * past the grace period; otherwise it makes the bird, shows the button with a live star count, and
 * starts the spawn loop on the GameSystem object. A bird tap adds the stars, plays pooled star
 * objects from the tap point and saves. GetSave and Load carry the code, the started flag and the
 * count through JSON.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The Thanksgiving event. While it runs (and the player has reached the unlock stage), the
/// Thanksgiving bird flies in SPAWN_INTERVAL seconds after the last one was tapped; a tap gives
/// STARS_PER_BIRD stars, which fly to the event button. The button shows the stars until the grace date.
/// </summary>
public class EvtThanksGivingCollectStar : EventMission
{
    public class EventSaveData
    {
        public string m_eventCode;
        public bool m_eventStarted;
        public int m_stars;
    }

    public const float SPAWN_INTERVAL = 30f;
    public const int STARS_PER_BIRD = 5;

    public ObscuredInt m_stars;

    private GameEventManager.Event m_event;
    private ThanksGivingBird m_bird;
    private List<ThanksGivingPointObj> m_pointObjList = new List<ThanksGivingPointObj>();

    public EvtThanksGivingCollectStar(string eventCode) : base(eventCode)
    {
    }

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
        m_bird = Object.Instantiate(Resources.Load<ThanksGivingBird>("Objects/ThanksGivingBird"));
        m_bird.Init(this);

        // The click action is null, and the button's OnClick skips a null action, so tapping the
        // button does nothing.
        ManagerBase<StageManagerUI>.Instance.m_thanksGivingButtonUI.Show(() => m_stars, null);
        GameSystem.RunStaticClassCoroutine(SpawnBirdRoutine());
    }

    private IEnumerator SpawnBirdRoutine()
    {
        float waitTime = 0f;
        while (m_event.IsActive)
        {
            // Same timing as the carnival: 30 seconds with no bird on screen and the event
            // unlocked, then Play on each frame until the bird is in screen.
            if (m_bird.m_isInScreen || !EventUnlock)
            {
                waitTime = 0f;
            }
            else
            {
                waitTime += Time.deltaTime;
                if (waitTime >= SPAWN_INTERVAL)
                    m_bird.Play();
            }
            yield return null;
        }
    }

    public void OnClickBird(Vector3 pos)
    {
        m_eventStarted = true;
        // The count rises at once; the flying objects below are only the visual part.
        m_stars += STARS_PER_BIRD;

        for (int i = 0; i < STARS_PER_BIRD; i++)
        {
            // An inactive object is reused, otherwise a new one joins m_pointObjList, so the pool
            // grows only to the most objects in flight at one time.
            ThanksGivingPointObj pointObj = m_pointObjList.Find(p => !p.gameObject.activeSelf);
            if (pointObj == null)
            {
                pointObj = Object.Instantiate(Resources.Load<ThanksGivingPointObj>("Objects/ThanksGivingPointObj"));
                m_pointObjList.Add(pointObj);
            }
            pointObj.transform.position = pos;
            pointObj.Play();
        }

        SaveSystem.SaveGame();
    }

    public override void NewStart()
    {
        m_stars = 0;
        m_eventStarted = false;
    }

    public override void QuitEvent()
    {
        ManagerBase<StageManagerUI>.Instance.m_thanksGivingButtonUI.Hide();
        SaveSystem.SaveGame(true);
    }

    public override string GetSave()
    {
        return JsonConvert.SerializeObject(new EventSaveData
        {
            m_eventCode = m_eventCode,
            m_eventStarted = m_eventStarted,
            m_stars = m_stars
        });
    }

    public override void Load(string loadData)
    {
        EventSaveData saveData = JsonConvert.DeserializeObject<EventSaveData>(loadData);
        // A save from another event code resets the stars and the started flag to zero.
        if (saveData.m_eventCode != m_eventCode)
        {
            NewStart();
            return;
        }

        m_eventStarted = saveData.m_eventStarted;
        m_stars = saveData.m_stars;
    }
}
