/*
 * Runs the main battle scene: a small state machine (Fighting, MonsterDied, Moving, Flying,
 * Prestige) whose changes SetState sends out through m_onChangeState, two sets of background
 * layers that scroll and swap, tap input turned into attacks and bonus clicks, and the boss timer.
 * InitManager caches layer positions, and StartGame then restores UI and managers from saved
 * flags, loads the current area and spawns the first monster. ProgressForward raises progress and
 * either scrolls texture offsets while the next monster spawns or, after a Boss, slides the other
 * layer set in through LoadNextArea. CombatReady returns the state to Fighting. Leaving a boss
 * enters limbo, a shader and overlay effect run by coroutines. m_transitionDistList holds one
 * scroll offset per layer, is shared by every scroll routine and is saved with the current area.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Manages the world and actions in battle.
/// </summary>
public class StageManager : ManagerBase<StageManager>, ISaveGameDataHandler
{
    /// <summary>
    /// Selects the active scene. ChangeScene switches camera, SFX channel and main-scene pausing by
    /// this value.
    /// </summary>
    public enum GAME_MODE
    {
        Main,
        GuildBoss
    }

    /// <summary>
    /// Kinds of spawn handled by the stage. Nothing in this class reads the value.
    /// </summary>
    public enum SPAWN_TYPE
    {
        Normal,
        CorruptedLumiLantern,
        Turtie
    }

    /// <summary>
    /// Phase of the battle loop. SetState assigns it and raises m_onChangeState. StartGame and
    /// InitPrestigeEnvironment assign Prestige directly, so listeners get no callback for that
    /// change.
    /// </summary>
    public enum STATE
    {
        Fighting,
        MonsterDied,
        Moving,
        Flying,
        Prestige
    }

    public GAME_MODE m_gameMode = GAME_MODE.Main;
    public STATE m_currState = STATE.Fighting;

    // Shared
    [Header("General")]
    public Color m_normalBgCamColor;
    /// <summary>
    /// Camera clear colour used while in limbo. SetLimbo swaps between this and m_normalBgCamColor.
    /// </summary>
    public Color m_limboBgCamColor;
    public Transform m_playerPos;
    public Collider m_tapCollider;
    public Collider m_goldenBirdCollider;
    public Collider m_blueBirdCollider;
    public GameObject m_prestigeBlocker;
    /// <summary>
    /// m_minTapBound and m_maxTapBound span the rectangle that GetRandomPosition samples; only
    /// their x and y are used.
    /// </summary>
    public Transform m_minTapBound;
    public Transform m_maxTapBound;
    public Transform m_fairyMinBound;
    public Transform m_fairyMaxBound;
    public Transform m_goldenLeechPoint;
    public float m_tapRadius;
    public float m_randomTapCloseness;
    /// <summary>
    /// Outer radius of the half ring that GetAutoCreatureDestination picks points on; the inner
    /// radius is half of this.
    /// </summary>
    public float m_autoCreatureDestinationRadius = 5f;
    public Transform m_playerPivot;
    public Transform m_autoCreatureDestinationPivot;

    [Header("Backgrounds")]
    public MeshRenderer[] m_bgLayer1; // Foreground mesh renderers
    /// <summary>
    /// Second set of background renderers. It starts as the next (off-screen) set and trades roles
    /// with m_bgLayer1 after every area transition.
    /// </summary>
    public MeshRenderer[] m_bgLayer2;
    public MeshRenderer m_limboOverlay;

    /// <summary>
    /// Set currently on screen and set waiting to slide in. AreaTransitionRoutine swaps these two
    /// references, so after an odd number of area changes m_currBgLayers points at m_bgLayer2.
    /// </summary>
    private MeshRenderer[] m_currBgLayers;
    private MeshRenderer[] m_nextBgLayers;
    private MeshRenderer[] m_limboRenderers;
    /// <summary>
    /// World-size factor for the layers. AreaTransitionRoutine multiplies its translate speed by
    /// this value.
    /// </summary>
    public float m_bgSize;
    /// <summary>
    /// One horizontal texture offset per background layer, kept in the range 0 to 1 by wrapping.
    /// Every scroll routine advances it, and LoadArea and LoadNextArea apply it to fresh textures
    /// so a new area starts where the scroll left off. Its length is four, set in InitManager, so
    /// no layer set may hold more than four renderers.
    /// </summary>
    public float[] m_transitionDistList;
    public float m_transitionSpd = 1f;

    /// <summary>
    /// Seconds for the limbo shader progress to go from 0 to 1, and seconds for the overlay to fade
    /// fully in or out.
    /// </summary>
    private float m_limboTransitionTimeTaken = 1f;
    private float m_limboOverlayFadeDuration = 1f;

    /// <summary>
    /// Masks for tap raycasts: m_checkTapRayLayer finds the main tap collider,
    /// m_allTappableObjLayer gathers every tappable object under the finger, and the bird, coin and
    /// lumi masks decide which handler each hit gets.
    /// </summary>
    public LayerMask m_checkTapRayLayer;
    public LayerMask m_allTappableObjLayer;
    public LayerMask m_birdLayer;
    public LayerMask m_coinLayer;
    public LayerMask m_petLayer;
    public LayerMask m_liveOpsLumiLayer;

    // Generate tap position stuffs
    private float m_halfTapRadius;
    private Vector3 m_tapPosCache;

    // Action events
    public Callback m_onTap;
    /// <summary>
    /// Raised on every tap that lands on m_tapCollider, even when m_disableTap is set, while
    /// m_onTap fires only for taps that go on to attack and for each AutoTap.
    /// </summary>
    public Callback m_playerOnTap;

    // Private
    Coroutine m_timerCoroutine;

    // Communication
    public bool m_gameStarted;
    /// <summary>
    /// While true, BossTimerRoutine skips its countdown each frame without ending.
    /// SetMainSceneObjectActive also sets it during guild boss mode.
    /// </summary>
    public bool m_pauseBossTimer;

    // Transition
    Coroutine m_progressForwardRoutine;
    /// <summary>
    /// Handle of the running area slide, kept so ResetGamePlayEnvironment can stop it
    /// mid-transition.
    /// </summary>
    Coroutine m_areaTransitionRoutine;

    // Area
    public AREA_TYPE m_prevArea;
    /// <summary>
    /// Area whose textures and monsters are loaded. GetNextAreaType avoids both this and m_prevArea
    /// once the player is past level 20.
    /// </summary>
    public AREA_TYPE m_currArea;
    public GameObject m_areaTransitionLine;
    public ParticleSystem m_areaTransitionParticle;

    /// <summary>
    /// Blocks tap attacks and the tap sound in CheckTap, but bird, coin and lumi clicks under the
    /// finger still run.
    /// </summary>
    public bool m_disableTap;

    // Limbo
    int m_limboProgressId;
    /// <summary>
    /// Current limbo shader progress from 0 (normal) to 1 (full limbo). LimboEffectRoutine moves it
    /// toward its target from wherever it stands, so a reversed transition continues smoothly.
    /// </summary>
    float m_limboProgressRange;
    Coroutine m_limboEffectRoutine;
    Coroutine m_limboOverlayRoutine;
    int m_limboColorId;
    Color m_limboColor;

    // Area
    Vector3[] m_bgAreaPositions1;
    /// <summary>
    /// Start positions of each layer in m_bgLayer1 and m_bgLayer2, captured in InitManager.
    /// LoadArea puts the current set back on m_bgAreaPositions1 and the next set on
    /// m_bgAreaPositions2 whichever physical set each reference holds.
    /// </summary>
    Vector3[] m_bgAreaPositions2;

    /// <summary>
    /// World position of the last accepted tap ray origin, written by CheckTap before m_onTap fires
    /// so listeners can read it.
    /// </summary>
    [HideInInspector]
    public Vector3 m_fingerPos;

    int m_creatureSpawnSeq = 0;

    public Vector3 m_autoTapFingerPos;

    // Queue Up
    [HideInInspector]
    public bool m_initiatedSwap;
    /// <summary>
    /// Pair of flags for a deferred boss swap: ResumeBoss sets m_initiatedSwap and clears
    /// m_readyToSwap, and WaitForReadyThenSwapToBoss waits until something else sets m_readyToSwap
    /// to true.
    /// </summary>
    [HideInInspector]
    public bool m_readyToSwap;

    /// <summary>
    /// Raised by SetState with the new state after m_currState has already been updated.
    /// </summary>
    public Callback<STATE> m_onChangeState;

    public Action OnShopUnlocked;

    [Header("Tutorial Stuffs")]
    private float m_tutTapTimeTravel;
    /// <summary>
    /// Remaining scroll distance for tutorial per-tap walking. AnimateBackgroundPerTap spends it at
    /// m_transitionSpd per second, and once it is zero or below AnimateProgressForwardPerTap does
    /// nothing.
    /// </summary>
    public float m_tutTapDistanceTravel = 1f;
    /// <summary>
    /// Tutorial spawn flags. CombatReady checks them in this order and handles only the first one
    /// that is true; only when all are false does it treat the current monster as a regular
    /// Monster.
    /// </summary>
    public bool m_capturingLumiTime;
    public bool m_cottageSpawnTime;
    public bool m_merchantFeySpawnTime;
    public bool m_tokenHuntFeySpawnTime;
    public bool m_turtieSpawnTime;
    public bool m_erebusTurtieSpawnTime;
    public bool m_towerOfLightTime;

    /// <summary>
    /// Set by LoadSaveGameData for saves at or below the quest expansion version, then used once
    /// and cleared in StartGame to show PromptGameChanges.
    /// </summary>
    public bool m_promptForQuestChange;

    /// <summary>
    /// Time.time of the last press seen by CheckTapSpeed, including presses it rejected.
    /// </summary>
    private float m_previousTapTime;

    /// <summary>
    /// Gate read by AutoSaveRoutineUpdate; while false, reaching a save threshold only clears the
    /// timers.
    /// </summary>
    public bool m_autoSaveEnable;

    private bool runBgTest;

    public bool m_purchaseEasterBundle;

    // **** IMPORTANT NOTE ***: MAX 4 LAYERS OF BG
    protected override void InitManager()
    {
        // Sizes the offsets for four layers, caches the start positions of both layer sets,
        // registers this instance under "STAGE_KEY" with the save system and prepares limbo shader
        // ids. It must run before LoadArea, the scroll routines and SetLimbo, which all read these
        // arrays.
        m_transitionDistList = new float[4];
        m_prestigeBlocker.SetActive(false);

        m_currBgLayers = m_bgLayer1;
        m_nextBgLayers = m_bgLayer2;

        // BG Area Setup
        m_bgAreaPositions1 = new Vector3[m_currBgLayers.Length];
        m_bgAreaPositions2 = new Vector3[m_nextBgLayers.Length];

        for(int i = 0; i < m_currBgLayers.Length; i++)
        {
            m_bgAreaPositions1[i] = m_currBgLayers[i].transform.position;
        }

        for (int i = 0; i < m_nextBgLayers.Length; i++)
        {
            m_bgAreaPositions2[i] = m_nextBgLayers[i].transform.position;
        }


        SaveSystem.RegisterSaveKey("STAGE_KEY", Instance);

        InitRenderingProperties();
    }

    protected override void StartManager()
    {
    }

    /// <summary>
    /// Shows the area in m_currArea with no animation: monsters for the area are loaded, the
    /// current layers get the area textures at the saved offsets and return to their start
    /// positions, the next set is hidden and reset, and any limbo overlay or shader effect is
    /// stopped and cleared to progress 0. StartGame and ResetGamePlayEnvironment use it to leave a
    /// clean scene.
    /// </summary>
    public void LoadArea()
    {
        AreaData areaData = AreaSettings.Instance.GetAreaData(m_currArea);

        ManagerBase<MonsterManager>.Instance.LoadAreaMonsters(areaData.m_areaType);

        m_areaTransitionLine.SetActive(false);
        m_areaTransitionParticle.Stop();

        for (int i = 0; i < m_currBgLayers.Length; i++)
        {
            m_currBgLayers[i].material.mainTexture = areaData.m_bgTextures[i];
            m_currBgLayers[i].material.mainTextureOffset = new Vector2(m_transitionDistList[i], 0);

            m_currBgLayers[i].transform.position = m_bgAreaPositions1[i];
            m_currBgLayers[i].gameObject.SetActive(true);
        }

        for (int i = 0; i < m_nextBgLayers.Length; i++)
        {
            m_nextBgLayers[i].gameObject.SetActive(false);
            m_nextBgLayers[i].transform.position = m_bgAreaPositions2[i];
        }

        // Stop overlay effect if there's any
        if (m_limboOverlayRoutine != null)
            StopCoroutine(m_limboOverlayRoutine);

        if (m_limboEffectRoutine != null)
            StopCoroutine(m_limboEffectRoutine);

        m_limboOverlay.gameObject.SetActive(false);

        // m_limboRenderers is set in InitRenderingProperties, so this check only matters if
        // LoadArea runs before InitManager.
        if (m_limboRenderers != null)
        {
            // Reset limbo effect
            m_limboProgressRange = 0.0f;
            SetLimboProgressRange(m_limboProgressRange);
        }

        m_areaTransitionLine.SetActive(false);
        m_areaTransitionParticle.Stop();
    }

    /// <summary>
    /// The only path that raises m_onChangeState, so state changes meant for listeners should go
    /// through here.
    /// </summary>
    void SetState(STATE newState)
    {
        m_currState = newState;

        if (m_onChangeState != null)
            m_onChangeState(newState);
    }

    public void OnMonsterDied()
    {
        SetState(STATE.MonsterDied);
    }

    /// <summary>
    /// Picks the area for the next stage. Up to level 20 the area follows the level in steps of
    /// five: level 13 gives index 13 / 5 = 2, level 20 gives index 4, clamped to the last enum
    /// value if the enum is shorter. Past level 20 it picks uniformly at random among areas other
    /// than the current and previous ones.
    /// </summary>
    AREA_TYPE GetNextAreaType()
    {
        AREA_TYPE[] areaTypes = (AREA_TYPE[])Enum.GetValues(typeof(AREA_TYPE));
        List<AREA_TYPE> validAreaForLoad = new List<AREA_TYPE>();

        AREA_TYPE areaTypeReturnTracker;

        // m_progress is cast to int before conversion, so any fractional part is dropped.
        int playerLevel = CalculationSystem.GetLevelFromProgress((int)ManagerBase<PlayerManager>.Instance.m_progress);

        if (playerLevel > 20)
        {
            for (int i = 0; i < areaTypes.Length; i++)
            {
                if (areaTypes[i] == m_prevArea || areaTypes[i] == m_currArea)
                    continue;

                validAreaForLoad.Add(areaTypes[i]);
            }

            // Random.Range with int bounds excludes the upper bound, so the index stays inside the
            // list.
            int randomIndex = UnityEngine.Random.Range(0, validAreaForLoad.Count);
            areaTypeReturnTracker = validAreaForLoad[randomIndex];
        }
        else
        {
            int areaIndex = playerLevel / 5;
            // For SAFETY. Avoid overflow of enum once the level maps past the valid areaTypes enum
            if (areaIndex < 0)         
                areaIndex = 0;
            else if (areaIndex > areaTypes.Length - 1)
                areaIndex = areaTypes.Length - 1;

            areaTypeReturnTracker = areaTypes[areaIndex];
        }

        return areaTypeReturnTracker;
    }

    /// <summary>
    /// Starts the fly-over to a new area after a boss: the state becomes Flying, the previous area
    /// is remembered, monsters and textures for the chosen area are loaded into the hidden layer
    /// set at the current offsets, that set is shown, and the player, queen hive and pet start
    /// their move animations before the slide coroutine runs.
    /// </summary>
    private void LoadNextArea()
    {
        SetState(STATE.Flying);
        m_prevArea = m_currArea;
        m_currArea = GetNextAreaType();
        AreaData areaData = AreaSettings.Instance.GetAreaData(m_currArea);

        ManagerBase<MonsterManager>.Instance.LoadAreaMonsters(areaData.m_areaType);

        for (int i = 0; i < m_nextBgLayers.Length; i++)
        {
            m_nextBgLayers[i].material.mainTexture = areaData.m_bgTextures[i];
            // The incoming layers use the same offsets as the outgoing ones, so both sets show
            // matching parallax positions as they slide.
            m_nextBgLayers[i].material.mainTextureOffset = new Vector2(m_transitionDistList[i], 0);
        }

        for (int i = 0; i < m_nextBgLayers.Length; i++)
        {
            m_nextBgLayers[i].gameObject.SetActive(true);
        }

        ManagerBase<PlayerManager>.Instance.m_queenHive.PlayJumpAnimation();
        ManagerBase<PlayerManager>.Instance.m_player.PlayAnimation(Player.ANIMATION_STATE.Jump);
        ManagerBase<PetManager>.Instance.m_playerPet.PlayRunAnimation();

        // The handle is kept so ResetGamePlayEnvironment can cut the slide short.
        m_areaTransitionRoutine = StartCoroutine(AreaTransitionRoutine());
    }

    /// <summary>
    /// Slides both layer sets left until the incoming foreground reaches where the outgoing
    /// foreground started, then swaps the set references and puts each physical set on the other
    /// set's start positions, so the new area sits where the old one was and the old set waits
    /// hidden on the right. The transition line is parented to the incoming foreground to travel
    /// with it and is put back afterwards.
    /// </summary>
    IEnumerator AreaTransitionRoutine()
    {
        m_areaTransitionParticle.Play();

        // A fixed 0.7 second pause before the slide, during which only the particles play.
        yield return new WaitForSeconds(0.7f);

        AudioManager.Instance.PlaySFX(AudioDefination.PLAYER_JUMP, (int)AudioManager.AUDIO_SOURCE_TYPE.SFX);

        AutoSpawnPowerUp tempRain = (AutoSpawnPowerUp)AbilityManager.Instance.GetMainPowerUp(ABILITY_TYPE.AutoSpawnPowerUp);
        tempRain.MoveRain();

        Vector3[] leftBgPositions = new Vector3[m_currBgLayers.Length];
        Vector3[] rightBgPositions = new Vector3[m_nextBgLayers.Length];

        for (int i = 0; i < m_currBgLayers.Length; i++)
            leftBgPositions[i] = m_currBgLayers[i].transform.position;

        for (int i = 0; i < m_nextBgLayers.Length; i++)
            rightBgPositions[i] = m_nextBgLayers[i].transform.position;

        Vector3 transitionLinePos = m_areaTransitionLine.transform.position;
        Transform previousParent = m_areaTransitionLine.transform.parent;

        m_areaTransitionLine.SetActive(true);
        m_areaTransitionLine.transform.parent = m_nextBgLayers[0].transform;
        // Stop position for the loop, read once before anything moves.
        float xEndPos = m_currBgLayers[0].transform.position.x;

        // offsetDrag scales only the texture scroll; transitionSpeed scales only the translate.
        // With m_transitionSpd 1 and m_bgSize 2 the layers move 1 × 6.6 × 2 = 13.2 units per
        // second.
        float offsetDrag = 1.0f;
        float transitionSpeed = 6.6f;

        Transform nextForegroundLayer = m_nextBgLayers[0].transform;
        // Keeps the outgoing set so it can become m_nextBgLayers after the swap.
        MeshRenderer[] cacheBgLayers = m_currBgLayers;

        // The loop assumes the incoming foreground starts to the right of xEndPos and moves left;
        // if it starts at or left of that point, the body never runs and the swap happens at once.
        while (nextForegroundLayer.transform.position.x > xEndPos)
        {
            for (int i = 0; i < m_transitionDistList.Length; i++)
            {
                // Parallax: layer i scrolls at 1 / (i + 1) of the base speed, so layers 0 to 3
                // move at 1, 1/2, 1/3 and 1/4. At m_transitionSpd 1 and 60 fps, layer 0 gains
                // about 0.0167 per frame.
                float diff = 1.0f / (i + 1);

                m_transitionDistList[i] += (m_transitionSpd * diff * offsetDrag) * Time.deltaTime;

                // Wraps the offset back into range: 1.02 loses its integer part 1 and becomes
                // 0.02. A value of exactly 1.0 is left as is.
                if (m_transitionDistList[i] > 1.0f)
                {
                    float integerPart = (int)m_transitionDistList[i];
                    m_transitionDistList[i] -= integerPart;
                }
            }
                                        
            for (int i = 0; i < m_currBgLayers.Length; i++)
            {
                m_currBgLayers[i].material.mainTextureOffset = new Vector2(m_transitionDistList[i], 0);
                m_currBgLayers[i].transform.Translate(Vector3.left * (m_transitionSpd * transitionSpeed * m_bgSize) * Time.deltaTime);
            }

            for (int i = 0; i < m_nextBgLayers.Length; i++)
            {
                m_nextBgLayers[i].material.mainTextureOffset = new Vector2(m_transitionDistList[i], 0);
                m_nextBgLayers[i].transform.Translate(Vector3.left * (m_transitionSpd * transitionSpeed * m_bgSize) * Time.deltaTime);
            }

            yield return null;
        }

        // Role swap: from here the arrays that were off-screen are the current ones, and the limbo
        // effect picks them up the next time SetLimbo(true) runs.
        m_currBgLayers = m_nextBgLayers;
        m_nextBgLayers = cacheBgLayers;

        // leftBgPositions came from the outgoing set before it moved, so the new current set lands
        // where the old one started, and rightBgPositions puts the old set where the new one
        // started.
        for (int i = 0; i < m_currBgLayers.Length; i++)
            m_currBgLayers[i].transform.position = leftBgPositions[i];

        for (int i = 0; i < m_nextBgLayers.Length; i++)
        {
            m_nextBgLayers[i].transform.position = rightBgPositions[i];
            m_nextBgLayers[i].gameObject.SetActive(false);
        }

        m_areaTransitionLine.transform.position = transitionLinePos;
        m_areaTransitionLine.transform.parent = previousParent;
        m_areaTransitionLine.SetActive(false);
        m_areaTransitionParticle.Stop();

        // Spawning the next monster waits until the slide has finished and the layers have been
        // reset.
        NewAreaTransitionEnd();

        AutoSpawnPowerUp tempSpawn = (AutoSpawnPowerUp)AbilityManager.Instance.GetMainPowerUp(ABILITY_TYPE.AutoSpawnPowerUp);
        tempSpawn.StopRainMove();
    }

    /// <summary>
    /// Spawns the next regular monster after an area change, except while a prestige is running or
    /// a daily monster has been summoned, whose flows handle spawning themselves.
    /// </summary>
    void NewAreaTransitionEnd()
    {
        // Spawn monster right after
        if (PrestigeManager.Instance.isPrestiging == false
            && DailyMonsterManager.Instance.summonedDailyMonster == false)
        {
            ManagerBase<MonsterManager>.Instance.SpawnNextMonster(null);
        }
    }

    /// <summary>
    /// Builds the running scene from loaded data. Saving is turned off for the whole setup so the
    /// chain of init calls cannot write a half-restored state, then turned back on and followed by
    /// one forced SaveGame(true). Tutorial flags unlock fairies and queens and decide which buttons
    /// show. Only after the prefix tutorial has ended does it start auto save, missions and birds,
    /// and either resume a saved prestige scene or show the start-of-game pop-ups.
    /// </summary>
    public void StartGame()
    {
        SaveSystem.IsSaveEnabled = false;     //THIS IS A GLOBAL SAVE FLAG

        MainCameraSystem.Init();
        MainCameraSystem.SwitchCamera(MainCameraSystem.CAMERA_TYPE.Main);

        LoadArea();

        m_gameStarted = true;

        StartCoroutine(TrackPlayedMinutes());

        ManagerBase<PlayerManager>.Instance.m_player.Init();
        ManagerBase<PlayerManager>.Instance.m_player.PlayAnimation(Player.ANIMATION_STATE.Idle);
        ManagerBase<StaffManager>.Instance.InitEquipStaff();
        ManagerBase<PetManager>.Instance.InitPet();

        // Tutorial flags unlock fairies by fixed index, so m_playerFairyList needs at least three
        // entries whenever m_prefixAwakenFairy is set. Unlocks are set before the Init loop so
        // each fairy initialises in its unlocked state.
        if (ManagerBase<TutorialManager>.Instance.m_prefixRedFairyIntro)
        {
            ManagerBase<PlayerManager>.Instance.m_playerFairyList[0].m_fairyUnlock = true;
        }

        if (ManagerBase<TutorialManager>.Instance.m_prefixAwakenFairy)
        {
            ManagerBase<PlayerManager>.Instance.m_playerFairyList[1].m_fairyUnlock = true;
            ManagerBase<PlayerManager>.Instance.m_playerFairyList[2].m_fairyUnlock = true;
        }

        for (int i = 0; i < ManagerBase<PlayerManager>.Instance.m_playerFairyList.Length; i++)
        {
            ManagerBase<PlayerManager>.Instance.m_playerFairyList[i].Init();
        }

        if(ManagerBase<TutorialManager>.Instance.m_prefixLumiEnd)
        {
            ManagerBase<PlayerManager>.Instance.queenContainer.normalQueen.m_queenUnlocked = true;
            ManagerBase<PlayerManager>.Instance.queenContainer.upgradedQueen.m_queenUnlocked = true;
        }

        // Any player who has prestiged at least once gets the guild light seed intro marked as
        // seen.
        if (ManagerBase<TutorialManager>.Instance.m_introGuildLightSeed == false && ManagerBase<PlayerManager>.Instance.m_prestigeLevel > 0)
        {
            ManagerBase<TutorialManager>.Instance.m_introGuildLightSeed = true;
        }

        ManagerBase<PlayerManager>.Instance.queenContainer.Init();
        ManagerBase<PlayerManager>.Instance.queenContainer.DisplayQueen();

        ManagerBase<StageManagerUI>.Instance.m_menuUI.m_playerCreatureUI.CheckLockState();
        ManagerBase<StageManagerUI>.Instance.m_menuUI.m_autoCreatureUI.CheckLockState();

        ManagerBase<StageManagerUI>.Instance.DisplayAvatarButtonUI(ManagerBase<TutorialManager>.Instance.m_cottageFound);
        ManagerBase<StageManagerUI>.Instance.DisplayShopButtonUI(ManagerBase<TutorialManager>.Instance.m_unlockFirstChest, false);
        ManagerBase<StageManagerUI>.Instance.m_preRegisterGiftButtonUI.Open();
        ManagerBase<StageManagerUI>.Instance.DisplayQuestButtonUI(ManagerBase<TutorialManager>.Instance.m_prefixFirstBossIntro && !ManagerBase<TutorialManager>.Instance.m_firstLightUpBuffs, false);
        ManagerBase<StageManagerUI>.Instance.DisplayGuildButtonUI(ManagerBase<TutorialManager>.Instance.m_introGuildLightSeed, false);

        // Gold boost unlocks at the stage requirement or after any prestige; ProgressForward
        // repeats this check so the button can appear mid-game.
        if (ManagerBase<PlayerManager>.Instance.Stage >= FormulaSettings.Instance.m_monsterGoldVars.m_monsterGoldBoostUnlockStageRequirement
            || ManagerBase<PlayerManager>.Instance.m_prestigeLevel > 0)
        {
            ManagerBase<StageManagerUI>.Instance.DisplayMonsterGoldBoostButton(true);
        }
        else
        {
            ManagerBase<StageManagerUI>.Instance.DisplayMonsterGoldBoostButton(false);
        }

        // 处理dailymonster button的显示逻辑，默认false
        if ((ManagerBase<TutorialManager>.Instance.m_saveTurtie && ManagerBase<PlayerManager>.Instance.m_progress >= FormulaSettings.Instance.m_gameVars.m_dailyDungeonProgressRequirement)
            || ManagerBase<PlayerManager>.Instance.m_prestigeLevel > 0)
        {
            ManagerBase<StageManagerUI>.Instance.DisplayDailyMonsterButton(true);
        }
        else
        {
            ManagerBase<StageManagerUI>.Instance.DisplayDailyMonsterButton(false);
        }

        // 处理day loot的显示逻辑，默认false
        if (ManagerBase<DailyLootManager>.Instance.CanReveal == true)
        {
            ManagerBase<StageManagerUI>.Instance.DisplayDailyLootRewardButton(true);
        }
        else
        {
            ManagerBase<StageManagerUI>.Instance.DisplayDailyLootRewardButton(false);
        }

        // 处理gold return，默认false
        bool displayReturnGoldPopUp = false;
        // Offline gold is only checked when the device reports a network connection; offline, the
        // return-gold button stays hidden.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            displayReturnGoldPopUp = ManagerBase<PlayerManager>.Instance.CheckOfflineGold();
            ManagerBase<StageManagerUI>.Instance.DisplayReturnGoldButton(displayReturnGoldPopUp);
        }
        else
        {
            ManagerBase<StageManagerUI>.Instance.DisplayReturnGoldButton(false);
        }

        if (ManagerBase<TutorialManager>.Instance.m_currStep == TutorialManager.TUTORIAL_PREFIX_STEP.EndOfPrefixTutorial)
        {
            // 完成教程则开始自动保存处理
            StartCoroutine(AutoSaveRoutineUpdate());
            ManagerBase<AvatarMissionManager>.Instance.StartAvatarMission();
            ManagerBase<DailyMonsterManager>.Instance.CheckForUnclaimedReward();
            ManagerBase<BirdManager>.Instance.BeginBirdRoutine();

            // When a prestige was in progress at save time, the player and queen are hidden, the
            // prestige scene is shown and the state is set to Prestige without going through
            // SetState.
            if (ManagerBase<PrestigeManager>.Instance.isPrestiging == true)
            {
                ManagerBase<PlayerManager>.Instance.m_player.gameObject.SetActive(false);
                ManagerBase<PlayerManager>.Instance.m_queenHive.gameObject.SetActive(false);

                ManagerBase<PrestigeManager>.Instance.DisplayLoadedPrestigeScene();

                m_currState = STATE.Prestige;
            }
            else
            {
                if (displayReturnGoldPopUp)
                {
                    ManagerBase<StageManagerUI>.Instance.DisplayReturnGold(StageManagerUI.POP_STYLE.SwitchKeep);
                }

                ManagerBase<DailyGemManager>.Instance.PopUpOnGameStart();
                ManagerBase<DailyLootManager>.Instance.PopUpOnGameStart();
                ManagerBase<AvatarMissionManager>.Instance.PopUpOnGameStart();
            }
        }

        ManagerBase<ChestManager>.Instance.OnGameStart();

        ManagerBase<TutorialManager>.Instance.LoadTutorial();

        // The first monster is spawned only when no prestige is running and the red fairy intro
        // has been done; otherwise the tutorial or prestige flow is left to spawn it.
        if (!ManagerBase<PrestigeManager>.Instance.isPrestiging)
        {
            if (ManagerBase<TutorialManager>.Instance.m_prefixRedFairyIntro)
            {
                InitSpawnMonster();
            }
        }

        ManagerBase<EventMissionManager>.Instance.StartEvent();

        ManagerBase<LiveOpsTokenHunt>.Instance.OnStartGame();

        ManagerBase<CreatureManager>.Instance.InitChargeBarUnlockState();

        SaveSystem.IsSaveEnabled = true;                //THIS IS A GLOBAL SAVE FLAG

        // Must run after saving is turned back on and after the tutorial is loaded, since it reads
        // the current quest id.
        if (m_promptForQuestChange)
        {
            PromptGameChanges();
            m_promptForQuestChange = false;
        }

        if (ManagerBase<TutorialManager>.Instance.m_currStep == TutorialManager.TUTORIAL_PREFIX_STEP.EndOfPrefixTutorial)
        {
            ManagerBase<ShopManager>.Instance.PrepareToCheckForIAPUnfulfilledGifts();
        }

        //Initiate the tutorial. 
        ManagerBase<TutorialManager>.Instance.StartTutorial();

        SaveSystem.SaveGame(true);
    }

    /// <summary>
    /// Unlocks the story comics up to the player's current quest and shows a summary pop-up from
    /// Comic2 to that comic; nothing happens before the first boss intro. At the final quest id all
    /// ten comics are unlocked and the quest reminder is also shown. While the pop-up shows, the
    /// tutorial is disabled and creature attacks are stopped.
    /// </summary>
    public void PromptGameChanges()
    {
        if (!ManagerBase<TutorialManager>.Instance.m_prefixFirstBossIntro)
        {
            return;
        }

        int qId = ManagerBase<TutorialManager>.Instance.m_currQuestId;

        //Final quest. Unlock all comics
        if (qId == ManagerBase<TutorialManager>.Instance.m_maxId)
        {
            ManagerBase<ComicManager>.Instance.UnlockComic(COMIC_TYPE.Comic1);
            ManagerBase<ComicManager>.Instance.UnlockComic(COMIC_TYPE.Comic2);
            ManagerBase<ComicManager>.Instance.UnlockComic(COMIC_TYPE.Comic3);
            ManagerBase<ComicManager>.Instance.UnlockComic(COMIC_TYPE.Comic4);
            ManagerBase<ComicManager>.Instance.UnlockComic(COMIC_TYPE.Comic5);
            ManagerBase<ComicManager>.Instance.UnlockComic(COMIC_TYPE.Comic6);
            ManagerBase<ComicManager>.Instance.UnlockComic(COMIC_TYPE.Comic7);
            ManagerBase<ComicManager>.Instance.UnlockComic(COMIC_TYPE.Comic8);
            ManagerBase<ComicManager>.Instance.UnlockComic(COMIC_TYPE.Comic9);
            ManagerBase<ComicManager>.Instance.UnlockComic(COMIC_TYPE.Comic10);

            // Prevents causing overlaps with any announcement pop ups
            ManagerBase<TutorialManager>.Instance.m_disableTutorial = true;
            ManagerBase<CreatureManager>.Instance.m_seizeAttack = true;
            ManagerBase<StageManagerUI>.Instance.DisplayStorySummaryPopUp(StageManagerUI.POP_STYLE.SwitchKeep, COMIC_TYPE.Comic2, COMIC_TYPE.Comic10);
            ManagerBase<StageManagerUI>.Instance.m_pauseMenuUIPopUp.ActivateQuestReminder();
        }
        else
        {
            // Quest ids not listed below leave lastComicType at Comic1.
            COMIC_TYPE lastComicType = COMIC_TYPE.Comic1;

            switch (qId)
            {
                case (int)TutorialManager.PREFIX_QUEST_ID.FirstBossQuest:
                    lastComicType = COMIC_TYPE.Comic2;
                    break;
                case (int)TutorialManager.PREFIX_QUEST_ID.FirstLightNavigatorQuest:
                    lastComicType = COMIC_TYPE.Comic3;
                    break;
                case (int)TutorialManager.PREFIX_QUEST_ID.Turtieward3Quest:
                    lastComicType = COMIC_TYPE.Comic4;
                    break;
                case (int)TutorialManager.PREFIX_QUEST_ID.SleepPetQuest:
                    lastComicType = COMIC_TYPE.Comic5;
                    break;
                case (int)TutorialManager.PREFIX_QUEST_ID.LumiFinalQuest:
                    lastComicType = COMIC_TYPE.Comic6;
                    break;
                case (int)TutorialManager.PREFIX_QUEST_ID.PaintedShore:
                    lastComicType = COMIC_TYPE.Comic6;
                    break;
                case (int)TutorialManager.PREFIX_QUEST_ID.ApproachingWhisperingCoast:
                    lastComicType = COMIC_TYPE.Comic7;
                    break;
                case (int)TutorialManager.PREFIX_QUEST_ID.TheWhisperingCoasts:
                    lastComicType = COMIC_TYPE.Comic8;
                    break;
                default:
                    break;
            }

            // Unlocks every enum value from 1 up to the value of lastComicType, one by one; the
            // first unlock runs before the loop so value 1 is unlocked even when lastComic is not
            // above 1.
            int comicType = 1;
            int lastComic = (int)lastComicType;

            ManagerBase<ComicManager>.Instance.UnlockComic((COMIC_TYPE)comicType);

            while (comicType < lastComic)
            {
                comicType++;
                ManagerBase<ComicManager>.Instance.UnlockComic((COMIC_TYPE)comicType);
            }

            // Prevents causing overlaps with any announcement pop ups
            ManagerBase<TutorialManager>.Instance.m_disableTutorial = true;
            ManagerBase<CreatureManager>.Instance.m_seizeAttack = true;
            ManagerBase<StageManagerUI>.Instance.DisplayStorySummaryPopUp(StageManagerUI.POP_STYLE.SwitchKeep, COMIC_TYPE.Comic2, lastComicType);
        }
    }

    /// <summary>
    /// Turns on what StartGame only starts after the prefix tutorial (achievements button, auto
    /// save, birds, unfulfilled purchase check) for a player who finishes that tutorial
    /// mid-session.
    /// </summary>
    public void EndOfPrefixTutorial()
    {
        ManagerBase<StageManagerUI>.Instance.DisplayAchievementButton(true);

        StartCoroutine(AutoSaveRoutineUpdate());

        ManagerBase<BirdManager>.Instance.BeginBirdRoutine();

        ManagerBase<ShopManager>.Instance.PrepareToCheckForIAPUnfulfilledGifts();
    }

    /// <summary>
    /// Chooses the first encounter: with a boss fight pending and the player fighting it, the boss
    /// is spawned with a warning; with one pending but left, the scene enters limbo and
    /// MonsterManager sets up for it; with none pending, the next regular monster spawns. The boss
    /// button shows whenever a boss fight is pending.
    /// </summary>
    public void InitSpawnMonster()
    {        
        Debug.Log("InitSpawnMonster!!!");
        if (ManagerBase<PlayerManager>.Instance.m_bossFight)
        {
            if (ManagerBase<PlayerManager>.Instance.m_fightingBoss)
            {
                ManagerBase<StageManagerUI>.Instance.DisplayBossWarning(BossWarningUI.BossWarning.BOSS);
                ManagerBase<MonsterManager>.Instance.SpawnNextMonster(null);
            }
            else
            {
                SetLimbo(true);
                ManagerBase<MonsterManager>.Instance.SetupForLimbo();
            }

            ManagerBase<StageManagerUI>.Instance.DisplayBossButton(true);
        }
        else
        {
            ManagerBase<MonsterManager>.Instance.SpawnNextMonster(null);
        }
    }

    /// <summary>
    /// Advances the stage after a monster is done and starts moving to the next one; during a
    /// prestige it does nothing. The current monster must be a Monster, since its type is read
    /// right away. Bosses and mini-bosses jump progress to the next ten-block; daily bosses and
    /// regular monsters add one, but only while no boss fight is pending. Afterwards the unlock
    /// checks for the gold boost, daily monster and daily loot buttons are run again for buttons
    /// not yet shown.
    /// </summary>
    public void ProgressForward()
    {
        if (ManagerBase<PrestigeManager>.Instance.isPrestiging)
        {
            return;
        }

        SetState(STATE.Moving);

        Monster monster = ManagerBase<MonsterManager>.Instance.CurrentMonster as Monster;

        if (monster.m_monsterType == MONSTER_TYPE.MiniBoss|| monster.m_monsterType == MONSTER_TYPE.Boss)
        {
            ManagerBase<StageManagerUI>.Instance.UpdateStageIndicator();
            
            // m_progressDistanceReduced is added before rounding, so it can push progress into a
            // later block. With progress 19 and no reduction, 20 becomes 21; with progress 29 and
            // a reduction of 3, 33 becomes 31.
            int achieveProgress = (int)ManagerBase<PlayerManager>.Instance.m_progress + 1 + ManagerBase<GlobalStatsManager>.Instance.m_progressDistanceReduced;
            int newProgress = (achieveProgress / 10) * 10 + 1; // 10,20,30 -> 11,21,31,

            ManagerBase<PlayerManager>.Instance.m_progress = newProgress;

            ManagerBase<StatisticsManager>.Instance.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.HighestDistanceReached
                , ManagerBase<PlayerManager>.Instance.StageCleared);

            ManagerBase<StageManagerUI>.Instance.DisplayBossButton(false);

            // Clears both boss flags so later kills increment progress again.
            ManagerBase<PlayerManager>.Instance.m_bossFight = false;
            ManagerBase<PlayerManager>.Instance.m_fightingBoss = false;

            ManagerBase<PlayerManager>.Instance.IsProgressStage();

            StopBossTimer();

            // A Boss also ends the area: the boss is made invulnerable so it takes no more damage
            // during the slide, and the next spawn waits for the slide. A MiniBoss keeps the area
            // and only scrolls.
            if(monster.m_monsterType == MONSTER_TYPE.Boss)
            {
                ManagerBase<MonsterManager>.Instance.CurrentMonster.m_isInvulnerable = true;

                LoadNextArea();
            }
            else
            {
                AnimateProgressForwardBg();
                ManagerBase<MonsterManager>.Instance.SpawnNextMonster(StopBackgroundTransition);
            }

            // The save is skipped during the Lumi capture tutorial step.
            if (!m_capturingLumiTime)
                SaveSystem.SaveGame(true);

            TrackClearStage();
            TrackFirstTimeClearStage();
        }
        else if(monster.m_monsterType == MONSTER_TYPE.DailyBoss)
        {
            // While a boss fight is pending, kills do not add progress, so after LeaveBoss the
            // player keeps fighting regular monsters at the same stage until the boss is resumed
            // and beaten.
            if (ManagerBase<PlayerManager>.Instance.m_bossFight == false)
            {
                ManagerBase<PlayerManager>.Instance.m_progress++;
                ManagerBase<StatisticsManager>.Instance.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.HighestDistanceReached
                , ManagerBase<PlayerManager>.Instance.StageCleared);
            }

            // Reaching the stage's progress count marks a boss fight as pending and started, shows
            // the warning and enables the boss button; the next spawn is expected to be the boss.
            if (ManagerBase<PlayerManager>.Instance.m_bossFight == false &&
            ManagerBase<PlayerManager>.Instance.GetProgressCount >= ManagerBase<PlayerManager>.Instance.GetMaxProgress)
            {
                ManagerBase<PlayerManager>.Instance.m_bossFight = true;
                ManagerBase<PlayerManager>.Instance.m_fightingBoss = true;

                ManagerBase<StageManagerUI>.Instance.DisplayBossWarning(BossWarningUI.BossWarning.BOSS);
                ManagerBase<StageManagerUI>.Instance.DisplayBossButton(true);
            }

            AnimateProgressForwardBg();
            // StopBackgroundTransition is passed to MonsterManager so the scroll stops and the
            // player goes idle when the next monster has spawned.
            ManagerBase<MonsterManager>.Instance.SpawnNextMonster(StopBackgroundTransition);
        }
        else
        {
            if (ManagerBase<PlayerManager>.Instance.m_bossFight == false)
            {
                ManagerBase<PlayerManager>.Instance.m_progress++;

                ManagerBase<StatisticsManager>.Instance.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.HighestDistanceReached
                    , ManagerBase<PlayerManager>.Instance.StageCleared);

                ManagerBase<StageManagerUI>.Instance.m_stageIndicatorUI.UpdateCurrStageNode();
            }

            if (ManagerBase<PlayerManager>.Instance.m_bossFight == false &&
                ManagerBase<PlayerManager>.Instance.GetProgressCount >= ManagerBase<PlayerManager>.Instance.GetMaxProgress)
            {
                ManagerBase<PlayerManager>.Instance.m_bossFight = true;
                ManagerBase<PlayerManager>.Instance.m_fightingBoss = true;

                ManagerBase<StageManagerUI>.Instance.DisplayBossWarning(BossWarningUI.BossWarning.BOSS);
                ManagerBase<StageManagerUI>.Instance.DisplayBossButton(true);
            }

            AnimateProgressForwardBg();
            ManagerBase<MonsterManager>.Instance.SpawnNextMonster(StopBackgroundTransition);
        }

        // 更新怪物击杀怪物金币按钮的显示
        if (!ManagerBase<StageManagerUI>.Instance.m_monsterGoldBoostBtnUI.isShowing)
        {
            if (ManagerBase<PlayerManager>.Instance.Stage >= FormulaSettings.Instance.m_monsterGoldVars.m_monsterGoldBoostUnlockStageRequirement
            || ManagerBase<PlayerManager>.Instance.m_prestigeLevel > 0)
            {
                ManagerBase<StageManagerUI>.Instance.DisplayMonsterGoldBoostButton(true);
            }
        }

        // 更新daily monster 按钮的显示
        if(!ManagerBase<StageManagerUI>.Instance.m_dailyMonsterButtonUI.m_isShowing)
        {
            if ((ManagerBase<TutorialManager>.Instance.m_saveTurtie && ManagerBase<PlayerManager>.Instance.m_progress >= FormulaSettings.Instance.m_gameVars.m_dailyDungeonProgressRequirement)
            || ManagerBase<PlayerManager>.Instance.m_prestigeLevel > 0)
            {
                ManagerBase<StageManagerUI>.Instance.DisplayDailyMonsterButton(true);
            }
        }

        // 更新day loot 按钮的显示
        if (!ManagerBase<StageManagerUI>.Instance.m_dailyLootRewardButtonUI.m_isShowing)
        {
            if (ManagerBase<DailyLootManager>.Instance.CanReveal == true)
            {
                ManagerBase<StageManagerUI>.Instance.DisplayDailyLootRewardButton(true);
            }
        }
    }

    /// <summary>
    /// Sends level progress to analytics for every level below 100, and from 100 on only for
    /// multiples of 5: 103 is skipped, 105 is sent.
    /// </summary>
    private void TrackClearStage()
    {
        int currLevel = CalculationSystem.GetLevelFromProgress((int)ManagerBase<PlayerManager>.Instance.m_progress);
        if (currLevel < 100)
        {
            ManagerBase<AnalyticsManager>.Instance.TrackProgress(currLevel);
        }
        else if (currLevel % 5 == 0)
        {
            ManagerBase<AnalyticsManager>.Instance.TrackProgress(currLevel);
        }
    }

    /// <summary>
    /// Same level filter as TrackClearStage, but only for players who have never prestiged, so each
    /// level is reported as a first clear.
    /// </summary>
    private void TrackFirstTimeClearStage()
    {
        if (ManagerBase<PlayerManager>.Instance.m_prestigeLevel < 1)
        {
            int currLevel = CalculationSystem.GetLevelFromProgress((int)ManagerBase<PlayerManager>.Instance.m_progress);
            if (currLevel < 100)
            {
                ManagerBase<AnalyticsManager>.Instance.TrackFirstTimeProgress(currLevel);
            }
            else if (currLevel % 5 == 0)
            {
                ManagerBase<AnalyticsManager>.Instance.TrackFirstTimeProgress(currLevel);
            }
        }
    }

    /// <summary>
    /// Moves the background forward a little for each tap during the tutorial.
    /// </summary>
    public void AnimateProgressForwardPerTap(float time)
    {
        // Each tap adds its time to a walking budget capped at one second, and the scroll and walk
        // sound start only if no background scroll is running. Repeated taps while walking just
        // top up the budget, which AnimateBackgroundPerTap drains.
        if (m_tutTapDistanceTravel <= 0)
        {
            return;
        }

        m_tutTapTimeTravel += time;
        if (m_tutTapTimeTravel > 1)
        {
            m_tutTapTimeTravel = 1;
        }

        if (m_progressForwardRoutine == null)
        {
            StartCoroutine(SoundPerTapWalk());
            m_progressForwardRoutine = StartCoroutine(AnimateBackgroundPerTap());
        }
    }

    /// <summary>
    /// Starts the endless per-layer texture scroll with walk animations and a walk sound; it keeps
    /// running until StopBackgroundTransition stops it.
    /// </summary>
    private void AnimateProgressForwardBg()
    {
        m_progressForwardRoutine = StartCoroutine(AnimateBackground());
        ManagerBase<PlayerManager>.Instance.m_player.PlayAnimation(Player.ANIMATION_STATE.Walk);
        ManagerBase<PlayerManager>.Instance.m_queenHive.PlaySwimAnimation();
        ManagerBase<PetManager>.Instance.m_playerPet.PlayWalkAnimation();

        AudioManager.Instance.PlaySFX(AudioDefination.PLAYER_WALK, (int)AudioManager.AUDIO_SOURCE_TYPE.SFX);
    }

    /// <summary>
    /// Stops whichever scroll routine m_progressForwardRoutine holds and returns the player to
    /// idle; calling it with nothing running does nothing.
    /// </summary>
    private void StopBackgroundTransition()
    {
        if (m_progressForwardRoutine != null)
        {
            StopCoroutine(m_progressForwardRoutine);
            m_progressForwardRoutine = null;
            ManagerBase<PlayerManager>.Instance.m_player.PlayAnimation(Player.ANIMATION_STATE.Idle);
        }
    }

    /// <summary>
    /// Ends the Lumi capture step: the corrupted Lumi is disabled, the queen hive is unlocked and
    /// shown, and the auto-creature menu rechecks its lock.
    /// </summary>
    public void LumiCaptured()
    {
        ManagerBase<MonsterManager>.Instance.CorruptedLumi.Disable();

        ManagerBase<PlayerManager>.Instance.m_queenHive.m_queenUnlocked = true;
        ManagerBase<PlayerManager>.Instance.m_queenHive.DisplayQueen();
        ManagerBase<StageManagerUI>.Instance.m_menuUI.m_autoCreatureUI.CheckLockState();
    }

    public void CottageFound()
    {
        ManagerBase<MonsterManager>.Instance.m_cottageObject.Disable();
    }

    public void ShopUnlocked()
    {
        // Listeners on OnShopUnlocked run after the store UI has been unlocked.
        ManagerBase<MonsterManager>.Instance.m_merchantFey.Disable();
        ManagerBase<StageManagerUI>.Instance.m_shopUI.UnlockStore();

        if(OnShopUnlocked != null)
        {
            OnShopUnlocked();
        }
    }

    public void TurtieFound()
    {
        ManagerBase<MonsterManager>.Instance.m_turtieObject.Disable();
    }

    /// <summary>
    /// The pet is spawned before the turtie object is removed.
    /// </summary>
    public void TurtieCaptured()
    {
        ManagerBase<PetManager>.Instance.SpawnPet();
        ManagerBase<MonsterManager>.Instance.m_erebusTurtie.Disable();
    }

    public void TowerOfLightIntroduced()
    {
        ManagerBase<MonsterManager>.Instance.m_towerOfLight.Disable();
    }

    /// <summary>
    /// Puts the stage back into Fighting once an encounter is ready, setting up the object for
    /// whichever tutorial spawn flag is first true; Lumi and the Erebus turtie are made damageable
    /// with a health bar, while cottage, merchant, turtie and tower are made invulnerable with the
    /// bar hidden. Without any flag the current monster gets its health bar, and a Boss or MiniBoss
    /// starts the boss timer.
    /// </summary>
    public void CombatReady()
    {
        if (m_capturingLumiTime)
        {
            CorruptedLumi lumi = ManagerBase<MonsterManager>.Instance.CorruptedLumi;
            lumi.m_isInvulnerable = false;

            ManagerBase<StageManagerUI>.Instance.UpdateLumiHealthBar(lumi);
            ManagerBase<StageManagerUI>.Instance.DisplayHealthBar(true);
            ManagerBase<StageManagerUI>.Instance.m_winCountUI.m_bossButtonUI.EnableButton(true);
            SetState(STATE.Fighting);

            ManagerBase<PlayerManager>.Instance.IsProgress();
        }
        else if(m_cottageSpawnTime)
        {
            CottageObject cottageObject = ManagerBase<MonsterManager>.Instance.m_cottageObject;
            cottageObject.m_isInvulnerable = true;
            ManagerBase<StageManagerUI>.Instance.DisplayHealthBar(false);
            ManagerBase<StageManagerUI>.Instance.m_winCountUI.m_bossButtonUI.EnableButton(true);

            SetState(STATE.Fighting);
            ManagerBase<PlayerManager>.Instance.IsProgress();
        }
        else if(m_merchantFeySpawnTime)
        {
            MerchantFey mFey = ManagerBase<MonsterManager>.Instance.m_merchantFey;
            mFey.m_isInvulnerable = true;
            ManagerBase<StageManagerUI>.Instance.DisplayHealthBar(false);

            SetState(STATE.Fighting);
            ManagerBase<PlayerManager>.Instance.IsProgress();
        }
        else if (m_turtieSpawnTime)
        {
            TurtieObject turtie = ManagerBase<MonsterManager>.Instance.m_turtieObject;
            turtie.m_isInvulnerable = true;
            ManagerBase<StageManagerUI>.Instance.DisplayHealthBar(false);

            SetState(STATE.Fighting);
            ManagerBase<PlayerManager>.Instance.IsProgress();
        }
        else if (m_erebusTurtieSpawnTime)
        {
            ErebusTurtie erebusTurtie = ManagerBase<MonsterManager>.Instance.m_erebusTurtie;
            erebusTurtie.m_isInvulnerable = false;
            ManagerBase<StageManagerUI>.Instance.UpdateMonsterHealthBar(erebusTurtie);
            ManagerBase<StageManagerUI>.Instance.DisplayHealthBar(true);
            ManagerBase<StageManagerUI>.Instance.m_winCountUI.m_bossButtonUI.EnableButton(true);

            SetState(STATE.Fighting);
            ManagerBase<PlayerManager>.Instance.IsProgress();
        }
        else if (m_towerOfLightTime)
        {
            TowerOfLightObject towerOfLight = ManagerBase<MonsterManager>.Instance.m_towerOfLight;
            towerOfLight.m_isInvulnerable = true;
            ManagerBase<StageManagerUI>.Instance.DisplayHealthBar(false);

            SetState(STATE.Fighting);
            ManagerBase<PlayerManager>.Instance.IsProgress();
        }
        else
        {
            Monster monster = ManagerBase<MonsterManager>.Instance.CurrentMonster as Monster;

            if (monster.m_monsterType == MONSTER_TYPE.Boss || monster.m_monsterType == MONSTER_TYPE.MiniBoss)
            {
                StartBossTimer();
            }

            ManagerBase<StageManagerUI>.Instance.UpdateMonsterHealthBar(monster);
            ManagerBase<StageManagerUI>.Instance.DisplayHealthBar(true);
            ManagerBase<StageManagerUI>.Instance.m_winCountUI.m_bossButtonUI.EnableButton(true);

            SetState(STATE.Fighting);
            ManagerBase<PlayerManager>.Instance.IsProgress();
        }
    }

    /// <summary>
    /// Scroll loop used while walking between monsters. It moves only texture offsets of the
    /// current layers, never their positions, and runs until StopBackgroundTransition stops it.
    /// </summary>
    IEnumerator AnimateBackground()
    {
        while (true)
        {
            for (int i = 0; i < m_transitionDistList.Length; i++)
            {

                // Same 1 / (i + 1) parallax and wrap as the area slide, without offsetDrag.
                float diff = 1.0f / (i + 1f);

                m_transitionDistList[i] += (m_transitionSpd * diff) * Time.deltaTime;

                if (m_transitionDistList[i] > 1.0f)
                {
                    float integerPart = (int)m_transitionDistList[i];
                    m_transitionDistList[i] -= integerPart;
                }
            }

            // The loop goes over the renderers, not the four offsets, so a set with fewer than
            // four layers leaves the spare offsets unused.
            for (int i = 0; i < m_currBgLayers.Length; i++)
            {
                m_currBgLayers[i].material.mainTextureOffset = new Vector2(m_transitionDistList[i], 0);
            }

            yield return null;
        }
    }

    /// <summary>
    /// Holds a looping walk sound for as long as the per-tap walk budget lasts and returns the
    /// audio object when time runs out or the distance budget drops below zero.
    /// </summary>
    IEnumerator SoundPerTapWalk()
    {
        LoopAudioSource loopAudioSource = AudioManager.Instance.PlayLoopSFX(AudioDefination.PLAYER_WALK, (int)AudioManager.AUDIO_SOURCE_TYPE.SFX, false);

        while (m_tutTapTimeTravel > 0)
        {
            if (m_tutTapDistanceTravel < 0)
            {
                break;
            }
            yield return null;
        }

        AudioManager.Instance.ReturnAudioObject(loopAudioSource);
    }

    /// <summary>
    /// Scrolls the background while the per-tap time budget lasts, spending both the time budget
    /// and the shared distance budget each frame. The distance budget is never refilled here, so
    /// per-tap walking ends for good once it goes below zero.
    /// </summary>
    IEnumerator AnimateBackgroundPerTap()
    {
        ManagerBase<PlayerManager>.Instance.m_player.PlayAnimation(Player.ANIMATION_STATE.Walk);

        while (m_tutTapTimeTravel > 0)
        {
            for (int i = 0; i < m_transitionDistList.Length; i++)
            {
                float diff = 1.0f / (i + 1f);

                m_transitionDistList[i] += (m_transitionSpd * diff) * Time.deltaTime;

                if (m_transitionDistList[i] > 1.0f)
                {
                    float integerPart = (int)m_transitionDistList[i];
                    m_transitionDistList[i] -= integerPart;
                }
            }

            for (int i = 0; i < m_currBgLayers.Length; i++)
            {
                m_currBgLayers[i].material.mainTextureOffset = new Vector2(m_transitionDistList[i], 0);
            }

            // distanced will eventually meet 0
            m_tutTapDistanceTravel -= m_transitionSpd * Time.deltaTime;
            // Breaks before the time budget is reduced, so when distance runs out first
            // m_tutTapTimeTravel stays above zero.
            if (m_tutTapDistanceTravel < 0)
            {
                break;
            }

            m_tutTapTimeTravel -= Time.deltaTime;
            yield return null;
        }

        // Also clears m_progressForwardRoutine, which lets the next tap start a new per-tap walk.
        StopBackgroundTransition();
    }

    /// <summary>
    /// Retreats from the boss into limbo. Ignored while the current monster is invulnerable. Only
    /// m_fightingBoss is cleared; m_bossFight stays set, so the boss button can resume the fight
    /// and ProgressForward adds no progress meanwhile.
    /// </summary>
    public void LeaveBoss()
    {
        if (ManagerBase<MonsterManager>.Instance.CurrentMonster.m_isInvulnerable)
            return;

        SetLimbo(true);
        AudioManager.Instance.PlaySFX(AudioDefination.DELAY_BOSS, (int)AudioManager.AUDIO_SOURCE_TYPE.SFX);

        StopBossTimer();
        ManagerBase<MonsterManager>.Instance.SwitchMonster();
        ManagerBase<PlayerManager>.Instance .m_fightingBoss = false;
        ManagerBase<StageManagerUI>.Instance.m_winCountUI.m_bossButtonUI.EnableButton(false);
        ManagerBase<StageManagerUI>.Instance.m_winCountUI.m_bossButtonUI.SetSprite();
    }

    /// <summary>
    /// Leaves limbo and swaps the boss back in. If the current monster is invulnerable, the swap is
    /// deferred to WaitForReadyThenSwapToBoss; the string-named start lets StopCoroutine cancel an
    /// earlier wait so only one is pending.
    /// </summary>
    public void ResumeBoss()
    {
        SetLimbo(false);
        if (ManagerBase<MonsterManager>.Instance.CurrentMonster.m_isInvulnerable)
        {
            m_initiatedSwap = true;
            m_readyToSwap = false;
            StopCoroutine("WaitForReadyThenSwapToBoss");
            StartCoroutine("WaitForReadyThenSwapToBoss");
            return;
        }

        ManagerBase<MonsterManager>.Instance.SwitchMonster();
        ManagerBase<StageManagerUI>.Instance.DisplayBossWarning(BossWarningUI.BossWarning.BOSS);
        ManagerBase<PlayerManager>.Instance.m_fightingBoss = true;
        ManagerBase<StageManagerUI>.Instance.m_winCountUI.m_bossButtonUI.EnableButton(false);
        ManagerBase<StageManagerUI>.Instance.m_winCountUI.m_bossButtonUI.SetSprite();
    }

    /// <summary>
    /// Waits each frame until m_readyToSwap is set elsewhere, then does the same swap as ResumeBoss
    /// and clears m_initiatedSwap.
    /// </summary>
    IEnumerator WaitForReadyThenSwapToBoss()
    {
        while (!m_readyToSwap)
            yield return null;

        m_initiatedSwap = false;
        ManagerBase<MonsterManager>.Instance.SwitchMonster();
        ManagerBase<StageManagerUI>.Instance.DisplayBossWarning(BossWarningUI.BossWarning.BOSS);
        ManagerBase<PlayerManager>.Instance.m_fightingBoss = true;
        ManagerBase<StageManagerUI>.Instance.m_winCountUI.m_bossButtonUI.EnableButton(false);
        ManagerBase<StageManagerUI>.Instance.m_winCountUI.m_bossButtonUI.SetSprite();
    }

    /// <summary>
    /// Boss time is 30 seconds scaled by the percentage bonus: a 20 percent increase gives 30 × 1.2
    /// = 36 seconds.
    /// </summary>
    public void StartBossTimer()
    {
        ManagerBase<StageManagerUI>.Instance.DisplayBossTimer(true);
        float totalBossTime = 30.0f * (1f + ManagerBase<GlobalStatsManager>.Instance.m_bossTimeIncrease / 100f);
        m_timerCoroutine = StartCoroutine(BossTimerRoutine(totalBossTime));
    }

    /// <summary>
    /// Stops the countdown but leaves the timer UI visible, unlike StopBossTimer, which also hides
    /// it.
    /// </summary>
    public void FreezeBossTimer()
    {
        if (m_timerCoroutine != null)
        {
            StopCoroutine(m_timerCoroutine);
            m_timerCoroutine = null;
        }
    }

    /// <summary>
    /// Pausing keeps the countdown coroutine alive, so the remaining time is kept when the pause is
    /// lifted.
    /// </summary>
    public void PauseBossTimer(bool pause)
    {
        m_pauseBossTimer = pause;
    }

    public void StopBossTimer()
    {
        if (m_timerCoroutine != null)
        {
            StopCoroutine(m_timerCoroutine);
            m_timerCoroutine = null;
        }

        ManagerBase<StageManagerUI>.Instance.DisplayBossTimer(false);
    }

    /// <summary>
    /// Counts down boss time while not paused and hands the result to LeaveBoss when it reaches
    /// zero. A running timer is only ended early by StopBossTimer or FreezeBossTimer.
    /// </summary>
    IEnumerator BossTimerRoutine(float totalBossTime)
    {
        float timer = totalBossTime;
        ManagerBase<StageManagerUI>.Instance.UpdateBossTimerBar(timer, totalBossTime, false);

        float timeSinceFlash = 0;
        while (true)
        {
            if(m_pauseBossTimer)
            {
                yield return null;
                continue;
            }

            // The speed reduction slows the clock: at 25 percent each real second removes 0.75, so
            // 36 boss seconds last 48 real seconds. A reduction of 100 or more stops or reverses
            // the clock.
            float tickingVal = Time.deltaTime * (1f - ManagerBase<GlobalStatsManager>.Instance.m_bossTimerSpeedReduce / 100f);

            timer -= tickingVal;
            timeSinceFlash += tickingVal;

            // Under 10 seconds the bar is drawn in its flashing form about once per boss second,
            // as timeSinceFlash counts in the same scaled time.
            if (timer < 10.0f && timeSinceFlash > 1f)
            {
                ManagerBase<StageManagerUI>.Instance.UpdateBossTimerBar(timer, totalBossTime, true);
                timeSinceFlash = 0;
            }
            else
            {
                ManagerBase<StageManagerUI>.Instance.UpdateBossTimerBar(timer, totalBossTime, false);
            }

            if (timer <= 0f)
            {
                timer = 0f;
                ManagerBase<StageManagerUI>.Instance.UpdateBossTimerBar(timer, totalBossTime, false);
                break;
            }
            yield return null;
        }

        // Reached only when time runs out, which sends the player to limbo as if they had left the
        // boss.
        LeaveBoss();
    }

    /// <summary>
    /// Grants the stored offline gold plus extraGold in one go. With a total of zero or less
    /// nothing changes; otherwise the gold is added, 5 to 9 coin particles fly to the currency
    /// icon, the stored amount is cleared and the return-gold button is hidden.
    /// </summary>
    public void CollectOfflineGold(Vector3 spawnPosition, BigNumber extraGold)
    {
        BigNumber totalCollectable = (BigNumber)ManagerBase<PlayerManager>.Instance.m_uncollectedOfflineGold + extraGold;

        if (totalCollectable > BigNumber.ZERO)
        {
            ManagerBase<PlayerManager>.Instance.AddGold(totalCollectable, false);
            ManagerBase<CurrencyManager>.Instance.CreateCoinParticles(totalCollectable, UnityEngine.Random.Range(5, 10), spawnPosition, ManagerBase<StageManagerUI>.Instance.m_currencyUI.m_currencyIcon);

            ManagerBase<PlayerManager>.Instance.m_uncollectedOfflineGold = (ObscuredBigNumber)BigNumber.ZERO;

            ManagerBase<StageManagerUI>.Instance.DisplayReturnGoldButton(false);
        }
    }

    public void CheckTap(Vector2 position)
    {
        // With the menu open only the upper half of the screen takes taps; screen y starts at the
        // bottom, so taps below Screen.height / 2 land on the menu.
        if (ManagerBase<StageManagerUI>.Instance.m_menuUI.m_isOpen)
        {
            if (position.y < Screen.height / 2)
                return;
        }
    
        Ray ray = MainCameraSystem.MainCamera.ScreenPointToRay(position);
        RaycastHit hit;
        // A tap counts only when the nearest hit on m_checkTapRayLayer is m_tapCollider itself, so
        // other colliders on that mask in front of it block the tap.
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, m_checkTapRayLayer)
            && hit.collider == m_tapCollider)
        {
            // *  Check step 2, prevents clicks on the bird
            RaycastHit[] tappableHits = Physics.RaycastAll(ray, Mathf.Infinity, m_allTappableObjLayer);

            // *  Call action event after success of tap
            if (m_playerOnTap != null)
                m_playerOnTap();

            // The attack step: sound, finger position, m_onTap listeners, the click statistic, a
            // charge attack if it is ready, enabled and the current monster is not invulnerable,
            // then a tap attack at the hit point.
            if (!m_disableTap)
            {
                AudioManager.Instance.PlaySFX(AudioDefination.TAP, (int)AudioManager.AUDIO_SOURCE_TYPE.SFX);

                m_fingerPos = ray.origin;

                if (m_onTap != null)
                    m_onTap();

                ManagerBase<StatisticsManager>.Instance.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedClicks, 1);

                if (ManagerBase<CreatureManager>.Instance.m_chargeAttackReady && !ManagerBase<MonsterManager>.Instance.CurrentMonster.m_isInvulnerable && ManagerBase<PlayerManager>.Instance.m_player.IsChargeAttackEnable)
                {
                    ManagerBase<CreatureManager>.Instance.ChargeAttack();
                }

                ManagerBase<CreatureManager>.Instance.TapAttack(hit.point);
            }

            //*** Tap bird stuffs
            bool hitOnTap = false;
            // Each layer check compares the mask's integer value with what BitShiftLayer gives for
            // the hit object, so each mask must hold exactly that value for the object's layer to
            // match.
            if (tappableHits.Length > 0)
            {
                for (int i = 0; i < tappableHits.Length; i++)
                {
                    // Every coin-layer hit under the finger is clicked, but only the first
                    // bird-layer hit is, through the hitOnTap flag below.
                    if (tappableHits[i].transform.gameObject.BitShiftLayer() == (int)m_coinLayer)
                    {
                        var birdObject = tappableHits[i].collider.gameObject.GetComponent<IFlyingBonusHandler>();

                        birdObject.OnClick();
                    }

                    //to prevent showing border when overlapping from other change gear bird
                    if (tappableHits[i].transform.gameObject.BitShiftLayer() == (int)m_birdLayer && hitOnTap == false)
                    {
                        // The bird-layer object needs an IFlyingBonusHandler component, as OnClick
                        // is called on the result directly.
                        var birdObject = tappableHits[i].collider.gameObject.GetComponent<IFlyingBonusHandler>();

                        birdObject.OnClick();
                        hitOnTap = true;
                    }

                    // Lumi hits are checked for a RainbowLumi component first and skipped without
                    // one.
                    if (tappableHits[i].transform.gameObject.BitShiftLayer() == (int)m_liveOpsLumiLayer)
                    {
                        var LumiScript = tappableHits[i].collider.gameObject.GetComponent<RainbowLumi>();

                        if (LumiScript)
                            LumiScript.OnClickLumi();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Simulated tap without input or raycasts: does nothing while creature attacks are stopped,
    /// otherwise raises m_onTap and runs the same charge and tap attack checks as a real tap, with
    /// TapAttack called without a hit point.
    /// </summary>
    public void AutoTap()
    {
        if (ManagerBase<CreatureManager>.Instance.m_seizeAttack)
        {
            return;
        }

        if (m_onTap != null)
            m_onTap();

        if (ManagerBase<CreatureManager>.Instance.m_chargeAttackReady && !ManagerBase<MonsterManager>.Instance.CurrentMonster.m_isInvulnerable && ManagerBase<PlayerManager>.Instance.m_player.IsChargeAttackEnable)
        {
            ManagerBase<CreatureManager>.Instance.ChargeAttack();
        }

        ManagerBase<CreatureManager>.Instance.TapAttack();
    }

    /// <summary>
    /// Get a random position within the tap boundary
    /// </summary>
    /// <returns></returns>
    public Vector3 GetRandomPosition()
    {
        // Uniform point in the rectangle between the two bound transforms, placed at the depth of
        // the tap collider.
        float x = UnityEngine.Random.Range(m_minTapBound.position.x, m_maxTapBound.position.x);
        float y = UnityEngine.Random.Range(m_minTapBound.position.y, m_maxTapBound.position.y);

        return new Vector3(x, y, m_tapCollider.transform.position.z);
    }

    /// <summary>
    /// Spawn point for auto creatures: the queen hive's original particle position moved 5 units
    /// down on z.
    /// </summary>
    public Vector3 GetAutoCreatureSpawnPoint()
    {
        Vector3 spawnPoint;

        spawnPoint = ManagerBase<PlayerManager>.Instance.m_queenHive.m_originalParticle.transform.position;
        spawnPoint.z -= 5f;

        return spawnPoint;
    }

    public Vector3 GetAutoCreatureDestination()
    {
        Vector3 destination;
        // Angles from 0 to 180 degrees give a non-negative sine, so destinations fall on the upper
        // half of a ring around the pivot. With radius 5, angle 90 and a random radius of 4, the
        // point is (pivot.x, pivot.y + 4).
        float randomAngle = Mathf.Deg2Rad * UnityEngine.Random.Range(0f, 180f);

        float randRadius = UnityEngine.Random.Range(m_autoCreatureDestinationRadius * 0.5f, m_autoCreatureDestinationRadius);
        
        float xPos = m_autoCreatureDestinationPivot.position.x + Mathf.Cos(randomAngle) * randRadius;
        float yPos = m_autoCreatureDestinationPivot.position.y + Mathf.Sin(randomAngle) * randRadius;

        destination.x = xPos;
        destination.y = yPos;
        // Depth comes from the queen hive's particle bone, 5 units down on z, not from the pivot.
        destination.z = ManagerBase<PlayerManager>.Instance.m_queenHive.m_particleBone.position.z - 5f;

        return destination;
    }

    private void RunBackgroundTest()
    {
        if (!runBgTest)
            return;

        for (int i = 0; i < m_transitionDistList.Length; i++)
        {

            float diff = 1.0f / (i + 1f);

            m_transitionDistList[i] += (m_transitionSpd * diff) * Time.deltaTime;

            if (m_transitionDistList[i] > 1.0f)
            {
                float integerPart = (int)m_transitionDistList[i];
                m_transitionDistList[i] -= integerPart;
            }
        }

        for (int i = 0; i < m_currBgLayers.Length; i++)
        {
            m_currBgLayers[i].material.mainTextureOffset = new Vector2(m_transitionDistList[i], 0);
        }

        for (int i = 0; i < m_nextBgLayers.Length; i++)
        {
            m_nextBgLayers[i].material.mainTextureOffset = new Vector2(m_transitionDistList[i], 0);
        }
    }

    public bool IsTappingOnScreen()
    {
        return false;
    }

    /// <summary>
    /// Reports one minute of play to the avatar mission system every 60 seconds for as long as this
    /// object runs.
    /// </summary>
    IEnumerator TrackPlayedMinutes()
    {
        while (true)
        {
            yield return new WaitForSeconds(60f);
            ManagerBase<AvatarMissionManager>.Instance.CheckProgress(DRESS_MISSION_TYPE.StayOnGameDuration, 1);
        }
    }

    /// <summary>
    /// Updates the queen hive every frame and reads one tap per frame: the left mouse press in the
    /// editor, otherwise the newest touch, only on the frame it begins.
    /// </summary>
    void Update()
    {
        ManagerBase<PlayerManager>.Instance.m_queenHive.UpdateQueenHive();

        if (Application.isEditor)
        {
            if (Input.GetMouseButtonDown(0) && CheckTapSpeed())
            {
                CheckTap(Input.mousePosition);
            }
        }
        //* Check touch
        else if (Input.touchCount > 0)
        {
            // Only the last touch in the array is checked, so a second finger going down while the
            // first is held is the one seen.
            var tap = Input.touches[Input.touchCount - 1];

            if (tap.phase == TouchPhase.Began && CheckTapSpeed())
                CheckTap(tap.position);
        }
    }

    /// <summary>
    /// Rejects presses less than 0.025 seconds after the previous one. The time is recorded even
    /// for rejected presses, so a steady stream spaced under 0.025 seconds is rejected entirely.
    /// </summary>
    bool CheckTapSpeed()
    {
        float tapTime = Time.time - m_previousTapTime;
        m_previousTapTime = Time.time;

        if (tapTime < 0.025f)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Stretches the limbo overlay to the camera's world width, caches shader ids for tint and
    /// progress, starts the overlay white at progress 0, and points the limbo renderers at the
    /// current layer set.
    /// </summary>
    void InitRenderingProperties()
    {
        Vector3 limboOverlayScale = m_limboOverlay.transform.localScale;

        // Viewport (0,0) and (1,1) are opposite screen corners, so their x difference is the
        // visible world width at that depth.
        Vector3 maxPoint = MainCameraSystem.MainCamera.ViewportToWorldPoint(new Vector3(1f, 1f));
        Vector3 minPoint = MainCameraSystem.MainCamera.ViewportToWorldPoint(new Vector3(0f, 0f));

        float width = maxPoint.x - minPoint.x;

        limboOverlayScale.x = width;

        m_limboOverlay.transform.localScale = limboOverlayScale;

        m_limboColorId = Shader.PropertyToID("_ColorTint");
        m_limboProgressId = Shader.PropertyToID("_Progress");

        m_limboColor = Color.white;
        m_limboProgressRange = 0.0f;

        m_limboRenderers = m_currBgLayers;
    }

    /// <summary>
    /// Writes the progress value into each limbo renderer's material, which shades the layers
    /// between normal (0) and limbo (1).
    /// </summary>
    void SetLimboProgressRange(float range)
    {
        for (int i = 0; i < m_limboRenderers.Length; i++)
        {
            m_limboRenderers[i].material.SetFloat(m_limboProgressId, range);
        }
    }

    void UpdateOverlayLimboColorValue()
    {
        m_limboOverlay.material.SetColor(m_limboColorId, m_limboColor);
    }

    /// <summary>
    /// Switches the camera colour at once and restarts the overlay fade and shader progress toward
    /// the new target. Both coroutines are stopped before new ones start, so quick switches never
    /// leave two fades fighting over the shared alpha and progress values.
    /// </summary>
    public void SetLimbo(bool enterLimbo)
    {
        if (enterLimbo)
        {
            // On entry the limbo renderers follow the current layer set, which may have changed
            // since the last call after an area swap.
            m_limboRenderers = m_currBgLayers;
            MainCameraSystem.MainCamera.backgroundColor = m_limboBgCamColor;
        }
        else
        {
            MainCameraSystem.MainCamera.backgroundColor = m_normalBgCamColor;
        }

        // Stop any existing routine first
        if (m_limboOverlayRoutine != null)
        {
            StopCoroutine(m_limboOverlayRoutine);
            m_limboOverlayRoutine = null;
        }

        if (m_limboEffectRoutine != null)
        {
            StopCoroutine(m_limboEffectRoutine);
            m_limboEffectRoutine = null;
        }

        m_limboOverlayRoutine = StartCoroutine(OverlayLimboRoutine(enterLimbo));
        m_limboEffectRoutine = StartCoroutine(LimboEffectRoutine(enterLimbo));
    }

    /// <summary>
    /// Entering limbo starts the overlay at alpha 0, fades it to 1 over m_limboOverlayFadeDuration
    /// seconds and then pulses it forever, so this branch ends only when SetLimbo or LoadArea stops
    /// it. Leaving fades from the current alpha to 0 and hides the overlay.
    /// </summary>
    IEnumerator OverlayLimboRoutine(bool enterLimbo)
    {
        // Initialise Game Object
        if (enterLimbo)
        {
            m_limboColor.a = 0.0f;
            m_limboOverlay.gameObject.SetActive(true);
            UpdateOverlayLimboColorValue();
        }

        if (enterLimbo)
        {
            // Fade in
            //color a = 0f --> 1f
            while (true)
            {
                // With a duration of 1 second each frame adds deltaTime, so at 60 fps alpha
                // reaches 1 after about 60 frames.
                var tickingVal = Time.deltaTime / m_limboOverlayFadeDuration;
                m_limboColor.a += tickingVal;

                if (m_limboColor.a > 1)
                {
                    m_limboColor.a = 1;
                    UpdateOverlayLimboColorValue();
                    break;
                }


                UpdateOverlayLimboColorValue();
                yield return null;
            }

            //Then fades to min 0.7f alpha and back to 1f max

            bool fadeOut = true;
            // After the fade-in, alpha pulses between 0.7 and 1. timeTaken is set so one
            // half-pulse lasts m_limboOverlayFadeDuration. With a duration of 1, it is 1 / 0.3,
            // about 3.33, so the alpha drops by 0.3 per second.
            float minAlphaValue = 0.7f;
            float timeTaken = m_limboOverlayFadeDuration / (1f - minAlphaValue);

            while (true)
            {
                var tickingVal = Time.deltaTime / timeTaken;

                // Direction flips after crossing the bound rather than at it, so alpha can dip a
                // little below 0.7 for one frame; the upper side is clamped to 1.
                if(fadeOut)     // minus till minVal is reach by a.
                {
                    m_limboColor.a -= tickingVal;

                    if(m_limboColor.a < minAlphaValue)
                    {
                        fadeOut = false;
                    }
                }
                else        // add till max alpha is 1f
                {
                    m_limboColor.a += tickingVal;

                    if(m_limboColor.a > 1)
                    {
                        m_limboColor.a = 1f;
                        fadeOut = true;
                    }
                }

                UpdateOverlayLimboColorValue();

                yield return null;
            }
        }
        else
        {
            // Fade out
            //color a = 1f --> 0f
            while (true)
            {
                // Leaving limbo starts from whatever alpha the pulse had reached, so a fade from
                // 0.7 takes 0.7 seconds at a duration of 1.
                var tickingVal = Time.deltaTime / m_limboOverlayFadeDuration;

                m_limboColor.a -= tickingVal;

                if (m_limboColor.a < 0)
                {
                    m_limboColor.a = 0;
                    UpdateOverlayLimboColorValue();
                    break;
                }

                UpdateOverlayLimboColorValue();
                yield return null;
            }

            // The overlay is hidden only after a full fade-out; LoadArea hides it directly when it
            // cuts the fade short.
            m_limboOverlay.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Moves m_limboProgressRange toward 1 on entry or 0 on exit at 1 / m_limboTransitionTimeTaken
    /// per second, pushing each value to the renderers, and clamps and stops at the bound. Starting
    /// from the current value lets a quick exit during entry reverse from midway.
    /// </summary>
    IEnumerator LimboEffectRoutine(bool enterLimbo)
    {
        while (true)
        {
            var tickingVal = Time.deltaTime / m_limboTransitionTimeTaken;

            if (enterLimbo)
            {
                m_limboProgressRange += tickingVal;

                if (m_limboProgressRange > 1)
                {
                    m_limboProgressRange = 1;
                    SetLimboProgressRange(m_limboProgressRange);
                    break;
                }

                SetLimboProgressRange(m_limboProgressRange);
            }
            else
            {
                m_limboProgressRange -= tickingVal;

                if (m_limboProgressRange < 0)
                {
                    m_limboProgressRange = 0;
                    SetLimboProgressRange(m_limboProgressRange);
                    break;
                }

                SetLimboProgressRange(m_limboProgressRange);
            }

            yield return null;
        }
    }


    //=================== PRESTIGE =================
    public void InitPrestigeEnvironment()
    {
        // Prepares the scene for prestige: the player and queen are hidden, birds reset, the
        // background scroll and boss timer stopped, the queen hive reset and the state set to
        // Prestige without SetState.
        ManagerBase<PlayerManager>.Instance.m_player.gameObject.SetActive(false);
        ManagerBase<PlayerManager>.Instance.m_queenHive.gameObject.SetActive(false);

        ManagerBase<BirdManager>.Instance.PrestigeReset();

        // The routine is stopped but its handle is kept, so a later StopBackgroundTransition will
        // call StopCoroutine on this handle again and then idle the player.
        if (m_progressForwardRoutine != null)
        {
            StopCoroutine(m_progressForwardRoutine);
        }

        StopBossTimer();

        ManagerBase<PlayerManager>.Instance.m_queenHive.Reset();
        
        m_currState = STATE.Prestige;
    }

    /// <summary>
    /// Rebuilds the play scene after prestige: any area slide still running is cut short, a new
    /// area is picked and loaded without animation, UI and currency are refreshed, the prestige is
    /// marked complete, characters go idle, and auto save starts again, since its loop ended when
    /// the prestige began.
    /// </summary>
    public void ResetGamePlayEnvironment()
    {
        if (m_areaTransitionRoutine != null)
        {
            StopCoroutine(m_areaTransitionRoutine);
            m_areaTransitionRoutine = null;
        }

        // GetNextAreaType reads player progress, so its result depends on how far the prestige has
        // already reset progress.
        m_currArea = GetNextAreaType();
        LoadArea();

        ManagerBase<StageManagerUI>.Instance.DisplayGuildButtonUI(ManagerBase<TutorialManager>.Instance.m_introGuildLightSeed, false);
        ManagerBase<StageManagerUI>.Instance.DisplayReturnGoldButton(false);

        ManagerBase<StageManagerUI>.Instance.m_currencyUI.UpdatePlayerCurrency();
        ManagerBase<PrestigeManager>.Instance.PrestigeComplete();

        ManagerBase<PlayerManager>.Instance.m_player.PlayAnimation(Player.ANIMATION_STATE.Idle);
        ManagerBase<PetManager>.Instance.m_playerPet.PlayIdleAnimation();

        ManagerBase<DailyMonsterManager>.Instance.CheckDailyMonsterProgress();

        m_prestigeBlocker.SetActive(false);

        // 完成教程则开始自动保存处理
        StartCoroutine(AutoSaveRoutineUpdate());
    }

    /// <summary>
    /// Brings the player, queen and first monster back after a prestige scene and then saves
    /// without the true flag used by the forced saves elsewhere.
    /// </summary>
    public void ShowInGameCharacters()
    {
        ManagerBase<PlayerManager>.Instance.m_queenHive.gameObject.SetActive(true);
        ManagerBase<PlayerManager>.Instance.m_queenHive.DisplayQueen();
        ManagerBase<PlayerManager>.Instance.m_player.gameObject.SetActive(true);

        ManagerBase<MonsterManager>.Instance.SpawnNextMonster(null);

        // 处理完毕后再检查，产品要求需要等待ancientFey相关逻辑处理完成
        if (AbilityManager.Instance.OwnsAncientFey)
        {
            AbilityManager.Instance.ActivateAncientFey();
        }

        SaveSystem.SaveGame(false);
    }

    /// <summary>
    /// Pauses or resumes the main scene as one switch; the same flag drives creature attacks,
    /// skills, the boss timer and birds, each set to the inverse of isActive.
    /// </summary>
    void SetMainSceneObjectActive(bool isActive)
    {
        ManagerBase<CreatureManager>.Instance.m_seizeAttack = !isActive;
        ManagerBase<AbilityManager>.Instance.PauseAllSkills(!isActive);
        m_pauseBossTimer = !isActive;
        ManagerBase<BirdManager>.Instance.SetPause(!isActive);
    }

    public void SetupToGuildBossMode()
    {
        // The mode change runs in the transition callback, so the camera switches only once the
        // screen is covered.
        ManagerBase<StageManagerUI>.Instance.DisplaySceneTransition(false, MainCameraSystem.CAMERA_TYPE.Main, () => {
            ChangeScene(GAME_MODE.GuildBoss);
        });
    }

    /// <summary>
    /// Records the mode and switches camera, SFX channel and main-scene pausing. For GuildBoss the
    /// fight is initialised at once but started only when the reveal transition finishes; Main only
    /// pauses nothing and shows the scene.
    /// </summary>
    void ChangeScene(GAME_MODE gameMode)
    {
        m_gameMode = gameMode;

        switch (gameMode)
        {
            case GAME_MODE.GuildBoss:
                MainCameraSystem.SwitchCamera(MainCameraSystem.CAMERA_TYPE.GuildBoss);
                AudioManager.Instance.SelectSFXChannel((int)AudioManager.AUDIO_SOURCE_TYPE.BOSS_BATTLE);
                SetMainSceneObjectActive(false);
                ManagerBase<GuildBossManager>.Instance.InitBossFight();                     //This has the Init
                ManagerBase<StageManagerUI>.Instance.EnableBackButton(false);

                ManagerBase<StageManagerUI>.Instance.DisplaySceneTransition(true, MainCameraSystem.CAMERA_TYPE.GuildBoss, () => {
                    ManagerBase<GuildBossManager>.Instance.StartFight();                    //Allow The Fight To Start after transition. 
                });

                break;

            case GAME_MODE.Main:
                MainCameraSystem.SwitchCamera(MainCameraSystem.CAMERA_TYPE.Main);
                AudioManager.Instance.SelectSFXChannel((int)AudioManager.AUDIO_SOURCE_TYPE.SFX);
                SetMainSceneObjectActive(true);
                ManagerBase<StageManagerUI>.Instance.EnableBackButton(true);

                ManagerBase<StageManagerUI>.Instance.DisplaySceneTransition(true, MainCameraSystem.CAMERA_TYPE.Main, () => {
                    
                });

                break;
        }
    }

    public void SetupToMainMode()
    {
        ManagerBase<StageManagerUI>.Instance.DisplaySceneTransition(false, MainCameraSystem.CAMERA_TYPE.GuildBoss, () => { 
            // After the scene is covered, a non-resumable guild session closes the current pop-up
            // and stacks the victory pop-up, turties are removed, the main mode is restored, and a
            // resumable session requests guild boss data again.
            if (ManagerBase<TutorialManager>.Instance.IsGuildFuncResumable == false)
            {
                ManagerBase<StageManagerUI>.Instance.ClosePopUp();

                ManagerBase<StageManagerUI>.Instance.DisplayGuildBossVictoryPopUp(StageManagerUI.POP_STYLE.Stack);
            }

            ManagerBase<GuildBossManager>.Instance.DespawnTurties();
            
            ChangeScene(GAME_MODE.Main);

            if (ManagerBase<TutorialManager>.Instance.IsGuildFuncResumable == true)
            {
                ManagerBase<GuildManager>.Instance.GetGuildBossData(null);                               //Resume again after return back from the Boss Scene.
            }
        });
}

	/// <summary>
	/// Defaults for a new game: first area and all scroll offsets at 0. It relies on InitManager
	/// having created m_transitionDistList.
	/// </summary>
	public void LoadDefaultData ()
	{
        m_currArea = AREA_TYPE.Area1;

        for (int i = 0; i < m_transitionDistList.Length; i++)
        {
            m_transitionDistList[i] = 0;
        }
    }

    /// <summary>
    /// Serialises the current area and a copy of the scroll offsets to JSON with Newtonsoft.Json,
    /// so later scrolling does not change the saved array.
    /// </summary>
    public string GetSaveGameData()
    {
        StageManagerSaveData stageManagerData = new StageManagerSaveData();

        stageManagerData.m_areaType = m_currArea;
        stageManagerData.m_transitionDist = new float[m_transitionDistList.Length];
        for (int i = 0; i < stageManagerData.m_transitionDist.Length; i++)
        {
            stageManagerData.m_transitionDist[i] = m_transitionDistList[i];
        }

        return Newtonsoft.Json.JsonConvert.SerializeObject(stageManagerData);
    }

    /// <summary>
    /// Restores area and offsets from JSON. The saved offset array is copied by index into
    /// m_transitionDistList, so it must be no longer than four entries. Older save versions also
    /// flag the quest change prompt for StartGame.
    /// </summary>
    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        StageManagerSaveData stageManagerData = Newtonsoft.Json.JsonConvert.DeserializeObject<StageManagerSaveData>(dataString);

        m_currArea = stageManagerData.m_areaType;

        for (int i = 0; i < stageManagerData.m_transitionDist.Length; i++)
        {
            m_transitionDistList[i] = stageManagerData.m_transitionDist[i];
        }

        if(versionNumber <= (int)VersionData.QUEST_EXPANSION_FAER_UPDATE)
        {
            m_promptForQuestChange = true;
        }
    }

    /// <summary>
    /// Saves on two timers for as long as no prestige is running: a cloud save, SaveGame(true),
    /// once 300 seconds pass, and a local save, SaveGame(false), once 120 seconds pass. Both timers
    /// live on SaveSystem and are zeroed when the routine starts.
    /// </summary>
    IEnumerator AutoSaveRoutineUpdate()
    {
        Debug.Log("Auto Save Started");

        m_autoSaveEnable = true;

        float cloudSaveDuration = 300f;
        float saveDuration = 120f;

        SaveSystem.m_autoCloudSaveTimer = 0;
        SaveSystem.m_autoSaveTimer = 0;

        while (ManagerBase<PrestigeManager>.Instance.isPrestiging == false)
        {
            SaveSystem.m_autoCloudSaveTimer += Time.deltaTime;
            SaveSystem.m_autoSaveTimer += Time.deltaTime;

            // The cloud check comes first, so when both timers are due in the same frame only the
            // cloud branch runs. While the tutorial runs or auto save is off, a due timer is
            // cleared so the wait starts over.
            if (SaveSystem.m_autoCloudSaveTimer > cloudSaveDuration)
            {
                if (TutorialManager.Instance.m_tutorialIsRunning || !m_autoSaveEnable)
                {
                    SaveSystem.m_autoCloudSaveTimer = 0;
                    SaveSystem.m_autoSaveTimer = 0;
                }
                else
                {
                    SaveSystem.SaveGame(true);
                }
            }
            else if (SaveSystem.m_autoSaveTimer > saveDuration)
            {
                if (TutorialManager.Instance.m_tutorialIsRunning || !m_autoSaveEnable)
                {
                    SaveSystem.m_autoSaveTimer = 0;
                }
                else
                {
                    SaveSystem.SaveGame(false);
                }
            }

            yield return null;
        }

        Debug.Log("Auto Save Ended");
    }

    /// <summary>
    /// Unity calls this when the app is suspended or resumed. It acts only after the prefix
    /// tutorial and once the game has started: suspending saves locally unless a prestige is
    /// running, and resuming runs the resume checks.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (ManagerBase<TutorialManager>.Instance.m_currStep != TutorialManager.TUTORIAL_PREFIX_STEP.EndOfPrefixTutorial)
        {
            return;
        }

        if (Instance.m_gameStarted)
        {
            // On Application suspend
            if (pauseStatus)
            {
                if (PrestigeManager.Instance.isPrestiging == false)
                {
                    SaveSystem.SaveGame(false);
                }
            }
            // On Application resume
            else
            {
                OnAppResume();
            }
        }
    }

    /// <summary>
    /// Refreshes time-based features after a resume, skipped during the tutorial or a prestige. The
    /// offline gold button follows the same network rule as StartGame, and each manager then runs
    /// its own resume check.
    /// </summary>
    void OnAppResume()
    {
        if (ManagerBase<TutorialManager>.Instance.m_currStep != TutorialManager.TUTORIAL_PREFIX_STEP.EndOfPrefixTutorial)
        {
            return;
        }

        if (PrestigeManager.Instance.isPrestiging == true)
        {
            return;
        }

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            bool displayReturnGoldPopUp = ManagerBase<PlayerManager>.Instance.CheckOfflineGold();
            ManagerBase<StageManagerUI>.Instance.DisplayReturnGoldButton(displayReturnGoldPopUp);
        }
        else
        {
            ManagerBase<StageManagerUI>.Instance.DisplayReturnGoldButton(false);
        }

        ManagerBase<AbilityManager>.Instance.OnAppResumeCheck();
        ManagerBase<DailyGemManager>.Instance.OnAppResume();
        ManagerBase<VendorManager>.Instance.OnAppResume();
        ManagerBase<BirdManager>.Instance.OnAppResume();
        ManagerBase<GuildManager>.Instance.OnAppResume();
        ManagerBase<PetManager>.Instance.OnAppResume();
    }
}
