/*
 * Runs one attacking pet in the guild boss battle. Init binds it to a member and a spawn point,
 * sets its skin, ray colour and per-shot damage, and caches the boss. PlayRay fires a single shot
 * at a random boss hit point, drawing the light ray and reporting damage through GuildBossManager.
 * PlayAutoRay repeats that at a short random interval until the boss dies or time runs out, and
 * Reset frees the spawn point and hides the object.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleGuildTurtie : MonoBehaviour
{
    public enum ANIMATION_STATE
    {
        Idle,
        Walking
    }

    public enum TURTIE_TYPE
    {
        Player,
        AI,
        OtherPlayer
    }

    [HideInInspector]
    public GuildMember m_data;
    [HideInInspector]
    public BattleSpawnPoint m_spawnPoint;

    [Header("General")]
    public SkeletonAnimation m_spine;
    public ParticleSystem m_spawnParticle;
    public ParticleSystem m_onlineIndicatorParticle;
    public tk2dSprite m_coreSprite;
    public Text m_playerNameTxt;

    [Header("Line Rendering")]
    public Color[] m_lineColorList;
    public Transform m_lightSourcePoint;
    public ParticleSystem m_attackParticle;

    public TURTIE_TYPE m_turtieType;
    public float m_fadeOutDuration;
    public float m_scaleTime = 1f;
    public float m_maxScale = 1f;

    private Ease m_fadeOutEase;
    private BattleGuildBoss m_bossTarget;
    private Coroutine m_autoRayAttackCoroutine;
    private Color m_rayColor;
    private int m_damage;

    public void Init(GuildMember member, BattleSpawnPoint spawnPoint, TURTIE_TYPE turtieType)
    {
        m_data = member;
        m_spawnPoint = spawnPoint;
        // Claims the spawn point; Reset releases it, so each Init needs a matching Reset or the
        // point stays taken.
        m_spawnPoint.m_taken = true;
        m_turtieType = turtieType;

        m_playerNameTxt.text = member.m_memberName;
        m_spawnParticle.Play();

        SetAnimation(ANIMATION_STATE.Idle, true);
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.GUILD_PET_SPAWN, 1);

        PopulateInfo();
        PetSkinData.TYPE petColorType = ManagerBase<PetManager>.Instance.GetPetSkinSlot(m_data.PetSkinId).m_petData.m_type;
        m_rayColor = GetColor(petColorType);

        // The local player's damage comes from PetManager's current total instead of the member
        // record; other members use m_petDamage truncated to int.
        if (ManagerBase<GuildManager>.Instance.MyMember == member)
        {
            m_damage = ManagerBase<PetManager>.Instance.TotalPetDamage;
        }
        else
        {
            m_damage = (int)member.m_petDamage;
        }

        if (turtieType == TURTIE_TYPE.AI)
        {
            m_damage = Mathf.CeilToInt(m_damage * 0.1f);
            m_onlineIndicatorParticle.Stop();
        }
        else
        {
            m_onlineIndicatorParticle.Play();
        }

        // PlayRay reads this cached boss, so Init must run before any shot.
        m_bossTarget = ManagerBase<GuildBossManager>.Instance.m_battleGuildBoss;
    }

    public void Reset()
    {
        m_data = null;
        m_spawnPoint.m_taken = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Maps the pet's colour type to the first three entries of m_lineColorList in red, green, blue
    /// order; any other type yields white.
    /// </summary>
    private Color GetColor(PetSkinData.TYPE type)
    {
        Color returnColor = Color.white;
        switch (type)
        {
            case PetSkinData.TYPE.Red:
                returnColor = m_lineColorList[0];
                break;
            case PetSkinData.TYPE.Green:
                returnColor = m_lineColorList[1];
                break;
            case PetSkinData.TYPE.Blue:
                returnColor = m_lineColorList[2];
                break;
        }
        return returnColor;
    }

    public void SetAnimation(ANIMATION_STATE state, bool loop)
    {
        switch (state)
        {
            case ANIMATION_STATE.Idle:
                m_spine.AnimationState.SetAnimation(0, "idle", loop);
                break;
            case ANIMATION_STATE.Walking:
                m_spine.AnimationState.SetAnimation(0, "walk", loop);
                break;
        }
    }

    private void PopulateInfo()
    {
        ManagerBase<PetManager>.Instance.UpdateSpineSkinBasedOnId(m_data.PetSkinId, m_spine);
        m_coreSprite.color = ManagerBase<PetManager>.Instance.GetCoreColor(m_data.PetSkinId);
    }

    public void PlayRay()
    {
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.GUILD_PET_ATTACK, 1);
        m_attackParticle.Emit(1);
        // One target point feeds both the drawn ray and the damage strike, so the hit lands where
        // the ray ends.
        Vector3 vecTarget = m_bossTarget.BossRandomHitPos;
        ManagerBase<GuildBossManager>.Instance.GetTurtieLightRay(m_lightSourcePoint, vecTarget, m_rayColor);
        ManagerBase<GuildBossManager>.Instance.StrikeEnemy(m_damage, m_turtieType, vecTarget);
    }

    public void PlayAutoRay()
    {
        // Stops any earlier loop so only one auto-fire routine runs per turtie.
        if (m_autoRayAttackCoroutine != null)
        {
            StopCoroutine(m_autoRayAttackCoroutine);
        }

        m_autoRayAttackCoroutine = StartCoroutine(PlayAutoRayRoutine());
    }

    private IEnumerator PlayAutoRayRoutine()
    {
        // A start delay of up to 0.5 s staggers turties that start together; the interval stays
        // fixed for the whole run, giving about 8 to 10 shots per second.
        float randDelay = Random.Range(0f, 0.5f);
        float shotInterval = Random.Range(0.1f, 0.12f);

        yield return new WaitForSeconds(randDelay);
        while (true)
        {
            // Checked before each shot, so the loop ends within one interval of the boss dying or
            // time running out.
            if (!ManagerBase<GuildBossManager>.Instance.IsBossAlive || 
                !ManagerBase<GuildBossManager>.Instance.IsTimeAvailable)
                break;
            
            m_attackParticle.Emit(1);
            PlayRay();
            yield return new WaitForSeconds(shotInterval);
        }

        // A null handle tells PlayAutoRay that no loop is running.
        m_autoRayAttackCoroutine = null;
    }
}
