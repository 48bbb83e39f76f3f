/*
 * Runs a tap-driven mini-game in which a charge meter fills from screen taps, from each second of
 * play and from time spent offline. When the meter is full, a lumi character flies in. Each tap on
 * the lumi spawns pooled beans, adds score and dashes it to a raycast-chosen point before it
 * resumes wandering. When the gameplay countdown ends, or on a forced stop, the beans fly to the
 * live-ops button, the score is uploaded and the meter resets. Init must run once through
 * StartGame before taps, clicks or pauses can work, because it creates the lumi and the bean pool.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class LiveOpsMiniGame : MonoBehaviour
{
    #region PARAMETERS
    [SerializeField]
    private LiveOpsMiniGameSettings m_gameSetting;
    [SerializeField]
    private Transform m_lumiSpawnPos;
    [SerializeField]
    private Transform[] m_lumiStartPos;
    [SerializeField]
    private Transform m_lumiLeavePos;
    [SerializeField]
    private bool m_debugDrawRaycast = false;
    
    /// <summary>
    /// Pairs a candidate move direction with the wall hit found along it, so the destination can be
    /// placed between a minimum distance and the wall.
    /// </summary>
    public struct RaycastInfo
    {
        public Vector3 direction;
        public RaycastHit raycastHit;

        public RaycastInfo(Vector3 direction, RaycastHit raycastHit)
        {
            this.direction = direction;
            this.raycastHit = raycastHit;
        }
    }

    #endregion PARAMETERS

    #region PROPERTIES
    public string m_eventId = string.Empty;
    /// <summary>
    /// True from the moment the lumi is sent in until the countdown ends or a forced stop; while
    /// true, charge is frozen.
    /// </summary>
    public bool IsGamePlayable { get => m_isGamePlayable; }
    public Transform BulbyTrans
    {
        get
        {
            return m_lumi.transform;
        }
    }

    public RainbowLumi Bulby
    {
        get
        {
            return m_lumi;
        }
    }

    public TimerCooldown m_gameplayTimer;
    public bool m_isNotifySet;

    public float ChargeProgress
    {
        get
        {
            return m_chargeProgress;
        }
        set
        {
            m_chargeProgress = value;
        }
    }

    /// <summary>
    /// Charge is clamped to the total in AddChargeProgress, so reaching exactly the total counts as
    /// complete.
    /// </summary>
    public bool IsChargeComplete
    {
        get
        {
            return m_chargeProgress >= m_gameSetting.m_gameTotalCharge;
        }
    }
    #endregion PROPERTIES

    #region VARIABLES
    /// <summary>
    /// Walls farther than this along a direction are not hit, so that direction cannot be chosen
    /// for a move.
    /// </summary>
    private const float RAYCAST_LENGTH = 7f;
    /// <summary>
    /// The circle is split into 16 steps of 22.5 degrees, but the straight up and down steps are
    /// dropped, leaving 14 directions.
    /// </summary>
    private const int RAYCAST_DIR_COUNT = 16;
    private const float FULL_CIRCLE_DEGREE = 360f;
    private float m_degree;
    private List<Vector3> m_directions = new List<Vector3>();
    private List<RaycastInfo> m_validRaycastInfo = new List<RaycastInfo>();

    private RainbowLumi m_lumi;
    private List<Bean> m_beans = new List<Bean>();
    private List<Bean> m_beanPool = new List<Bean>();

    private bool m_autoCollectBean = true;
    private bool m_autoMoveAllowed = true;
    private Coroutine m_autoMoveCoroutine;

    /// <summary>
    /// Charge stays between zero and the setting's total; anything at or above the total triggers
    /// the lumi's entrance.
    /// </summary>
    private ObscuredFloat m_chargeProgress = 0;
    private bool m_isGameStarted;
    private bool m_isLiveOpsButtonCreated;
    private bool m_isGamePlayable;
    private float m_passiveChargeTimeElapsed;
    private int m_tapCount;

    /// <summary>
    /// Score earned by clicks since the last collection; it is uploaded and zeroed in CollectBean.
    /// </summary>
    private ObscuredInt m_scoreToAdd = 0;
    private ObscuredInt m_scoreMultiplier = 1;
    private ObscuredInt m_defaultScoreMultiplier = 1;
    private ObscuredInt m_scoreBase = 1;
    private const string LN_EVENT_END_KEY = "LIVE_OPS_EVENT_END";

    private bool m_isInit;

    private WaitForSeconds m_disableClickWFS;
    private WaitForSeconds m_autoMoveWFS;

    /// <summary>
    /// Directions are built once from the first target's orientation and then reused for every
    /// later move.
    /// </summary>
    private bool m_isDirectionCached = false;
    #endregion VARIABLES

    /// <summary>
    /// Server time at the last pause; it stays set after resume, so a resume with no recorded pause
    /// counts from the current time.
    /// </summary>
    private DateTime? applicationPauseTime = null;

    public Action OnClickLumi;
    public Action OnLumiDashComplete;

    /// <summary>
    /// Allows at most one bonus pop-up per lumi appearance; MoveInLumi clears it.
    /// </summary>
    public bool m_promptedBonus;

    #region METHODS
    private void Awake()
    {
        // 360 / 16 gives a 22.5 degree step between raycast directions.
        m_degree = FULL_CIRCLE_DEGREE / RAYCAST_DIR_COUNT;
        // The timer object is created here so OnEnable, which runs after Awake, can attach its
        // callbacks.
        m_gameplayTimer = new TimerCooldown(false, true);
    }

    private void OnEnable()
    {
        m_gameplayTimer.SetUpdateCompleteCallback(OnGameplayTimerEnd);
        m_gameplayTimer.SetUpdateSecondCallback(OnGamePlaySecond);

        // Init ran before this object was disabled: the handlers that OnDisable dropped come back.
        if (m_isInit)
        {
            StageManager.Instance.m_onTap += StageManager_OnTap;
            ManagerBase<LiveOpsTokenHunt>.Instance.m_onResultAvailable += LiveOpsTokenHunt_OnResultAvailable;
            ManagerBase<LiveOpsTokenHunt>.Instance.m_onPlayerRankUp += LiveOpsTokenHunt_OnPlayerRankUp;
        }
    }

    /// <summary>
    /// Removing a handler that was never added does nothing in C#, so this is harmless even when
    /// Init never subscribed.
    /// </summary>
    private void OnDisable()
    {
        m_gameplayTimer.RemoveUpdateCompleteCallback(OnGameplayTimerEnd);
        m_gameplayTimer.RemoveUpdateSecondCallback(OnGamePlaySecond);

        StageManager.Instance.m_onTap -= StageManager_OnTap;
        ManagerBase<LiveOpsTokenHunt>.Instance.m_onResultAvailable -= LiveOpsTokenHunt_OnResultAvailable;
        ManagerBase<LiveOpsTokenHunt>.Instance.m_onPlayerRankUp -= LiveOpsTokenHunt_OnPlayerRankUp;
    }

    private void Update()
    {
        PassiveCharge();

        // Debug key combination that clicks the lumi, allowed only once the game has started.
        if (Input.GetKeyDown(KeyCode.RightShift) && Input.GetKeyDown(KeyCode.U) && m_isGameStarted)
        {
            m_lumi.OnClickLumi();
        }
    }
    /// <summary>
    /// Init does its work only once and only when the token hunt is active; later calls just mark
    /// the game as started.
    /// </summary>
    public void StartGame()
    {
        Init();
        m_isGameStarted = true;
    }

    private void Init()
    {
        // Guards against a second lumi, a second pool and duplicate event handlers.
        if (m_isInit)
            return;

        CreateLiveOpsButton();

        // When the event is inactive nothing is set up and m_isInit stays false, so a later
        // StartGame tries again.
        if (ManagerBase<LiveOpsTokenHunt>.Instance.IsActive)
        {
            StageManager.Instance.m_onTap += StageManager_OnTap;

            ManagerBase<LiveOpsTokenHunt>.Instance.m_onResultAvailable += LiveOpsTokenHunt_OnResultAvailable;
            ManagerBase<LiveOpsTokenHunt>.Instance.m_onPlayerRankUp += LiveOpsTokenHunt_OnPlayerRankUp;

            m_beans.Clear();
            CreateBeanPool();

            m_scoreToAdd = 0;
            m_tapCount = 0;

            m_lumi = Instantiate(m_gameSetting.m_lumiPrefab, m_lumiSpawnPos.position, m_lumiSpawnPos.rotation);
            m_lumi.Setup(this);

            // Offline charge is the seconds since last login times the passive rate, given only
            // after the event tutorial is complete.
            AddChargeProgress(ManagerBase<LiveOpsTokenHunt>.Instance.IsTutorialComplete ? CalculateOfflineCharge(ManagerBase<PlayerManager>.Instance.m_lastLoginDate) : 0);
            UpdateChargeProgressUI();

            TrySetLocalNotification();

            m_disableClickWFS = new WaitForSeconds(m_gameSetting.m_lumiDisableClickDuration);
            m_autoMoveWFS = new WaitForSeconds(m_gameSetting.m_lumiAutoMoveDuration);

            // Both flags are reset so the lumi wanders and beans are auto-collected unless other
            // code turns this off later.
            m_autoCollectBean = true;
            m_autoMoveAllowed = true;

            m_isInit = true;
        }
    }

    private void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            // Pauses before the stage game starts are ignored, so no charge is counted for them.
            if (!StageManager.Instance.m_gameStarted) return;

            // With no recorded pause, the current time is used, which adds zero seconds of charge.
            applicationPauseTime = applicationPauseTime ?? MonoSingleton<TimeManager>.Instance.ServerUtcTime;
            if (ManagerBase<LiveOpsTokenHunt>.Instance.IsActive && ManagerBase<LiveOpsTokenHunt>.Instance.IsTutorialComplete)
            {
                AddChargeProgress(CalculateOfflineCharge(applicationPauseTime.Value));
                UpdateChargeProgressUI();
            }
        }
        else
        {
            applicationPauseTime = MonoSingleton<TimeManager>.Instance.ServerUtcTime;
        }
    }

    private void LiveOpsTokenHunt_OnResultAvailable()
    {
        if (ManagerBase<LiveOpsTokenHunt>.Instance.IsRewardAvailable)
            StageManagerUI.Instance.m_liveOpsButtonUI.ActivateReminder(true);

        // When the event has ended, the button is hidden unless a reward is still waiting, and the
        // mini-game stops.
        if (!ManagerBase<LiveOpsTokenHunt>.Instance.IsActive)
        {
            if (!ManagerBase<LiveOpsTokenHunt>.Instance.IsRewardAvailable)
                StageManagerUI.Instance.DisplayLiveOpsButtonUI(false, false);

            EndGame();
        }
    }

    private void LiveOpsTokenHunt_OnPlayerRankUp()
    {
        StageManagerUI.Instance.m_liveOpsButtonUI.SetRankUpIcon(ManagerBase<LiveOpsTokenHunt>.Instance.MyMember.RankSpriteName);
        StageManagerUI.Instance.m_liveOpsButtonUI.PlayRankUpEffect();
    }

    public void EndGame()
    {
        ForceStopGame();
        m_isGameStarted = false;
    }

    /// <summary>
    /// The first click of a round starts the countdown, unless an unprompted bonus spawn is due, in
    /// which case only the pop-up is shown and the click does nothing else.
    /// </summary>
    public void ClickLumi()
    {
        if (!m_gameplayTimer.CountDownStarted)
        {
            if (!m_promptedBonus && ManagerBase<LiveOpsTokenHunt>.Instance.GetNextSpawnType())
            {
                ManagerBase<LiveOpsTokenHunt>.Instance.SpawnBonusPopUp();
                return;
            }
            m_gameplayTimer.Refresh(m_gameSetting.m_gameplayDuration);
        }

        // Wandering is stopped so the dash tween is not overridden by an auto-move tween.
        StopAutoMove();
        m_lumi.SetClickable(false);

        // With multiplier 3 and base 1, three beans spawn and the pending score rises by 3.
        SpawnBean(m_scoreMultiplier);
        m_scoreToAdd += m_scoreBase * m_scoreMultiplier;

        // Clicks stay disabled for the configured delay so one tap cannot count twice during the
        // dash.
        StartCoroutine(DisableClickCoroutine());

        // After the dash, wandering resumes and listeners learn that the dash is over.
        RandomMove(m_gameSetting.m_lumiDashDuration, () =>
        {
            StartAutoMove();
            OnLumiDashComplete?.Invoke();
        });

        (ManagerBase<BirdManager>.Instance).SetBlockAds(true);

        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.LIVE_OPS_BULBY_TAP);

        m_lumi.DropGold(ManagerBase<LiveOpsTokenHunt>.Instance.GetBulbyStardust);

        m_tapCount++;

        OnClickLumi?.Invoke();
    }

    /// <summary>
    /// Any multiplier above the default turns the lumi into its bonus look with a sound; the
    /// default or lower restores the normal look.
    /// </summary>
    public void SetScoreMultiplier(ObscuredInt newMultiplier)
    {
        m_scoreMultiplier = newMultiplier;
        if (newMultiplier > m_defaultScoreMultiplier)
        {
            m_lumi.SetType(RainbowLumi.LUMI_TYPE.Bonus);
            ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.LIVE_OPS_BULBY_BONUS);
        }
        else m_lumi.SetType(RainbowLumi.LUMI_TYPE.Normal);
    }

    private IEnumerator DisableClickCoroutine()
    {
        yield return m_disableClickWFS;
        // Clicking is not re-enabled if the round ended while clicks were disabled.
        if (m_isGamePlayable)
            m_lumi.SetClickable(true);
    }

    /// <summary>
    /// Each screen tap adds the tap charge rate, but only after the game has started, while active
    /// spawning is enabled and before the meter is full.
    /// </summary>
    private void StageManager_OnTap()
    {
        if (m_isGameStarted)
        {
            if (!ManagerBase<LiveOpsTokenHunt>.Instance.IsActiveSpawnEnable)
                return;

            if (IsChargeComplete)
                return;

            AddChargeProgress(m_gameSetting.m_gameTapChargeRate);
            UpdateChargeProgressUI();
        }
    }

    private void SpawnBean(ObscuredInt count)
    {
        Vector3 pos = m_lumi.transform.position;
        // Beans start one unit along z from the lumi's position.
        pos.z += 1f;
        for (int i = 0; i < count; i++)
        {
            Bean bean = GetBeanFromPool(pos, m_lumi.transform.rotation);
            bean.StartSpawnEffect();
            m_beans.Add(bean);
        }
    }

    /// <summary>
    /// Charge is added once per second of elapsed frame time; any time over one second at the tick
    /// is dropped.
    /// </summary>
    private void PassiveCharge()
    {
        if (m_isGameStarted)
        {
            if (!ManagerBase<LiveOpsTokenHunt>.Instance.IsActive || !ManagerBase<LiveOpsTokenHunt>.Instance.IsPassiveSpawnEnable)
                return;

            if (IsChargeComplete)
                return;

            m_passiveChargeTimeElapsed += Time.deltaTime;
            if (m_passiveChargeTimeElapsed >= 1f)
            {
                if (m_chargeProgress <= m_gameSetting.m_gameTotalCharge)
                {
                    AddChargeProgress(m_gameSetting.m_gamePassiveChargeRate);
                    UpdateChargeProgressUI();
                }

                m_passiveChargeTimeElapsed = 0f;
            }
        }
    }

    /// <summary>
    /// Example with a total of 100: at 95, adding 10 gives 105, which is clamped to 100 and sends
    /// the lumi in. That sets m_isGamePlayable, so every later call returns early until the round
    /// ends.
    /// </summary>
    private void AddChargeProgress(float amount)
    {
        if (m_isGamePlayable)
            return;

        float totalCharge = m_gameSetting.m_gameTotalCharge;
        // Adding happens only below the total; negative amounts can lower the charge, and the
        // floor below stops at zero.
        if (m_chargeProgress < totalCharge)
            m_chargeProgress += amount;

        if (m_chargeProgress < 0)
            m_chargeProgress = 0;

        if (m_chargeProgress > totalCharge)
            m_chargeProgress = totalCharge;
        
        // While the event needs a login, a full meter waits without sending the lumi in; a later
        // add retries.
        if (!ManagerBase<LiveOpsTokenHunt>.Instance.NeedsLogin && m_chargeProgress >= totalCharge)
        {
            if (!ManagerBase<PrestigeManager>.Instance.isPrestiging)
                ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.LIVE_OPS_BULBY_SPAWN);

            MoveInLumi();
        }
    }

    private void UpdateChargeProgressUI()
    {
        // The button shows a fraction from 0 to 1, for example 30 of 120 as 0.25.
        StageManagerUI.Instance.m_liveOpsButtonUI.UpdateProgress(m_chargeProgress / m_gameSetting.m_gameTotalCharge);
    }

    /// <summary>
    /// Runs each countdown second; if a tutorial starts mid-round, the round is stopped and
    /// restarted once the tutorial ends.
    /// </summary>
    private void OnGamePlaySecond()
    {
        if (ManagerBase<LiveOpsTokenHunt>.Instance.IsTutorialComplete && ManagerBase<TutorialManager>.Instance.m_tutorialIsRunning)
        {
            ForceStopGame();
            StartCoroutine(RestartGame());
            return;
        }
    }

    /// <summary>
    /// Polls once per frame until the tutorial finishes, then refills the meter, which sends the
    /// lumi in again.
    /// </summary>
    private IEnumerator RestartGame()
    {
        while (ManagerBase<TutorialManager>.Instance.m_tutorialIsRunning)
        {
            yield return null;
        }

        ForceStartGame();
        yield break;
    }

    /// <summary>
    /// Ends a round: the lumi leaves, beans are collected only when auto-collect is on, the meter
    /// empties and charging can start again.
    /// </summary>
    private void OnGameplayTimerEnd()
    {
        StopAutoMove();
        m_lumi.SetClickable(false);
        m_lumi.MoveTo(m_lumiLeavePos.position, m_gameSetting.m_lumiMoveDuration, Ease.OutSine);

        m_tapCount = 0;
        TrySetLocalNotification();

        if (m_autoCollectBean)
            CollectBean();

        StageManagerUI.Instance.m_liveOpsButtonUI.StopRotateEffect();
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.LIVE_OPS_BULBY_EXIT);
        ManagerBase<BirdManager>.Instance.SetBlockAds(false);

        m_chargeProgress = 0;
        m_isGamePlayable = false;
    }

    /// <summary>
    /// Keeps one end-of-event notification per event id; a new event id clears the flag so a new
    /// notification can be set.
    /// </summary>
    private void TrySetLocalNotification()
    {
        m_isNotifySet = (m_eventId == ManagerBase<LiveOpsTokenHunt>.Instance.m_eventId) && m_isNotifySet;
        if (!m_isNotifySet)
        {
            // The notification is set only when the player has pending score or tokens, and fires
            // at local time plus the event's remaining time.
            if (m_scoreToAdd > 0 || ManagerBase<LiveOpsTokenHunt>.Instance.MyMember.m_token > 0)
            {
                DateTime notifyTime = MonoSingleton<TimeManager>.Instance.GetLocalTimeZone().Add(ManagerBase<LiveOpsTokenHunt>.Instance.RemainingTimeSpan);
                PluginAgent.Instance.setNotification(
                    Language.Get("localnotify_title", "LiveOpsTokenHunt"),
                    Language.Get("localnotify_desc", "LiveOpsTokenHunt"),
                    notifyTime,
                    LN_EVENT_END_KEY, 2, "icon_not");

                m_isNotifySet = true;
                m_eventId = ManagerBase<LiveOpsTokenHunt>.Instance.m_eventId;
            }
        }
    }

    /// <summary>
    /// Starts a round: the lumi flies to a random start point and becomes clickable and wandering
    /// only when that move completes.
    /// </summary>
    private void MoveInLumi()
    {
        if (m_lumi == null)
            return;

        m_lumi.MoveTo(m_lumiStartPos[UnityEngine.Random.Range(0, m_lumiStartPos.Length)].position, m_gameSetting.m_lumiMoveDuration, Ease.Linear, true, () =>
        {
            StartAutoMove();
            m_lumi.SetClickable(true);
        });
        StageManagerUI.Instance.m_liveOpsButtonUI.PlayRotateEffect();

        m_isGamePlayable = true;
        // Each round starts at the default multiplier, with the normal lumi look.
        SetScoreMultiplier(m_defaultScoreMultiplier);
        m_promptedBonus = false;

        SaveSystem.SaveGame();
    }

    /// <summary>
    /// Example: 120 seconds since the given date at a passive rate of 0.5 gives 60 charge, which
    /// AddChargeProgress clamps to the total.
    /// </summary>
    private float CalculateOfflineCharge(DateTime lastDate)
    {
        return ((float)(MonoSingleton<TimeManager>.Instance.ServerUtcTime - lastDate).TotalSeconds) * m_gameSetting.m_gamePassiveChargeRate;
    }

    public void SetAutoCollectBean(bool autoCollect)
    {
        m_autoCollectBean = autoCollect;
    }

    /// <summary>
    /// Sends every spawned bean toward the live-ops button, or toward the panel slot the button
    /// would occupy if it has not been created, and uploads pending score.
    /// </summary>
    public void CollectBean()
    {
        GameObject btn = StageManagerUI.Instance.m_liveOpsButtonUI.gameObject;
        Vector3 targetPos = m_isLiveOpsButtonCreated ? btn.transform.position : StageManagerUI.Instance.m_leftPanel.GetNextEmergePosition(btn);

        float delayDelta = 0.5f;
        for (int i = 0; i < m_beans.Count; i++)
        {
            Bean bean = m_beans[i];
            // The first bean leaves after 0.5 seconds and the rest after a random 0.5 to 0.65
            // seconds, so they arrive staggered.
            float delay = i == 0 ? delayDelta : UnityEngine.Random.Range(delayDelta, 0.65f);
            // The bean variable is declared inside the loop, so each callback returns its own bean
            // to the pool.
            bean.MoveTo(targetPos, delay, () =>
            {
                ReturnBeanToPool(bean);
            });
        }

        if (m_scoreToAdd > 0)
        {
            // The button's point effect is shown after the first bean's delay, and pending score
            // is zeroed so it is uploaded only once.
            StartCoroutine(ReceivePointCoroutine(delayDelta));
            ManagerBase<LiveOpsTokenHunt>.Instance.UploadTokenHuntScore(m_scoreToAdd, OnUploadTokenScore);
            m_scoreToAdd = 0;
        }

        // The list is cleared now; the beans stay active until their move callbacks deactivate
        // them.
        m_beans.Clear();
    }

    private void OnUploadTokenScore(bool success)
    {
        if (success)
            SaveSystem.SaveGame();
    }

    private IEnumerator ReceivePointCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        StageManagerUI.Instance.m_liveOpsButtonUI.OnReceivePoint();
    }

    private void CreateLiveOpsButton()
    {
        if (!m_isLiveOpsButtonCreated && ManagerBase<LiveOpsTokenHunt>.Instance.CanButtonDisplay)
        {
            StageManagerUI.Instance.DisplayLiveOpsButtonUI(true, true);
            StageManagerUI.Instance.m_liveOpsButtonUI.ActivateReminder(ManagerBase<LiveOpsTokenHunt>.Instance.IsRewardAvailable);
            m_isLiveOpsButtonCreated = true;
        }
    }

    public void SetAllowAutoMove(bool enable)
    {
        m_autoMoveAllowed = enable;
    }

    /// <summary>
    /// Stores the coroutine so StopAutoMove can stop this exact loop.
    /// </summary>
    public void StartAutoMove()
    {
        if (m_autoMoveAllowed)
            m_autoMoveCoroutine = StartCoroutine(AutoMoveCoroutine());
    }

    /// <summary>
    /// Stops the wander loop and also any tween in progress on the lumi, so the next MoveTo starts
    /// from rest.
    /// </summary>
    public void StopAutoMove()
    {
        if (m_autoMoveCoroutine != null)
        {
            StopCoroutine(m_autoMoveCoroutine);
            m_autoMoveCoroutine = null;
        }

        m_lumi.StopMove();
    }

    /// <summary>
    /// Starts a new random move every auto-move duration; the loop runs until StopAutoMove.
    /// </summary>
    private IEnumerator AutoMoveCoroutine()
    {
        while (true)
        {
            RandomAutoMove(m_gameSetting.m_lumiAutoMoveDuration);
            yield return m_autoMoveWFS;
        }
    }

    private void RandomAutoMove(float duration)
    {
        m_lumi.MoveTo(GetRandomPositionAroundTarget(m_lumi.transform), duration, Ease.Linear);
    }

    /// <summary>
    /// Unlike the linear wander, the dash eases out and runs a callback when it completes.
    /// </summary>
    private void RandomMove(float duration, TweenCallback callback)
    {
        m_lumi.MoveTo(GetRandomPositionAroundTarget(m_lumi.transform), duration, Ease.OutQuart, false, callback);
    }

    /// <summary>
    /// Raycasts from the current position in each cached direction, then picks a destination from
    /// the directions that have room.
    /// </summary>
    private Vector3 GetRandomPositionAroundTarget(Transform target)
    {
        if (!m_isDirectionCached)
        {
            CalculateDirections(target);
            m_isDirectionCached = true;
        }
        
        DrawLines(target.position);
        CheckForHits(target.position);

        return CalculateRandomPosition(target.position);
    }

    private void CalculateDirections(Transform trans)
    {
        m_directions.Clear();
        
        float dirDegree = 0f;
        for (int i = 0; i < RAYCAST_DIR_COUNT; i++)
        {
            // Angles 0 and 180 are skipped, so the lumi never moves straight along the target's up
            // or down axis.
            if (Math.Abs(dirDegree) > Mathf.Epsilon && Math.Abs(dirDegree - 180f) > Mathf.Epsilon)
            {
                float dirX = Mathf.Cos(dirDegree * Mathf.Deg2Rad);
                float dirY = Mathf.Sin(dirDegree * Mathf.Deg2Rad);
                // Cosine is applied to the up axis and sine to the right axis, so 90 degrees
                // points along right.
                m_directions.Add((trans.up * dirX) + (trans.right * dirY));
            }

            dirDegree += m_degree;
        }
    }

    private void DrawLines(Vector3 pos)
    {
        if (!m_debugDrawRaycast)
        {
            return;
        }
        for (int i = 0; i < m_directions.Count; i++)
            Debug.DrawLine(pos, pos + m_directions[i] * RAYCAST_LENGTH, Color.green, 1f);
    }

    private void CheckForHits(Vector3 pos)
    {
        m_validRaycastInfo.Clear();
        
        for (int i = 0; i < m_directions.Count; i++)
        {
            RaycastHit raycastHit;
            // Only a direction with a wall within 7 units counts, and only if the wall is at least
            // the minimum move plus the wall offset away; open directions are not used.
            if (Physics.Raycast(pos, m_directions[i], out raycastHit, RAYCAST_LENGTH, (int)m_gameSetting.m_wallLayerMask)
                && raycastHit.distance >= m_gameSetting.m_minMoveDistance + m_gameSetting.m_wallHitOffset) 
                m_validRaycastInfo.Add(new RaycastInfo(m_directions[i], raycastHit));
        }
    }

    /// <summary>
    /// Example along direction (1,0) from the origin with minimum 1, offset 0.5 and a wall at 4:
    /// the range is x from 1 to 3.5, and a maximum of 2 cuts it to 1 to 2.
    /// </summary>
    private Vector3 CalculateRandomPosition(Vector3 pos)
    {
        Vector3 destination;

        if (m_validRaycastInfo.Count > 0)
        {
            var randomIndex = UnityEngine.Random.Range(0, m_validRaycastInfo.Count);
            
            var lowerLimitPos = pos + m_validRaycastInfo[randomIndex].direction * m_gameSetting.m_minMoveDistance;
            
            var upperLimitPos = m_validRaycastInfo[randomIndex].raycastHit.point - m_validRaycastInfo[randomIndex].direction * m_gameSetting.m_wallHitOffset;
            if ((upperLimitPos - pos).sqrMagnitude > m_gameSetting.m_maxMoveDistance * m_gameSetting.m_maxMoveDistance)
                upperLimitPos = pos + m_validRaycastInfo[randomIndex].direction * m_gameSetting.m_maxMoveDistance;
            
            // X and y are drawn separately within the bounds, and z is kept at the current depth.
            destination = new Vector3(UnityEngine.Random.Range(lowerLimitPos.x, upperLimitPos.x), UnityEngine.Random.Range(lowerLimitPos.y, upperLimitPos.y), pos.z);
        }
        else
        {
            // When no direction has room, the lumi moves the minimum distance along any cached
            // direction.
            int index = UnityEngine.Random.Range(0, m_directions.Count);
            destination = pos + m_directions[index] * m_gameSetting.m_minMoveDistance;
        }

        return destination;
    }

    /// <summary>
    /// Twenty inactive beans are made ahead of time as children of this object.
    /// </summary>
    private void CreateBeanPool()
    {
        int poolCount = 20;
        for (int i = 0; i < poolCount; i++)
        {
            Bean bean = SpawnBean(transform.position, transform.rotation);
            bean.gameObject.SetActive(false);
            m_beanPool.Add(bean);
        }
    }

    private Bean SpawnBean(Vector3 spawnPos, Quaternion spawnRot)
    {
        return Instantiate(m_gameSetting.m_beanPrefab, spawnPos, spawnRot, transform);
    }

    /// <summary>
    /// Reuses the first inactive bean; if every bean is in use, the pool grows by one new bean.
    /// </summary>
    private Bean GetBeanFromPool(Vector3 startPos, Quaternion startRot)
    {
        for (int i = 0; i < m_beanPool.Count; i++)
        {
            if (!m_beanPool[i].gameObject.activeInHierarchy)
            {
                m_beanPool[i].transform.position = startPos;
                m_beanPool[i].transform.rotation = startRot;
                m_beanPool[i].gameObject.SetActive(true);

                return m_beanPool[i];
            }
        }

        Bean bean = SpawnBean(startPos, startRot);
        m_beanPool.Add(bean);
        return bean;
    }

    /// <summary>
    /// Deactivating is enough to return a bean, because GetBeanFromPool looks for inactive ones.
    /// </summary>
    private void ReturnBeanToPool(Bean bean)
    {
        bean.gameObject.SetActive(false);
    }
    #endregion METHODS

    #region CHEATS

    public void CheatChargeRate()
    {
    }

    /// <summary>
    /// For example, 0.5 adds half the total charge; nothing is added while a round is playable.
    /// </summary>
    public void ForceChargeFill(float fillPercent)
    {
        AddChargeProgress(m_gameSetting.m_gameTotalCharge * fillPercent);
        UpdateChargeProgressUI();
    }

    /// <summary>
    /// Fills the meter at once, which starts a round through AddChargeProgress.
    /// </summary>
    public void ForceStartGame()
    {
        AddChargeProgress(m_gameSetting.m_gameTotalCharge);
        UpdateChargeProgressUI();
    }

    /// <summary>
    /// Unlike the timer's end, this always collects beans and stops the countdown, but it does not
    /// reset the tap count or the notification.
    /// </summary>
    public void ForceStopGame()
    {
        StopAutoMove();
        CollectBean();

        m_lumi.SetClickable(false);
        m_lumi.MoveTo(m_lumiLeavePos.position, m_gameSetting.m_lumiMoveDuration, Ease.OutSine);

        StageManagerUI.Instance.m_liveOpsButtonUI.StopRotateEffect();

        m_chargeProgress = 0;
        
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.LIVE_OPS_BULBY_EXIT);

        m_isGamePlayable = false;
        m_gameplayTimer.Stop();

        ManagerBase<BirdManager>.Instance.SetBlockAds(false);
    }
    #endregion CHEATS
}
