using System;
using System.Globalization;

/// <summary>
/// The game's formulas: levels from progress, monster health and gold, damage of taps, charge and auto
/// creatures, upgrade costs, relics and offline gold, and how big numbers are shown. The numbers come
/// from FormulaSettings and CreatureSettings; bonuses are the percent totals of GlobalStatsManager.
/// </summary>
public static class CalculationSystem
{
    static readonly string[] s_units = { "", "K", "M", "B", "T" };

    /// <summary>Ten steps of progress make a level: progress 1-10 is level 1, 11-20 level 2.</summary>
    public static int GetLevelFromProgress(int progress)
    {
        return (progress - 1) / 10 + 1;
    }

    public static BigNumber CalculateMonsterHealth(int level, MONSTER_TYPE monsterType)
    {
        FormulaSettings f = FormulaSettings.Instance;
        BigNumber health = (BigNumber)f.m_monsterHealthVars.m_baseHealth * Power(f.m_monsterHealthVars.m_healthGrowth, level - 1)
            * (BigNumber)f.GetMonsterTypeVars(monsterType).m_healthMultiplier;

        if (monsterType == MONSTER_TYPE.Boss || monsterType == MONSTER_TYPE.MiniBoss)
            health *= (BigNumber)(1 - ManagerBase<GlobalStatsManager>.Instance.m_bossHealthReduce / 100.0);

        return AtLeastOne(health);
    }

    public static BigNumber CalculateMonsterGold(int level, MONSTER_TYPE monsterType)
    {
        FormulaSettings f = FormulaSettings.Instance;
        GlobalStatsManager g = ManagerBase<GlobalStatsManager>.Instance;
        BigNumber gold = (BigNumber)f.m_monsterGoldVars.m_baseGold * Power(f.m_monsterGoldVars.m_goldGrowth, level - 1)
            * (BigNumber)f.GetMonsterTypeVars(monsterType).m_goldMultiplier;

        int bonus = g.m_allGoldReceivedIncrease + g.m_monsterGoldBoost + g.m_prestigeBonusMonsterGoldDropIncrease + g.m_dressGoldDroppedIncrease;
        switch (monsterType)
        {
            case MONSTER_TYPE.Normal:
                bonus += g.m_normalMonsterGoldDroppedIncrease;
                break;
            case MONSTER_TYPE.Golden:
                bonus += g.m_goldenMonsterGoldDroppedIncrease;
                break;
            case MONSTER_TYPE.MiniBoss:
            case MONSTER_TYPE.Boss:
            case MONSTER_TYPE.DailyBoss:
            case MONSTER_TYPE.GoldenBoss:
                bonus += g.m_bossMonsterGoldDroppedIncrease + g.m_dressBossGoldDroppedIncrease;
                break;
        }
        return AtLeastOne(gold * Percent(bonus));
    }

    public static BigNumber CalculateTapDamage()
    {
        FormulaSettings f = FormulaSettings.Instance;
        GlobalStatsManager g = ManagerBase<GlobalStatsManager>.Instance;
        CreatureManager creatures = ManagerBase<CreatureManager>.Instance;

        BigNumber damage = (BigNumber)f.m_damageVars.m_baseTapDamage
            + creatures.m_totalAutoCreatureDPS * (BigNumber)f.m_damageVars.m_tapDamageFromAutoDPS;
        // The three fairies make the taps: each one's blessing raises them.
        int bonus = g.m_allCreatureDamageIncrease + g.m_allPlayerCreatureDamageIncrease + g.m_dressAllDamageIncrease
            + g.m_prestigeBonusDamageTypeA + g.m_prestigeBonusDamageTypeB + g.m_prestigeBonusDamageTypeC;
        if (creatures.PurchasedKeepersOfTheLight)
            bonus += CreatureSettings.Instance.m_keepersOfTheLightDamageIncrease;
        return AtLeastOne(damage * Percent(bonus));
    }

    public static BigNumber CalculateChargeDamage()
    {
        GlobalStatsManager g = ManagerBase<GlobalStatsManager>.Instance;
        int bonus = g.m_allCreatureChargeDamageIncrease + g.m_allPlayerCreatureChargeDamageIncrease
            + g.m_constellationChargeDamageIncrease + g.m_dressChargeDamageIncrease
            + g.m_prestigeBonusChargeDamageTypeA + g.m_prestigeBonusChargeDamageTypeB + g.m_prestigeBonusChargeDamageTypeC;
        return AtLeastOne(CalculateTapDamage() * (BigNumber)FormulaSettings.Instance.m_damageVars.m_chargeDamageMultiplier * Percent(bonus));
    }

    /// <summary>The cost of the slot's next level (its first level is its base cost).</summary>
    public static BigNumber CalculateAutoCreatureUpgradeCost(AutoCreatureSlot slot)
    {
        BigNumber cost = slot.m_baseSetting.m_baseCost * Power(CreatureSettings.Instance.m_upgradeCostGrowth, slot.m_level);
        return AtLeastOne(cost * Percent(-ManagerBase<GlobalStatsManager>.Instance.m_upgradeCostReduce));
    }

