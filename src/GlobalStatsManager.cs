/*
 * Keeps one running integer per Stat.Type value in a single manager object, reached through
 * ManagerBase<GlobalStatsManager>. UpdateStats adds a signed amount to the counter a Stat.Type
 * value selects, and SetStats overwrites that counter. Both then make one call to MonsterManager's
 * RecalculateMonsterGold, whichever stat changed. PrestigeReset sets every counter except
 * m_monsterGoldBoost back to zero and makes no such call. The fields start at the int default of 0
 * and InitManager and StartManager do nothing, so values change only through these three methods
 * or through direct writes to the public fields.
 */
using UnityEngine;

/// <summary>
/// Passes itself as ManagerBase's type argument. It reaches MonsterManager the same way, through
/// ManagerBase&lt;MonsterManager&gt;.Instance, so the two setters depend on that instance being
/// reachable whenever they run.
/// </summary>
public class GlobalStatsManager : ManagerBase<GlobalStatsManager>
{
    /// <summary>
    /// Each public int from here on follows the same three-part rule: one case in UpdateStats adds
    /// to it, one case in SetStats overwrites it, and one line in PrestigeReset zeroes it. A field
    /// left out of a switch cannot be changed through that method, and a field left out of
    /// PrestigeReset keeps its value across a prestige. Writing a field directly skips the gold
    /// recalculation the two setters do.
    /// </summary>
    public int m_allCreatureDamageIncrease;
    public int m_allCreatureCriticalChanceIncrease;
    /// <summary>
    /// Worked example for a counter in this group: starting from 0,
    /// UpdateStats(Stat.Type.AllCreatureCriticalDamageIncrease, 25) gives 25, another call with 10
    /// gives 35, and SetStats with 5 replaces the total with 5.
    /// </summary>
    public int m_allCreatureCriticalDamageIncrease;
    public int m_allCreatureDodgeChanceIncrease;
    public int m_allCreatureChargeDamageIncrease;
    public int m_allCreatureDamageVsBoss;
    public int m_allCreatureBadgesBonusDamageIncrease;
    /// <summary>
    /// The Stat.Type value for this field has the same name as the field without the m_ prefix. The
    /// switches depend on that pairing, not on the declaration order here.
    /// </summary>
    public int m_allCreatureCrystalFullSetDamageMultiplierIncrease;

    /// <summary>
    /// Type A block of ten counters. The B block and the C block below have the same shape: five
    /// combat counters, then two Special counters that are different for each type, then the
    /// evolution and two crystal counters.
    /// </summary>
    public int m_allTypeADamageIncrease;
    public int m_allTypeACriticalChanceIncrease;
    public int m_allTypeACriticalDamageIncrease;
    public int m_allTypeADodgeChanceIncrease;
    public int m_allTypeAChargeDamageIncrease;
    /// <summary>
    /// These two Special counters exist only in the A block. Their B and C counterparts have
    /// different names, so code that loops over the three types cannot treat these slots as
    /// interchangeable.
    /// </summary>
    public int m_allTypeASpecialDamageByChargeDamage;
    public int m_allTypeASpecialCriticalDamageByQueen;
    public int m_allTypeAEvolutionBonusDamageIncrease;
    public int m_allTypeACrystalBonusDamageIncrease;
    public int m_allTypeACrystalSetDamageMultiplierIncrease;

    /// <summary>
    /// Type B block, laid out like the A block. The seventh field's name does not match its
    /// Stat.Type value, as noted on that field.
    /// </summary>
    public int m_allTypeBDamageIncrease;
    public int m_allTypeBCriticalChanceIncrease;
    public int m_allTypeBCriticalDamageIncrease;
    public int m_allTypeBDodgeChanceIncrease;
    public int m_allTypeBChargeDamageIncrease;
    /// <summary>
    /// Like every counter here it is summed, not set to a flag value. Two UpdateStats calls with 1
    /// leave 2, and a later call with -1 leaves 1, not 0.
    /// </summary>
    public int m_allTypeBSpecialSelfDestruct;
    /// <summary>
    /// Fed by Stat.Type.AllTypeBSpecialGoldDrop in both switches, not by a value carrying the
    /// OnDeath suffix. A search for the field's full name will not find the enum value.
    /// </summary>
    public int m_allTypeBSpecialGoldDropOnDeath;
    public int m_allTypeBEvolutionBonusDamageIncrease;
    public int m_allTypeBCrystalBonusDamageIncrease;
    public int m_allTypeBCrystalSetDamageMultiplierIncrease;

    /// <summary>
    /// Type C block, laid out like the A and B blocks. Its two Special counters are this type's own
    /// pair.
    /// </summary>
    public int m_allTypeCDamageIncrease;
    public int m_allTypeCCriticalChanceIncrease;
    public int m_allTypeCCriticalDamageIncrease;
    public int m_allTypeCDodgeChanceIncrease;
    public int m_allTypeCChargeDamageIncrease;
    public int m_allTypeCSpecialThornDamage;
    public int m_allTypeCSpecialBossDamage;
    public int m_allTypeCEvolutionBonusDamageIncrease;
    public int m_allTypeCCrystalBonusDamageIncrease;
    /// <summary>
    /// This is the last field of the per-type blocks. All thirty are zeroed in PrestigeReset in the
    /// same order as declared here.
    /// </summary>
    public int m_allTypeCCrystalSetDamageMultiplierIncrease;

    /// <summary>
    /// Both counters in this pair have cases in UpdateStats and SetStats. Only m_goldDropped is
    /// zeroed in PrestigeReset.
    /// </summary>
    public int m_goldDropped;
    /// <summary>
    /// PrestigeReset makes no assignment to this field, so after a prestige it keeps whatever value
    /// the setters last gave it. It is the only declared counter that survives a reset.
    /// </summary>
    public int m_monsterGoldBoost;

    /// <summary>
    /// The switches list these twelve counters in a different order than this declaration. Order
    /// has no effect on behaviour, because each case label selects its field directly.
    /// </summary>
    public int m_extraPlayerCreature;
    public int m_extraAutoCreature;
    /// <summary>
    /// Placed third here but handled after the two auto-creature damage cases in both switches. It
    /// is zeroed on reset like its neighbours.
    /// </summary>
    public int m_constantDamageToMonster;
    public int m_allAutoCreatureDamageIncrease;
    public int m_allAutoCreatureDamageVsBoss;
    public int m_allAutoCreatureSpawnSpeedIncrease;
    public int m_allCreatureSkillDamageIncrease;
    public int m_allPlayerCreatureSkillDamageIncrease;
    public int m_allAutoCreatureSkillDamageIncrease;
    public int m_allCreatureSkillChargeDamageIncrease;
    public int m_allPlayerCreatureBonusFromAutoDamage;
    /// <summary>
    /// This ends the twelve-field group. PrestigeReset clears all twelve in declaration order,
    /// between m_goldDropped and the cooldown group.
    /// </summary>
    public int m_allAutoCreatureSkillChargeDamageIncrease;

    /// <summary>
    /// The cooldown group has six entries: nuke, auto spawn, critical, extra auto, extra player and
    /// gold. The duration group that follows has five, with no nuke entry, and its gold entry is an
    /// amount rather than a duration.
    /// </summary>
    public int m_skillNukeCooldownReduce;
    public int m_skillAutoSpawnCooldownReduce;
    public int m_skillCriticalCooldownReduce;
    public int m_skillExtraAutoCooldownReduce;
    public int m_skillExtraPlayerCooldownReduce;
    public int m_skillGoldCooldownReduce;

    /// <summary>
    /// The duration group pairs with the cooldown group except for the nuke skill. Its last entry,
    /// m_skillGoldAmountIncrease, has its own Stat.Type value, SkillGoldAmountIncrease.
    /// </summary>
    public int m_skillAutoSpawnDurationIncrease;
    public int m_skillCriticalDurationIncrease;
    public int m_skillExtraAutoDurationIncrease;
    public int m_skillExtraPlayerDurationIncrease;
    public int m_skillGoldAmountIncrease;

    /// <summary>
    /// Six artifact counters: one for all creatures, one for each of the three types, and one each
    /// for player and auto creatures. Each has a matching Stat.Type value and is zeroed on
    /// prestige.
    /// </summary>
    public int m_allCreatureArtifactDamageIncrease;
    public int m_allTypeAArtifactDamageIncrease;
    public int m_allTypeBArtifactDamageIncrease;
    public int m_allTypeCArtifactDamageIncrease;
    public int m_allPlayerCreatureArtifactDamageIncrease;
    public int m_allAutoCreatureArtifactDamageIncrease;

    /// <summary>
    /// Three gold-drop counters. Boss and normal drops are separate counters, and a third counter
    /// is named for all gold received. The setters' recalculation call comes after the switch, so
    /// it runs after whichever of these has just changed.
    /// </summary>
    public int m_bossMonsterGoldDroppedIncrease;
    public int m_normalMonsterGoldDroppedIncrease;
    public int m_allGoldReceivedIncrease;

    /// <summary>
    /// This pair and the two fairy counters below are plain sums like the rest. No clamping is
    /// applied here, so a large negative amount can take a chance or interval counter below zero.
    /// </summary>
    public int m_goldenMonsterChanceIncrease;
    public int m_goldenMonsterGoldDroppedIncrease;

    /// <summary>
    /// Both fairy counters have cases in the two switches and are zeroed on prestige.
    /// </summary>
    public int m_doubleFairyChanceIncrease;
    public int m_fairyIntervalReduce;

