using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// A monster of MonsterManager's pools: a Spine skeleton with a skin per area, animations to come up,
/// leave and die, and the fey or relic it may carry.
/// </summary>
public class Monster : Enemy
{
    public AREA_TYPE m_areaType;
    public SkeletonAnimation m_skeletonAnimation;
    public Transform m_monsterBallPivot;
    public Transform[] m_feySpawnPosList;

    List<FeyScript> m_feys = new List<FeyScript>();
    GameObject m_relic;

    public override void Init()
    {
        m_skeletonAnimation.Initialize(false);
    }

    public void SetTexture(string skinName)
    {
        m_skeletonAnimation.Skeleton.SetSkin(skinName);
    }

    public override void RecalculateGold()
    {
        // The daily monster is paid as a mini boss (MonsterManager.SpawnDailyMonster).
        MONSTER_TYPE goldType = m_monsterType == MONSTER_TYPE.DailyBoss ? MONSTER_TYPE.MiniBoss : m_monsterType;
        int level = CalculationSystem.GetLevelFromProgress(ManagerBase<PlayerManager>.Instance.m_progress);
        m_currGold = CalculationSystem.CalculateMonsterGold(level, goldType);
    }

    protected override void Die()
    {
        ManagerBase<MonsterManager>.Instance.MonsterDied(this);
    }

    /// <summary>Back to the pool's state: upright, full size, nothing carried.</summary>
    public void ResetProperties()
    {
        transform.localScale = Vector3.one;
        m_skeletonAnimation.Skeleton.FlipX = false;
        ReleaseCarried();
    }

    public void IdleAnimation()
    {
        m_skeletonAnimation.state.SetAnimation(0, "idle", true);
    }

    public IEnumerator ResurfaceAnim()
    {
        yield return PlayOnce("resurface");
    }

    public IEnumerator DisperseAnim()
    {
        yield return PlayOnce("disperse");
    }

    public IEnumerator MonsterDeathAnimation()
    {
        yield return PlayOnce("death");
        ReleaseCarried();
    }

    IEnumerator PlayOnce(string animationName)
    {
        Spine.TrackEntry entry = m_skeletonAnimation.state.SetAnimation(0, animationName, false);
        yield return new WaitForSeconds(entry.Animation.Duration);
    }

    /// <summary>The kill's gold flies as coins from the monster to the currency counter.</summary>
    public void SetFeyPrice(BigNumber price)
    {
        ManagerBase<CurrencyManager>.Instance.CreateCoinParticles(price, Random.Range(3, 6), transform.position,
            ManagerBase<StageManagerUI>.Instance.m_currencyUI.m_currencyIcon);
    }

    public void SetFey(FeyScript fey, Transform position)
    {
        fey.transform.SetParent(position, false);
        fey.transform.localPosition = Vector3.zero;
        fey.gameObject.SetActive(true);
        m_feys.Add(fey);
    }

    public void SetRelic(GameObject relic, Transform position)
    {
        relic.transform.SetParent(position, false);
        relic.transform.localPosition = Vector3.zero;
        m_relic = relic;
    }

    void ReleaseCarried()
    {
        for (int i = 0; i < m_feys.Count; i++)
            ManagerBase<MonsterManager>.Instance.ReturnFey(m_feys[i]);
        m_feys.Clear();

        if (m_relic != null)
            Destroy(m_relic);
        m_relic = null;
    }
}
