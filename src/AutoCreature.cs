using DG.Tweening;
using UnityEngine;

/// <summary>
/// The creature of an auto creature slot: each time the queen summons it, it flies from the queen's
/// lantern towards the monster and strikes it with the slot's attack damage.
/// </summary>
public class AutoCreature : MonoBehaviour
{
    public AutoCreatureSlot m_slot;
    public float m_flightDuration = 0.5f;

    public void Play()
    {
        transform.DOKill();
        transform.position = ManagerBase<StageManager>.Instance.GetAutoCreatureSpawnPoint();
        transform.DOMove(ManagerBase<StageManager>.Instance.GetAutoCreatureDestination(), m_flightDuration).OnComplete(Strike);
    }

    /// <summary>The summon when the slot is bought: the creature comes out at once.</summary>
    public void FirstTimeSummon()
    {
        Play();
    }

    void Strike()
    {
        Enemy enemy = ManagerBase<MonsterManager>.Instance.CurrentMonster;
        if (enemy != null && !ManagerBase<CreatureManager>.Instance.m_seizeAttack)
            enemy.DamageEnemy(m_slot.m_attackDamage);
    }
}
