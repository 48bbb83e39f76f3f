/*
 * EventRoutine waits for the event list and the first tutorial, and goes on only if TOKEN_HUNT is
 * active or still before its grace date. It resets the saved progress when the event id differs
 * from the saved one, starts the mini-game, polls every second while the event is active, and then
 * raises m_onResultAvailable. Each round's score goes through UploadRoutine, which adds it to the
 * server row and, only on success, updates the local tokens, round count and rank. OnStartGame has
 * to be called for any of this to run. The state is saved as JSON under SAVE_KEY, registered in
 * InitManager.
 */
using System;
using System.Collections;
using Newtonsoft.Json;
using Parse;
using UnityEngine;

/// <summary>
/// The token hunt, a live event of the server (event code TOKEN_HUNT among the active events). While it
/// runs, the mini-game (LiveOpsMiniGame) charges and sends Lumi; the tokens of each round are uploaded
/// to the Parse class TokenHuntMember (one row per event and user: eventId, userId, token) and raise the
/// player's rank. After the end, until the grace date, the result is available: the live-ops button
/// claims the gems of the rank reached.
/// </summary>
public class LiveOpsTokenHunt : ManagerBase<LiveOpsTokenHunt>, ISaveGameDataHandler
{
    public const string EVENT_CODE = "TOKEN_HUNT";
    private const string SAVE_KEY = "LiveOpsTokenHunt";
    private const string MEMBER_CLASS = "TokenHuntMember";

    public class Member
    {
        public int m_token;
        public int m_rank;

        /// <summary>
        /// The sprite name is derived from m_rank, so it is left out of the saved JSON; only the
        /// token and the rank are stored.
        /// </summary>
        [JsonIgnore]
        public string RankSpriteName
        {
            get { return "liveops_rank_" + m_rank; }
        }
    }

    public class SaveData
    {
        public string m_eventId;
        public Member m_member;
        public int m_roundCount;
        public bool m_rewardClaimed;
    }

    public LiveOpsMiniGame m_miniGame;
    /// <summary>
    /// It starts empty, so the first event found is treated as new and resets the progress.
    /// </summary>
    public string m_eventId = string.Empty;
    public Callback m_onResultAvailable;
    public Callback m_onPlayerRankUp;

    private GameEventManager.Event m_event;
    private Member m_member = new Member();
    private int m_roundCount;
    private bool m_rewardClaimed;

    public Member MyMember
    {
        get { return m_member; }
    }

    public bool IsActive
    {
        get { return m_event != null && m_event.IsActive; }
    }

    /// <summary>The game's first tutorial is over: the token hunt starts only then.</summary>
    public bool IsTutorialComplete
    {
        get { return ManagerBase<TutorialManager>.Instance.m_currStep == TutorialManager.TUTORIAL_PREFIX_STEP.EndOfPrefixTutorial; }
    }

    public bool IsRewardAvailable
    {
        // Once the event is no longer active, the reward is there only if some token was earned
        // and it has not been claimed yet; with zero tokens there is nothing to claim.
        get { return m_event != null && !m_event.IsActive && m_member.m_token > 0 && !m_rewardClaimed; }
    }

    public bool IsActiveSpawnEnable
    {
        get { return IsActive && LiveOpsMiniGameSettings.Instance.m_activeSpawnEnable; }
    }

    public bool IsPassiveSpawnEnable
    {
        get { return LiveOpsMiniGameSettings.Instance.m_passiveSpawnEnable; }
    }

    /// <summary>Scores are uploaded under the user: without a signed-in user Lumi does not come.</summary>
    public bool NeedsLogin
    {
        get { return !MonoSingleton<CloudSaveManager>.Instance.IsUserLoggedIn; }
    }

    public bool CanButtonDisplay
    {
        get { return IsActive || IsRewardAvailable; }
    }

    public TimeSpan RemainingTimeSpan
    {
        // Zero while m_event is null or not active.
        get { return IsActive ? m_event.m_endDate - MonoSingleton<TimeManager>.Instance.ServerUtcTime : TimeSpan.Zero; }
    }

    /// <summary>The gold that one tap on Lumi drops.</summary>
    public BigNumber GetBulbyStardust
    {
        get { return ManagerBase<MonsterManager>.Instance.GetCurrLevelMonsterGold() * LiveOpsMiniGameSettings.Instance.m_goldMonsterCount; }
    }

    protected override void InitManager()
    {
        SaveSystem.RegisterSaveKey(SAVE_KEY, this);
    }

    public void OnStartGame()
    {
        StartCoroutine(EventRoutine());
    }

