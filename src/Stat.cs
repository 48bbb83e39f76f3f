/*
 * Stat pairs a bonus type with an integer amount and turns it into display text and an icon sprite
 * name. GetDescription chains two ColorCode markers with the amount and the localized type text
 * from GetShortDescriptionFormat. GetIconType scans s_iconWords in order for the first word found
 * in the enum member's name. ColorCode turns each RGBA channel into two hex digits through Hex.
 */
using System;
using UnityEngine;

/// <summary>
/// One bonus to a GlobalStatsManager total: which total (type) and by how much (amount, in percent
/// unless the total says otherwise). Also names the text and the icon of each type.
/// </summary>
[Serializable]
public class Stat
{
    /// <summary>
    /// One member per GlobalStatsManager total, in the order of its fields; UpdateStats, SetStats
    /// and PrestigeReset map each member to its field. Saves hold the members as numbers, so new
    /// members go at the end.
    /// </summary>
    public enum Type
    {
        /// <summary>
        /// Members take implicit values from 0 in declaration order, so AllCreatureDamageIncrease
        /// is 0 in a save. Its name holds none of the icon words, so it gets stat_icon_damage.
        /// </summary>
        AllCreatureDamageIncrease,
        /// <summary>
        /// "Critical" holds "Crit", so every critical type here gets stat_icon_crit.
        /// </summary>
        AllCreatureCriticalChanceIncrease,
        AllCreatureCriticalDamageIncrease,
        AllCreatureDodgeChanceIncrease,
        AllCreatureChargeDamageIncrease,
        AllCreatureDamageVsBoss,
        AllCreatureBadgesBonusDamageIncrease,
        AllCreatureCrystalFullSetDamageMultiplierIncrease,

        AllTypeADamageIncrease,
        AllTypeACriticalChanceIncrease,
        AllTypeACriticalDamageIncrease,
        AllTypeADodgeChanceIncrease,
        AllTypeAChargeDamageIncrease,
        AllTypeASpecialDamageByChargeDamage,
        AllTypeASpecialCriticalDamageByQueen,
        AllTypeAEvolutionBonusDamageIncrease,
        AllTypeACrystalBonusDamageIncrease,
        AllTypeACrystalSetDamageMultiplierIncrease,

        AllTypeBDamageIncrease,
        AllTypeBCriticalChanceIncrease,
        AllTypeBCriticalDamageIncrease,
        AllTypeBDodgeChanceIncrease,
        AllTypeBChargeDamageIncrease,
        AllTypeBSpecialSelfDestruct,
        /// <summary>
        /// "Gold" is found before any other icon word, so this gets stat_icon_gold.
        /// </summary>
        AllTypeBSpecialGoldDrop,
        AllTypeBEvolutionBonusDamageIncrease,
        AllTypeBCrystalBonusDamageIncrease,
        AllTypeBCrystalSetDamageMultiplierIncrease,

        AllTypeCDamageIncrease,
        AllTypeCCriticalChanceIncrease,
        AllTypeCCriticalDamageIncrease,
        AllTypeCDodgeChanceIncrease,
        AllTypeCChargeDamageIncrease,
        AllTypeCSpecialThornDamage,
        AllTypeCSpecialBossDamage,
        AllTypeCEvolutionBonusDamageIncrease,
        AllTypeCCrystalBonusDamageIncrease,
        AllTypeCCrystalSetDamageMultiplierIncrease,

        GoldDropped,
        MonsterGoldBoost,

        ExtraPlayerCreature,
        ExtraAutoCreature,
        ConstantDamageToMonster,
        AllAutoCreatureDamageIncrease,
        AllAutoCreatureDamageVsBoss,
        /// <summary>
        /// No earlier icon word appears here, so "Speed" gives stat_icon_speed.
        /// </summary>
        AllAutoCreatureSpawnSpeedIncrease,
        AllCreatureSkillDamageIncrease,
        AllPlayerCreatureSkillDamageIncrease,
        AllAutoCreatureSkillDamageIncrease,
        AllCreatureSkillChargeDamageIncrease,
        AllPlayerCreatureBonusFromAutoDamage,
        AllAutoCreatureSkillChargeDamageIncrease,

