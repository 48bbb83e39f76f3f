using System.Collections;
using UnityEngine;

/// <summary>
/// Sends the bonus bird (BirdScript) across the screen after every m_spawnInterval seconds of play
/// without a bird; a tap on it pays the reward of its type. The wait stops while paused (the guild
/// boss mode), and the video-ad bird is not sent while ads are blocked (a token hunt round).
/// </summary>
public class BirdManager : ManagerBase<BirdManager>
{
    public enum BIRD_TYPE
    {
        // The gold of m_goldMonsterCount monsters of the current level.
        Gold,
        // m_gemReward gems.
        Gem,
        // A video ad; once watched, the gold of m_videoAdsMonsterCount monsters.
        VideoAds,
    }

    public BirdScript m_bird;
    public float m_spawnInterval = 60f;
    public int m_goldMonsterCount = 10;
    public int m_gemReward = 5;
    public int m_videoAdsMonsterCount = 50;

    private Coroutine m_birdRoutine;
    private float m_waitTime;
    private bool m_pause;
    private bool m_blockAds;

    public void BeginBirdRoutine()
    {
        if (m_birdRoutine != null)
            return;

        m_bird.Init();
        m_birdRoutine = StartCoroutine(BirdRoutine());
    }

    private IEnumerator BirdRoutine()
    {
        while (true)
        {
            yield return null;
            if (m_pause || m_bird.IsAlive)
                continue;

            m_waitTime += Time.deltaTime;
            if (m_waitTime >= m_spawnInterval)
            {
                m_waitTime = 0f;
                SendBird();
            }
        }
    }

    private void SendBird()
    {
        BIRD_TYPE type = (BIRD_TYPE)Random.Range(0, 3);
        if (type == BIRD_TYPE.VideoAds && m_blockAds)
            type = BIRD_TYPE.Gold;

        m_bird.m_type = type;
        m_bird.SpawnBird();
    }

    public void OnClickBird(BirdScript bird)
    {
        Vector3 pos = bird.transform.position;
        switch (bird.m_type)
        {
            case BIRD_TYPE.Gold:
                GiveGold(m_goldMonsterCount, pos);
                break;
            case BIRD_TYPE.Gem:
                ManagerBase<PlayerManager>.Instance.AddGems(m_gemReward);
                ManagerBase<CurrencyManager>.Instance.CreatePearlParticle(Random.Range(3, 6), m_gemReward, pos, ManagerBase<StageManagerUI>.Instance.m_menuUI.m_gemPanel.m_icon.transform, true);
                break;
            case BIRD_TYPE.VideoAds:
                ManagerBase<AdManager>.Instance.ShowVideoAds(VideoAdsLocation.BONUS_BIRD, watched =>
                {
                    if (watched)
                        GiveGold(m_videoAdsMonsterCount, pos);
                });
                break;
        }
    }

    private void GiveGold(int monsterCount, Vector3 pos)
    {
        BigNumber gold = ManagerBase<MonsterManager>.Instance.GetCurrLevelMonsterGold() * monsterCount;
        ManagerBase<PlayerManager>.Instance.AddGold(gold);
        ManagerBase<CurrencyManager>.Instance.CreateCoinParticles(gold, Random.Range(5, 10), pos, ManagerBase<StageManagerUI>.Instance.m_currencyUI.m_currencyIcon);
    }

    public void SetPause(bool pause)
    {
        m_pause = pause;
        if (pause)
            HideBird();
    }

    public void SetBlockAds(bool block)
    {
        m_blockAds = block;
    }

    /// <summary>A prestige takes the bird away and starts the wait again.</summary>
    public void PrestigeReset()
    {
        HideBird();
        m_waitTime = 0f;
    }

    /// <summary>A bird that was flying when the game went to the background has flown away meanwhile.</summary>
    public void OnAppResume()
    {
        HideBird();
    }

    private void HideBird()
    {
        if (m_bird.IsAlive)
            m_bird.HideBird();
    }
}
