using System;
using System.Collections.Generic;
using GameSettings;
using UnityEngine;

/// <summary>
/// The auto creatures' base values and skills, and the bonuses of evolving and of the paid upgrades (Resources/CreatureSettings).
/// </summary>
[CreateAssetMenu(fileName = "CreatureSettings", menuName = "CreatureSettings")]
public class CreatureSettings : ScriptableObject
{
    [Serializable]
    public class AutoCreatureBaseSetting
    {
        public int m_id;
        public BigNumber m_baseCost;
        public BigNumber m_baseDamage;
        public float m_spawnInterval;
        public List<CreatureSkill> m_skills;
    }

    public AutoCreatureBaseSetting[] m_autoCreatureBaseSettings;
    // Each level costs this much more than the one before.
    public double m_upgradeCostGrowth;
    public int m_autoCreatureEvolveLevel;
    public tk2dSpriteData m_autoCreatureEvolveIcon;
    // Percent bonuses: an evolved creature's damage, all auto creatures with the Lumi Crown Lantern,
    // taps and charge with the Keepers of the Light.
    public int m_evolveDamageIncrease;
    public int m_lumiCrownLanternDamageIncrease;
    public int m_keepersOfTheLightDamageIncrease;

    public static CreatureSettings Instance
    {
        get { return Resources.Load<CreatureSettings>("CreatureSettings"); }
    }

    public AutoCreatureBaseSetting GetAutoCreatureBaseSetting(int id)
    {
        for (int i = 0; i < m_autoCreatureBaseSettings.Length; i++)
        {
            if (m_autoCreatureBaseSettings[i].m_id == id)
                return m_autoCreatureBaseSettings[i];
        }
        return null;
    }
}