        SkillNukeCooldownReduce,
        SkillAutoSpawnCooldownReduce,
        SkillCriticalCooldownReduce,
        SkillExtraAutoCooldownReduce,
        SkillExtraPlayerCooldownReduce,
        SkillGoldCooldownReduce,

        SkillAutoSpawnDurationIncrease,
        SkillCriticalDurationIncrease,
        SkillExtraAutoDurationIncrease,
        SkillExtraPlayerDurationIncrease,
        SkillGoldAmountIncrease,

        AllCreatureArtifactDamageIncrease,
        AllTypeAArtifactDamageIncrease,
        AllTypeBArtifactDamageIncrease,
        AllTypeCArtifactDamageIncrease,
        AllPlayerCreatureArtifactDamageIncrease,
        AllAutoCreatureArtifactDamageIncrease,

        /// <summary>
        /// The name holds both "Gold" and "Boss"; "Gold" comes first in s_iconWords, so the icon is
        /// stat_icon_gold.
        /// </summary>
        BossMonsterGoldDroppedIncrease,
        NormalMonsterGoldDroppedIncrease,
        AllGoldReceivedIncrease,

        GoldenMonsterChanceIncrease,
        GoldenMonsterGoldDroppedIncrease,

        DoubleFairyChanceIncrease,
        FairyIntervalReduce,

        RelicsDroppedIncrease,
        ProgressDistanceReduced,
        UpgradeCostReduce,
        PrestigeStartProgress,
        BossHealthReduce,
        /// <summary>
        /// "Boss" precedes "Speed" in s_iconWords, so this shows stat_icon_boss, not the speed
        /// icon.
        /// </summary>
        BossTimerSpeedReduce,
        BossTimeIncrease,

        BubbleShieldOn,
        AutoBubbleShieldOn,
        AllAutoCreatureCriticalExtraDamage,
        SpawnedPlayerCreatureSpeedIncrease,

        AllTypeASkillTreeDamageIncrease,
        AllTypeBSkillTreeDamageIncrease,
        AllTypeCSkillTreeDamageIncrease,
        AllCreatureSkillTreeDamageIncrease,
        SkillTreeGoldDropIncrease,
        IdleGoldModifier,
        EvolveRelicIncrease,
        /// <summary>
        /// "Relic" is checked before "Artifact", so this gets stat_icon_relic.
        /// </summary>
        PrestigeRelicByArtifactCount,
        ArtifactSetRelicIncrease,
        CrystalDamageIncrease,
        ArtifactDamageIncrease,
        /// <summary>
        /// "Duration" sits before "Fairy" in s_iconWords, so this gets stat_icon_duration, unlike
        /// FairyIntervalReduce, which gets stat_icon_fairy.
        /// </summary>
        FairySkillDurationIncrease,

        /// <summary>
        /// "Pearl" is listed before "Boss", so this gets stat_icon_pearl.
        /// </summary>
        BossDropPearlChance,
        MonsterDeathSpeedBoost,

        SkillNukeEnhance,
        SkillAutoSpawnEnhance,
        SkillCriticalEnhance,
        SkillExtraAutoEnhance,
        SkillExtraPlayerEnhance,
        SkillGoldEnhance,

        GoldenBossMonsterChance,

        ExplodingFairy,
        TreasureBlueFairy,
        PlayerUniqueCreature,
        AutoUniqueCreature,
        SpikyVines,

        TypeASpecialSkillSpawnOnTap,
        /// <summary>
        /// "Gold" wins over "Crit" here, giving stat_icon_gold.
        /// </summary>
        TypeBSpecialSkillGoldOnCritical,
        TypeCSpecialSkillDamageOnDodge,

        AllPlayerCreatureDamageIncrease,
        AllPlayerCreatureCriticalChanceIncrease,
        AllPlayerCreatureCriticalDamageIncrease,
        AllPlayerCreatureDodgeChanceIncrease,
        AllPlayerCreatureChargeDamageIncrease,
        AllPlayerCreatureDamageVsBossIncrease,

        ChargeAmountMaxDecrease,

