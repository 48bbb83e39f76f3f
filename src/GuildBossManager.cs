using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The guild boss fight: the guild members' pets come out at the spawn points, the player's pet fires at
/// each tap and the others fire on their own, their rays strike the boss until it falls or the time runs
/// out; then the damage goes to the guild's boss and the stage returns to the main mode.
/// </summary>
public class GuildBossManager : ManagerBase<GuildBossManager>
{
    public BattleGuildBoss m_battleGuildBoss;
    public BattleSpawnPoint[] m_spawnPoints;
    public BattleGuildTurtie m_turtiePrefab;
    public LineRenderer m_rayPrefab;
    public ParticleSystem m_hitParticle;
    public float m_rayDuration = 0.1f;

    public long m_damageDealt;

    private List<BattleGuildTurtie> m_turtieList = new List<BattleGuildTurtie>();
    private List<LineRenderer> m_rayList = new List<LineRenderer>();
    private BattleGuildTurtie m_playerTurtie;
    private long m_bossHp;
    private long m_bossMaxHp;
    private float m_timeLeft;
    private bool m_fighting;

    public bool IsBossAlive
    {
        get { return m_bossHp > 0; }
    }

    public bool IsTimeAvailable
    {
        get { return m_timeLeft > 0f; }
    }

    protected override void InitManager()
    {
        m_turtiePrefab.gameObject.SetActive(false);
        m_rayPrefab.positionCount = 2;
        m_rayPrefab.gameObject.SetActive(false);
    }

    /// <summary>The boss as the guild has it, and a pet for each member at a free spawn point.</summary>
    public void InitBossFight()
    {
        GuildManager guildManager = ManagerBase<GuildManager>.Instance;
        m_bossHp = guildManager.m_bossHp;
        m_bossMaxHp = guildManager.BossMaxHp;
        m_timeLeft = GuildSettings.Instance.m_bossFightTime;
        m_damageDealt = 0;
        m_battleGuildBoss.Alpha = 1f;
        m_battleGuildBoss.SetAnimation(BattleGuildBoss.ANIMATION_STATE.Resurface, false);

        List<GuildMember> members = guildManager.m_memberList;
        for (int i = 0; i < members.Count && i < m_spawnPoints.Length; i++)
        {
            BattleSpawnPoint spawnPoint = System.Array.Find(m_spawnPoints, p => !p.m_taken);
            BattleGuildTurtie turtie = m_turtieList.Find(t => !t.gameObject.activeSelf);
            if (turtie == null)
            {
                turtie = Instantiate(m_turtiePrefab, transform);
                m_turtieList.Add(turtie);
            }
            turtie.transform.position = spawnPoint.m_battlePoint.position;
            turtie.gameObject.SetActive(true);

            bool isPlayer = members[i] == guildManager.MyMember;
            turtie.Init(members[i], spawnPoint, isPlayer ? BattleGuildTurtie.TURTIE_TYPE.Player : BattleGuildTurtie.TURTIE_TYPE.AI);
            if (isPlayer)
            {
                m_playerTurtie = turtie;
            }
        }
    }

    public void StartFight()
    {
        m_fighting = true;
        m_battleGuildBoss.SetAnimation(BattleGuildBoss.ANIMATION_STATE.Idle, true);
        foreach (BattleGuildTurtie turtie in m_turtieList)
        {
            if (turtie.gameObject.activeSelf && turtie != m_playerTurtie)
            {
                turtie.PlayAutoRay();
            }
        }
        ManagerBase<GuildManager>.Instance.PostChat(GuildManager.CHAT_TYPE.FightGuildBoss, string.Empty);
    }

    private void Update()
    {
        if (!m_fighting)
        {
            return;
        }

        m_timeLeft -= Time.deltaTime;
        if (m_playerTurtie != null && IsBossAlive && IsTimeAvailable && Input.GetMouseButtonDown(0))
        {
            m_playerTurtie.PlayRay();
        }

        if (!IsBossAlive || !IsTimeAvailable)
        {
            m_fighting = false;
            ManagerBase<GuildManager>.Instance.AddGuildBossDamage(m_damageDealt);
            ManagerBase<StageManager>.Instance.SetupToMainMode();
        }
    }

    public void DespawnTurties()
    {
        foreach (BattleGuildTurtie turtie in m_turtieList)
        {
            if (turtie.gameObject.activeSelf)
            {
                turtie.Reset();
            }
        }
        m_playerTurtie = null;
    }

    /// <summary>A ray of the pet's colour from its light source to the point struck, for a moment.</summary>
    public void GetTurtieLightRay(Transform from, Vector3 to, Color color)
    {
        LineRenderer ray = m_rayList.Find(r => !r.gameObject.activeSelf);
        if (ray == null)
        {
            ray = Instantiate(m_rayPrefab, transform);
            m_rayList.Add(ray);
        }
        ray.SetPosition(0, from.position);
        ray.SetPosition(1, to);
        ray.material.color = color;
        ray.gameObject.SetActive(true);
        StartCoroutine(HideRayRoutine(ray));
    }

    private IEnumerator HideRayRoutine(LineRenderer ray)
    {
        yield return new WaitForSeconds(m_rayDuration);
        ray.gameObject.SetActive(false);
    }

    /// <summary>The boss takes the damage (no more than the hp it has left) with a hit at the point; each
    /// tenth of its hp lost shakes it hard.</summary>
    public void StrikeEnemy(int damage, BattleGuildTurtie.TURTIE_TYPE turtieType, Vector3 position)
    {
        long hpBefore = m_bossHp;
        m_bossHp = System.Math.Max(0, m_bossHp - damage);
        m_damageDealt += hpBefore - m_bossHp;

        m_hitParticle.transform.position = position;
        m_hitParticle.Emit(1);
        m_battleGuildBoss.SetAnimation(BattleGuildBoss.ANIMATION_STATE.Hurt, false);
        if (hpBefore * 10 / m_bossMaxHp != m_bossHp * 10 / m_bossMaxHp)
        {
            m_battleGuildBoss.PlayBossCriticalHurt();
        }
    }
}
