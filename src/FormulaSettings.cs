using System;
using UnityEngine;

/// <summary>
/// The numbers of the game's formulas (Resources/FormulaSettings): monster health and gold per level,
/// tap and charge damage, relics, offline gold, and the progress that unlocks features.
/// </summary>
[CreateAssetMenu(fileName = "FormulaSettings", menuName = "FormulaSettings")]
public class FormulaSettings : ScriptableObject
{
    [Serializable]
    public class GameVars
    {
        public int m_dailyDungeonProgressRequirement;
        public int m_goldenMonsterUnlockProgressRequirement;
        // Percent chance of a golden monster (MonsterManager.SpawnMonster).
        public float m_goldenMonsterBaseChance;
        public int m_preRegisterStageRequirement;
        public float m_offlineGoldMaxHours;
    }

    [Serializable]
    public class MonsterHealthVars
    {
        public double m_baseHealth;
        // Each level's health is this many times the one before.
        public double m_healthGrowth;
    }

    [Serializable]
    public class MonsterGoldVars
    {
        public int m_monsterGoldBoostUnlockStageRequirement;
        // The gold boost button's boost: percent more monster gold for that many seconds.
        public int m_monsterGoldBoostPercent;
        public float m_monsterGoldBoostDuration;
        // Starting gold after a prestige, in normal monster kills at the start level.
        public int m_prestigeMultiplier;
        public double m_baseGold;
        public double m_goldGrowth;
    }

    /// <summary>How a kind of enemy scales a normal monster's health and gold.</summary>
    [Serializable]
    public class MonsterTypeVars
    {
        public MONSTER_TYPE m_type;
        public double m_healthMultiplier;
        public double m_goldMultiplier;
    }

    [Serializable]
    public class DamageVars
    {
        public double m_baseTapDamage;
        // Share of the auto creatures' damage per second that each tap adds.
        public double m_tapDamageFromAutoDPS;
        public int m_chargeTapCount;
        public double m_chargeDamageMultiplier;
    }

    [Serializable]
    public class RelicVars
    {
        public int m_relicStartLevel;
        public double m_relicsPerLevel;
        public int m_queenLevelsPerRelic;
        public int m_mutationPercentPerArtifact;
        public int m_prestigeRewardBaseStage;
        public int m_prestigeRewardStageStep;
        public int m_prestigeRewardBaseRelic;
        public int m_prestigeRewardRelicStep;
    }

    public GameVars m_gameVars;
    public MonsterHealthVars m_monsterHealthVars;
    public MonsterGoldVars m_monsterGoldVars;
    public MonsterTypeVars[] m_monsterTypeVars;
    public DamageVars m_damageVars;
    public RelicVars m_relicVars;

    public static FormulaSettings Instance
    {
        get { return Resources.Load<FormulaSettings>("FormulaSettings"); }
    }

    public MonsterTypeVars GetMonsterTypeVars(MONSTER_TYPE monsterType)
    {
        for (int i = 0; i < m_monsterTypeVars.Length; i++)
        {
            if (m_monsterTypeVars[i].m_type == monsterType)
                return m_monsterTypeVars[i];
        }
        return m_monsterTypeVars[0];
    }
}