        PrestigeBonusDamageTypeA,
        PrestigeBonusDamageTypeB,
        PrestigeBonusDamageTypeC,
        PrestigeBonusCritDamageTypeA,
        PrestigeBonusCritDamageTypeB,
        PrestigeBonusCritDamageTypeC,
        PrestigeBonusChargeDamageTypeA,
        PrestigeBonusChargeDamageTypeB,
        PrestigeBonusChargeDamageTypeC,
        PrestigeBonusMonsterGoldIncrease,
        PrestigeBonusStaffDamage,
        PrestigeBonusArtifactDamage,
        PrestigeBonusExtraAeroliteAfterLightUp,
        PrestigeBonusOrbDamage,
        PrestigeBonusBeaconOfLightModifier,
        ChargeCountMultiplier,
        MonsterReceiveExtraDmg,
        StaffPiercingBoost,

        ConstellationCriticalDamageIncrease,
        ConstellationGoldDropIncrease,
        ConstellationChargeDamageIncrease,
        ConstellationRelicGainIncrease,

        DressGoldDroppedIncrease,
        DressRelicDroppedIncrease,
        DressBossGoldDroppedIncrease,
        DressChargeDamageIncrease,
        DressAllDamageIncrease,
        DressAllDamageVsBossIncrease,

        /// <summary>
        /// Each PetBoostOrb member holds "Orb" and no earlier word, so all fifteen share
        /// stat_icon_orb.
        /// </summary>
        PetBoostOrbA1,
        PetBoostOrbA2,
        PetBoostOrbA3,
        PetBoostOrbA4,
        PetBoostOrbA5,
        PetBoostOrbB1,
        PetBoostOrbB2,
        PetBoostOrbB3,
        PetBoostOrbB4,
        PetBoostOrbB5,
        PetBoostOrbC1,
        PetBoostOrbC2,
        PetBoostOrbC3,
        PetBoostOrbC4,
        PetBoostOrbC5
    }

    // Each icon names the first word of this list that the type's name holds; other types show the
    // damage icon.
    static readonly string[] s_iconWords = { "Gold", "Relic", "Aerolite", "Pearl", "Crit", "Charge", "Boss", "Cooldown", "Duration", "Fairy", "Dodge", "Orb", "Staff", "Artifact", "Speed" };

    public Type type;
    /// <summary>
    /// Shown as a percent with a plus sign and no decimals, so 15 reads "+15%".
    /// </summary>
    public int amount;

    /// <summary>The amount in the first colour, then the type's text in the second, as tk2d inline colours.</summary>
    public string GetDescription(Color valueColor, Color textColor)
    {
        // With amount 15, type GoldDropped and opaque white values, the text starts
        // "^CFFFFFFFF+15% " and ends with the second colour code and the localized text for
        // stat_GoldDropped.
        return ColorCode(valueColor) + "+" + amount + "% " + ColorCode(textColor) + GetShortDescriptionFormat(type);
    }

    /// <summary>The text of the type (the "Stats" sheet's "stat_" + the type's name).</summary>
    public static string GetShortDescriptionFormat(Type type)
    {
        // The enum converts to its member name, so GoldDropped looks up the key "stat_GoldDropped"
        // in the "Stats" sheet.
        return Language.Get("stat_" + type, "Stats");
    }

    /// <summary>The sprite name of the type's icon, e.g. "stat_icon_gold" for GoldDropped.</summary>
    public static string GetIconType(Type type)
    {
        // An undefined numeric value converts to digits, which match no icon word and fall through
        // to the damage icon.
        string name = type.ToString();
        foreach (string word in s_iconWords)
        {
            // The match is case-sensitive, and the first word in list order wins, so reordering
            // s_iconWords changes icons for names holding two words.
            if (name.Contains(word))
            {
                // Invariant lowering keeps the sprite name the same under any device culture, e.g.
                // "Gold" becomes "gold".
                return "stat_icon_" + word.ToLowerInvariant();
            }
        }
        return "stat_icon_damage";
    }

    static string ColorCode(Color color)
    {
        // Channels come out in the order red, green, blue, alpha, eight hex digits in all.
        return "^C" + Hex(color.r) + Hex(color.g) + Hex(color.b) + Hex(color.a);
    }

    static string Hex(float channel)
    {
        // Clamping keeps out-of-range channels within 0 to 255, and adding 0.5 before truncation
        // rounds to nearest. For example, 0.5 gives 128, "80", and 1.0 gives 255.5, truncated to
        // 255, "FF".
        return ((int)(Mathf.Clamp01(channel) * 255f + 0.5f)).ToString("X2");
    }
}
