using System.Collections.Generic;

/// <summary>
/// One auto creature the queen can summon: its level (0 until it is bought), whether it has evolved,
/// and the values CreatureManager works out from its base setting (evolved from the evolve level on).
/// </summary>
public class AutoCreatureSlot
{
    public int m_id;
    public int m_level;
    public bool m_isEvolve;
    public CreatureSettings.AutoCreatureBaseSetting m_baseSetting;
    public float m_finalSpawnInterval;
    public BigNumber m_attackDamage;
    public BigNumber m_dps;
    // The skills whose stats are in the global stats: index, plus the skill count for the evolved form.
    public HashSet<int> m_unlockedSkills = new HashSet<int>();

    public AutoCreatureSlot(CreatureSettings.AutoCreatureBaseSetting baseSetting)
    {
        m_id = baseSetting.m_id;
        m_baseSetting = baseSetting;
        m_finalSpawnInterval = baseSetting.m_spawnInterval;
    }
}
