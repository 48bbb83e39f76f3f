/*
 * Runs a three-state life cycle for a collectible that has an explosion particle. Enabling puts it
 * in ACTIVE and disabling puts it in INACTIVE. Pick-up methods move it between states, and each
 * frame calls the virtual hook for the current state unless updates are paused.
 */
using UnityEngine;
using DG.Tweening;

public class LootableBase : MonoBehaviour
{
    public ExplosionParticle m_explosionParticle;
    public CurrencyManager.CurrencyType m_myCurrencyType;
    public bool m_pauseUpdate;

    public enum State
    {
        ACTIVE,
        PICK_UP,
        INACTIVE
    }

    protected State m_currentState = State.INACTIVE;

    private void Awake()
    {
        // Falls back to a particle component on the same object when none is assigned.
        if (m_explosionParticle == null)
            m_explosionParticle = GetComponent<ExplosionParticle>();
    }

    /// <summary>
    /// Pausing also freezes the particle's movement, not just the state hooks.
    /// </summary>
    public void SetPauseState(bool flag)
    {
        m_pauseUpdate = flag;
        m_explosionParticle.pauseMovement = flag;
    }

    protected virtual void Update()
    {
        if (!m_pauseUpdate)
        {
            switch (m_currentState)
            {
                case State.ACTIVE:
                    Update_Active();
                    break;

                case State.INACTIVE:
                    Update_Inactive();
                    break;

                case State.PICK_UP:
                    Update_PickUp();
                    break;
            }
        }
    }

    protected virtual void Update_Active()
    {
    }

    protected virtual void Update_Inactive()
    {
    }

    protected virtual void Update_PickUp()
    {
    }

    protected virtual void OnEnable()
    {
        m_currentState = State.ACTIVE;
    }

    protected virtual void OnDisable()
    {
        m_currentState = State.INACTIVE;
    }

    /// <summary>
    /// Only an ACTIVE loot can be picked up; its transform's tweens are killed first so they do not
    /// fight the pick-up.
    /// </summary>
    public virtual bool PickUpLoot()
    {
        if (m_currentState == State.ACTIVE)
        {
            transform.DOKill();

            m_currentState = State.PICK_UP;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Ends the pick-up at once, from either ACTIVE or PICK_UP; INACTIVE loot returns false.
    /// </summary>
    public virtual bool PickUpImmediate()
    {
        if (m_currentState == State.ACTIVE || m_currentState == LootableBase.State.PICK_UP)
        {
            m_currentState = State.INACTIVE;
            return true;
        }

        return false;
    }

    public void SetTargetTransform(Transform targetTransform)
    {
        m_explosionParticle.SetTarget(targetTransform);
    }

    /// <summary>
    /// Sets both angles before SetExplosion, which uses them.
    /// </summary>
    public void SetExplosionAngle(float startAngle, float endAngle)
    {
        m_explosionParticle.m_startAngle = startAngle;
        m_explosionParticle.m_endAngle = endAngle;
        m_explosionParticle.SetExplosion();
    }
}
