using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Anything the hero fights on the stage: it has health and gold, takes damage from taps, creatures
/// and the charge beam, and dies when its health runs out. The tutorial visitors use it as it is.
/// </summary>
public class Enemy : MonoBehaviour
{
    public MONSTER_TYPE m_monsterType;
    public bool m_isInvulnerable;
    public BigNumber m_maxHealth;
    public BigNumber m_currHealth;
    public BigNumber m_currGold;
    public Transform m_monsterDamageTextPivot;

    public virtual void Init()
    {
    }

    /// <summary>A new fight: full health; invulnerable until the spawn makes it ready.</summary>
    public void SetStats(BigNumber health, BigNumber gold, MONSTER_TYPE monsterType)
    {
        m_maxHealth = health;
        m_currHealth = health;
        m_currGold = gold;
        m_monsterType = monsterType;
        m_isInvulnerable = true;
    }

    public void ResetHealth()
    {
        m_currHealth = m_maxHealth;
    }

    /// <summary>Gold from the formula at the current level (gold boosts may have changed).</summary>
    public virtual void RecalculateGold()
    {
    }

    public void DamageEnemy(BigNumber damage)
    {
        if (m_isInvulnerable || m_currHealth <= BigNumber.ZERO)
            return;

        if (m_monsterType == MONSTER_TYPE.Boss || m_monsterType == MONSTER_TYPE.MiniBoss)
            damage *= (BigNumber)(1 + ManagerBase<GlobalStatsManager>.Instance.m_dressAllDamageVsBossIncrease / 100.0);
        m_currHealth -= damage;
        if (m_currHealth < BigNumber.ZERO)
            m_currHealth = BigNumber.ZERO;

        ManagerBase<MonsterManager>.Instance.EventMonsterDamaged(damage);
        UpdateHealthBar();

        if (m_currHealth <= BigNumber.ZERO)
        {
            m_isInvulnerable = true;
            Die();
        }
    }

    protected virtual void UpdateHealthBar()
    {
        ManagerBase<StageManagerUI>.Instance.UpdateMonsterHealthBar(this);
    }

    protected virtual void Die()
    {
    }

    public void Activate()
    {
        gameObject.SetActive(true);
    }

    /// <summary>A visitor leaves the stage; each spawn makes a new one from its prefab.</summary>
    public void Disable()
    {
        Destroy(gameObject);
    }

    /// <summary>Moves in from where it appeared to the fight's spot.</summary>
    public IEnumerator DisplayAtOtherSide()
    {
        transform.DOMove(ManagerBase<MonsterManager>.Instance.m_spawnInsidePoint.position, 1f);
        yield return new WaitForSeconds(1f);
    }
}