    /// <summary>
    /// Seven progression counters handled with the same add, set and reset pattern. The file
    /// imposes no range on them; any limits must come from the code that reads them.
    /// </summary>
    public int m_relicsDroppedIncrease;
    public int m_progressDistanceReduced;
    public int m_upgradeCostReduce;
    public int m_prestigeStartProgress;
    public int m_bossHealthReduce;
    public int m_bossTimerSpeedReduce;
    public int m_bossTimeIncrease;

    /// <summary>
    /// These four counters have flag-like names but are still summed. Code that reads them gets the
    /// total of every amount applied since the last set or reset, not a single on or off value.
    /// </summary>
    public int m_bubbleShieldOn;
    public int m_autoBubbleShieldOn;
    public int m_allAutoCreatureCriticalExtraDamage;
    public int m_spawnedPlayerCreatureSpeedIncrease;

    /// <summary>
    /// These twelve counters are updated through Stat.Type values of the same name, except for
    /// m_skillTreeIdleGoldIncrease.
    /// </summary>
    public int m_allTypeASkillTreeDamageIncrease;
    public int m_allTypeBSkillTreeDamageIncrease;
    public int m_allTypeCSkillTreeDamageIncrease;
    public int m_allCreatureSkillTreeDamageIncrease;
    public int m_skillTreeGoldDropIncrease;
    /// <summary>
    /// Fed by Stat.Type.IdleGoldModifier in both switches. A search for a SkillTreeIdleGoldIncrease
    /// enum value finds nothing.
    /// </summary>
    public int m_skillTreeIdleGoldIncrease;
    public int m_evolveRelicIncrease;
    public int m_prestigeRelicByArtifactCount;
    public int m_artifactSetRelicIncrease;
    public int m_crystalDamageIncrease;
    public int m_artifactDamageIncrease;
    /// <summary>
    /// This is the last of the twelve counters in this group. It is zeroed on prestige alongside
    /// the others, between m_crystalDamageIncrease's neighbours and m_bossDropPearlChance.
    /// </summary>
    public int m_fairySkillDurationIncrease;

    /// <summary>
    /// Two counters with their own Stat.Type values, handled with the same add, set and reset
    /// pattern.
    /// </summary>
    public int m_bossDropPearlChance;
    public int m_monsterDeathSpeedBoost;

    /// <summary>
    /// Six skill "Enhance" counters, one for each skill named in the cooldown group, in the same
    /// order. They are zeroed on prestige.
    /// </summary>
    public int m_skillNukeEnhance;
    public int m_skillAutoSpawnEnhance;
    public int m_skillCriticalEnhance;
    public int m_skillExtraAutoEnhance;
    public int m_skillExtraPlayerEnhance;
    public int m_skillGoldEnhance;

    /// <summary>
    /// A single counter with its own case in both switches and its own reset line.
    /// </summary>
    public int m_goldenBossMonsterChance;

    /// <summary>
    /// Five counters for fairy and creature features. They are summed like the others, so repeated
    /// grants stack instead of being capped at 1.
    /// </summary>
    public int m_explodingFairy;
    public int m_treasureBlueFairy;
    public int m_playerUniqueCreature;
    public int m_autoUniqueCreature;
    public int m_spikyVines;

    /// <summary>
    /// One special-skill counter per creature type, each with a matching Stat.Type value.
    /// </summary>
    public int m_typeASpecialSkillSpawnOnTap;
    public int m_typeBSpecialSkillGoldOnCritical;
    public int m_typeCSpecialSkillDamageOnDodge;

    /// <summary>
    /// Player-creature versions of the combat counters. The last entry carries an Increase suffix,
    /// and its Stat.Type value is spelled AllPlayerCreatureDamageVsBossIncrease to match.
    /// </summary>
    public int m_allPlayerCreatureDamageIncrease;
    public int m_allPlayerCreatureCriticalChanceIncrease;
    public int m_allPlayerCreatureCriticalDamageIncrease;
    public int m_allPlayerCreatureDodgeChanceIncrease;
    public int m_allPlayerCreatureChargeDamageIncrease;
    public int m_allPlayerCreatureDamageVsBossIncrease;

    /// <summary>
    /// Its Stat.Type value is ChargeAmountMaxDecrease. The stored value is the sum of the amounts
    /// passed in, with no lower or upper bound applied here.
    /// </summary>
    public int m_chargeAmountMaxDecrease;

    /// <summary>
    /// Prestige bonus counters, nine per-type entries followed by single entries. Although they are
    /// named for prestige, PrestigeReset zeroes them like every other counter except
    /// m_monsterGoldBoost.
    /// </summary>
    public int m_prestigeBonusDamageTypeA;
    public int m_prestigeBonusDamageTypeB;
    public int m_prestigeBonusDamageTypeC;
    public int m_prestigeBonusCritDamageTypeA;
    public int m_prestigeBonusCritDamageTypeB;
    public int m_prestigeBonusCritDamageTypeC;
    public int m_prestigeBonusChargeDamageTypeA;
    public int m_prestigeBonusChargeDamageTypeB;
    public int m_prestigeBonusChargeDamageTypeC;
    /// <summary>
    /// Fed by Stat.Type.PrestigeBonusMonsterGoldIncrease, which lacks the Drop word the field name
    /// has.
    /// </summary>
    public int m_prestigeBonusMonsterGoldDropIncrease;
    public int m_prestigeBonusStaffDamage;
    public int m_prestigeBonusArtifactDamage;
    public int m_prestigeBonusExtraAeroliteAfterLightUp;
    public int m_prestigeBonusOrbDamage;
    public int m_prestigeBonusBeaconOfLightModifier;
    /// <summary>
    /// The field is spelled m_chargeCountMutliplier, while the Stat.Type value that feeds it is
    /// ChargeCountMultiplier. Searches need both spellings.
    /// </summary>
    public int m_chargeCountMutliplier;
    public int m_monsterReceiveExtraDmg;
    /// <summary>
    /// This ends the prestige bonus group. These last three counters have Stat.Type values of the
    /// same name.
    /// </summary>
    public int m_staffPiercingBoost;

    /// <summary>
    /// Four constellation counters, handled and reset in declaration order.
    /// </summary>
    public int m_constellationCriticalDamageIncrease;
    public int m_constellationGoldDropIncrease;
    public int m_constellationChargeDamageIncrease;
    public int m_constellationRelicGainIncrease;

    ///dress
    public int m_dressGoldDroppedIncrease;
    /// <summary>
    /// This dress field and the four after it are declared one line below the untagged first dress
    /// field. All six are handled together in the switches and in PrestigeReset.
    /// </summary>
    public int m_dressRelicDroppedIncrease;
    public int m_dressBossGoldDroppedIncrease;
    public int m_dressChargeDamageIncrease;
    public int m_dressAllDamageIncrease;
    public int m_dressAllDamageVsBossIncrease;

    // Pet Boost additions
    public int m_petBoostOrbA1;
    /// <summary>
    /// The fifteen orb counters are named in a grid of letters A to C and numbers 1 to 5. Each cell
    /// has its own Stat.Type value and field, so extending the grid needs a new field, two new
    /// cases and a new reset line.
    /// </summary>
    public int m_petBoostOrbA2;
    public int m_petBoostOrbA3;
    public int m_petBoostOrbA4;
    public int m_petBoostOrbA5;
    public int m_petBoostOrbB1;
    public int m_petBoostOrbB2;
    public int m_petBoostOrbB3;
    public int m_petBoostOrbB4;
    public int m_petBoostOrbB5;
    public int m_petBoostOrbC1;
    public int m_petBoostOrbC2;
    public int m_petBoostOrbC3;
    public int m_petBoostOrbC4;
    public int m_petBoostOrbC5;

    /// <summary>
    /// Left empty: the counters need no setup, since C# already gives each int field the value 0.
    /// </summary>
    protected override void InitManager()
    {
    }

    /// <summary>
    /// Left empty, so the counters change only through the public methods or through direct field
    /// writes.
    /// </summary>
    protected override void StartManager()
    {
    }

