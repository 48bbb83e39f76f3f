/*
 * Pools and spawns the enemy the player fights, and turns its death into gold, statistics and
 * stage progress. PopulateObjects builds fixed pools of inactive objects at startup: three normal
 * monsters per area, three each of the boss, daily and golden prefabs, and ten monster balls and
 * ten feys. A pooled monster or ball counts as free while its GameObject is inactive.
 * SpawnNextMonster reads StageManager flags to choose either a one-off event object loaded from
 * Resources or a pooled monster, stores it in m_currMonster and starts a coroutine that ends in
 * StageManager.CombatReady. A boss swapped out for another monster waits in m_limboMonster behind
 * the shadow sprite and dark ball tweens until SwitchToBossMonster brings it back, and MonsterDied
 * pays out, then despawns the monster after its death animation.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MonsterManager : ManagerBase<MonsterManager>
{
    /// <summary>
    /// Normal monster pools keyed by area type, three instances per area. SpawnMiniBoss also draws
    /// from these, so mini-bosses and normal monsters share slots. Lookups use m_currArea, so
    /// LoadAreaMonsters must first set an area that exists in AreaSettings.m_areaData, or the
    /// dictionary indexer throws.
    /// </summary>
    public Dictionary<AREA_TYPE, List<Monster>> m_normalMonsterList = new Dictionary<AREA_TYPE, List<Monster>>();
    /// <summary>
    /// Three instances of the special prefab, used by SpawnBoss and SpawnTutorialBoss.
    /// </summary>
    public List<Monster> m_specialMonsterList = new List<Monster>();
    public List<Monster> m_dailyMonsterList = new List<Monster>();
    public List<Monster> m_goldenMonsterList = new List<Monster>();
    /// <summary>
    /// Ten balls. FireDarkBall takes the first inactive one.
    /// </summary>
    public List<MonsterBall> m_monsterBallPool = new List<MonsterBall>();
    /// <summary>
    /// Ten feys. A fey is free when isOwned is false, not when it is inactive; ReturnFey clears the
    /// flag.
    /// </summary>
    public List<FeyScript> m_feyPool = new List<FeyScript>();

    private GameObject m_monsterContainer = null;
    private GameObject m_monsterPrefab = null;
    private GameObject m_feyContainer = null;
    public Transform m_monsterExplosionPivot;

    /// <summary>
    /// The area whose pool and skins the spawn methods use. LoadAreaMonsters sets it together with
    /// the two skin fields below.
    /// </summary>
    private AREA_TYPE m_currArea;
    private string[] m_skinsName;
    private string m_bossSkinName;
    private string m_goldenSkinName;
    private string m_dailySkinName;

    /// <summary>
    /// The enemy now on stage. It may be an event object rather than a pooled Monster, and for
    /// those the "as Monster" casts elsewhere give null.
    /// </summary>
    private Enemy m_currMonster;
    /// <summary>
    /// A boss or mini-boss kept active but shrunk to zero scale while another monster is fought.
    /// SwitchToBossMonster restores it and clears the field.
    /// </summary>
    private Monster m_limboMonster;
    public Transform m_spawnOutsidePoint;
    public Transform m_spawnInsidePoint;
    public Transform m_hangmanPoint;
    /// <summary>
    /// Normal-type gold for the current level. SpawnNextMonster's default branch refreshes it, and
    /// GetCurrLevelMonsterGold recomputes it lazily while it equals BigNumber.ZERO.
    /// </summary>
    public BigNumber m_currLevelMonsterGold;

    [HideInInspector]
    public LightDoll m_lightDoll;


    /// <summary>
    /// These handles are stored so StopAllTweenAndCoroutines can stop them. Each new spawn
    /// overwrites them, so only the latest is kept.
    /// </summary>
    private Tweener m_monsterSpawnTweener;
    private Coroutine m_monsterSpawnCoroutine;
    /// <summary>
    /// Non-null for the whole time a gold boost runs, and it doubles as the lock that stops a
    /// second boost.
    /// </summary>
    private Coroutine m_monsterGoldBoostCoroutine;
    /// <summary>
    /// Wait before the monster appears. It applies only when SpawnAnimation is given a
    /// stopTransition callback.
    /// </summary>
    public float m_delayTillNextSpawn = 1f;

    public ParticleSystem m_monsterDeathParticle;

    [Header("Boss Retreat Stuffs")]
    public GameObject m_bossDarkBall;
    public Transform m_bossShadowSprite;
    public Transform m_bossRetreatShowPoint;
    public Transform m_bossRetreatHidePoint;

    [Header("Tutorial stuff")]
    public bool m_delayMonsterDeath;
    /// <summary>
    /// While set, OnWaitDeathAnimation holds after the death animation, before ProgressForward and
    /// the despawn.
    /// </summary>
    public bool m_delayProgressForwardAfterDeath;
    /// <summary>
    /// When set, a boss fight on a level that is not a multiple of five spawns SpawnTutorialBoss
    /// instead of a mini-boss.
    /// </summary>
    public bool m_spawnTutorialBoss;

    [HideInInspector]
    public CorruptedLumi m_corruptedLumi;
    [HideInInspector]
    public CottageObject m_cottageObject;
    [HideInInspector]
    public MerchantFey m_merchantFey;
    [HideInInspector]
    public MerchantFey m_tokenHuntFey;
    [HideInInspector]
    public TurtieObject m_turtieObject;
    [HideInInspector]
    public ErebusTurtie m_erebusTurtie;
    [HideInInspector]
    public TowerOfLightObject m_towerOfLight;

    /// <summary>
    /// Invoked by MonsterKill after a monster dies or a lumi is captured.
    /// </summary>
    public Callback m_monsterKill;
    /// <summary>
    /// Invoked by EventMonsterDied once the death animation and ProgressForward are done.
    /// </summary>
    public Callback m_onMonsterDied;
    public Callback<BigNumber> m_onMonsterDamaged;


    /// <summary>
    /// Builds every pool first, then starts the dark ball hidden at full scale and the shadow
    /// sprite at the hide point, which the retreat tweens treat as their resting state.
    /// </summary>
    protected override void InitManager()
    {
        PopulateObjects();
        m_bossDarkBall.gameObject.SetActive(false);
        m_bossDarkBall.transform.localScale = Vector3.one;
        m_bossShadowSprite.position = m_bossRetreatHidePoint.position;
    }

    protected override void StartManager()
    {

    }

    public void MonsterKill()
    {
        if (m_monsterKill != null)
        {
            m_monsterKill();
        }
    }

    /// <summary>
    /// Typed as Enemy because event objects can occupy the slot as well.
    /// </summary>
    public Enemy CurrentMonster
    {
        get { return m_currMonster; }
    }

    public CorruptedLumi CorruptedLumi
    {
        get { return m_corruptedLumi; }
    }

    /// <summary>
    /// Loads the light doll, monster ball and fey prefabs from Resources, fills the ball and fey
    /// pools, and caches the daily and golden skin names. LoadEnemyGameObjects then builds the
    /// monster pools.
    /// </summary>
    public void PopulateObjects()
    {
        GameObject lightDollPrefab = (GameObject)Resources.Load("Monsters/Prefabs/LightDoll");
        GameObject monsterBallPrefab = (GameObject)Resources.Load("Monsters/Prefabs/MonsterBall");
        GameObject feyPrefab = (GameObject)Resources.Load("Monsters/Prefabs/FeyPrefab");

        m_feyContainer = new GameObject("Fey Pool");
        GameObject monsterBallContainer = new GameObject("MonsterBall Pool");

        // Each pass makes one ball and one fey, so both pools end with ten entries. Only the ball
        // gets Init here.
        for(int i = 0; i < 10; i++)
        {
            MonsterBall ball = Instantiate(monsterBallPrefab).GetComponent<MonsterBall>();
            ball.Init();
            ball.transform.parent = monsterBallContainer.transform;
            ball.gameObject.SetActive(false);
            m_monsterBallPool.Add(ball);

            FeyScript fey = Instantiate(feyPrefab).GetComponent<FeyScript>();
            fey.transform.parent = m_feyContainer.transform;
            fey.gameObject.SetActive(false);
            m_feyPool.Add(fey);
        }

        // Daily and golden skins are the same in every area, so they are read once here.
        // Area-specific skins are loaded by LoadAreaMonsters.
        m_dailySkinName = AreaSettings.Instance.m_dailySkinName;
        m_goldenSkinName = AreaSettings.Instance.m_goldenSkinName;

        m_lightDoll = Instantiate(lightDollPrefab).GetComponent<LightDoll>();
        m_lightDoll.gameObject.SetActive(false);

        LoadEnemyGameObjects();
    }

    /// <summary>
    /// Instantiates every pooled monster under one container and calls Init once per instance at
    /// creation. Despawn later resets them with ResetProperties instead. Dictionary.Add throws if
    /// m_areaData lists the same area type twice.
    /// </summary>
    private void LoadEnemyGameObjects()
    {
        m_monsterContainer = new GameObject("MonsterContainer");

        AreaData[] areas = AreaSettings.Instance.m_areaData;
        for (int i = 0; i < areas.Length; i++)
        {
            List<Monster> monsterList = new List<Monster>();

            for (int j = 0; j < 3; j++)
            {
                GameObject go = Instantiate(areas[i].m_monsterPrefab);
                go.transform.parent = m_monsterContainer.transform;
                go.SetActive(false);

                Monster monster = go.GetComponent<Monster>();
                monster.Init();

                // Each normal monster is stamped with the area of the prefab it was built from.
                monster.m_areaType = areas[i].m_areaType;

                monsterList.Add(monster);
            }

            m_normalMonsterList.Add(areas[i].m_areaType, monsterList);
        }

        //Special Monster Prefab
        for (int i = 0; i < 3; i++)
        {
            GameObject bossPrefab = AreaSettings.Instance.m_specialMonsterPrefab;
            GameObject go = Instantiate(bossPrefab);
            go.transform.parent = m_monsterContainer.transform;
            go.SetActive(false);
            Monster bossMonster = go.GetComponent<Monster>();
            bossMonster.Init();
            m_specialMonsterList.Add(bossMonster);
        }

        for (int i = 0; i < 3; i++)
        {
            GameObject dailyPrefab = AreaSettings.Instance.m_dailyMonsterPrefab;
            GameObject go = Instantiate(dailyPrefab);
            go.transform.parent = m_monsterContainer.transform;
            go.SetActive(false);
            Monster dailyMonster = go.GetComponent<Monster>();
            dailyMonster.Init();
            m_dailyMonsterList.Add(dailyMonster);
        }

        // golden monster
        for (int i = 0; i < 3; i++)
        {
            GameObject goldenPrefab = AreaSettings.Instance.m_goldenMonsterPrefab;
            GameObject go = Instantiate(goldenPrefab);
            go.transform.parent = m_monsterContainer.transform;
            go.SetActive(false);
            Monster goldenMonster = go.GetComponent<Monster>();
            goldenMonster.Init();
            m_goldenMonsterList.Add(goldenMonster);
        }
    }

    /// <summary>
    /// Must run before SpawnMonster, SpawnMiniBoss or SpawnBoss, which read m_currArea, m_skinsName
    /// and m_bossSkinName.
    /// </summary>
    public void LoadAreaMonsters(AREA_TYPE areaType)
    {
        m_currArea = areaType;
        m_skinsName = AreaSettings.Instance.GetAreaData(areaType).m_monsterSkins;
        m_bossSkinName = AreaSettings.Instance.GetAreaData(areaType).m_bossSkinsName;
    }

    /// <summary>
    /// Deactivating the object is what returns it to its pool, because the pool getters look for
    /// activeSelf == false.
    /// </summary>
    public void Despawn(Monster monster)
    {
        monster.ResetProperties();
        monster.gameObject.SetActive(false);
    }

    /// <summary>
    /// Lazy cache. When the value is zero, the level is derived from the player's progress and
    /// normal gold is computed for it. The result stays until SpawnNextMonster's default branch
    /// overwrites it, and a formula result of zero would be recomputed on every call.
    /// </summary>
    public BigNumber GetCurrLevelMonsterGold()
    {
        if (m_currLevelMonsterGold == BigNumber.ZERO)
        {
            int monsterLevel = CalculationSystem.GetLevelFromProgress((int)PlayerManager.Instance.m_progress);
            m_currLevelMonsterGold = CalculationSystem.CalculateMonsterGold(monsterLevel, MONSTER_TYPE.Normal);
        }
        return m_currLevelMonsterGold;
    }

    #region pool stuff

    /// <summary>
    /// Linear scan of the current area's three monsters, returning the first inactive one. With all
    /// three active it logs a warning and returns null. The other three getters below return null
    /// without a log.
    /// </summary>
    private Monster GetNormalMonsterFromPool()
    {
        List<Monster> monsterList = m_normalMonsterList[m_currArea];
        for (int i = 0; i < monsterList.Count; i++)
        {
            if (monsterList[i].gameObject.activeSelf == false)
            {
                return monsterList[i];
            }
        }

        Debug.LogWarning("Exceeded monster pool request");
        return null;
    }

    private Monster GetSpecialMonsterFromPool()
    {
        for (int i = 0; i < m_specialMonsterList.Count; i++)
        {
            if (m_specialMonsterList[i].gameObject.activeSelf == false)
            {
                return m_specialMonsterList[i];
            }
        }

        return null;
    }

    private Monster GetDailyMonsterFromPool()
    {
        for (int i = 0; i < m_dailyMonsterList.Count; i++)
        {
            if (m_dailyMonsterList[i].gameObject.activeSelf == false)
            {
                return m_dailyMonsterList[i];
            }
        }
        return null;
    }

    private Monster GetGoldenMonsterFromPool()
    {
        for (int i = 0; i < m_goldenMonsterList.Count; i++)
        {
            if (m_goldenMonsterList[i].gameObject.activeSelf == false)
            {
                return m_goldenMonsterList[i];
            }
        }
        return null;
    }
    #endregion


    #region normal regular monster

    /// <summary>
    /// Parks a boss before the next monster spawns: progress that is a multiple of 50 gets a full
    /// boss, and anything else a mini-boss (100 gives a boss, 120 a mini-boss). The boss stays
    /// active but at zero scale inside the spawn point, so its pool slot stays taken, while the
    /// shadow sprite rises and starts rocking.
    /// </summary>
    public void SetupForLimbo()
    {
        int progress = (int)PlayerManager.Instance.m_progress;

        if (progress % 50 == 0)
        {
            m_limboMonster = SpawnBoss();
        }
        else
        {
            m_limboMonster = SpawnMiniBoss();
        }

        // SpawnBoss and SpawnMiniBoss activate the monster, so a zero scale is what keeps it
        // invisible until SwitchToBossMonster sets it back to one.
        m_limboMonster.transform.localScale = Vector3.zero;
        m_limboMonster.transform.position = m_spawnInsidePoint.position;
        m_bossShadowSprite.position = m_bossRetreatShowPoint.position;

        // start the circular animation on the dark shadow sprite
        m_bossShadowSprite.localEulerAngles = Vector3.forward * -10;
        // Rocks between -10 and +10 degrees over two seconds per swing. int.MaxValue loops keep it
        // going until the DOKill calls in SwitchMonster.
        m_bossShadowSprite.DORotate(Vector3.forward * 10, 2f).SetLoops(int.MaxValue, LoopType.Yoyo).SetEase(Ease.Linear);

        // This overwrites m_currMonster. The parked boss is now reachable only through
        // m_limboMonster.
        SpawnNextMonster();
    }
    /// <summary>
    /// The StageManager flags are checked in this order and the first true one wins, so for example
    /// a pending cottage is ignored while lumi capture is on. Every branch stores the spawned enemy
    /// before its animation coroutine starts, because the coroutines read the stored fields.
    /// </summary>
    public void SpawnNextMonster(Callback stopTransition = null)
    {
        if (StageManager.Instance.m_capturingLumiTime)
        {
            m_currMonster = SpawnLumiLantern();
            m_monsterSpawnCoroutine = StartCoroutine(SpawnCorruptedLumiAnimation(stopTransition));
        }
        else if (StageManager.Instance.m_cottageSpawnTime)
        {
            m_currMonster = SpawnCottage();
            m_monsterSpawnCoroutine = StartCoroutine(SpawnCottageAnimation(stopTransition));
        }
        else if (StageManager.Instance.m_merchantFeySpawnTime)
        {
            m_currMonster = SpawnMerchantFey();
            m_monsterSpawnCoroutine = StartCoroutine(SpawnMerchantFeyAnimation(stopTransition));
        }
        else if (StageManager.Instance.m_turtieSpawnTime)
        {
            m_currMonster = SpawnTurtieObject();
            m_monsterSpawnCoroutine = StartCoroutine(SpawnTurtieObjectAnimation(stopTransition));
        }
        else if (StageManager.Instance.m_erebusTurtieSpawnTime)
        {
            m_currMonster = SpawnErebusTurtie();
            m_monsterSpawnCoroutine = StartCoroutine(SpawnErebusTurtieAnimation(stopTransition));
        }
        else if (StageManager.Instance.m_towerOfLightTime)
        {
            m_currMonster = SpawnTowerOfLightObject();
            m_monsterSpawnCoroutine = StartCoroutine(SpawnTowerOfLightAnimation(stopTransition));
        }
        else
        {
            int monsterLevel = CalculationSystem.GetLevelFromProgress((int)PlayerManager.Instance.m_progress);

            // In a boss fight with m_fightingBoss set, a level that divides by five gets a full
            // boss (level 10: boss, level 12: mini-boss or tutorial boss). Otherwise a normal or
            // golden monster spawns.
            if (PlayerManager.Instance.m_bossFight)
            {
                if (PlayerManager.Instance.m_fightingBoss)
                {
                    if (monsterLevel % 5 == 0)
                    {
                        m_currMonster = SpawnBoss();
                    }
                    else
                    {
                        if (m_spawnTutorialBoss)
                        {
                            m_currMonster = SpawnTutorialBoss();
                        }
                        else
                        {
                            m_currMonster = SpawnMiniBoss();
                        }
                    }
                }
                else
                {
                    m_currMonster = SpawnMonster();
                }
            }
            else
            {
                m_currMonster = SpawnMonster();
            }
            // Cached with the Normal formula even when a boss was spawned. This is the value
            // GetCurrLevelMonsterGold returns.
            m_currLevelMonsterGold = CalculationSystem.CalculateMonsterGold(monsterLevel, MONSTER_TYPE.Normal);
            m_monsterSpawnCoroutine = StartCoroutine(SpawnAnimation(stopTransition));
        }
    }

    /// <summary>
    /// Acts only on a Normal monster. It goes invulnerable at once so it cannot be killed while it
    /// disperses and the forced golden monster takes its place.
    /// </summary>
    public void SwitchToGoldenMonster()
    {
        if (m_currMonster.m_monsterType == MONSTER_TYPE.Normal)
        {
            m_currMonster.m_isInvulnerable = true;
            m_monsterSpawnCoroutine = StartCoroutine(SummonGoldenMonster(m_currMonster as Monster));
        }
    }

    /// <summary>
    /// Replaces the current enemy with the daily monster. A boss or mini-boss is parked in limbo
    /// the way SwitchMonster does it, and the stage also enters limbo, stops the boss timer, clears
    /// m_fightingBoss and disables the boss button. Other monsters go through
    /// SummonDailyMonsterRoutine. m_readyToSwap stays false until the next SpawnAnimation sets it
    /// again.
    /// </summary>
    public void SummonDailyMonster()
    {
        m_currMonster.m_isInvulnerable = true;
        StageManager.Instance.m_readyToSwap = false;
        if (m_currMonster.m_monsterType == MONSTER_TYPE.Boss || m_currMonster.m_monsterType == MONSTER_TYPE.MiniBoss)
        {
            StageManager.Instance.SetLimbo(true);
            StageManager.Instance.StopBossTimer();

            PlayerManager.Instance.m_fightingBoss = false;
            StageManagerUI.Instance.m_winCountUI.m_bossButtonUI.EnableButton(false);
            StageManagerUI.Instance.m_winCountUI.m_bossButtonUI.SetSprite();

            m_limboMonster = m_currMonster as Monster;

            StartCoroutine(HideBossAnimation(m_limboMonster));
            m_bossDarkBall.SetActive(true);
            m_bossDarkBall.transform.position = m_currMonster.transform.position;
            // The dark ball carries the boss off to the hide point over one second. Only on
            // arrival does HangMonster spawn the replacement, so the two never appear together.
            m_monsterSpawnTweener = m_bossDarkBall.transform
                .DOMove(m_bossRetreatHidePoint.position, 1f)
                .SetEase(Ease.OutElastic)
                .OnComplete(() =>
                {
                    HangMonster(true);
                });
        }
        else
        {
            m_currMonster.m_isInvulnerable = true;
            m_monsterSpawnCoroutine = StartCoroutine(SummonDailyMonsterRoutine(m_currMonster as Monster));
        }
    }

    /// <summary>
    /// Swaps between a parked boss and the monster in front of it. A boss or mini-boss disperses
    /// and is hung in limbo while a normal monster spawns. Any other monster disperses back to its
    /// pool while the shadow sprite drops and the dark ball flies from the hide point to the
    /// monster's spot, and DropMonster then restores the limbo boss.
    /// </summary>
    public void SwitchMonster()
    {
        m_currMonster.m_isInvulnerable = true;
        StageManager.Instance.m_readyToSwap = false;
        if (m_currMonster.m_monsterType == MONSTER_TYPE.Boss || m_currMonster.m_monsterType == MONSTER_TYPE.MiniBoss)
        {
            m_limboMonster = m_currMonster as Monster;

            StartCoroutine(HideBossAnimation(m_limboMonster));
            m_bossDarkBall.SetActive(true);
            m_bossDarkBall.transform.position = m_currMonster.transform.position;
            m_monsterSpawnTweener = m_bossDarkBall.transform
                .DOMove(m_bossRetreatHidePoint.position, 1f)
                .SetEase(Ease.OutElastic)
                .OnComplete(() =>
                {
                    HangMonster(false);
                });
        }
        else if (m_currMonster.m_monsterType == MONSTER_TYPE.DailyBoss)
        {
            // Kills the endless rocking tween before moving the shadow, so the two tweens do not
            // run on the same transform at once.
            m_bossShadowSprite.DOKill();
            m_monsterSpawnCoroutine = StartCoroutine(ReturnAnimation(m_currMonster as Monster));
            // The lambdas read m_currMonster when they run. It still points at the departing
            // monster here, since only SwitchToBossMonster replaces it.
            m_monsterSpawnTweener = m_bossShadowSprite.DOMove(m_bossRetreatHidePoint.position, 0.7f).OnComplete(() =>
            {
                m_bossDarkBall.SetActive(true);
                m_bossDarkBall.transform.position = m_bossRetreatHidePoint.position;
                m_monsterSpawnTweener = m_bossDarkBall.transform
                    .DOMove(m_currMonster.transform.position, 0.5f)
                    .OnComplete(() =>
                    {
                        DropMonster();
                        // After a daily boss leaves, the summon flag is cleared and
                        // DailyMonsterManager re-checks progress, which the plain branch below
                        // does not do.
                        DailyMonsterManager.Instance.summonedDailyMonster = false;
                        DailyMonsterManager.Instance.CheckDailyMonsterProgress();
                    });
            });
        }
        else
        {
            m_bossShadowSprite.DOKill();
            m_monsterSpawnCoroutine = StartCoroutine(ReturnAnimation(m_currMonster as Monster));
            m_monsterSpawnTweener = m_bossShadowSprite.DOMove(m_bossRetreatHidePoint.position, 0.7f).OnComplete(() =>
            {
                m_bossDarkBall.SetActive(true);
                m_bossDarkBall.transform.position = m_bossRetreatHidePoint.position;
                m_monsterSpawnTweener = m_bossDarkBall.transform
                    .DOMove(m_currMonster.transform.position, 0.5f)
                    .OnComplete(() =>
                    {
                        DropMonster();
                    });
            });
        }
    }

    /// <summary>
    /// Runs when the dark ball reaches the hide point. It spawns the replacement, then raises the
    /// shadow sprite in half a second and restarts its rocking, since SwitchMonster killed the
    /// rotation tween on the way down.
    /// </summary>
    private void HangMonster(bool dailyMonster)
    {
        if (dailyMonster)
            SwitchToDailyMonster();
        else
            SwitchToNormalMonster();

        // move up the shadow sprite
        m_bossShadowSprite.DOMove(m_bossRetreatShowPoint.position, 0.5f);

        // start the circular animation on the dark shadow sprite
        m_bossShadowSprite.localEulerAngles = Vector3.forward * -10;
        m_bossShadowSprite.DORotate(Vector3.forward * 10, 2f).SetLoops(int.MaxValue, LoopType.Yoyo).SetEase(Ease.Linear);
    }

    /// <summary>
    /// Hides the dark ball as it lands and brings the parked boss back in its place.
    /// </summary>
    private void DropMonster()
    {
        m_bossDarkBall.gameObject.SetActive(false);
        SwitchToBossMonster();
    }

    private void SwitchToNormalMonster()
    {
        m_currMonster = SpawnMonster();
        m_monsterSpawnCoroutine = StartCoroutine(SpawnAnimation(null));
    }

    private void SwitchToDailyMonster()
    {
        m_currMonster = SpawnDailyMonster();
        m_monsterSpawnCoroutine = StartCoroutine(SpawnAnimation(null));
    }

    /// <summary>
    /// Requires m_limboMonster to be set. It is reactivated, set back to scale one (undoing
    /// HideBossAnimation or SetupForLimbo) and given full health through ResetHealth, so a boss
    /// fought earlier comes back healed.
    /// </summary>
    private void SwitchToBossMonster()
    {
        m_limboMonster.gameObject.SetActive(true);
        m_currMonster = m_limboMonster;
        m_currMonster.gameObject.transform.localScale = Vector3.one;
        m_limboMonster = null;
        m_currMonster.ResetHealth();
        m_monsterSpawnCoroutine = StartCoroutine(SpawnAnimation(null));
    }
    #endregion






    /// <summary>
    /// The lumi is hidden while any transition finishes. The delay and callback run only when a
    /// callback is passed. CombatReady waits until DisplayAtOtherSide has finished.
    /// </summary>
    private IEnumerator SpawnCorruptedLumiAnimation(Callback stopTransition = null)
    {
        m_corruptedLumi.gameObject.SetActive(false);

        if (stopTransition != null)
        {
            yield return new WaitForSeconds(1f);
            stopTransition();
        }

        m_corruptedLumi.gameObject.SetActive(true);
        yield return StartCoroutine(m_corruptedLumi.DisplayAtOtherSide());

        StageManager.Instance.CombatReady();
    }

    /// <summary>
    /// The cottage is shown at the outside spawn point right away, and combat becomes ready without
    /// a display animation.
    /// </summary>
    private IEnumerator SpawnCottageAnimation(Callback stopTransition = null)
    {
        m_cottageObject.transform.position = MonsterManager.Instance.m_spawnOutsidePoint.position;
        m_cottageObject.Activate();

        if (stopTransition != null)
        {
            yield return new WaitForSeconds(1f);
            stopTransition();
        }

        StageManager.Instance.CombatReady();
    }

    /// <summary>
    /// The merchant fey starts two units above the outside spawn point and plays its display
    /// animation before combat is ready.
    /// </summary>
    private IEnumerator SpawnMerchantFeyAnimation(Callback stopTransition = null)
    {
        m_merchantFey.transform.position = MonsterManager.Instance.m_spawnOutsidePoint.position + Vector3.up * 2f;
        m_merchantFey.Activate();

        if (stopTransition != null)
        {
            yield return new WaitForSeconds(1f);
            stopTransition();
        }

        yield return StartCoroutine(m_merchantFey.DisplayAtOtherSide());

        StageManager.Instance.CombatReady();
    }

    private IEnumerator SpawnTokenHuntFeyAnimation(Callback stopTransition = null)
    {
        yield return null;
    }

    /// <summary>
    /// Same order as the merchant fey: activate at the outside point, optional one-second
    /// transition, DisplayAtOtherSide, then CombatReady.
    /// </summary>
    private IEnumerator SpawnTurtieObjectAnimation(Callback stopTransition = null)
    {
        m_turtieObject.transform.position = MonsterManager.Instance.m_spawnOutsidePoint.position;
        m_turtieObject.Activate();

        if (stopTransition != null)
        {
            yield return new WaitForSeconds(1f);
            stopTransition();
        }

        yield return StartCoroutine(m_turtieObject.DisplayAtOtherSide());

        StageManager.Instance.CombatReady();
    }

    /// <summary>
    /// Like the cottage, the Erebus turtie has no display animation before CombatReady.
    /// </summary>
    private IEnumerator SpawnErebusTurtieAnimation(Callback stopTransition = null)
    {
        m_erebusTurtie.transform.position = MonsterManager.Instance.m_spawnOutsidePoint.position;
        m_erebusTurtie.Activate();

        if (stopTransition != null)
        {
            yield return new WaitForSeconds(1f);
            stopTransition();
        }

        StageManager.Instance.CombatReady();
    }

    private IEnumerator SpawnTowerOfLightAnimation(Callback stopTransition = null)
    {
        m_towerOfLight.transform.position = MonsterManager.Instance.m_spawnOutsidePoint.position;
        m_towerOfLight.Activate();

        if (stopTransition != null)
        {
            yield return new WaitForSeconds(1f);
            stopTransition();
        }

        StageManager.Instance.CombatReady();
    }

    /// <summary>
    /// Used for every pooled monster. The monster is hidden during the transition, then shown, and
    /// CombatReady is signalled before the resurface animation plays. After ResurfaceAnim, swapping
    /// is allowed again. Invulnerability is lifted only if no swap was started in the meantime,
    /// because a swap relies on the monster staying invulnerable.
    /// </summary>
    private IEnumerator SpawnAnimation(Callback stopTransition = null)
    {
        Transform monsTrans = m_currMonster.transform;
        m_currMonster.gameObject.SetActive(false);

        if (stopTransition != null)
        {
            yield return new WaitForSeconds(m_delayTillNextSpawn);
            stopTransition();
        }

        m_currMonster.gameObject.SetActive(true);
        StageManager.Instance.CombatReady();

        monsTrans.position = m_spawnInsidePoint.position;

        // Boss and mini-boss get the boss spawn sound. Every other type, daily and golden
        // included, gets the normal one.
        if (m_currMonster.m_monsterType == MONSTER_TYPE.Boss || m_currMonster.m_monsterType == MONSTER_TYPE.MiniBoss)
        {
            AudioManager.Instance.PlaySFX(AudioDefination.BOSS_SPAWN);
        }
        else
        {
            AudioManager.Instance.PlaySFX(AudioDefination.ENEMY_SPAWN);
        }

        Monster monster = m_currMonster as Monster;
        yield return StartCoroutine(monster.ResurfaceAnim());
        StageManager.Instance.m_readyToSwap = true;
        if (!StageManager.Instance.m_initiatedSwap)
            m_currMonster.m_isInvulnerable = false;
        monster.IdleAnimation();
    }

    /// <summary>
    /// Plays the disperse animation and then returns the monster to its pool.
    /// </summary>
    private IEnumerator ReturnAnimation(Monster monster)
    {
        yield return StartCoroutine(monster.DisperseAnim());
        Despawn(monster);
    }

    /// <summary>
    /// Unlike ReturnAnimation, this leaves the boss active at zero scale, so it keeps its pool slot
    /// while in limbo.
    /// </summary>
    private IEnumerator HideBossAnimation(Monster monster)
    {
        yield return StartCoroutine(monster.DisperseAnim());
        monster.gameObject.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// The normal monster is despawned before the golden one spawns. The golden comes from its own
    /// pool, but the order also frees the normal slot first.
    /// </summary>
    private IEnumerator SummonGoldenMonster(Monster monster)
    {
        yield return StartCoroutine(ReturnAnimation(monster));
        m_currMonster = SpawnMonster(true);
        yield return StartCoroutine(SpawnAnimation());
    }

    /// <summary>
    /// Polls once per frame while the stage is Flying, then disperses the current monster and
    /// spawns the daily one.
    /// </summary>
    private IEnumerator SummonDailyMonsterRoutine(Monster monster)
    {
        while (true)
        {
            if (StageManager.Instance.m_currState == StageManager.STATE.Flying)
                yield return null;
            else
                break;
        }
        yield return StartCoroutine(ReturnAnimation(monster));
        m_currMonster = SpawnDailyMonster();
        yield return StartCoroutine(SpawnAnimation());
    }

    /// <summary>
    /// Stops only the most recently stored spawn tween and coroutine.
    /// </summary>
    private void StopAllTweenAndCoroutines()
    {
        if (m_monsterSpawnTweener != null)
            m_monsterSpawnTweener.Kill();

        if (m_monsterSpawnCoroutine != null)
            StopCoroutine(m_monsterSpawnCoroutine);
    }

    // SpawnMonster
    public CorruptedLumi SpawnLumiLantern()
    {
        GameObject corruptedLumiPrefab = (GameObject)Resources.Load("Monsters/Prefabs/CorruptedLumiLantern");

        GameObject go = Instantiate(corruptedLumiPrefab);
        go.transform.parent = StageManager.Instance.m_playerPivot;

        go.transform.SetLocalPositionZ(0f);

        m_corruptedLumi = go.GetComponent<CorruptedLumi>();
        m_corruptedLumi.Init();

        int monsterLevel = CalculationSystem.GetLevelFromProgress((int)PlayerManager.Instance.m_progress);

        BigNumber monsterHealth = CalculationSystem.CalculateMonsterHealth(monsterLevel, MONSTER_TYPE.CorruptedLumi);
        BigNumber monsterGold = ManagerBase<CreatureManager>.Instance.m_autoCreatureSlots[0].m_baseSetting.m_baseCost;
        m_corruptedLumi.SetStats(monsterHealth, monsterGold, MONSTER_TYPE.CorruptedLumi);
        return m_corruptedLumi;
    }

    /// <summary>
    /// Like the other event objects, a fresh instance goes under the outside spawn point with a
    /// token health and gold of 1.
    /// </summary>
    public CottageObject SpawnCottage()
    {
        GameObject cottagePrefab = (GameObject)Resources.Load("Monsters/Prefabs/CottageObject");

        GameObject go = Instantiate(cottagePrefab);
        go.transform.parent = MonsterManager.Instance.m_spawnOutsidePoint;

        go.transform.SetLocalPositionZ(0f);

        m_cottageObject = go.GetComponent<CottageObject>();
        m_cottageObject.Init();

        m_cottageObject.SetStats((BigNumber)1, (BigNumber)1, MONSTER_TYPE.CottageObject);
        return m_cottageObject;
    }

    public MerchantFey SpawnMerchantFey()
    {
        GameObject merchantFeyPrefab = (GameObject)Resources.Load("Monsters/Prefabs/MerchantFey");

        GameObject go = Instantiate(merchantFeyPrefab);
        go.transform.parent = MonsterManager.Instance.m_spawnOutsidePoint;

        go.transform.SetLocalPositionZ(0f);

        m_merchantFey = go.GetComponent<MerchantFey>();
        m_merchantFey.Init();

        m_merchantFey.SetStats((BigNumber)1, (BigNumber)1, MONSTER_TYPE.MerchantFey);
        return m_merchantFey;
    }

    public TurtieObject SpawnTurtieObject()
    {
        GameObject turtiePrefab = (GameObject)Resources.Load("Monsters/Prefabs/TurtieObject");

        GameObject go = Instantiate(turtiePrefab);
        go.transform.parent = MonsterManager.Instance.m_spawnOutsidePoint;

        go.transform.SetLocalPositionZ(0f);

        m_turtieObject = go.GetComponent<TurtieObject>();
        m_turtieObject.Init();

        m_turtieObject.SetStats((BigNumber)1, (BigNumber)1, MONSTER_TYPE.TurtieObject);
        return m_turtieObject;
    }

    /// <summary>
    /// Unlike the other event objects, the turtie gets real health from the DailyBoss formula at
    /// the current level, with gold fixed at 1.
    /// </summary>
    public ErebusTurtie SpawnErebusTurtie()
    {
        GameObject turtiePrefab = (GameObject)Resources.Load("Monsters/Prefabs/ErebusTurtie");

        GameObject go = Instantiate(turtiePrefab);
        go.transform.parent = MonsterManager.Instance.m_spawnOutsidePoint;

        go.transform.SetLocalPositionZ(0f);

        m_erebusTurtie = go.GetComponent<ErebusTurtie>();
        m_erebusTurtie.Init();

        int monsterLevel = CalculationSystem.GetLevelFromProgress((int)PlayerManager.Instance.m_progress);
        BigNumber monsterHealth = CalculationSystem.CalculateMonsterHealth(monsterLevel, MONSTER_TYPE.DailyBoss);
        m_erebusTurtie.SetStats(monsterHealth, (BigNumber)1, MONSTER_TYPE.ErebusTurtie);
        return m_erebusTurtie;
    }

    public TowerOfLightObject SpawnTowerOfLightObject()
    {
        GameObject towerOfLightPrefab = (GameObject)Resources.Load("Monsters/Prefabs/TowerOfLightObject");

        GameObject go = Instantiate(towerOfLightPrefab);
        go.transform.parent = MonsterManager.Instance.m_spawnOutsidePoint;

        go.transform.SetLocalPositionZ(0f);

        m_towerOfLight = go.GetComponent<TowerOfLightObject>();
        m_towerOfLight.Init();

        m_towerOfLight.SetStats((BigNumber)1, (BigNumber)1, MONSTER_TYPE.TowerOfLight);
        return m_towerOfLight;
    }

    /// <summary>
    /// Golden monsters unlock after any prestige or once progress reaches the configured
    /// requirement. The chance is per mille: base × (1 + increase/100) × 10, rounded, against a
    /// roll from 0 to 999. With base 2 and a 50 percent increase that gives 30, so rolls 0–29 (3
    /// percent) are golden. Passing golden = true forces one. Health always uses the Normal
    /// formula, so only gold and skin differ.
    /// </summary>
    public Monster SpawnMonster(bool golden = false)
    {
        bool goldenUnlocked = false;

        // If player has prestiged more than 0 times, golden monsters will start spawning right away
        int monsterLevel = CalculationSystem.GetLevelFromProgress((int)PlayerManager.Instance.m_progress);
        int unlockRequirement = FormulaSettings.Instance.m_gameVars.m_goldenMonsterUnlockProgressRequirement;
        if (PlayerManager.Instance.m_prestigeLevel > 0)
        {
            goldenUnlocked = true;
        }
        else if ((int)PlayerManager.Instance.m_progress >= unlockRequirement)
        {
            goldenUnlocked = true;
        }

        BigNumber monsterHealth = CalculationSystem.CalculateMonsterHealth(monsterLevel, MONSTER_TYPE.Normal);
        BigNumber monsterGold;
        MONSTER_TYPE monsterType = MONSTER_TYPE.Normal;
        if (goldenUnlocked || golden)
        {
            FormulaSettings f = FormulaSettings.Instance;
            int goldenChanceBase = Mathf.RoundToInt((f.m_gameVars.m_goldenMonsterBaseChance * (1 + ((float)ManagerBase<GlobalStatsManager> .Instance.m_goldenMonsterChanceIncrease / 100)))*10f);
            int randomRoll = Random.Range(0, 1000);
            bool isGolden = golden || randomRoll < goldenChanceBase;
            if (isGolden)
            {
                monsterGold = CalculationSystem.CalculateMonsterGold(monsterLevel, MONSTER_TYPE.Golden);
                monsterType = MONSTER_TYPE.Golden;
            }
            else
                monsterGold = CalculationSystem.CalculateMonsterGold(monsterLevel, MONSTER_TYPE.Normal);
        }
        else
            monsterGold = CalculationSystem.CalculateMonsterGold(monsterLevel, MONSTER_TYPE.Normal);

        Monster monster;

        // A golden monster comes from its own pool and a normal one from the current area's pool.
        if (monsterType == MONSTER_TYPE.Golden)
            monster = GetGoldenMonsterFromPool();
        else
            monster = GetNormalMonsterFromPool();

        monster.gameObject.SetActive(true);
        // Resets the skeleton to normal size, because SpawnMiniBoss leaves pooled normal monsters
        // at 1.3.
        monster.m_skeletonAnimation.transform.localScale = Vector3.one;
        monster.SetStats(monsterHealth, monsterGold, monsterType);

        if (monsterType == MONSTER_TYPE.Normal)
            monster.SetTexture(GetNormalRandomSkinName());
        else if (monsterType == MONSTER_TYPE.Golden)
            monster.SetTexture(m_goldenSkinName);

        return monster;
    }

    /// <summary>
    /// Takes a special-pool monster, scales its skeleton to 1.3 and gives it Boss health, gold and
    /// the area's boss skin.
    /// </summary>
    public Monster SpawnBoss()
    {
        Monster boss = GetSpecialMonsterFromPool();
        boss.gameObject.SetActive(true);
        boss.m_skeletonAnimation.transform.localScale = new Vector3(1.3f, 1.3f, 1);
        int monsterLevel = CalculationSystem.GetLevelFromProgress((int)PlayerManager.Instance.m_progress);
        BigNumber monsterHealth = CalculationSystem.CalculateMonsterHealth(monsterLevel, MONSTER_TYPE.Boss);
        BigNumber monsterGold = CalculationSystem.CalculateMonsterGold(monsterLevel, MONSTER_TYPE.Boss);
        boss.SetStats(monsterHealth, monsterGold, MONSTER_TYPE.Boss);
        boss.SetTexture(m_bossSkinName);
        return boss;
    }

    /// <summary>
    /// A MiniBoss-typed monster on the special-pool body with the boss skin. It gets mini-boss gold
    /// but three times mini-boss health.
    /// </summary>
    public Monster SpawnTutorialBoss()
    {
        Monster boss = GetSpecialMonsterFromPool();

        boss.SetTexture(m_bossSkinName);
        boss.gameObject.SetActive(true);

        int monsterLevel = CalculationSystem.GetLevelFromProgress((int)PlayerManager.Instance.m_progress);
        BigNumber monsterHealth = CalculationSystem.CalculateMonsterHealth(monsterLevel, MONSTER_TYPE.MiniBoss);
        BigNumber monsterGold = CalculationSystem.CalculateMonsterGold(monsterLevel, MONSTER_TYPE.MiniBoss);

        monsterHealth *= 3;

        boss.SetStats(monsterHealth, monsterGold, MONSTER_TYPE.MiniBoss);

        return boss;
    }

    /// <summary>
    /// A mini-boss is a normal-pool monster with a random area skin, scaled to 1.3 and given
    /// MiniBoss stats.
    /// </summary>
    public Monster SpawnMiniBoss()
    {
        Monster miniBoss = GetNormalMonsterFromPool();
        miniBoss.SetTexture(GetNormalRandomSkinName());
        miniBoss.gameObject.SetActive(true);

        miniBoss.m_skeletonAnimation.transform.localScale = new Vector3(1.3f, 1.3f, 1);

        int monsterLevel = CalculationSystem.GetLevelFromProgress((int)PlayerManager.Instance.m_progress);
        BigNumber monsterHealth = CalculationSystem.CalculateMonsterHealth(monsterLevel, MONSTER_TYPE.MiniBoss);
        BigNumber monsterGold = CalculationSystem.CalculateMonsterGold(monsterLevel, MONSTER_TYPE.MiniBoss);

        miniBoss.SetStats(monsterHealth, monsterGold, MONSTER_TYPE.MiniBoss);

        return miniBoss;
    }

    /// <summary>
    /// Stats come from the MiniBoss formulas, but the type is DailyBoss, so MonsterDied routes its
    /// death to KilledDailyMonster and ExpelErebus.
    /// </summary>
    public Monster SpawnDailyMonster()
    {
        Monster monster = GetDailyMonsterFromPool();
        monster.gameObject.SetActive(true);
        int monsterLevel = CalculationSystem.GetLevelFromProgress((int)PlayerManager.Instance.m_progress);
        BigNumber monsterHealth = CalculationSystem.CalculateMonsterHealth(monsterLevel, MONSTER_TYPE.MiniBoss);
        BigNumber monsterGold = CalculationSystem.CalculateMonsterGold(monsterLevel, MONSTER_TYPE.MiniBoss);
        monster.SetStats(monsterHealth, monsterGold, MONSTER_TYPE.DailyBoss);
        monster.SetTexture(m_dailySkinName);
        return monster;
    }

    /// <summary>
    /// Ends the lumi event: it clears the capture flag, reports the death to the stage, pays the
    /// lumi's gold and spawns 5 to 9 coin particles (the integer Random.Range excludes 10). No dark
    /// ball is fired and nothing is despawned here.
    /// </summary>
    public void LumiCapture(CorruptedLumi lumi)
    {
        ManagerBase<StageManager>.Instance.m_capturingLumiTime = false;
        ManagerBase<StageManager>.Instance.OnMonsterDied();
        ManagerBase<PlayerManager>.Instance.AddGold(lumi.m_currGold, false);
        ManagerBase<CurrencyManager>.Instance.CreateCoinParticles(lumi.m_currGold
            , Random.Range(5, 10), lumi.transform.position, ManagerBase<StageManagerUI>.Instance.m_currencyUI.m_currencyIcon);

        MonsterKill();
    }

    /// <summary>
    /// Types without a switch case, such as the event objects, play no sound and update no
    /// statistic. A Golden kill, for example, counts as both a golden kill and a monster kill, then
    /// raises daily progress and the ExpelUmbras mission.
    /// </summary>
    public void MonsterDied(Monster monster)
    {
        switch (monster.m_monsterType)
        {
            case MONSTER_TYPE.MiniBoss:
            case MONSTER_TYPE.Boss:
            case MONSTER_TYPE.DailyBoss:
            case MONSTER_TYPE.GoldenBoss:
                AudioManager.Instance.PlaySFX(AudioDefination.BOSS_DIE);
                ManagerBase<StatisticsManager>.Instance.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedBossKills, 1);
                break;
            case MONSTER_TYPE.Golden:
                AudioManager.Instance.PlaySFX(AudioDefination.ENEMY_DIE);
                ManagerBase<StatisticsManager>.Instance.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedGoldenMonstersKilled, 1);
                ManagerBase<StatisticsManager>.Instance.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedMonsterKills, 1);
                break;
            case MONSTER_TYPE.Normal:
                AudioManager.Instance.PlaySFX(AudioDefination.ENEMY_DIE);
                ManagerBase<StatisticsManager>.Instance.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedMonsterKills, 1);
                break;
        }

        if (monster.m_monsterType == MONSTER_TYPE.Normal || monster.m_monsterType == MONSTER_TYPE.Golden ||
            monster.m_monsterType == MONSTER_TYPE.Boss || monster.m_monsterType == MONSTER_TYPE.MiniBoss ||
            monster.m_monsterType == MONSTER_TYPE.GoldenBoss)
        {
            DailyMonsterManager.Instance.IncreaseDailyProgress();
        }
        else if (monster.m_monsterType == MONSTER_TYPE.DailyBoss)
        {
            DailyMonsterManager.Instance.KilledDailyMonster();
        }

        if (monster.m_monsterType == MONSTER_TYPE.Normal || monster.m_monsterType == MONSTER_TYPE.Golden)
        {
            AvatarMissionManager.Instance.CheckProgress(DRESS_MISSION_TYPE.ExpelUmbras, 1);
        }
        else if (monster.m_monsterType == MONSTER_TYPE.Boss || monster.m_monsterType == MONSTER_TYPE.MiniBoss ||
            monster.m_monsterType == MONSTER_TYPE.GoldenBoss)
        {
            AvatarMissionManager.Instance.CheckProgress(DRESS_MISSION_TYPE.ExpelBosses, 1);
        }
        else if (monster.m_monsterType == MONSTER_TYPE.DailyBoss)
        {
            AvatarMissionManager.Instance.CheckProgress(DRESS_MISSION_TYPE.ExpelErebus, 1);
        }

        // Stops the boss timer before the stage is told of the death, whatever type died.
        ManagerBase<StageManager>.Instance.StopBossTimer();

        ManagerBase<StageManager>.Instance.OnMonsterDied();

        MonsterKill();

        // Fires from CurrentMonster rather than the monster parameter, so it expects the dying
        // monster to still be the current one.
        FireDarkBall();

        ManagerBase<PlayerManager>.Instance.AddGold(monster.m_currGold, false);
        // The fey price is set from the gold just paid.
        monster.SetFeyPrice(monster.m_currGold);

        m_monsterDeathParticle.Play();

        // Gold and effects happen immediately, but the despawn waits for the death animation and
        // the tutorial gates.
        StartCoroutine(OnWaitDeathAnimation(monster));
    }

    /// <summary>
    /// Takes the first inactive ball of the ten and fires it from the current monster's ball pivot.
    /// </summary>
    public void FireDarkBall()
    {
        Monster monster = CurrentMonster as Monster;
        MonsterBall ballToFire = null;

        for(int i = 0; i < m_monsterBallPool.Count; i++)
        {
            if (m_monsterBallPool[i].gameObject.activeSelf == false)
            {
                ballToFire = m_monsterBallPool[i];
                break;
            }
        }

        ballToFire.Fire(monster.m_monsterBallPivot.position);
    }

    /// <summary>
    /// Order matters here: ProgressForward and the m_onMonsterDied event run before Despawn, so
    /// their listeners still see the monster active.
    /// </summary>
    private IEnumerator OnWaitDeathAnimation(Monster monster)
    {
        while (m_delayMonsterDeath)
            yield return null;

        yield return StartCoroutine(monster.MonsterDeathAnimation());

        while (m_delayProgressForwardAfterDeath)
            yield return null;

        ManagerBase<StageManager>.Instance.ProgressForward();
        EventMonsterDied();
        Despawn(monster);
    }

    /// <summary>
    /// Picks a uniform random skin from the area list. The integer Random.Range excludes the upper
    /// bound, so four skins give indices 0 to 3.
    /// </summary>
    private string GetNormalRandomSkinName()
    {
        int skinIndex = Random.Range(0, m_skinsName.Length);
        return m_skinsName[skinIndex];
    }

    public void EventMonsterDied()
    {
        if (m_onMonsterDied != null)
        {
            m_onMonsterDied();
        }
    }

    public void EventMonsterDamaged(BigNumber damage)
    {
        if (m_onMonsterDamaged != null)
        {
            m_onMonsterDamaged.Invoke(damage);
        }
    }

    /// <summary>
    /// Clears the stage for a prestige. It undoes the flip and rotation on a parked boss's skeleton
    /// before despawning it, hides every ball, returns the shadow to its hide point and stops the
    /// latest spawn tween and coroutine. Despawning the current monster comes last.
    /// </summary>
    public void PrestigeReset()
    {
        if (m_limboMonster != null)
        {
            m_limboMonster.m_skeletonAnimation.Skeleton.FlipX = false;
            m_limboMonster.m_skeletonAnimation.transform.localEulerAngles = Vector3.zero;
            Despawn(m_limboMonster);
        }

        for(int i = 0; i < m_monsterBallPool.Count; i++)
        {
            m_monsterBallPool[i].gameObject.SetActive(false);
        }

        m_bossShadowSprite.transform.position = m_bossRetreatHidePoint.position;

        StopAllTweenAndCoroutines();

        Despawn(m_currMonster as Monster);
    }

    /// <summary>
    /// Asks the current enemy, if any, to recompute its own gold. Nothing is done when none is on
    /// stage.
    /// </summary>
    public void RecalculateMonsterGold()
    {
        if (m_currMonster != null)
        {
            m_currMonster.RecalculateGold();
        }
    }

    /// <summary>
    /// The gold boost button: once its ad is watched, monsters pay the boost's percent more gold for
    /// the boost's time. A click while a boost runs adds nothing.
    /// </summary>
    public void StartMonsterGoldBoost()
    {
        if (m_monsterGoldBoostCoroutine != null)
            return;

        // The handle is checked again inside the ad callback, since a second click before the ad
        // result arrives would also pass the first check.
        ManagerBase<AdManager>.Instance.ShowVideoAds(VideoAdsLocation.MONSTER_GOLD_BOOST, watched =>
        {
            if (watched && m_monsterGoldBoostCoroutine == null)
                m_monsterGoldBoostCoroutine = StartCoroutine(MonsterGoldBoostRoutine());
        });
    }

    /// <summary>
    /// Sets the boost stat to the configured percent, holds it for the configured duration, and
    /// then sets it to zero rather than subtracting, so the stat ends at zero however it stood
    /// before. Clearing the handle last allows the next boost.
    /// </summary>
    private IEnumerator MonsterGoldBoostRoutine()
    {
        FormulaSettings.MonsterGoldVars vars = FormulaSettings.Instance.m_monsterGoldVars;
        ManagerBase<GlobalStatsManager>.Instance.SetStats(Stat.Type.MonsterGoldBoost, vars.m_monsterGoldBoostPercent);
        yield return new WaitForSeconds(vars.m_monsterGoldBoostDuration);
        ManagerBase<GlobalStatsManager>.Instance.SetStats(Stat.Type.MonsterGoldBoost, 0);
        m_monsterGoldBoostCoroutine = null;
    }

    /// <summary>
    /// Gives each fey spawn position of the current monster the first unowned fey, marking it
    /// owned. If fewer free feys remain than there are positions, the leftover positions get none.
    /// </summary>
    public void SetFeyInsideMonster()
    {
        Monster currMonster = CurrentMonster as Monster;
        Transform[] positions = currMonster.m_feySpawnPosList;

        for (int i = 0; i < positions.Length; i++)
        {
            for(int j = 0; j < m_feyPool.Count; j++)
            {
                if (m_feyPool[j].isOwned == false)
                {
                    m_feyPool[j].isOwned = true;
                    currMonster.SetFey(m_feyPool[j], positions[i]);
                    break;
                }
            }
        }

    }

    /// <summary>
    /// Returns a fey to the pool: it clears ownership, resets rotation, moves the fey back under
    /// the pool container and hides it.
    /// </summary>
    public void ReturnFey(FeyScript feyObj)
    {
        feyObj.isOwned = false;
        feyObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
        feyObj.transform.SetParent(m_feyContainer.transform);
        feyObj.gameObject.SetActive(false);
    }

    /// <summary>
    /// Loads the relic prefab and places a single relic at the first fey spawn position only,
    /// because the loop breaks after index 0. With no positions, nothing is created.
    /// </summary>
    public void SetRelicInsideMonster()
    {
        Monster currMonster = CurrentMonster as Monster;
        Transform[] positions = currMonster.m_feySpawnPosList;
        GameObject relicPrefab = (GameObject)Resources.Load("Objects/RelicPrefab");

        for (int i = 0; i < positions.Length; i++)
        {
            if (i == 0)
            {
                GameObject relic = Instantiate(relicPrefab);
                currMonster.SetRelic(relic, positions[i]);
                break;
            }
        }
    }

    /// <summary>
    /// Boss, DailyBoss, GoldenBoss and MiniBoss count as boss types. Normal, Golden and every event
    /// object do not.
    /// </summary>
    public bool IsCurrentMonsterBossType()
    {
        var monsterType = CurrentMonster.m_monsterType;
        if (monsterType == MONSTER_TYPE.Boss || monsterType == MONSTER_TYPE.DailyBoss || monsterType == MONSTER_TYPE.GoldenBoss ||
            monsterType == MONSTER_TYPE.MiniBoss)
        {
            return true;
        }
        return false;
    }
}
