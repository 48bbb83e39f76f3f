/*
 * Runs one carnival. InitInternal quits if the event is past its grace period; otherwise it builds
 * the shop entries from DRESS_SETS, makes the bird, and shows the button with a live feather
 * count. It then starts the spawn loop and the first fetch of outfit counts. A bird tap
 * (OnClickRioBird) adds feathers and plays pooled feathers and a firework at the tap point.
 * BuyDress spends feathers, grants the dress and raises its shared count on Parse, after which all
 * counts are fetched again into m_favCountDictionary, which GetFavCount reads.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Parse;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The Rio Carnival event. While it runs (and the player has reached the unlock stage), the carnival
/// bird flies in SPAWN_INTERVAL seconds after the last one was tapped; a tap gives FEATHERS_PER_BIRD
/// feathers, which fly to the event button with a firework. Until the grace date the button opens the
/// shop (RioCarnivalMainPopUp), where feathers buy the event outfits. The popularity of an outfit is
/// its owned count in the Parse class InstagramFavDress.
/// </summary>
public class EvtRioCarnival : EventMission
{
    public class EventSaveData
    {
        public string m_eventCode;
        public bool m_eventStarted;
        public int m_feathers;
    }

    public const float SPAWN_INTERVAL = 30f;
    public const int FEATHERS_PER_BIRD = 5;
    private const string FAV_COUNT_CLASS = "InstagramFavDress";
    // The event outfits: dress id, body price, head price (in feathers).
    private static readonly int[][] DRESS_SETS = { new[] { 27, 300, 200 } };

    public ObscuredInt m_feathers;
    public List<RioCarnivalDressData> m_dressList = new List<RioCarnivalDressData>();

    private GameEventManager.Event m_event;
    private RioCarnivalBird m_bird;
    private List<RioCarnivalFeather> m_featherList = new List<RioCarnivalFeather>();
    private List<RioFireworkParticle> m_fireworkList = new List<RioFireworkParticle>();
    private Dictionary<string, int> m_favCountDictionary = new Dictionary<string, int>();

    public EvtRioCarnival(string eventCode) : base(eventCode)
    {
    }

    public bool EventUnlock
    {
        get { return (int)ManagerBase<PlayerManager>.Instance.m_prestigeLevel > 0 || ManagerBase<PlayerManager>.Instance.Stage >= m_eventStageUnlock; }
    }

    public int RemainingDay
    {
        get { return m_event.RemainingDay; }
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
        // Each row gives one shop entry holding the body and the head of the same dress id; the
        // one row here prices the body at 300 feathers and the head at 200.
        foreach (int[] set in DRESS_SETS)
        {
            m_dressList.Add(new RioCarnivalDressData
            {
                m_dressData = ManagerBase<AvatarManager>.Instance.GetDress(set[0], DressData.DRESS_TYPE.Body).m_dressData,
                m_headDressData = ManagerBase<AvatarManager>.Instance.GetDress(set[0], DressData.DRESS_TYPE.Head).m_dressData,
                m_bodyDressCost = set[1],
                m_headDressCost = set[2]
            });
        }

        m_bird = Object.Instantiate(Resources.Load<RioCarnivalBird>("Objects/RioCarnivalBird"));
        m_bird.Init(this);

        ManagerBase<StageManagerUI>.Instance.m_rioCarnivalButtonUI.Show(() => m_feathers, () =>
        {
            ManagerBase<StageManagerUI>.Instance.DisplayRioCarnivalMainPopUp(StageManagerUI.POP_STYLE.Stack);
        });
        // This class is no MonoBehaviour, so its coroutines run on the GameSystem object; the loop
        // ends once the event stops being active.
        GameSystem.RunStaticClassCoroutine(SpawnBirdRoutine());
        // Until this fetch finishes, GetFavCount returns 0 for every outfit.
        ParseGetFavCount();
    }

    private IEnumerator SpawnBirdRoutine()
    {
        float waitTime = 0f;
        while (m_event.IsActive)
        {
            // The wait counts only time with no bird on screen and the event unlocked, and starts
            // again from zero otherwise. Once it reaches 30 seconds, Play is called on each frame
            // until the bird reports m_isInScreen, which resets the wait for the next bird.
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

    public void OnClickRioBird(Vector3 pos)
    {
        m_eventStarted = true;
        m_feathers += FEATHERS_PER_BIRD;

        for (int i = 0; i < FEATHERS_PER_BIRD; i++)
        {
            // A feather is reused once it has gone inactive; otherwise a new one joins the pool.
            // The first tap makes five; a tap while three of them are still flying reuses two and
            // makes three more, leaving eight in the pool.
            RioCarnivalFeather feather = m_featherList.Find(f => !f.gameObject.activeSelf);
            if (feather == null)
            {
                feather = Object.Instantiate(Resources.Load<RioCarnivalFeather>("Objects/RioCarnivalFeather"));
                m_featherList.Add(feather);
            }
            feather.transform.position = pos;
            feather.Play();
        }

        // Fireworks mark themselves free through Pool; it is cleared here before Play so the next
        // tap takes another one.
        RioFireworkParticle firework = m_fireworkList.Find(f => f.Pool);
        if (firework == null)
        {
            firework = Object.Instantiate(Resources.Load<RioFireworkParticle>("Objects/RioFirework"));
            m_fireworkList.Add(firework);
        }
        firework.transform.position = pos;
        firework.Pool = false;
        firework.Play();

        SaveSystem.SaveGame();
    }

    public void BuyDress(DressData dressData, int featherCost)
    {
        m_feathers -= featherCost;
        ManagerBase<AvatarManager>.Instance.GetNewDress(dressData.m_id, dressData.m_dressType, true);
        GameSystem.RunStaticClassCoroutine(ParseIncreaseFavCountRoutine(dressData));
        SaveSystem.SaveGame(true);
    }

    public int GetFavCount(Dress dress)
    {
        int count;
        // A dress with no row yet is missing from the dictionary, and TryGetValue then leaves
        // count at 0.
        m_favCountDictionary.TryGetValue(FavCountKey(dress.m_dressData.m_id, (int)dress.m_dressData.m_dressType), out count);
        return count;
    }

    private static string FavCountKey(int dressId, int dressType)
    {
        // Dress 27 with a dress type of value 1 gives the key "27/1", the same key that is built
        // from the Parse rows.
        return dressId + "/" + dressType;
    }

    private void ParseGetFavCount()
    {
        GameSystem.RunStaticClassCoroutine(ParseGetFavCountRoutine());
    }

    private IEnumerator ParseGetFavCountRoutine()
    {
        var task = ParseObject.GetQuery(FAV_COUNT_CLASS).FindAsync();
        while (!task.IsCompleted)
            yield return null;

        // On a failed or cancelled query the dictionary keeps its previous counts; on success each
        // row overwrites its key, and entries absent from the result stay.
        if (task.IsFaulted || task.IsCanceled)
            yield break;

        foreach (ParseObject row in task.Result)
            m_favCountDictionary[FavCountKey(row.Get<int>("dressId"), row.Get<int>("dressType"))] = row.Get<int>("ownedCount");
    }

    private IEnumerator ParseIncreaseFavCountRoutine(DressData dressData)
    {
        var task = ParseObject.GetQuery(FAV_COUNT_CLASS).WhereEqualTo("dressId", dressData.m_id).WhereEqualTo("dressType", (int)dressData.m_dressType).FirstOrDefaultAsync();
        while (!task.IsCompleted)
            yield return null;

        if (task.IsFaulted || task.IsCanceled)
            yield break;

        // The first owner of an outfit makes its row.
        ParseObject row = task.Result;
        // The new row starts at a count of 0 so that the increment below brings it to 1.
        if (row == null)
        {
            row = new ParseObject(FAV_COUNT_CLASS);
            row["dressId"] = dressData.m_id;
            row["dressType"] = (int)dressData.m_dressType;
            row["ownedCount"] = 0;
        }
        row["ownedCount"] = row.Get<int>("ownedCount") + 1;

        // Only completion is awaited; whatever the outcome, the counts are fetched again
        // afterwards.
        var saveTask = row.SaveAsync();
        while (!saveTask.IsCompleted)
            yield return null;

        ParseGetFavCount();
    }

    public override void NewStart()
    {
        m_feathers = 0;
        m_eventStarted = false;
    }

    public override void QuitEvent()
    {
        ManagerBase<StageManagerUI>.Instance.m_rioCarnivalButtonUI.Hide();
        SaveSystem.SaveGame(true);
    }

    public override string GetSave()
    {
        return JsonConvert.SerializeObject(new EventSaveData
        {
            m_eventCode = m_eventCode,
            m_eventStarted = m_eventStarted,
            m_feathers = m_feathers
        });
    }

    public override void Load(string loadData)
    {
        EventSaveData saveData = JsonConvert.DeserializeObject<EventSaveData>(loadData);
        // A save of another event code is an older carnival: this one starts fresh.
        if (saveData.m_eventCode != m_eventCode)
        {
            NewStart();
            return;
        }

        m_eventStarted = saveData.m_eventStarted;
        m_feathers = saveData.m_feathers;
    }
}