    /// <summary>
    /// Adds a signed amount to the counter selected by type, so negative amounts subtract. With
    /// C#'s default unchecked int arithmetic, a total pushed past int.MaxValue wraps to a negative
    /// number. After the switch, RecalculateMonsterGold is called exactly once on every call,
    /// including for stats that are not about gold and for types that match no case.
    /// </summary>
    public void UpdateStats(Stat.Type type, int amount)
    {
        // There is no default branch. A Stat.Type value with no case here leaves every field
        // unchanged, yet the gold recalculation after the switch still runs. C# rejects two
        // identical case labels, so each value can target at most one field.
        switch (type)
        {
            case Stat.Type.AllCreatureDamageIncrease:
                // Example: a bonus granted with 15 and later removed by passing -15 returns this
                // counter to its earlier value. That holds only if the same amount is used both
                // times.
                m_allCreatureDamageIncrease += amount;
                break;

            case Stat.Type.AllCreatureCriticalChanceIncrease:
                m_allCreatureCriticalChanceIncrease += amount;
                break;

            case Stat.Type.AllCreatureCriticalDamageIncrease:
                m_allCreatureCriticalDamageIncrease += amount;
                break;

            case Stat.Type.AllCreatureDodgeChanceIncrease:
                m_allCreatureDodgeChanceIncrease += amount;
                break;

            case Stat.Type.AllCreatureChargeDamageIncrease:
                m_allCreatureChargeDamageIncrease += amount;
                break;

            case Stat.Type.AllCreatureDamageVsBoss:
                m_allCreatureDamageVsBoss += amount;
                break;

            case Stat.Type.AllCreatureBadgesBonusDamageIncrease:
                m_allCreatureBadgesBonusDamageIncrease += amount;
                break;

            case Stat.Type.AllCreatureCrystalFullSetDamageMultiplierIncrease:
                m_allCreatureCrystalFullSetDamageMultiplierIncrease += amount;
                break;


            // The type A cases follow, in the same order as the field block. A missing case here
            // would make the matching Stat.Type value a silent no-op for this method.
            case Stat.Type.AllTypeADamageIncrease:
                m_allTypeADamageIncrease += amount;
                break;

            case Stat.Type.AllTypeACriticalChanceIncrease:
                m_allTypeACriticalChanceIncrease += amount;
                break;

            case Stat.Type.AllTypeACriticalDamageIncrease:
                m_allTypeACriticalDamageIncrease += amount;
                break;

            case Stat.Type.AllTypeADodgeChanceIncrease:
                m_allTypeADodgeChanceIncrease += amount;
                break;

            case Stat.Type.AllTypeAChargeDamageIncrease:
                m_allTypeAChargeDamageIncrease += amount;
                break;

            case Stat.Type.AllTypeASpecialDamageByChargeDamage:
                m_allTypeASpecialDamageByChargeDamage += amount;
                break;

            case Stat.Type.AllTypeASpecialCriticalDamageByQueen:
                m_allTypeASpecialCriticalDamageByQueen += amount;
                break;

            case Stat.Type.AllTypeAEvolutionBonusDamageIncrease:
                m_allTypeAEvolutionBonusDamageIncrease += amount;
                break;

            case Stat.Type.AllTypeACrystalBonusDamageIncrease:
                m_allTypeACrystalBonusDamageIncrease += amount;
                break;

            case Stat.Type.AllTypeACrystalSetDamageMultiplierIncrease:
                m_allTypeACrystalSetDamageMultiplierIncrease += amount;
                break;


            case Stat.Type.AllTypeBDamageIncrease:
                m_allTypeBDamageIncrease += amount;
                break;

            case Stat.Type.AllTypeBCriticalChanceIncrease:
                m_allTypeBCriticalChanceIncrease += amount;
                break;

            case Stat.Type.AllTypeBCriticalDamageIncrease:
                m_allTypeBCriticalDamageIncrease += amount;
                break;

            case Stat.Type.AllTypeBDodgeChanceIncrease:
                m_allTypeBDodgeChanceIncrease += amount;
                break;

            case Stat.Type.AllTypeBChargeDamageIncrease:
                m_allTypeBChargeDamageIncrease += amount;
                break;

            case Stat.Type.AllTypeBSpecialSelfDestruct:
                m_allTypeBSpecialSelfDestruct += amount;
                break;

            case Stat.Type.AllTypeBSpecialGoldDrop:
                // The label and the field name differ here (GoldDrop against GoldDropOnDeath).
                // When renaming either one, both switches must change together.
                m_allTypeBSpecialGoldDropOnDeath += amount;
                break;

            case Stat.Type.AllTypeBEvolutionBonusDamageIncrease:
                m_allTypeBEvolutionBonusDamageIncrease += amount;
                break;

            case Stat.Type.AllTypeBCrystalBonusDamageIncrease:
                m_allTypeBCrystalBonusDamageIncrease += amount;
                break;

            case Stat.Type.AllTypeBCrystalSetDamageMultiplierIncrease:
                m_allTypeBCrystalSetDamageMultiplierIncrease += amount;
                break;


            case Stat.Type.AllTypeCDamageIncrease:
                m_allTypeCDamageIncrease += amount;
                break;

            case Stat.Type.AllTypeCCriticalChanceIncrease:
                m_allTypeCCriticalChanceIncrease += amount;
                break;

            case Stat.Type.AllTypeCCriticalDamageIncrease:
                m_allTypeCCriticalDamageIncrease += amount;
                break;

            case Stat.Type.AllTypeCDodgeChanceIncrease:
                m_allTypeCDodgeChanceIncrease += amount;
                break;

            case Stat.Type.AllTypeCChargeDamageIncrease:
                m_allTypeCChargeDamageIncrease += amount;
                break;

            case Stat.Type.AllTypeCSpecialThornDamage:
                m_allTypeCSpecialThornDamage += amount;
                break;

            case Stat.Type.AllTypeCSpecialBossDamage:
                m_allTypeCSpecialBossDamage += amount;
                break;

            case Stat.Type.AllTypeCEvolutionBonusDamageIncrease:
                m_allTypeCEvolutionBonusDamageIncrease += amount;
                break;

            case Stat.Type.AllTypeCCrystalBonusDamageIncrease:
                m_allTypeCCrystalBonusDamageIncrease += amount;
                break;

            case Stat.Type.AllTypeCCrystalSetDamageMultiplierIncrease:
                m_allTypeCCrystalSetDamageMultiplierIncrease += amount;
                break;


            // The two gold counters follow. This is one of the cases where the recalculation after
            // the switch reflects a gold-related change.
            case Stat.Type.GoldDropped:
                m_goldDropped += amount;
                break;

            // Adds to the one counter that PrestigeReset leaves alone. Amounts added here
            // therefore keep accumulating across prestiges unless SetStats overwrites them.
            case Stat.Type.MonsterGoldBoost:
                m_monsterGoldBoost += amount;
                break;

            case Stat.Type.ExtraPlayerCreature:
                m_extraPlayerCreature += amount;
                break;

            case Stat.Type.ExtraAutoCreature:
                m_extraAutoCreature += amount;
                break;

            case Stat.Type.AllAutoCreatureDamageIncrease:
                m_allAutoCreatureDamageIncrease += amount;
                break;

            case Stat.Type.AllAutoCreatureDamageVsBoss:
                m_allAutoCreatureDamageVsBoss += amount;
                break;

            // The case order differs from the field order but has no effect. C# matches the label
            // directly rather than falling through.
            case Stat.Type.ConstantDamageToMonster:
                m_constantDamageToMonster += amount;
                break;

            case Stat.Type.AllAutoCreatureSkillDamageIncrease:
                m_allAutoCreatureSkillDamageIncrease += amount;
                break;

            case Stat.Type.AllCreatureSkillDamageIncrease:
                m_allCreatureSkillDamageIncrease += amount;
                break;

            case Stat.Type.AllCreatureSkillChargeDamageIncrease:
                m_allCreatureSkillChargeDamageIncrease += amount;
                break;

            case Stat.Type.AllAutoCreatureSpawnSpeedIncrease:
                m_allAutoCreatureSpawnSpeedIncrease += amount;
                break;

            case Stat.Type.AllPlayerCreatureSkillDamageIncrease:
                m_allPlayerCreatureSkillDamageIncrease += amount;
                break;

            case Stat.Type.AllPlayerCreatureBonusFromAutoDamage:
                m_allPlayerCreatureBonusFromAutoDamage += amount;
                break;

            case Stat.Type.AllAutoCreatureSkillChargeDamageIncrease:
                m_allAutoCreatureSkillChargeDamageIncrease += amount;
                break;


            // The cooldown cases follow, in the same order as their field group.
            case Stat.Type.SkillNukeCooldownReduce:
                m_skillNukeCooldownReduce += amount;
                break;

            case Stat.Type.SkillAutoSpawnCooldownReduce:
                m_skillAutoSpawnCooldownReduce += amount;
                break;

            case Stat.Type.SkillCriticalCooldownReduce:
                m_skillCriticalCooldownReduce += amount;
                break;

            case Stat.Type.SkillExtraAutoCooldownReduce:
                m_skillExtraAutoCooldownReduce += amount;
                break;

            case Stat.Type.SkillExtraPlayerCooldownReduce:
                m_skillExtraPlayerCooldownReduce += amount;
                break;

            case Stat.Type.SkillGoldCooldownReduce:
                m_skillGoldCooldownReduce += amount;
                break;

            // Only five duration-style cases exist. No Stat.Type case in this switch targets a
            // nuke duration.
            case Stat.Type.SkillAutoSpawnDurationIncrease:
                m_skillAutoSpawnDurationIncrease += amount;
                break;

            case Stat.Type.SkillCriticalDurationIncrease:
                m_skillCriticalDurationIncrease += amount;
                break;

            case Stat.Type.SkillExtraAutoDurationIncrease:
                m_skillExtraAutoDurationIncrease += amount;
                break;

            case Stat.Type.SkillExtraPlayerDurationIncrease:
                m_skillExtraPlayerDurationIncrease += amount;
                break;

            case Stat.Type.SkillGoldAmountIncrease:
                m_skillGoldAmountIncrease += amount;
                break;


            // The artifact cases follow, one for each of the six artifact counters.
            case Stat.Type.AllCreatureArtifactDamageIncrease:
                m_allCreatureArtifactDamageIncrease += amount;
                break;

            case Stat.Type.AllTypeAArtifactDamageIncrease:
                m_allTypeAArtifactDamageIncrease += amount;
                break;

            case Stat.Type.AllTypeBArtifactDamageIncrease:
                m_allTypeBArtifactDamageIncrease += amount;
                break;

            case Stat.Type.AllTypeCArtifactDamageIncrease:
                m_allTypeCArtifactDamageIncrease += amount;
                break;

            case Stat.Type.AllPlayerCreatureArtifactDamageIncrease:
                m_allPlayerCreatureArtifactDamageIncrease += amount;
                break;

            case Stat.Type.AllAutoCreatureArtifactDamageIncrease:
                m_allAutoCreatureArtifactDamageIncrease += amount;
                break;


            // The gold-drop cases follow. The gold recalculation after the switch runs after any
            // of these have changed their counter.
            case Stat.Type.BossMonsterGoldDroppedIncrease:
                m_bossMonsterGoldDroppedIncrease += amount;
                break;

            case Stat.Type.NormalMonsterGoldDroppedIncrease:
                m_normalMonsterGoldDroppedIncrease += amount;
                break;

            case Stat.Type.AllGoldReceivedIncrease:
                m_allGoldReceivedIncrease += amount;
                break;


            case Stat.Type.GoldenMonsterChanceIncrease:
                m_goldenMonsterChanceIncrease += amount;
                break;

            case Stat.Type.GoldenMonsterGoldDroppedIncrease:
                m_goldenMonsterGoldDroppedIncrease += amount;
                break;


            // The fairy counters are summed without clamping, as noted on their fields.
            case Stat.Type.DoubleFairyChanceIncrease:
                m_doubleFairyChanceIncrease += amount;
                break;

            case Stat.Type.FairyIntervalReduce:
                m_fairyIntervalReduce += amount;
                break;


            case Stat.Type.RelicsDroppedIncrease:
                m_relicsDroppedIncrease += amount;
                break;

            case Stat.Type.ProgressDistanceReduced:
                m_progressDistanceReduced += amount;
                break;

            case Stat.Type.UpgradeCostReduce:
                m_upgradeCostReduce += amount;
                break;

            case Stat.Type.PrestigeStartProgress:
                m_prestigeStartProgress += amount;
                break;

            case Stat.Type.BossHealthReduce:
                m_bossHealthReduce += amount;
                break;

            case Stat.Type.BossTimerSpeedReduce:
                m_bossTimerSpeedReduce += amount;
                break;

            case Stat.Type.BossTimeIncrease:
                m_bossTimeIncrease += amount;
                break;

            // Summed like any counter: two calls with 1 give 2, so one call with -1 afterwards
            // still leaves 1.
            case Stat.Type.BubbleShieldOn:
                m_bubbleShieldOn += amount;
                break;

            case Stat.Type.AutoBubbleShieldOn:
                m_autoBubbleShieldOn += amount;
                break;

            case Stat.Type.AllAutoCreatureCriticalExtraDamage:
                m_allAutoCreatureCriticalExtraDamage += amount;
                break;

            case Stat.Type.SpawnedPlayerCreatureSpeedIncrease:
                m_spawnedPlayerCreatureSpeedIncrease += amount;
                break;

            case Stat.Type.AllTypeASkillTreeDamageIncrease:
                m_allTypeASkillTreeDamageIncrease += amount;
                break;

            case Stat.Type.AllTypeBSkillTreeDamageIncrease:
                m_allTypeBSkillTreeDamageIncrease += amount;
                break;

            case Stat.Type.AllTypeCSkillTreeDamageIncrease:
                m_allTypeCSkillTreeDamageIncrease += amount;
                break;

            case Stat.Type.AllCreatureSkillTreeDamageIncrease:
                m_allCreatureSkillTreeDamageIncrease += amount;
                break;

            case Stat.Type.SkillTreeGoldDropIncrease:
                m_skillTreeGoldDropIncrease += amount;
                break;

            case Stat.Type.IdleGoldModifier:
                // The IdleGoldModifier label feeds m_skillTreeIdleGoldIncrease. This pairing is
                // repeated in SetStats and must stay the same in both switches.
                m_skillTreeIdleGoldIncrease += amount;
                break;

            case Stat.Type.EvolveRelicIncrease:
                m_evolveRelicIncrease += amount;
                break;

            case Stat.Type.PrestigeRelicByArtifactCount:
                m_prestigeRelicByArtifactCount += amount;
                break;

            case Stat.Type.ArtifactSetRelicIncrease:
                m_artifactSetRelicIncrease += amount;
                break;

            case Stat.Type.CrystalDamageIncrease:
                m_crystalDamageIncrease += amount;
                break;

            case Stat.Type.ArtifactDamageIncrease:
                m_artifactDamageIncrease += amount;
                break;

            case Stat.Type.FairySkillDurationIncrease:
                m_fairySkillDurationIncrease += amount;
                break;

            case Stat.Type.BossDropPearlChance:
                m_bossDropPearlChance += amount;
                break;

            case Stat.Type.MonsterDeathSpeedBoost:
                m_monsterDeathSpeedBoost += amount;
                break;

            // The Enhance cases follow, in the same order as their field group.
            case Stat.Type.SkillNukeEnhance:
                m_skillNukeEnhance += amount;
                break;

            case Stat.Type.SkillAutoSpawnEnhance:
                m_skillAutoSpawnEnhance += amount;
                break;

            case Stat.Type.SkillCriticalEnhance:
                m_skillCriticalEnhance += amount;
                break;

            case Stat.Type.SkillExtraAutoEnhance:
                m_skillExtraAutoEnhance += amount;
                break;

            case Stat.Type.SkillExtraPlayerEnhance:
                m_skillExtraPlayerEnhance += amount;
                break;

            case Stat.Type.SkillGoldEnhance:
                m_skillGoldEnhance += amount;
                break;

            case Stat.Type.GoldenBossMonsterChance:
                m_goldenBossMonsterChance += amount;
                break;

            case Stat.Type.ExplodingFairy:
                m_explodingFairy += amount;
                break;

            case Stat.Type.TreasureBlueFairy:
                m_treasureBlueFairy += amount;
                break;

            case Stat.Type.PlayerUniqueCreature:
                m_playerUniqueCreature += amount;
                break;

            case Stat.Type.AutoUniqueCreature:
                m_autoUniqueCreature += amount;
                break;

            case Stat.Type.SpikyVines:
                m_spikyVines += amount;
                break;

            case Stat.Type.TypeASpecialSkillSpawnOnTap:
                m_typeASpecialSkillSpawnOnTap += amount;
                break;

            case Stat.Type.TypeBSpecialSkillGoldOnCritical:
                m_typeBSpecialSkillGoldOnCritical += amount;
                break;

            case Stat.Type.TypeCSpecialSkillDamageOnDodge:
                m_typeCSpecialSkillDamageOnDodge += amount;
                break;

            // The player-creature combat cases follow, in the same order as their field group.
            case Stat.Type.AllPlayerCreatureDamageIncrease:
                m_allPlayerCreatureDamageIncrease += amount;
                break;

            case Stat.Type.AllPlayerCreatureCriticalChanceIncrease:
                m_allPlayerCreatureCriticalChanceIncrease += amount;
                break;

            case Stat.Type.AllPlayerCreatureCriticalDamageIncrease:
                m_allPlayerCreatureCriticalDamageIncrease += amount;
                break;

            case Stat.Type.AllPlayerCreatureDodgeChanceIncrease:
                m_allPlayerCreatureDodgeChanceIncrease += amount;
                break;

            case Stat.Type.AllPlayerCreatureChargeDamageIncrease:
                m_allPlayerCreatureChargeDamageIncrease += amount;
                break;

            case Stat.Type.AllPlayerCreatureDamageVsBossIncrease:
                m_allPlayerCreatureDamageVsBossIncrease += amount;
                break;

            case Stat.Type.ChargeAmountMaxDecrease:
                m_chargeAmountMaxDecrease += amount;
                break;

            // The prestige bonus cases follow. Amounts added here stay in place until the next
            // PrestigeReset or SetStats.
            case Stat.Type.PrestigeBonusDamageTypeA:
                m_prestigeBonusDamageTypeA += amount;
                break;

            case Stat.Type.PrestigeBonusDamageTypeB:
                m_prestigeBonusDamageTypeB += amount;
                break;

            case Stat.Type.PrestigeBonusDamageTypeC:
                m_prestigeBonusDamageTypeC += amount;
                break;

            case Stat.Type.PrestigeBonusCritDamageTypeA:
                m_prestigeBonusCritDamageTypeA += amount;
                break;

            case Stat.Type.PrestigeBonusCritDamageTypeB:
                m_prestigeBonusCritDamageTypeB += amount;
                break;

            case Stat.Type.PrestigeBonusCritDamageTypeC:
                m_prestigeBonusCritDamageTypeC += amount;
                break;

            case Stat.Type.PrestigeBonusChargeDamageTypeA:
                m_prestigeBonusChargeDamageTypeA += amount;
                break;

            case Stat.Type.PrestigeBonusChargeDamageTypeB:
                m_prestigeBonusChargeDamageTypeB += amount;
                break;

            case Stat.Type.PrestigeBonusChargeDamageTypeC:
                m_prestigeBonusChargeDamageTypeC += amount;
                break;

            case Stat.Type.PrestigeBonusMonsterGoldIncrease:
                // The label without Drop feeds the field with Drop. This pairing is repeated in
                // SetStats.
                m_prestigeBonusMonsterGoldDropIncrease += amount;
                break;

            case Stat.Type.PrestigeBonusStaffDamage:
                m_prestigeBonusStaffDamage += amount;
                break;

            case Stat.Type.PrestigeBonusArtifactDamage:
                m_prestigeBonusArtifactDamage += amount;
                break;

            case Stat.Type.PrestigeBonusExtraAeroliteAfterLightUp:
                m_prestigeBonusExtraAeroliteAfterLightUp += amount;
                break;

            case Stat.Type.PrestigeBonusOrbDamage:
                m_prestigeBonusOrbDamage += amount;
                break;

            case Stat.Type.PrestigeBonusBeaconOfLightModifier:
                m_prestigeBonusBeaconOfLightModifier += amount;
                break;

            case Stat.Type.ChargeCountMultiplier:
                // The label spelled Multiplier feeds the field spelled Mutliplier.
                m_chargeCountMutliplier += amount;
                break;

            case Stat.Type.MonsterReceiveExtraDmg:
                m_monsterReceiveExtraDmg += amount;
                break;

            case Stat.Type.StaffPiercingBoost:
                m_staffPiercingBoost += amount;
                break;

            // The constellation cases follow, in the same order as their four fields.
            case Stat.Type.ConstellationCriticalDamageIncrease:
                m_constellationCriticalDamageIncrease += amount;
                break;

            case Stat.Type.ConstellationGoldDropIncrease:
                m_constellationGoldDropIncrease += amount;
                break;

            case Stat.Type.ConstellationChargeDamageIncrease:
                m_constellationChargeDamageIncrease += amount;
                break;

            case Stat.Type.ConstellationRelicGainIncrease:
                m_constellationRelicGainIncrease += amount;
                break;

            // Dress stats
            case Stat.Type.DressGoldDroppedIncrease:
                // Like every case above, this adds rather than replaces. Applying the same dress
                // bonus twice therefore doubles its contribution.
                m_dressGoldDroppedIncrease += amount;
                break;
            case Stat.Type.DressRelicDroppedIncrease:
                m_dressRelicDroppedIncrease += amount;
                break;
            case Stat.Type.DressBossGoldDroppedIncrease:
                m_dressBossGoldDroppedIncrease += amount;
                break;
            case Stat.Type.DressChargeDamageIncrease:
                m_dressChargeDamageIncrease += amount;
                break;
            case Stat.Type.DressAllDamageIncrease:
                m_dressAllDamageIncrease += amount;
                break;
            case Stat.Type.DressAllDamageVsBossIncrease:
                m_dressAllDamageVsBossIncrease += amount;
                break;

            // Pet Boost Orb stats
            case Stat.Type.PetBoostOrbA1:
                // The orb cases follow in grid order, A1 to C5. Each adds to its own field only.
                m_petBoostOrbA1 += amount;
                break;
            case Stat.Type.PetBoostOrbA2:
                m_petBoostOrbA2 += amount;
                break;
            case Stat.Type.PetBoostOrbA3:
                m_petBoostOrbA3 += amount;
                break;
            case Stat.Type.PetBoostOrbA4:
                m_petBoostOrbA4 += amount;
                break;
            case Stat.Type.PetBoostOrbA5:
                m_petBoostOrbA5 += amount;
                break;
            case Stat.Type.PetBoostOrbB1:
                m_petBoostOrbB1 += amount;
                break;
            case Stat.Type.PetBoostOrbB2:
                m_petBoostOrbB2 += amount;
                break;
            case Stat.Type.PetBoostOrbB3:
                m_petBoostOrbB3 += amount;
                break;
            case Stat.Type.PetBoostOrbB4:
                m_petBoostOrbB4 += amount;
                break;
            case Stat.Type.PetBoostOrbB5:
                m_petBoostOrbB5 += amount;
                break;
            case Stat.Type.PetBoostOrbC1:
                m_petBoostOrbC1 += amount;
                break;
            case Stat.Type.PetBoostOrbC2:
                m_petBoostOrbC2 += amount;
                break;
            case Stat.Type.PetBoostOrbC3:
                m_petBoostOrbC3 += amount;
                break;
            case Stat.Type.PetBoostOrbC4:
                m_petBoostOrbC4 += amount;
                break;
            case Stat.Type.PetBoostOrbC5:
                // This is the last case. After it, control leaves the switch for the one gold
                // recalculation that every call reaches.
                m_petBoostOrbC5 += amount;
                break;
        }
        // A gold bonus may have changed: the monster on screen takes its gold again.
        ManagerBase<MonsterManager>.Instance.RecalculateMonsterGold();
    }