    /// <summary>The damage of one attack of the slot's creature; none before the first level.</summary>
    public static BigNumber CalculateAutoCreatureDamage(AutoCreatureSlot slot)
    {
        if (slot.m_level <= 0)
            return BigNumber.ZERO;

        CreatureSettings settings = CreatureSettings.Instance;
        GlobalStatsManager g = ManagerBase<GlobalStatsManager>.Instance;
        int bonus = g.m_allCreatureDamageIncrease + g.m_allAutoCreatureDamageIncrease + g.m_dressAllDamageIncrease;
        if (slot.m_isEvolve)
            bonus += settings.m_evolveDamageIncrease;
        if (ManagerBase<CreatureManager>.Instance.PurchasedLumiCrownLantern)
            bonus += settings.m_lumiCrownLanternDamageIncrease;

        return slot.m_baseSetting.m_baseDamage * slot.m_level * Percent(bonus);
    }

    /// <summary>Time between the slot creature's attacks, shortened by the spawn speed bonus.</summary>
    public static float CalculateAutoCreatureSpawnInterval(AutoCreatureSlot slot)
    {
        return slot.m_baseSetting.m_spawnInterval / (1f + ManagerBase<GlobalStatsManager>.Instance.m_allAutoCreatureSpawnSpeedIncrease / 100f);
    }

    /// <summary>Gold earned while away: the normal monsters the creatures' DPS kills in that time.</summary>
    public static BigNumber CalculateOfflineGold(int progress, BigNumber dps, double secondsAway)
    {
        double seconds = Math.Min(secondsAway, FormulaSettings.Instance.m_gameVars.m_offlineGoldMaxHours * 3600.0);
        int level = GetLevelFromProgress(progress);
        BigNumber kills = dps * (BigNumber)seconds / CalculateMonsterHealth(level, MONSTER_TYPE.Normal);
        return kills * CalculateMonsterGold(level, MONSTER_TYPE.Normal) * Percent(ManagerBase<GlobalStatsManager>.Instance.m_skillTreeIdleGoldIncrease);
    }

    public static int CalculateRelicsForProgress(int progress)
    {
        FormulaSettings.RelicVars r = FormulaSettings.Instance.m_relicVars;
        int levels = GetLevelFromProgress(progress) - r.m_relicStartLevel + 1;
        return levels > 0 ? (int)(levels * r.m_relicsPerLevel) : 0;
    }

    public static int CalculateRelicsForTotalQueenLevels(int totalLevels)
    {
        return totalLevels / FormulaSettings.Instance.m_relicVars.m_queenLevelsPerRelic;
    }

    /// <summary>Each artifact adds a percent of the other relics.</summary>
    public static int CalculateRelicsForMutationBonus(int relics, int artifactsCount)
    {
        int percent = artifactsCount * FormulaSettings.Instance.m_relicVars.m_mutationPercentPerArtifact
            + ManagerBase<GlobalStatsManager>.Instance.m_prestigeRelicByArtifactCount * artifactsCount;
        return relics * percent / 100;
    }

    public static int CalculateTotalRelicsAmount(int totalQueenLevels, int progress, int artifactsCount)
    {
        int relics = CalculateRelicsForTotalQueenLevels(totalQueenLevels) + CalculateRelicsForProgress(progress);
        relics += CalculateRelicsForMutationBonus(relics, artifactsCount);
        GlobalStatsManager g = ManagerBase<GlobalStatsManager>.Instance;
        return (int)(relics * (1 + (g.m_relicsDroppedIncrease + g.m_dressRelicDroppedIncrease) / 100.0));
    }

    /// <summary>The level the prestige reward mission asks for at that reward level.</summary>
    public static int GetPrestigeRewardStage(int rewardLevel)
    {
        FormulaSettings.RelicVars r = FormulaSettings.Instance.m_relicVars;
        return r.m_prestigeRewardBaseStage + rewardLevel * r.m_prestigeRewardStageStep;
    }

    public static int GetPrestigeRewardRelic(int rewardLevel)
    {
        FormulaSettings.RelicVars r = FormulaSettings.Instance.m_relicVars;
        return r.m_prestigeRewardBaseRelic + rewardLevel * r.m_prestigeRewardRelicStep;
    }

    /// <summary>Whole numbers below a thousand, then three digits with K, M, B, T, aa, ab ...</summary>
    public static string ValueToString(BigNumber value)
    {
        if (value.m_exponent < 3)
            return BigNumber.Round(value).ToString();

        long group = value.m_exponent / 3;
        double shown = Math.Floor(value.m_mantissa * Math.Pow(10, value.m_exponent % 3 + 2)) / 100;
        string unit;
        if (group < s_units.Length)
            unit = s_units[group];
        else
            unit = "" + (char)('a' + (group - s_units.Length) / 26 % 26) + (char)('a' + (group - s_units.Length) % 26);
        return shown.ToString("0.##", CultureInfo.InvariantCulture) + unit;
    }

    /// <summary>value^exponent for any size (through the logarithm).</summary>
    static BigNumber Power(double value, double exponent)
    {
        double log = exponent * Math.Log10(value);
        double whole = Math.Floor(log);
        return new BigNumber(Math.Pow(10, log - whole), (long)whole);
    }

    /// <summary>The factor of a percent bonus: 50 gives 1.5.</summary>
    static BigNumber Percent(int percent)
    {
        return (BigNumber)(1 + percent / 100.0);
    }

    static BigNumber AtLeastOne(BigNumber value)
    {
        value = BigNumber.Round(value);
        return value < BigNumber.ONE ? BigNumber.ONE : value;
    }
}
