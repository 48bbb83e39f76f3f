/*
 * Drives one queen: a slide-in entry, Spine idle, swim and jump animations, and per-slot timers
 * that periodically play auto creatures. SetUpQueen must run before the rest, since it caches the
 * start position and the Spine state and skeleton that SpineSkinAlpha reads. Spawning, animations
 * and particle attachment are gated by m_startSpawn, which only OnCompleteEnter sets and only
 * Reset clears. UpdateQueenHive counts the timers down with Time.deltaTime, so it has to be called
 * every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;

public class QueenHive : MonoBehaviour
{
    // STATES
    Vector3 m_initialPos;
    /// <summary>
    /// True once the entry finishes; while false, timers, animations and AttachNewParticle do
    /// nothing.
    /// </summary>
    bool m_startSpawn = false;
    bool m_pauseSpawn = false;

    // ANIMATIONS
    [Header("Animation")]
    public SkeletonAnimation m_skeletonAnimation;

    // SWIM MOVEMENTS

    [HeaderAttribute("Swim Animation")]
    [SerializeField]
    bool m_addNoise = false;
    [SerializeField]
    float m_tweenDuration = 0f;
    [Space(5)]
    public AnimationCurve m_tweenCurve;
    [HideInInspector]
    public Spine.Skeleton m_spineSkeleton;
    [HideInInspector]
    public Spine.AnimationState m_spineAnimationState;

    const float m_goldenTransitionSpeed = 4.7826085f;

    Coroutine m_swimCoroutine;
    Coroutine m_jumpCoroutine;

    // REFERENCES
    public Transform m_bodyBone;
    public Transform m_particleBone;
    public GameObject m_originalParticle;
    [SerializeField]
    Vector3 _particleOffset;
    public bool m_queenUnlocked = false;
    [HideInInspector]
    public GameObject extraParticle;
    public float SpineSkinAlpha
    {
        get
        {
            return m_spineSkeleton.A;
        }
        set
        {
            m_spineSkeleton.A = value;
        }
    }
    public Vector3 LumiSpawnPoint
    {
        get
        {
            return m_originalParticle.transform.position;
        }
    }
    /// <summary>
    /// Parallel to m_timer: index i in both lists belongs to the same slot, and SetSpawner adds to
    /// both so their counts stay equal.
    /// </summary>
    List<AutoCreatureSlot> m_slot = new List<AutoCreatureSlot>();
    List<float> m_timer = new List<float>();
    /// <summary>
    /// Local position captured at the end of the entry; the swim routine returns to its x.
    /// </summary>
    Vector3 m_oriPosition;

    public float m_idleAnimationTimeScale = 1f;
    public float m_swimAnimationTimeScale = 1f;
    public float m_jumpAnimationTimeScale = 1f;

    [HeaderAttribute("Jump Animation Timers")]
    [SerializeField]
    float m_moveDelay = 0.7f;
    [SerializeField]
    float m_moveDistance = -1.6f;
    [SerializeField]
    float m_swimDelay = 0.6f;
    [SerializeField]
    float m_idleDelay = 0.7f;

	float m_delayBetweenSpawns = 0.5f;

    /// <summary>
    /// An unlocked queen slides in; a locked one is parked off to the side and deactivated.
    /// </summary>
    public void Init()
    {
        if (m_queenUnlocked)
        {
	        DisplayQueen();
        }
        else
        {
	        HideQueen();
        }
    }

    /* This method is left open in case there are any features that requires
     * the queen to be paused from spawning creatures.
     */
    public void SetPauseSpawn(bool flag)
    {
	    m_pauseSpawn = flag;
    }

    public void SetUpQueen()
    {
        m_initialPos = transform.position;

        m_spineAnimationState = m_skeletonAnimation.state;
        m_spineSkeleton = m_skeletonAnimation.Skeleton;
    }

    public void HideQueen()
    {
        // Same point 5 units left of start that DisplayQueen slides in from.
        transform.position = m_initialPos + Vector3.left * 5f;
        gameObject.SetActive(false);
    }

    public void DisplayQueen()
    {
        gameObject.SetActive(true);

        transform.position = m_initialPos + Vector3.left * 5f;

        // Slides back to the start x over 1 second, and spawning only begins when the slide
        // completes.
        transform.DOMoveX(m_initialPos.x, 1f).OnComplete(OnCompleteEnter);
    }
    
    /// <summary>
    /// With instantAttack the creature is summoned at once and its first timed play waits interval
    /// + 2.75 s (interval 4 gives 6.75 s); otherwise a random phase in [0, interval) keeps slots
    /// from firing together.
    /// </summary>
    public void SetSpawner(AutoCreatureSlot slot, bool instantAttack = false)
    {
        m_slot.Add(slot);
        if (instantAttack)
        {
	        m_timer.Add(slot.m_finalSpawnInterval + 2.75f);
	        AutoCreature ac = CreatureManager.Instance.GetAutoCreature(slot.m_id);
	        ac.FirstTimeSummon();
        }
        else
        {
	        m_timer.Add(Random.Range(0f, slot.m_finalSpawnInterval));
        }
    }

    public void RefreshSpawnerTimer()
    {
	    StartCoroutine(RefreshSpawnerRoutine());
    }

    public void OnCompleteEnter()
    {
        m_startSpawn = true;
	    PlayIdleAnimation();
	    // Recorded after the slide-in so the swim routine returns to the settled spot.
	    m_oriPosition = transform.localPosition;
    }
    public void UpdateQueenHive()
    {
        if (!m_startSpawn)
            return;
		if (m_pauseSpawn)
			return;
		// All three checks freeze the timers without resetting them, so they resume where they
		// stopped.
		if (CreatureManager.Instance.m_seizeAttack)
			return;

        // Overshoot is discarded: interval 3, timer 0.01, deltaTime 0.02 gives -0.01, which resets
        // to a full 3 and plays the creature once.
        for (int i = 0; i < m_timer.Count; i++)
        {
            m_timer[i] -= Time.deltaTime;
            if(m_timer[i] < 0)
            {
                m_timer[i] = m_slot[i].m_finalSpawnInterval;

                AutoCreature ac = CreatureManager.Instance.GetAutoCreature(m_slot[i].m_id);
                ac.Play();
            }
        }
    }

    public void PlayIdleAnimation()
    {
		if(!m_startSpawn)
			return;

		// Fetches the state from the SkeletonAnimation if it has not been cached yet.
		if (m_spineAnimationState == null)
		{
			m_spineAnimationState = m_skeletonAnimation.state;
		}

        m_spineAnimationState.SetAnimation(0, "idle", true).timeScale = m_idleAnimationTimeScale;
    }
    public void PlaySwimAnimation()
    {
		if(!m_startSpawn)
			return;
        m_swimCoroutine = StartCoroutine(_SwimRoutine());
    }
    public void PlayJumpAnimation()
    {
		if(!m_startSpawn)
			return;
        m_jumpCoroutine = StartCoroutine(_JumpRoutine());
    }
    /// <summary>
    /// Stops spawning and both routines and empties the slot lists; any DOTween tween these
    /// routines already started keeps running.
    /// </summary>
    public void Reset()
    {
        m_startSpawn = false;

        if(m_swimCoroutine != null) StopCoroutine(m_swimCoroutine);
        if(m_jumpCoroutine != null) StopCoroutine(m_jumpCoroutine);

        m_slot.Clear();
        m_timer.Clear();
    }

    /// <summary>
    /// Kills the current transform tweens, then slides left at the stage transition speed times the
    /// background size until local x passes a random point between -0.4 and -0.6. It plays idle
    /// once, tweens back to m_oriPosition.x over 0.8 s, and loops idle. Speed and size are read
    /// once, so changes made during the swim are ignored.
    /// </summary>
    IEnumerator _SwimRoutine()
    {
		transform.DOKill();
		float backgroundTransitionSpd = StageManager.Instance.m_transitionSpd;
		float bgSize = StageManager.Instance.m_bgSize;
		float endPos = Random.Range(-0.4f, -0.6f);
		
		while(true)
        {
	        transform.localPosition += Vector3.left * backgroundTransitionSpd * bgSize * Time.deltaTime;

	        if (transform.localPosition.x < endPos)
	        {
		        break;
	        }

            yield return null;
        }

        m_spineAnimationState.SetAnimation(0, "idle", false).TimeScale = m_idleAnimationTimeScale;
        transform.DOLocalMoveX(m_oriPosition.x, 0.8f).OnComplete(() =>
        {
            m_spineAnimationState.SetAnimation(0, "idle", true).TimeScale = m_idleAnimationTimeScale;
        });
    }

    /// <summary>
    /// Delays are not chained to the move tween: with the defaults the move starts at 0.7 s, squash
    /// starts at 1.3 s and idle at 2.0 s, whatever m_tweenDuration is.
    /// </summary>
    IEnumerator _JumpRoutine()
    {
        yield return new WaitForSeconds(m_moveDelay);

        transform.DOLocalMoveX(m_moveDistance, m_tweenDuration).SetEase(m_tweenCurve);

        yield return new WaitForSeconds(m_swimDelay);

         m_spineAnimationState.SetAnimation(0, "squash & stretch 2", true).timeScale = m_jumpAnimationTimeScale;

        yield return new WaitForSeconds(m_idleDelay);

        m_spineAnimationState.SetAnimation(0, "idle", true).timeScale = m_idleAnimationTimeScale;
    }

    /// <summary>
    /// Does nothing until the queen has entered. Otherwise it stops the queen's own particle,
    /// reparents the new one to the particle bone at the offset, rotated -90° on z, and records it
    /// as extraParticle.
    /// </summary>
    public void AttachNewParticle(GameObject newParticle)
    {
        if (!m_startSpawn)
            return;
        m_originalParticle.GetComponent<ParticleSystem>().Stop();
        newParticle.GetComponent<ParticleSystem>().Play();
        newParticle.transform.SetParent(m_particleBone);
        newParticle.transform.localPosition = _particleOffset;
        newParticle.transform.localRotation = Quaternion.Euler(0f, 0f, -90f);
        extraParticle = newParticle;
    }
    
    public void ResetParticle()
    {
        m_originalParticle.GetComponent<ParticleSystem>().Play();
    }

    public void RemoveEffectParticle()
    {
        extraParticle = null;
    }

    /// <summary>
    /// Waits to the end of the frame and then until stat recalculation is done, so the new interval
    /// is read afterwards. It then re-randomizes every timer in [0, base setting 1 interval), using
    /// one maximum for all slots.
    /// </summary>
    IEnumerator RefreshSpawnerRoutine()
    {
		yield return new WaitForEndOfFrame();
		while(CreatureManager.Instance.m_recalculateAutoCreatureStats)
		{
			yield return null;
		}
		float maxTimer = CreatureSettings.Instance.GetAutoCreatureBaseSetting(1).m_spawnInterval;
		for (int i = 0; i < m_timer.Count; i++)
		{
			m_timer[i] = Random.Range(0f, maxTimer);
		}
    }
}
