/*
 * Controls the player character's Spine animations and charge attack. PlayAnimation records the
 * previous and current state and dispatches to one handler per state. Idle, walk and jump replace
 * track 0 and fire an optional callback. The charge attack runs a coroutine that waits for a point
 * in the animation, fires a ray from the wand, damages the current monster and fades the ray out.
 * Init must run first, because every handler uses the Spine state it caches.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

public class Player : MonoBehaviour
{
    public enum ANIMATION_STATE
    {
        Idle = 0,
        Walk,
        Jump,
        ChargeAtk
    }

    public Transform                m_shadowSpriteTransform;
    public Transform                m_wandShineTransform;
    public tk2dSprite               m_shadowSprite;
    public ParticleSystem           m_obtainBlessingParticle;
 
 
    //Animation
    [Header("Animation")]
    public SkeletonAnimation        m_skeletonAnimation;
    public AnimationCurve           m_shadowAnimCurve;
    public float                    m_shadowAnimDuration;
 
    private AnimationState  m_spineAnimationState;
    private Skeleton        m_spineSkeleton;
    private TrackEntry      m_raiseHandTrack;

    private Callback m_onStartJumpAnimation;
    private Callback m_onEndJumpAnimation;

    public Callback         m_onPlayerIdle;
    public Callback         m_onPlayerWalk;
    public Callback         m_onPlayerJump;

    //PlayerAnimation
    [Header("ChargeAttackSettings")]
    public LineRenderer                                     m_chargeLine;

    public ANIMATION_STATE                                  m_currState;
    public ANIMATION_STATE                                  m_prevState;

    private TrackEntry                                      m_animationEntry;
    /// <summary>
    /// Cleared while a jump plays and set again when that jump's track entry ends.
    /// </summary>
    private bool                                            m_isChargeAtkEnable = true;
    private Callback                                        m_onEndAnimation;
    public float                                            m_idleAnimationTimeScale = 1f;
    public float                                            m_walkAnimationTimeScale = 1f;
    public float                                            m_jumpAnimationTimeScale = 1f;
    public float                                            m_chargeAnimationTimeScale = 1f;
    [SerializeField] private float                          m_maxRayWidth = 5f;
    [SerializeField] private float                          m_lightDissapearSpeedModifier = 0.5f;
    public bool                                             IsChargeAttackEnable { get{ return m_isChargeAtkEnable; } }

    public void Init()
    {
        // Three line points with zero width keep the ray invisible until the charge attack widens
        // it.
        m_chargeLine.positionCount = 3;
        m_chargeLine.startWidth = 0f;
        m_chargeLine.endWidth = 0f;
        m_chargeLine.gameObject.SetActive(false);

        m_spineAnimationState = m_skeletonAnimation.state;
        m_spineSkeleton = m_skeletonAnimation.skeleton;
        m_animationEntry = null;
        
        transform.SetPositionZ(-310f);
    }

    public ANIMATION_STATE GetAnimationState()
    {
        return m_currState;
    }

    public void PlayAnimation(ANIMATION_STATE state)
    {
        // Coroutines check m_currState later, so a state requested in the meantime stops them from
        // forcing idle.
        m_prevState = m_currState;
        m_currState = state;
        switch (state)
        {
            case ANIMATION_STATE.Idle:
                PlayIdleAnimation();
                break;
            case ANIMATION_STATE.Walk:
                PlayWalkAnimation();
                break;
            case ANIMATION_STATE.Jump:
                PlayJumpAnimation();
                break;
            case ANIMATION_STATE.ChargeAtk:
                PlayChargeAttack();
                break;
            default:
                break;
        }
    }

    private void PlayIdleAnimation()
    {
        m_animationEntry = m_spineAnimationState.SetAnimation(0, "idle", true);
        m_animationEntry.TimeScale = m_idleAnimationTimeScale;

        if (m_onPlayerIdle != null)
        {
            m_onPlayerIdle();
        }
    }

    private void PlayWalkAnimation()
    {
        m_spineAnimationState.SetAnimation(0, "walk", true).timeScale = m_walkAnimationTimeScale;
        if (m_onPlayerWalk != null)
        {
            m_onPlayerWalk();
        }
    }
    
    public void ResetRaiseHand()
    {
        // Track 1 holds a layered animation. An empty animation with zero mix duration clears it
        // at once.
        m_spineAnimationState.SetEmptyAnimation(1, 0f);
    }

    private void PlayJumpAnimation()
    {
        // Emptying track 0 first makes the jump start without blending from the previous
        // animation.
        m_spineAnimationState.SetEmptyAnimation(0, 0f);
        m_isChargeAtkEnable = false;
        m_animationEntry = m_spineAnimationState.SetAnimation(0, "jump", false);
        m_animationEntry.TimeScale = m_jumpAnimationTimeScale;
        // A handler is attached to each new jump entry. Charge attacks stay disabled until that
        // entry ends, which follows once the queued idle takes over.
        m_animationEntry.End += delegate(TrackEntry trackEntry)
        {
            m_isChargeAtkEnable = true;
        };

        m_spineAnimationState.AddAnimation(0, "idle", true, 0f);

        // The shadow's scale and alpha both tween toward zero over m_shadowAnimDuration, shaped by
        // m_shadowAnimCurve.
        m_shadowSpriteTransform.DOScale(Vector3.zero, m_shadowAnimDuration).SetEase(m_shadowAnimCurve);
        DOTween.ToAlpha(() => m_shadowSprite.color, x => m_shadowSprite.color = x, 0f, m_shadowAnimDuration)
            .SetEase(m_shadowAnimCurve);
        if (m_onPlayerJump != null)
        {
            m_onPlayerJump();
        }
    }

    public void PlayObtainBlessingEffect()
    {
        m_obtainBlessingParticle.Play();
    }
    
    public void PlayChargeAttack()
    {
        StartCoroutine(ChargeAtkRoutine());
    }

    /// <summary>
    /// After 0.125 s this re-enables charge attacks, and returns to idle only if the state is still
    /// Jump.
    /// </summary>
    private IEnumerator JumpDelayRecover()
    {
        yield return new WaitForSeconds(0.125f);
        m_isChargeAtkEnable = true;

        if (m_currState == ANIMATION_STATE.Jump)
        {
            PlayAnimation(ANIMATION_STATE.Idle);
        }
    }

    private IEnumerator ChargeAtkRoutine()
    {
        // Idle is queued so track 0 returns to it after the charge animation without another
        // PlayAnimation call.
        m_animationEntry = m_spineAnimationState.SetAnimation(0, "charge", false);
        m_animationEntry.TimeScale = m_chargeAnimationTimeScale;
        m_spineAnimationState.AddAnimation(0, "idle", true, 0f);
        while (true)
        {
            // Frame 20 at 30 frames per second is 0.667 s of track time. Track time advances by
            // the entry's time scale, so with m_chargeAnimationTimeScale 2 the ray fires after
            // about a third of a second.
            int frame = (int)(m_animationEntry.TrackTime * 30);
            if (frame >= 20)
            {
                break;
            }

            yield return null;
        }

        Enemy monster = ManagerBase<MonsterManager>.Instance.CurrentMonster;
        Vector3 wandShine = m_wandShineTransform.position;
        // The ray sits 10 units below the monster's z and is offset from the wand shine by -0.4 in
        // x and +0.25 in y.
        wandShine.z = monster.transform.position.z - 10f;
        wandShine.x += -0.4f;
        wandShine.y += 0.25f;
        m_chargeLine.transform.position = wandShine;
        m_chargeLine.startWidth = m_maxRayWidth;
        m_chargeLine.endWidth = m_maxRayWidth;
        // The ray is formed by three points along +x at 0, 2 and 10 units.
        m_chargeLine.SetPosition(0, Vector3.zero);
        m_chargeLine.SetPosition(1, Vector3.right * 2f);
        m_chargeLine.SetPosition(2, Vector3.right * 10f);

        if (m_chargeLine.gameObject.activeSelf == false)
        {
            m_chargeLine.gameObject.SetActive(true);
        }

        float lerp = 0f;

        float startWidth = m_maxRayWidth;
        float curWidth;

        // For an invulnerable monster the ray is still shown, but no damage or popup text is
        // produced.
        if (!monster.m_isInvulnerable)
        {
            BigNumber dmg =
                ManagerBase<CreatureManager>.Instance.m_totalChargeDamage;
            // The extra damage is a percentage. For example, with m_monsterReceiveExtraDmg 25 the
            // total charge damage is multiplied by 1.25.
            dmg *= (BigNumber)(1f + (ManagerBase<GlobalStatsManager>.Instance.m_monsterReceiveExtraDmg / 100f));

            Vector3 pos = monster.m_monsterDamageTextPivot.position;
            string popupText = CalculationSystem.ValueToString(dmg);
            ManagerBase<TextManager>.Instance.SpawnText(ref popupText, TEXT_TYPE.Charge, pos);

            monster.DamageEnemy(dmg);
        }

        while (lerp < 1f)
        {
            // Yielding before the first update keeps the ray at full width for one frame. At the
            // default modifier of 0.5 the width reaches zero after 2 s.
            yield return null;
            lerp += Time.deltaTime * m_lightDissapearSpeedModifier;
            curWidth = Mathf.Lerp(startWidth, 0f, lerp);
            m_chargeLine.startWidth = curWidth;
            m_chargeLine.endWidth = curWidth;
        }

        // Returns to idle only if no other state was requested while the ray faded.
        if (m_currState == ANIMATION_STATE.ChargeAtk)
        {
            PlayAnimation(ANIMATION_STATE.Idle);
        }
    }

    public void EquipWandSprite(Staff staff)
    {
        // Puts the staff's named Spine attachment into the skeleton slot "staff".
        m_spineSkeleton.SetAttachment("staff", staff.m_data.StaffSpineName);
    }
}
