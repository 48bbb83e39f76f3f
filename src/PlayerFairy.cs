/*
 * Moves a fairy that wanders between random goal points inside the stage's fairy bounds. Each
 * Update turns m_targetDir toward the current goal and moves the fairy along that transform's up
 * axis at m_speed. It also tilts the skirt and root transforms, scales the animation speed, and
 * picks a new random goal once the goal is within one unit. Init or Spawn choose the first goal,
 * and Update does nothing until Init has cached the animation state, or while disableMovement is
 * set. The head attachment switches between its normal and upgraded forms through ShowPlainFairy,
 * ShowEvolvedFairies and the delayed EvolveFairy.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class PlayerFairy : MonoBehaviour
{
    public CREATURE_TYPE                    m_type;

    public Transform                        m_glow;

    public Transform                        m_targetDir;

    public ParticleSystem                   m_sparkParticle;

    public ParticleSystem                   m_learnAuraParticle;


    public float                            m_maxTravelLength;
    public float                            m_minTravelLength;
    public float                            m_speed;

    public tk2dSpriteData                   m_fairyEvolvedSprite;

    /// <summary>
    /// Where to get closer to like a point in space.
    /// </summary>
    private Vector3                         m_goalPosition;
    /// <summary>
    /// Holds the accumulated z rotation written to m_targetDir each frame; its x and y stay zero.
    /// </summary>
    private Vector3                         m_eulerRotCache;

    public bool                             m_isDisable;
    [HideInInspector] public bool           disableMovement;
    
    public SkeletonAnimation   m_fairySkeleton;
    private Spine.AnimationState m_fairyAnimationState;
    [Header("Settings")]
    public Transform        m_skirtTrans;
    public Transform        m_rootTrans;
    public float            m_skirtMaxAngle = 25f;
    public float            m_rootMaxAngle = 15f;
    /// <summary>
    /// The accumulated tilt of the skirt and root, compared against their max angles to bound
    /// further tilting.
    /// </summary>
    private float           m_skirtAngleCache;
    private float           m_rootAngleCache;

    public GameObject       m_fairyWingsGo;
    public bool             m_fairyUnlock;
    [SpineSlot] public string m_headSpineAttachment;
    [SpineAttachment] public string m_normalHeadAttachment;
    [SpineAttachment] public string m_upgradedHeadAttachment;

    public void Init()
    {
        m_eulerRotCache = Vector3.zero;
        m_fairyAnimationState = m_fairySkeleton.AnimationState;
        // A locked fairy is hidden. An unlocked one gets a first random goal from its current
        // position.
        if (m_fairyUnlock)
        {
            GetNewGoal();
        }
        else
        {
            HideFairy();
        }

        // The head attachment follows whether the keepers-of-the-light purchase was made,
        // independent of the lock state.
        if (ManagerBase<CreatureManager>.Instance.PurchasedKeepersOfTheLight)
        {
            ShowEvolvedFairies();
        }
        else
        {
            ShowPlainFairy();
        }
        
        ActivateFairyWings(false);
         
        transform.SetPositionZ(-340f);
    }

    public void HideFairy()
    {
        gameObject.SetActive(false);
    }
    
    public void ActivateFairyWings(bool flag)
    {
        m_fairyWingsGo.SetActive(flag);
    }

    public void Spawn(Vector3 pos)
    {
        // Keeps the fairy's own z, so only x and y come from the spawn position.
        pos.z = transform.position.z;
        transform.position = pos;
        gameObject.SetActive(true);
        
        
        // TypeA gets a random direction, and TypeB and TypeC head off at fixed angles of 45 and
        // 125 degrees. Any other type keeps its previous goal.
        if (m_type == CREATURE_TYPE.TypeA)
        {
            GetNewGoal();
        }
        else if (m_type == CREATURE_TYPE.TypeB)
        {
            GetNewGoal(45f);
        }
        else if (m_type == CREATURE_TYPE.TypeC)
        {
            GetNewGoal(125f);
        }
        
        Vector3 targetScale = new Vector3(3f, 3f, 1f);
        m_glow.gameObject.SetActive(true);
        // The glow starts at zero x and y scale and grows to 3 over 0.75 s. The restart loop plays
        // this pulse twice.
        m_glow.transform.localScale = Vector3.forward;

        m_glow.transform.DOScale(targetScale,0.75f).SetLoops(2 , LoopType.Restart);
    }

    public void SetGlowSize(Vector3 scale)
    {
        m_glow.transform.localScale = scale;
    }

    public void PlaySpark()
    {
        m_sparkParticle.Play();
    }

    public void PlayLearnAuraParticle()
    {
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.PLAYER_LEARNAURA, 0);
        m_learnAuraParticle.Play();
    }

    /// <summary>
    /// The angle is in degrees, counterclockwise from +x. For example, 45 degrees with length 2
    /// gives an offset of about (1.41, 1.41) from the current position.
    /// </summary>
    private void GetNewGoal(float customAngle)
    {
        // Choose a random length.
        float length = Random.Range(m_minTravelLength, m_maxTravelLength);
        
        // Convert it to radians.
        float angle = Mathf.Deg2Rad * customAngle;
    
        // Get the vector for the selected direction.
        // Cos tells us the X component for a given angle on the unit circle.
        // Sin tells us the Y component for a given angle on the unit circle.
        float cos = Mathf.Cos(angle) * length;
        float sin = Mathf.Sin(angle) * length;
    
        // Add the travel offset to the current position to get the new goal.
        m_goalPosition = transform.position;
        m_goalPosition.x += cos;
        m_goalPosition.y += sin;
        
        Vector3 fairyMaxBound = ManagerBase<StageManager>.Instance.m_fairyMaxBound.position;
        Vector3 fairyMinBound = ManagerBase<StageManager>.Instance.m_fairyMinBound.position;
        // Each axis is clamped separately into the rectangle between m_fairyMinBound and
        // m_fairyMaxBound, so a goal beyond a corner lands on that corner.
        if (m_goalPosition.x > fairyMaxBound.x)
        {
            m_goalPosition.x = fairyMaxBound.x;
        }
        else if (m_goalPosition.x < fairyMinBound.x)
        {
            m_goalPosition.x = fairyMinBound.x;
        }
        
        if (m_goalPosition.y > fairyMaxBound.y)
        {
            m_goalPosition.y = fairyMaxBound.y;
        }
        else if (m_goalPosition.y < fairyMinBound.y)
        {
            m_goalPosition.y = fairyMinBound.y;
        }
    }
    
    /// <summary>
    /// Works like the overload above, but with a random angle between 0 and 359 degrees instead of
    /// a fixed one.
    /// </summary>
    private void GetNewGoal()
    {
        // Choose a random length.
        float length = Random.Range(m_minTravelLength, m_maxTravelLength);
    
        // Choose a random direction.
        float angle = Random.Range(0.0f, 359.0f);
    
        // Convert it to radians.
        angle = Mathf.Deg2Rad * angle;
    
        // Get the vector for the selected direction.
        // Cos tells us the X component for a given angle on the unit circle.
        // Sin tells us the Y component for a given angle on the unit circle.
        float cos = Mathf.Cos(angle) * length;
        float sin = Mathf.Sin(angle) * length;
    
        // Add the travel offset to the current position to get the new goal.
        m_goalPosition = transform.position;
        m_goalPosition.x += cos;
        m_goalPosition.y += sin;
        
        Vector3 fairyMaxBound = ManagerBase<StageManager>.Instance.m_fairyMaxBound.position;
        Vector3 fairyMinBound = ManagerBase<StageManager>.Instance.m_fairyMinBound.position;
        if (m_goalPosition.x > fairyMaxBound.x)
        {
            m_goalPosition.x = fairyMaxBound.x;
        }
        else if (m_goalPosition.x < fairyMinBound.x)
        {
            m_goalPosition.x = fairyMinBound.x;
        }
        
        if (m_goalPosition.y > fairyMaxBound.y)
        {
            m_goalPosition.y = fairyMaxBound.y;
        }
        else if (m_goalPosition.y < fairyMinBound.y)
        {
            m_goalPosition.y = fairyMinBound.y;
        }
    }

    private void UpdateBody(Vector2 targetDir)
    {
        if (m_skirtTrans != null)
        {
            Vector3 skirtRot    = m_skirtTrans.eulerAngles;
            Vector3 rootRot     = m_rootTrans.eulerAngles;
            
            // The step grows with the horizontal part of the direction. Moving straight sideways
            // tilts at m_skirtMaxAngle degrees per second; moving straight up or down does not
            // tilt at all.
            float rotation = Time.deltaTime * (m_skirtMaxAngle * Mathf.Abs(targetDir.normalized.x));

            // Animation speed runs from 0.3 when moving vertically to 1.3 when moving
            // horizontally.
            float speed = 1.3f - Mathf.Abs(targetDir.normalized.y);
            
            m_fairyAnimationState.TimeScale = speed;

            // Moving right tilts toward negative z and moving left toward positive z, and a
            // direction with zero x changes nothing. The cache check stops the tilt only after a
            // limit is passed, so the tilt can overshoot by one frame's step. The root uses the
            // skirt's step, so it reaches its smaller limit sooner.
            if (targetDir.x > 0f)
            {
                if (m_skirtAngleCache > -m_skirtMaxAngle)
                {
                    m_skirtAngleCache   -= rotation;
                    skirtRot.z          -= rotation;
                }

                if (m_rootAngleCache > -m_rootMaxAngle)
                {
                    m_rootAngleCache    -= rotation;
                    rootRot.z           -=  rotation;
                }
            }
            else if (targetDir.x < 0f)
            {
                if (m_skirtAngleCache < m_skirtMaxAngle)
                {
                    m_skirtAngleCache   += rotation;
                    skirtRot.z          += rotation;
                }
                if (m_rootAngleCache < m_rootMaxAngle)
                {
                    m_rootAngleCache    += rotation;
                    rootRot.z           += rotation;
                }
            }

            m_rootTrans.eulerAngles = rootRot;
            m_skirtTrans.eulerAngles = skirtRot;
        }
    }

    public void ShowEvolvedFairies()
    {
        m_fairySkeleton.skeleton.SetAttachment(m_headSpineAttachment, m_upgradedHeadAttachment);
    }

    public void ShowPlainFairy()
    {
        m_fairySkeleton.skeleton.SetAttachment(m_headSpineAttachment, m_normalHeadAttachment);
    }

    public void EvolveFairy()
    {
        StartCoroutine(DelayFairyEvolvingAnimation());
    }

    private IEnumerator DelayFairyEvolvingAnimation()
    {
        yield return new WaitForSeconds(0.1f);
        // Twenty sparks mark the switch to the upgraded head attachment.
        m_sparkParticle.Emit(20);
        ShowEvolvedFairies();
    }

    void Update()
    {
        if (m_fairyAnimationState == null)
            return;
        
        if(disableMovement)
            return;
        
        // Get a direction vector from where we are to where we want to be.
        Vector2 direction = m_goalPosition - m_targetDir.transform.position;

        //Rotate direction
        float rotation         = Vector3.Angle(m_targetDir.up, direction);
        
        // Angle returns an unsigned value, and the direction is a Vector2, so z is ignored for
        // steering and arrival. A positive cross z means the goal lies counterclockwise of up;
        // negating here, together with the -1 below, turns the fairy toward it. For example, a
        // goal 30 degrees counterclockwise at 60 fps raises z by 0.5 degrees this frame.
        if (Vector3.Cross(m_targetDir.up, direction).z > 0f)
        {
            rotation = -rotation;
        }
        UpdateBody(direction);

        // The turn per frame is proportional to the remaining angle, so steering slows as the
        // fairy lines up with its goal.
        m_eulerRotCache.z += rotation * -1f * Time.deltaTime;
        m_targetDir.eulerAngles = m_eulerRotCache;

        // Move along the new vector by your speed.
        // Transform.Translate takes vector offsets, 
        // so first you'll need to make a new vector
        // from the original direction.
        Vector2 travelOffset = m_targetDir.up * m_speed;
        travelOffset = travelOffset * Time.deltaTime;
        // Translate applies the offset in this transform's own axes by default, scaled by frame
        // time, so speed is in units per second.
        transform.Translate(travelOffset);
        
        // Once the squared distance drops below 1, a new fully random goal is picked, whatever the
        // fairy's type.
        if (direction.sqrMagnitude < 1.0f)
        {
            GetNewGoal();
        }
    }
}