    private IEnumerator EventRoutine()
    {
        GameEventManager events = MonoSingleton<GameEventManager>.Instance;
        while (!events.IsEventLoadingComplete || !IsTutorialComplete)
            yield return null;

        // If the event is missing or past its grace date, m_event stays as it was, and on a fresh
        // start that is null, so IsActive and IsRewardAvailable stay false.
        if (!events.CheckEventIsActiveBeforeGracePeriod(EVENT_CODE))
            yield break;

        m_event = events.GetEvent(EVENT_CODE);
        // The same id after a reload keeps the loaded tokens and rounds; a new id starts them
        // over.
        if (m_event.m_id != m_eventId)
        {
            m_eventId = m_event.m_id;
            m_member = new Member();
            m_roundCount = 0;
            m_rewardClaimed = false;
        }

        // If the event has already ended but is within its grace date, the loop below exits at
        // once and the result callback fires right after this call.
        m_miniGame.StartGame();
        while (IsActive)
            yield return new WaitForSeconds(1f);

        if (m_onResultAvailable != null)
            m_onResultAvailable();
    }

    /// <summary>True when the coming round is a bonus round.</summary>
    public bool GetNextSpawnType()
    {
        // With an interval of 5, the rounds that have m_roundCount 0 to 3 give false, and at 4 the
        // check is (4+1)%5 == 0, so every fifth round is a bonus round.
        return (m_roundCount + 1) % LiveOpsMiniGameSettings.Instance.m_bonusRoundInterval == 0;
    }

    public void SpawnBonusPopUp()
    {
        ManagerBase<StageManagerUI>.Instance.DisplayLiveOpsBonusPopUp(m_miniGame, LiveOpsMiniGameSettings.Instance.m_bonusMultiplier);
    }

    public void UploadTokenHuntScore(int score, Action<bool> callback)
    {
        StartCoroutine(UploadRoutine(score, callback));
    }

    private IEnumerator UploadRoutine(int score, Action<bool> callback)
    {
        string userId = MonoSingleton<CloudSaveManager>.Instance.UserId;
        // There is one row per event and user. FirstOrDefaultAsync yields null when no row exists
        // yet.
        var task = ParseObject.GetQuery(MEMBER_CLASS).WhereEqualTo("eventId", m_eventId).WhereEqualTo("userId", userId).FirstOrDefaultAsync();
        while (!task.IsCompleted)
            yield return null;

        if (task.IsFaulted || task.IsCanceled)
        {
            callback(false);
            yield break;
        }

        ParseObject row = task.Result;
        if (row == null)
        {
            row = new ParseObject(MEMBER_CLASS);
            row["eventId"] = m_eventId;
            row["userId"] = userId;
            row["token"] = 0;
        }
        // The new total builds on the server's stored value, not on the local one: for example,
        // 120 stored plus a score of 30 saves 150.
        int token = row.Get<int>("token") + score;
        row["token"] = token;

        var saveTask = row.SaveAsync();
        while (!saveTask.IsCompleted)
            yield return null;

        if (saveTask.IsFaulted || saveTask.IsCanceled)
        {
            callback(false);
            yield break;
        }

        // Local state changes only after the save succeeds; on a failed query or save, the tokens
        // and round count stay as they were and the callback gets false.
        m_member.m_token = token;
        m_roundCount++;
        int rank = LiveOpsMiniGameSettings.Instance.GetRank(token);
        // The rank only rises. With m_rankTokens {0, 100, 300}, 150 tokens gives rank 1, and a
        // later total of 320 gives rank 2.
        if (rank > m_member.m_rank)
        {
            m_member.m_rank = rank;
            if (m_onPlayerRankUp != null)
                m_onPlayerRankUp();
        }
        callback(true);
    }

    /// <summary>The gems of the rank reached, once, after the end.</summary>
    public void ClaimReward()
    {
        if (!IsRewardAvailable)
            return;

        // The claim is marked first, so a repeated call stops at the guard above.
        m_rewardClaimed = true;
        // The gems come from the reward table indexed by rank, so m_rankRewardGems needs an entry
        // for each rank that GetRank can return.
        ManagerBase<PlayerManager>.Instance.AddGems(LiveOpsMiniGameSettings.Instance.m_rankRewardGems[m_member.m_rank], true);
        ManagerBase<StageManagerUI>.Instance.m_liveOpsButtonUI.ActivateReminder(false);
        // Now that the event is inactive and the reward is claimed, CanButtonDisplay is false, so
        // the button hides.
        ManagerBase<StageManagerUI>.Instance.DisplayLiveOpsButtonUI(CanButtonDisplay, false);
        SaveSystem.SaveGame();
    }

    public void LoadDefaultData()
    {
        m_eventId = string.Empty;
        m_member = new Member();
        m_roundCount = 0;
        m_rewardClaimed = false;
    }

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(new SaveData
        {
            m_eventId = m_eventId,
            m_member = m_member,
            m_roundCount = m_roundCount,
            m_rewardClaimed = m_rewardClaimed
        });
    }

    public void LoadSaveGameData(int version, string data)
    {
        // m_event is not saved: IsActive stays false after a load until EventRoutine finds the
        // event again.
        SaveData saveData = JsonConvert.DeserializeObject<SaveData>(data);
        m_eventId = saveData.m_eventId;
        m_member = saveData.m_member;
        m_roundCount = saveData.m_roundCount;
        m_rewardClaimed = saveData.m_rewardClaimed;
    }
}