    /// <summary>
    /// Replaces the selected counter with amount, discarding everything accumulated for it.
    /// Example: after UpdateStats adds 10 and then 5, SetStats with 3 leaves 3, not 18. As in
    /// UpdateStats, RecalculateMonsterGold follows the switch once on every call.
    /// </summary>
    public void SetStats(Stat.Type type, int amount)
    {
        // It has the same case list as UpdateStats, with assignment in place of addition. An
        // unmatched type again changes nothing but still triggers the gold recalculation.
        switch (type)
        {
            case Stat.Type.AllCreatureDamageIncrease:
                // Passing 0 here clears a single counter, unlike PrestigeReset, which clears them
                // all without recalculating gold.
                m_allCreatureDamageIncrease = amount;
                break;

            case Stat.Type.AllCreatureCriticalChanceIncrease:
                m_allCreatureCriticalChanceIncrease = amount;
                break;

            case Stat.Type.AllCreatureCriticalDamageIncrease:
                m_allCreatureCriticalDamageIncrease = amount;
                break;

            case Stat.Type.AllCreatureDodgeChanceIncrease:
                m_allCreatureDodgeChanceIncrease = amount;
                break;

            case Stat.Type.AllCreatureChargeDamageIncrease:
                m_allCreatureChargeDamageIncrease = amount;
                break;

            case Stat.Type.AllCreatureDamageVsBoss:
                m_allCreatureDamageVsBoss = amount;
                break;

            case Stat.Type.AllCreatureBadgesBonusDamageIncrease:
                m_allCreatureBadgesBonusDamageIncrease = amount;
                break;

            case Stat.Type.AllCreatureCrystalFullSetDamageMultiplierIncrease:
                m_allCreatureCrystalFullSetDamageMultiplierIncrease = amount;
                break;


            // The type A cases follow. This list has to stay in step with the matching block in
            // UpdateStats.
            case Stat.Type.AllTypeADamageIncrease:
                m_allTypeADamageIncrease = amount;
                break;

            case Stat.Type.AllTypeACriticalChanceIncrease:
                m_allTypeACriticalChanceIncrease = amount;
                break;

            case Stat.Type.AllTypeACriticalDamageIncrease:
                m_allTypeACriticalDamageIncrease = amount;
                break;

            case Stat.Type.AllTypeADodgeChanceIncrease:
                m_allTypeADodgeChanceIncrease = amount;
                break;

            case Stat.Type.AllTypeAChargeDamageIncrease:
                m_allTypeAChargeDamageIncrease = amount;
                break;

            case Stat.Type.AllTypeASpecialDamageByChargeDamage:
                m_allTypeASpecialDamageByChargeDamage = amount;
                break;

            case Stat.Type.AllTypeASpecialCriticalDamageByQueen:
                m_allTypeASpecialCriticalDamageByQueen = amount;
                break;

            case Stat.Type.AllTypeAEvolutionBonusDamageIncrease:
                m_allTypeAEvolutionBonusDamageIncrease = amount;
                break;

            case Stat.Type.AllTypeACrystalBonusDamageIncrease:
                m_allTypeACrystalBonusDamageIncrease = amount;
                break;

            case Stat.Type.AllTypeACrystalSetDamageMultiplierIncrease:
                m_allTypeACrystalSetDamageMultiplierIncrease = amount;
                break;


            case Stat.Type.AllTypeBDamageIncrease:
                m_allTypeBDamageIncrease = amount;
                break;

            case Stat.Type.AllTypeBCriticalChanceIncrease:
                m_allTypeBCriticalChanceIncrease = amount;
                break;

            case Stat.Type.AllTypeBCriticalDamageIncrease:
                m_allTypeBCriticalDamageIncrease = amount;
                break;

            case Stat.Type.AllTypeBDodgeChanceIncrease:
                m_allTypeBDodgeChanceIncrease = amount;
                break;

            case Stat.Type.AllTypeBChargeDamageIncrease:
                m_allTypeBChargeDamageIncrease = amount;
                break;

            case Stat.Type.AllTypeBSpecialSelfDestruct:
                m_allTypeBSpecialSelfDestruct = amount;
                break;

            case Stat.Type.AllTypeBSpecialGoldDrop:
                // This repeats UpdateStats' pairing of the GoldDrop label with the OnDeath field.
                m_allTypeBSpecialGoldDropOnDeath = amount;
                break;

            case Stat.Type.AllTypeBEvolutionBonusDamageIncrease:
                m_allTypeBEvolutionBonusDamageIncrease = amount;
                break;

            case Stat.Type.AllTypeBCrystalBonusDamageIncrease:
                m_allTypeBCrystalBonusDamageIncrease = amount;
                break;

            case Stat.Type.AllTypeBCrystalSetDamageMultiplierIncrease:
                m_allTypeBCrystalSetDamageMultiplierIncrease = amount;
                break;


            case Stat.Type.AllTypeCDamageIncrease:
                m_allTypeCDamageIncrease = amount;
                break;

            case Stat.Type.AllTypeCCriticalChanceIncrease:
                m_allTypeCCriticalChanceIncrease = amount;
                break;

            case Stat.Type.AllTypeCCriticalDamageIncrease:
                m_allTypeCCriticalDamageIncrease = amount;
                break;

            case Stat.Type.AllTypeCDodgeChanceIncrease:
                m_allTypeCDodgeChanceIncrease = amount;
                break;

            case Stat.Type.AllTypeCChargeDamageIncrease:
                m_allTypeCChargeDamageIncrease = amount;
                break;

            case Stat.Type.AllTypeCSpecialThornDamage:
                m_allTypeCSpecialThornDamage = amount;
                break;

            case Stat.Type.AllTypeCSpecialBossDamage:
                m_allTypeCSpecialBossDamage = amount;
                break;

            case Stat.Type.AllTypeCEvolutionBonusDamageIncrease:
                m_allTypeCEvolutionBonusDamageIncrease = amount;
                break;

            case Stat.Type.AllTypeCCrystalBonusDamageIncrease:
                m_allTypeCCrystalBonusDamageIncrease = amount;
                break;

            case Stat.Type.AllTypeCCrystalSetDamageMultiplierIncrease:
                m_allTypeCCrystalSetDamageMultiplierIncrease = amount;
                break;


            case Stat.Type.GoldDropped:
                // Overwritten directly. PrestigeReset also zeroes this counter.
                m_goldDropped = amount;
                break;

            case Stat.Type.MonsterGoldBoost:
                // SetStats is the only method in this file that can bring this counter back down
                // to a chosen value, because PrestigeReset skips it.
                m_monsterGoldBoost = amount;
                break;

            case Stat.Type.ExtraPlayerCreature:
                m_extraPlayerCreature = amount;
                break;

            case Stat.Type.ExtraAutoCreature:
                m_extraAutoCreature = amount;
                break;

            case Stat.Type.AllAutoCreatureDamageIncrease:
                m_allAutoCreatureDamageIncrease = amount;
                break;

            case Stat.Type.AllAutoCreatureDamageVsBoss:
                m_allAutoCreatureDamageVsBoss = amount;
                break;

            case Stat.Type.ConstantDamageToMonster:
                m_constantDamageToMonster = amount;
                break;

            case Stat.Type.AllAutoCreatureSkillDamageIncrease:
                m_allAutoCreatureSkillDamageIncrease = amount;
                break;

            case Stat.Type.AllCreatureSkillDamageIncrease:
                m_allCreatureSkillDamageIncrease = amount;
                break;

            case Stat.Type.AllCreatureSkillChargeDamageIncrease:
                m_allCreatureSkillChargeDamageIncrease = amount;
                break;

            case Stat.Type.AllAutoCreatureSpawnSpeedIncrease:
                m_allAutoCreatureSpawnSpeedIncrease = amount;
                break;

            case Stat.Type.AllPlayerCreatureSkillDamageIncrease:
                m_allPlayerCreatureSkillDamageIncrease = amount;
                break;

            case Stat.Type.AllPlayerCreatureBonusFromAutoDamage:
                m_allPlayerCreatureBonusFromAutoDamage = amount;
                break;

            case Stat.Type.AllAutoCreatureSkillChargeDamageIncrease:
                m_allAutoCreatureSkillChargeDamageIncrease = amount;
                break;


            // The cooldown cases follow. Setting one of these to a negative amount is not rejected
            // here.
            case Stat.Type.SkillNukeCooldownReduce:
                m_skillNukeCooldownReduce = amount;
                break;

            case Stat.Type.SkillAutoSpawnCooldownReduce:
                m_skillAutoSpawnCooldownReduce = amount;
                break;

            case Stat.Type.SkillCriticalCooldownReduce:
                m_skillCriticalCooldownReduce = amount;
                break;

            case Stat.Type.SkillExtraAutoCooldownReduce:
                m_skillExtraAutoCooldownReduce = amount;
                break;

            case Stat.Type.SkillExtraPlayerCooldownReduce:
                m_skillExtraPlayerCooldownReduce = amount;
                break;

            case Stat.Type.SkillGoldCooldownReduce:
                m_skillGoldCooldownReduce = amount;
                break;

            case Stat.Type.SkillAutoSpawnDurationIncrease:
                m_skillAutoSpawnDurationIncrease = amount;
                break;

            case Stat.Type.SkillCriticalDurationIncrease:
                m_skillCriticalDurationIncrease = amount;
                break;

            case Stat.Type.SkillExtraAutoDurationIncrease:
                m_skillExtraAutoDurationIncrease = amount;
                break;

            case Stat.Type.SkillExtraPlayerDurationIncrease:
                m_skillExtraPlayerDurationIncrease = amount;
                break;

            case Stat.Type.SkillGoldAmountIncrease:
                m_skillGoldAmountIncrease = amount;
                break;


            // The artifact cases follow, one for each artifact counter.
            case Stat.Type.AllCreatureArtifactDamageIncrease:
                m_allCreatureArtifactDamageIncrease = amount;
                break;

            case Stat.Type.AllTypeAArtifactDamageIncrease:
                m_allTypeAArtifactDamageIncrease = amount;
                break;

            case Stat.Type.AllTypeBArtifactDamageIncrease:
                m_allTypeBArtifactDamageIncrease = amount;
                break;

            case Stat.Type.AllTypeCArtifactDamageIncrease:
                m_allTypeCArtifactDamageIncrease = amount;
                break;

            case Stat.Type.AllPlayerCreatureArtifactDamageIncrease:
                m_allPlayerCreatureArtifactDamageIncrease = amount;
                break;

            case Stat.Type.AllAutoCreatureArtifactDamageIncrease:
                m_allAutoCreatureArtifactDamageIncrease = amount;
                break;


            // The gold-drop cases follow. The recalculation after this switch is reached after any
            // of them.
            case Stat.Type.BossMonsterGoldDroppedIncrease:
                m_bossMonsterGoldDroppedIncrease = amount;
                break;

            case Stat.Type.NormalMonsterGoldDroppedIncrease:
                m_normalMonsterGoldDroppedIncrease = amount;
                break;

            case Stat.Type.AllGoldReceivedIncrease:
                m_allGoldReceivedIncrease = amount;
                break;


            case Stat.Type.GoldenMonsterChanceIncrease:
                m_goldenMonsterChanceIncrease = amount;
                break;

            case Stat.Type.GoldenMonsterGoldDroppedIncrease:
                m_goldenMonsterGoldDroppedIncrease = amount;
                break;


            case Stat.Type.DoubleFairyChanceIncrease:
                m_doubleFairyChanceIncrease = amount;
                break;

            case Stat.Type.FairyIntervalReduce:
                m_fairyIntervalReduce = amount;
                break;


            case Stat.Type.RelicsDroppedIncrease:
                m_relicsDroppedIncrease = amount;
                break;

            case Stat.Type.ProgressDistanceReduced:
                m_progressDistanceReduced = amount;
                break;

            case Stat.Type.UpgradeCostReduce:
                m_upgradeCostReduce = amount;
                break;

            case Stat.Type.PrestigeStartProgress:
                m_prestigeStartProgress = amount;
                break;

            case Stat.Type.BossHealthReduce:
                m_bossHealthReduce = amount;
                break;

            case Stat.Type.BossTimerSpeedReduce:
                m_bossTimerSpeedReduce = amount;
                break;

            case Stat.Type.BossTimeIncrease:
                m_bossTimeIncrease = amount;
                break;

            // Assignment makes a flag-like counter equal to exactly the amount given, whatever
            // total UpdateStats had built up.
            case Stat.Type.BubbleShieldOn:
                m_bubbleShieldOn = amount;
                break;

            case Stat.Type.AutoBubbleShieldOn:
                m_autoBubbleShieldOn = amount;
                break;

            case Stat.Type.AllAutoCreatureCriticalExtraDamage:
                m_allAutoCreatureCriticalExtraDamage = amount;
                break;

            case Stat.Type.SpawnedPlayerCreatureSpeedIncrease:
                m_spawnedPlayerCreatureSpeedIncrease = amount;
                break;

            case Stat.Type.AllTypeASkillTreeDamageIncrease:
                m_allTypeASkillTreeDamageIncrease = amount;
                break;

            case Stat.Type.AllTypeBSkillTreeDamageIncrease:
                m_allTypeBSkillTreeDamageIncrease = amount;
                break;

            case Stat.Type.AllTypeCSkillTreeDamageIncrease:
                m_allTypeCSkillTreeDamageIncrease = amount;
                break;

            case Stat.Type.AllCreatureSkillTreeDamageIncrease:
                m_allCreatureSkillTreeDamageIncrease = amount;
                break;

            case Stat.Type.SkillTreeGoldDropIncrease:
                m_skillTreeGoldDropIncrease = amount;
                break;

            case Stat.Type.IdleGoldModifier:
                // The IdleGoldModifier pairing again, matching the one in UpdateStats.
                m_skillTreeIdleGoldIncrease = amount;
                break;

            case Stat.Type.EvolveRelicIncrease:
                m_evolveRelicIncrease = amount;
                break;

            case Stat.Type.PrestigeRelicByArtifactCount:
                m_prestigeRelicByArtifactCount = amount;
                break;

            case Stat.Type.ArtifactSetRelicIncrease:
                m_artifactSetRelicIncrease = amount;
                break;

            case Stat.Type.CrystalDamageIncrease:
                m_crystalDamageIncrease = amount;
                break;

            case Stat.Type.ArtifactDamageIncrease:
                m_artifactDamageIncrease = amount;
                break;

            case Stat.Type.FairySkillDurationIncrease:
                m_fairySkillDurationIncrease = amount;
                break;

            case Stat.Type.BossDropPearlChance:
                m_bossDropPearlChance = amount;
                break;

            case Stat.Type.MonsterDeathSpeedBoost:
                m_monsterDeathSpeedBoost = amount;
                break;

            case Stat.Type.SkillNukeEnhance:
                m_skillNukeEnhance = amount;
                break;

            case Stat.Type.SkillAutoSpawnEnhance:
                m_skillAutoSpawnEnhance = amount;
                break;

            case Stat.Type.SkillCriticalEnhance:
                m_skillCriticalEnhance = amount;
                break;

            case Stat.Type.SkillExtraAutoEnhance:
                m_skillExtraAutoEnhance = amount;
                break;

            case Stat.Type.SkillExtraPlayerEnhance:
                m_skillExtraPlayerEnhance = amount;
                break;

            case Stat.Type.SkillGoldEnhance:
                m_skillGoldEnhance = amount;
                break;

            case Stat.Type.GoldenBossMonsterChance:
                m_goldenBossMonsterChance = amount;
                break;

            case Stat.Type.ExplodingFairy:
                m_explodingFairy = amount;
                break;

            case Stat.Type.TreasureBlueFairy:
                m_treasureBlueFairy = amount;
                break;

            case Stat.Type.PlayerUniqueCreature:
                m_playerUniqueCreature = amount;
                break;

            case Stat.Type.AutoUniqueCreature:
                m_autoUniqueCreature = amount;
                break;

            case Stat.Type.SpikyVines:
                m_spikyVines = amount;
                break;

            case Stat.Type.TypeASpecialSkillSpawnOnTap:
                m_typeASpecialSkillSpawnOnTap = amount;
                break;

            case Stat.Type.TypeBSpecialSkillGoldOnCritical:
                m_typeBSpecialSkillGoldOnCritical = amount;
                break;

            case Stat.Type.TypeCSpecialSkillDamageOnDodge:
                m_typeCSpecialSkillDamageOnDodge = amount;
                break;

            case Stat.Type.AllPlayerCreatureDamageIncrease:
                m_allPlayerCreatureDamageIncrease = amount;
                break;

            case Stat.Type.AllPlayerCreatureCriticalChanceIncrease:
                m_allPlayerCreatureCriticalChanceIncrease = amount;
                break;

            case Stat.Type.AllPlayerCreatureCriticalDamageIncrease:
                m_allPlayerCreatureCriticalDamageIncrease = amount;
                break;

            case Stat.Type.AllPlayerCreatureDodgeChanceIncrease:
                m_allPlayerCreatureDodgeChanceIncrease = amount;
                break;

            case Stat.Type.AllPlayerCreatureChargeDamageIncrease:
                m_allPlayerCreatureChargeDamageIncrease = amount;
                break;

            case Stat.Type.AllPlayerCreatureDamageVsBossIncrease:
                m_allPlayerCreatureDamageVsBossIncrease = amount;
                break;

            case Stat.Type.ChargeAmountMaxDecrease:
                m_chargeAmountMaxDecrease = amount;
                break;

            // The prestige bonus cases follow. Each of these fields is zeroed again by
            // PrestigeReset.
            case Stat.Type.PrestigeBonusDamageTypeA:
                m_prestigeBonusDamageTypeA = amount;
                break;

            case Stat.Type.PrestigeBonusDamageTypeB:
                m_prestigeBonusDamageTypeB = amount;
                break;

            case Stat.Type.PrestigeBonusDamageTypeC:
                m_prestigeBonusDamageTypeC = amount;
                break;

            case Stat.Type.PrestigeBonusCritDamageTypeA:
                m_prestigeBonusCritDamageTypeA = amount;
                break;

            case Stat.Type.PrestigeBonusCritDamageTypeB:
                m_prestigeBonusCritDamageTypeB = amount;
                break;

            case Stat.Type.PrestigeBonusCritDamageTypeC:
                m_prestigeBonusCritDamageTypeC = amount;
                break;

            case Stat.Type.PrestigeBonusChargeDamageTypeA:
                m_prestigeBonusChargeDamageTypeA = amount;
                break;

            case Stat.Type.PrestigeBonusChargeDamageTypeB:
                m_prestigeBonusChargeDamageTypeB = amount;
                break;

            case Stat.Type.PrestigeBonusChargeDamageTypeC:
                m_prestigeBonusChargeDamageTypeC = amount;
                break;

            case Stat.Type.PrestigeBonusMonsterGoldIncrease:
                // The label without Drop writes the field with Drop, as in UpdateStats.
                m_prestigeBonusMonsterGoldDropIncrease = amount;
                break;

            case Stat.Type.PrestigeBonusStaffDamage:
                m_prestigeBonusStaffDamage = amount;
                break;

            case Stat.Type.PrestigeBonusArtifactDamage:
                m_prestigeBonusArtifactDamage = amount;
                break;

            case Stat.Type.PrestigeBonusExtraAeroliteAfterLightUp:
                m_prestigeBonusExtraAeroliteAfterLightUp = amount;
                break;

            case Stat.Type.PrestigeBonusOrbDamage:
                m_prestigeBonusOrbDamage = amount;
                break;

            case Stat.Type.PrestigeBonusBeaconOfLightModifier:
                m_prestigeBonusBeaconOfLightModifier = amount;
                break;

            case Stat.Type.ChargeCountMultiplier:
                // The label spelled Multiplier writes the field spelled Mutliplier, as in
                // UpdateStats.
                m_chargeCountMutliplier = amount;
                break;

            case Stat.Type.MonsterReceiveExtraDmg:
                m_monsterReceiveExtraDmg = amount;
                break;

            case Stat.Type.StaffPiercingBoost:
                m_staffPiercingBoost = amount;
                break;

            // The constellation cases follow.
            case Stat.Type.ConstellationCriticalDamageIncrease:
                m_constellationCriticalDamageIncrease = amount;
                break;

            case Stat.Type.ConstellationGoldDropIncrease:
                m_constellationGoldDropIncrease = amount;
                break;

            case Stat.Type.ConstellationChargeDamageIncrease:
                m_constellationChargeDamageIncrease = amount;
                break;

            case Stat.Type.ConstellationRelicGainIncrease:
                m_constellationRelicGainIncrease = amount;
                break;

            // Dress stats
            case Stat.Type.DressGoldDroppedIncrease:
                // Unlike the addition in UpdateStats, this assignment makes a repeated dress grant
                // idempotent: setting 20 twice still leaves 20.
                m_dressGoldDroppedIncrease = amount;
                break;
            case Stat.Type.DressRelicDroppedIncrease:
                m_dressRelicDroppedIncrease = amount;
                break;
            case Stat.Type.DressBossGoldDroppedIncrease:
                m_dressBossGoldDroppedIncrease = amount;
                break;
            case Stat.Type.DressChargeDamageIncrease:
                m_dressChargeDamageIncrease = amount;
                break;
            case Stat.Type.DressAllDamageIncrease:
                m_dressAllDamageIncrease = amount;
                break;
            case Stat.Type.DressAllDamageVsBossIncrease:
                m_dressAllDamageVsBossIncrease = amount;
                break;

            // Pet Boost Orb stats
            case Stat.Type.PetBoostOrbA1:
                // The orb cases follow in grid order, each assigning its own field.
                m_petBoostOrbA1 = amount;
                break;
            case Stat.Type.PetBoostOrbA2:
                m_petBoostOrbA2 = amount;
                break;
            case Stat.Type.PetBoostOrbA3:
                m_petBoostOrbA3 = amount;
                break;
            case Stat.Type.PetBoostOrbA4:
                m_petBoostOrbA4 = amount;
                break;
            case Stat.Type.PetBoostOrbA5:
                m_petBoostOrbA5 = amount;
                break;
            case Stat.Type.PetBoostOrbB1:
                m_petBoostOrbB1 = amount;
                break;
            case Stat.Type.PetBoostOrbB2:
                m_petBoostOrbB2 = amount;
                break;
            case Stat.Type.PetBoostOrbB3:
                m_petBoostOrbB3 = amount;
                break;
            case Stat.Type.PetBoostOrbB4:
                m_petBoostOrbB4 = amount;
                break;
            case Stat.Type.PetBoostOrbB5:
                m_petBoostOrbB5 = amount;
                break;
            case Stat.Type.PetBoostOrbC1:
                m_petBoostOrbC1 = amount;
                break;
            case Stat.Type.PetBoostOrbC2:
                m_petBoostOrbC2 = amount;
                break;
            case Stat.Type.PetBoostOrbC3:
                m_petBoostOrbC3 = amount;
                break;
            case Stat.Type.PetBoostOrbC4:
                m_petBoostOrbC4 = amount;
                break;
            case Stat.Type.PetBoostOrbC5:
                m_petBoostOrbC5 = amount;
                break;
        }
        // A gold bonus may have changed: the monster on screen takes its gold again.
        ManagerBase<MonsterManager>.Instance.RecalculateMonsterGold();
    }

