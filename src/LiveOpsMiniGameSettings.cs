using UnityEngine;

/// <summary>
/// The settings of the token hunt and its mini-game (Resources/LiveOpsMiniGameSettings.json): the Lumi
/// and bean prefabs, the charge meter, Lumi's timings and moves, and the token hunt's gold, bonus
/// rounds and ranks.
/// </summary>
public class LiveOpsMiniGameSettings : ScriptableObject
{
    public static LiveOpsMiniGameSettings Instance
    {
        get { return Resources.Load<LiveOpsMiniGameSettings>("LiveOpsMiniGameSettings"); }
    }

    [Header("Prefabs")]
    public RainbowLumi m_lumiPrefab;
    public Bean m_beanPrefab;

    [Header("Charge")]
    public float m_gameTotalCharge;
    // Charge per tap on the monster, and per second of play or of time away.
    public float m_gameTapChargeRate;
    public float m_gamePassiveChargeRate;
    public bool m_activeSpawnEnable = true;
    public bool m_passiveSpawnEnable = true;

    [Header("Durations")]
    public float m_gameplayDuration;
    public float m_lumiMoveDuration;
    public float m_lumiDashDuration;
    public float m_lumiAutoMoveDuration;
    public float m_lumiDisableClickDuration;

    [Header("Movement")]
    public float m_minMoveDistance;
    public float m_maxMoveDistance;
    public float m_wallHitOffset;
    public LayerMask m_wallLayerMask;

    [Header("Token hunt")]
    // Each tap on Lumi drops the gold of this many monsters of the current level.
    public int m_goldMonsterCount;
    // Every m_bonusRoundInterval-th round offers the bonus, which multiplies the round's score.
    public int m_bonusRoundInterval;
    public int m_bonusMultiplier;
    // The tokens that reach each rank, from rank 0, and the gems that each rank gets at the end.
    public int[] m_rankTokens;
    public int[] m_rankRewardGems;

    public int GetRank(int token)
    {
        int rank = 0;
        while (rank + 1 < m_rankTokens.Length && token >= m_rankTokens[rank + 1])
            rank++;
        return rank;
    }
}