    /// <summary>
    /// Writes 0 to every declared counter except m_monsterGoldBoost, in declaration order. No gold
    /// recalculation follows, unlike UpdateStats and SetStats. Any bonus that should still apply
    /// after a prestige has to be applied again through the setters once this has run.
    /// </summary>
    public void PrestigeReset()
    {
        // The per-type and all-creature blocks are cleared first, in the same order as their
        // declarations.
        m_allCreatureDamageIncrease = 0;
        m_allCreatureCriticalChanceIncrease = 0;
        m_allCreatureCriticalDamageIncrease = 0;
        m_allCreatureDodgeChanceIncrease = 0;
        m_allCreatureChargeDamageIncrease = 0;
        m_allCreatureDamageVsBoss = 0;
        m_allCreatureBadgesBonusDamageIncrease = 0;
        m_allCreatureCrystalFullSetDamageMultiplierIncrease = 0;

        m_allTypeADamageIncrease = 0;
        m_allTypeACriticalChanceIncrease = 0;
        m_allTypeACriticalDamageIncrease = 0;
        m_allTypeADodgeChanceIncrease = 0;
        m_allTypeAChargeDamageIncrease = 0;
        m_allTypeASpecialDamageByChargeDamage = 0;
        m_allTypeASpecialCriticalDamageByQueen = 0;
        m_allTypeAEvolutionBonusDamageIncrease = 0;
        m_allTypeACrystalBonusDamageIncrease = 0;
        m_allTypeACrystalSetDamageMultiplierIncrease = 0;

        m_allTypeBDamageIncrease = 0;
        m_allTypeBCriticalChanceIncrease = 0;
        m_allTypeBCriticalDamageIncrease = 0;
        m_allTypeBDodgeChanceIncrease = 0;
        m_allTypeBChargeDamageIncrease = 0;
        m_allTypeBSpecialSelfDestruct = 0;
        m_allTypeBSpecialGoldDropOnDeath = 0;
        m_allTypeBEvolutionBonusDamageIncrease = 0;
        m_allTypeBCrystalBonusDamageIncrease = 0;
        m_allTypeBCrystalSetDamageMultiplierIncrease = 0;

        m_allTypeCDamageIncrease = 0;
        m_allTypeCCriticalChanceIncrease = 0;
        m_allTypeCCriticalDamageIncrease = 0;
        m_allTypeCDodgeChanceIncrease = 0;
        m_allTypeCChargeDamageIncrease = 0;
        m_allTypeCSpecialThornDamage = 0;
        m_allTypeCSpecialBossDamage = 0;
        m_allTypeCEvolutionBonusDamageIncrease = 0;
        m_allTypeCCrystalBonusDamageIncrease = 0;
        m_allTypeCCrystalSetDamageMultiplierIncrease = 0;

        // The gold-pair reset clears only m_goldDropped. No line clears m_monsterGoldBoost, so its
        // value carries over to the next run.
        m_goldDropped = 0;

        // The twelve-field group is cleared in declaration order, which differs from its order in
        // the switches.
        m_extraPlayerCreature = 0;
        m_extraAutoCreature = 0;
        m_constantDamageToMonster = 0;
        m_allAutoCreatureDamageIncrease = 0;
        m_allAutoCreatureDamageVsBoss = 0;
        m_allAutoCreatureSpawnSpeedIncrease = 0;
        m_allCreatureSkillDamageIncrease = 0;
        m_allPlayerCreatureSkillDamageIncrease = 0;
        m_allAutoCreatureSkillDamageIncrease = 0;
        m_allCreatureSkillChargeDamageIncrease = 0;
        m_allPlayerCreatureBonusFromAutoDamage = 0;
        m_allAutoCreatureSkillChargeDamageIncrease = 0;

        // The cooldown and duration groups follow. After this a skill counter is 0 until a setter
        // gives it a value again.
        m_skillNukeCooldownReduce = 0;
        m_skillAutoSpawnCooldownReduce = 0;
        m_skillCriticalCooldownReduce = 0;
        m_skillExtraAutoCooldownReduce = 0;
        m_skillExtraPlayerCooldownReduce = 0;
        m_skillGoldCooldownReduce = 0;

        m_skillAutoSpawnDurationIncrease = 0;
        m_skillCriticalDurationIncrease = 0;
        m_skillExtraAutoDurationIncrease = 0;
        m_skillExtraPlayerDurationIncrease = 0;
        m_skillGoldAmountIncrease = 0;

        m_allCreatureArtifactDamageIncrease = 0;
        m_allTypeAArtifactDamageIncrease = 0;
        m_allTypeBArtifactDamageIncrease = 0;
        m_allTypeCArtifactDamageIncrease = 0;
        m_allPlayerCreatureArtifactDamageIncrease = 0;
        m_allAutoCreatureArtifactDamageIncrease = 0;

        // The gold-drop, golden-monster and fairy counters are cleared next.
        m_bossMonsterGoldDroppedIncrease = 0;
        m_normalMonsterGoldDroppedIncrease = 0;
        m_allGoldReceivedIncrease = 0;

        m_goldenMonsterChanceIncrease = 0;
        m_goldenMonsterGoldDroppedIncrease = 0;

        m_doubleFairyChanceIncrease = 0;
        m_fairyIntervalReduce = 0;

        // The seven progression counters are cleared.
        m_relicsDroppedIncrease = 0;
        m_progressDistanceReduced = 0;
        m_upgradeCostReduce = 0;
        m_prestigeStartProgress = 0;
        m_bossHealthReduce = 0;
        m_bossTimerSpeedReduce = 0;
        m_bossTimeIncrease = 0;

        // The flag-like counters go to 0 here regardless of how many grants UpdateStats had summed
        // into them.
        m_bubbleShieldOn = 0;
        m_autoBubbleShieldOn = 0;
        m_allAutoCreatureCriticalExtraDamage = 0;
        m_spawnedPlayerCreatureSpeedIncrease = 0;

        m_allTypeASkillTreeDamageIncrease = 0;
        m_allTypeBSkillTreeDamageIncrease = 0;
        m_allTypeCSkillTreeDamageIncrease = 0;
        m_allCreatureSkillTreeDamageIncrease = 0;
        m_skillTreeGoldDropIncrease = 0;
        m_skillTreeIdleGoldIncrease = 0;
        m_evolveRelicIncrease = 0;
        m_prestigeRelicByArtifactCount = 0;
        m_artifactSetRelicIncrease = 0;
        m_crystalDamageIncrease = 0;
        m_artifactDamageIncrease = 0;
        m_fairySkillDurationIncrease = 0;

        m_bossDropPearlChance = 0;
        m_monsterDeathSpeedBoost = 0;

        // The Enhance, golden boss and feature counters are cleared.
        m_skillNukeEnhance = 0;
        m_skillAutoSpawnEnhance = 0;
        m_skillCriticalEnhance = 0;
        m_skillExtraAutoEnhance = 0;
        m_skillExtraPlayerEnhance = 0;
        m_skillGoldEnhance = 0;

        m_goldenBossMonsterChance = 0;

        m_explodingFairy = 0;
        m_treasureBlueFairy = 0;
        m_playerUniqueCreature = 0;
        m_autoUniqueCreature = 0;
        m_spikyVines = 0;

        m_typeASpecialSkillSpawnOnTap = 0;
        m_typeBSpecialSkillGoldOnCritical = 0;
        m_typeCSpecialSkillDamageOnDodge = 0;

        m_allPlayerCreatureDamageIncrease = 0;
        m_allPlayerCreatureCriticalChanceIncrease = 0;
        m_allPlayerCreatureCriticalDamageIncrease = 0;
        m_allPlayerCreatureDodgeChanceIncrease = 0;
        m_allPlayerCreatureChargeDamageIncrease = 0;
        m_allPlayerCreatureDamageVsBossIncrease = 0;

        m_chargeAmountMaxDecrease = 0;

        // The counters named for prestige are cleared here too, so nothing in this method
        // preserves them across the reset.
        m_prestigeBonusDamageTypeA = 0;
        m_prestigeBonusDamageTypeB = 0;
        m_prestigeBonusDamageTypeC = 0;
        m_prestigeBonusCritDamageTypeA = 0;
        m_prestigeBonusCritDamageTypeB = 0;
        m_prestigeBonusCritDamageTypeC = 0;
        m_prestigeBonusChargeDamageTypeA = 0;
        m_prestigeBonusChargeDamageTypeB = 0;
        m_prestigeBonusChargeDamageTypeC = 0;
        m_prestigeBonusMonsterGoldDropIncrease = 0;
        m_prestigeBonusStaffDamage = 0;
        m_prestigeBonusArtifactDamage = 0;
        m_prestigeBonusExtraAeroliteAfterLightUp = 0;
        m_prestigeBonusOrbDamage = 0;
        m_prestigeBonusBeaconOfLightModifier = 0;
        m_chargeCountMutliplier = 0;
        m_monsterReceiveExtraDmg = 0;
        m_staffPiercingBoost = 0;

        // The constellation counters are cleared.
        m_constellationCriticalDamageIncrease = 0;
        m_constellationGoldDropIncrease = 0;
        m_constellationChargeDamageIncrease = 0;
        m_constellationRelicGainIncrease = 0;

        // Dress stats
        m_dressGoldDroppedIncrease = 0;
        // This and the following dress lines clear the dress counters declared after the untagged
        // first one.
        m_dressRelicDroppedIncrease = 0;
        m_dressBossGoldDroppedIncrease = 0;
        m_dressChargeDamageIncrease = 0;
        m_dressAllDamageIncrease = 0;
        m_dressAllDamageVsBossIncrease = 0;

        // Pet Boost Orb stats
        m_petBoostOrbA1 = 0;
        // This continues the orb grid started on the line above, A2 to C5.
        m_petBoostOrbA2 = 0;
        m_petBoostOrbA3 = 0;
        m_petBoostOrbA4 = 0;
        m_petBoostOrbA5 = 0;
        m_petBoostOrbB1 = 0;
        m_petBoostOrbB2 = 0;
        m_petBoostOrbB3 = 0;
        m_petBoostOrbB4 = 0;
        m_petBoostOrbB5 = 0;
        m_petBoostOrbC1 = 0;
        m_petBoostOrbC2 = 0;
        m_petBoostOrbC3 = 0;
        m_petBoostOrbC4 = 0;
        // This is the last orb counter and the final assignment. The method returns without
        // notifying MonsterManager.
        m_petBoostOrbC5 = 0;
    }
}
