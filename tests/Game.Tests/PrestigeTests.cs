/*
 * Drives the game through text commands (click, wait, screen, quit) and checks the prestige
 * manager, the player's currencies and the screen lines. Every test boots through BootAt at a set
 * progress and gem count. Most then open the prestige detail pop-up and confirm, which brings the
 * overlay where blessing slots are rolled, rerolled and unlocked with gems. Restart quits, which
 * saves, and boots again so that loaded state can be compared with what was held. Stat totals
 * taken before and after each change show a blessing's amount entering and leaving the global
 * stats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The preview, the rebirth, the blessing slots and their save.</summary>
public class PrestigeTests : GameTest
{
    /// <summary>
    /// Prefix for the overlay's click paths and screen lines; the overlay holds the blessing slots
    /// while a prestige is under way.
    /// </summary>
    const string Overlay = "UI/m_prestigeOverlay";
    /// <summary>
    /// Opens the prestige detail pop-up from the relic panel, then confirms the prestige; tests
    /// append waits and further clicks.
    /// </summary>
    const string StartPrestige = "click UI/m_menuUI/m_relicPanel OnClickPrestigeButton\nclick UI/m_prestigeDetailUI/m_prestigeButton OnClickPrestige\n";

    /// <summary>
    /// Fails the test when the output holds an error line, so a click on a missing or inactive
    /// object cannot pass unnoticed; the output is returned for screen checks.
    /// </summary>
    static string Play(string commands)
    {
        string output = Run(commands);
        Assert.DoesNotContain("error:", output);
        return output;
    }

    static PrestigeManager Prestige
    {
        get { return PrestigeManager.Instance; }
    }

    /// <summary>
    /// Blessings keyed by slot: in these tests 1 is the base panel, 2 and 3 the second and third
    /// panels, and key 0 appears once the Divine Tiara is paid.
    /// </summary>
    static Dictionary<int, PrestigeBonusData> Blessings
    {
        get { return Prestige.GetPrestigeBonusDataList(); }
    }

    /// <summary>The sum of every global stat: a blessing applied adds its amount, one removed takes it away.</summary>
    static int StatsTotal()
    {
        // Reflection sums only the public int fields of the GlobalStatsManager instance, so a
        // blessing shows as a change of its amount, e.g. +500 for the start-progress blessing.
        return typeof(GlobalStatsManager).GetFields().Where(f => f.FieldType == typeof(int)).Sum(f => (int)f.GetValue(GlobalStatsManager.Instance));
    }

    /// <summary>
    /// A boot holds 5 gems in these tests and the gems argument is added to them: BootAt(155, 195)
    /// leaves 200. The wait lets the game settle first.
    /// </summary>
    static void BootAt(int progress, int gems = 0)
    {
        GameSystem.Boot();
        PlayerManager.Instance.m_progress = progress;
        PlayerManager.Instance.AddGems(gems, true);
        Play("wait 2\n");
    }

    /// <summary>Saves as the quit does and starts again from that save.</summary>
    static void Restart()
    {
        // Run is used rather than Play, so the quit output is not checked for error lines.
        Run("quit\n");
        GameSystem.Boot();
    }

    [Fact]
    public void ThePreviewShowsTheRelicGainAndFollowsTheStage()
    {
        // The asserts read progress p as stage (p - 1) / 10 + 1, so 159 is stage 16 of the 20
        // shown.
        BootAt(159);
        CreatureManager.Instance.m_autoCreatureSlots[0].m_level = 50;
        string screen = Play("click UI/m_menuUI/m_relicPanel OnClickPrestigeButton\nscreen\n");
        Assert.Contains("popups: m_prestigeDetailUI", screen);
        // The total below is the sum of its three parts: 2 + 7 + 0 = 9.
        Assert.Contains("UI/m_prestigeDetailUI/m_queenEarnTxt: 2", screen);
        Assert.Contains("UI/m_prestigeDetailUI/m_distanceEarnTxt: 7", screen);
        Assert.Contains("UI/m_prestigeDetailUI/m_mutationEarnTxt: 0", screen);
        Assert.Contains("UI/m_prestigeDetailUI/m_totalEarnedTxt/m_text: 9", screen);
        Assert.Contains("UI/m_prestigeDetailUI/m_titleTxt: World 1", screen);
        Assert.Contains("UI/m_prestigeDetailUI/m_missionInfoPanel/m_prestigeRewardStageTxt: 16/20", screen);

        // The last monster of the stage and its mini-boss fall: the open preview follows to stage 17.
        for (int i = 0; i < 8 && PlayerManager.Instance.m_progress < 161; i++)
        {
            // Each pass kills the current monster unless it is invulnerable and waits a second; at
            // most 8 passes, stopping once progress reaches 161, stage 17.
            Enemy monster = MonsterManager.Instance.CurrentMonster;
            if (monster != null && !monster.m_isInvulnerable)
                monster.DamageEnemy(monster.m_currHealth);
            Play("wait 1\n");
        }
        screen = Play("screen\n");
        // Only the distance part moves, 7 to 8, so the total goes from 9 to 10.
        Assert.Contains("UI/m_prestigeDetailUI/m_distanceEarnTxt: 8", screen);
        Assert.Contains("UI/m_prestigeDetailUI/m_totalEarnedTxt/m_text: 10", screen);
        Assert.Contains("UI/m_prestigeDetailUI/m_missionInfoPanel/m_prestigeRewardStageTxt: 17/20", screen);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void APrestigeRollsTheBlessingPaysTheRelicsAndStartsAtTheStartLevel()
    {
        BootAt(155);
        // Slot 1 rolls the start-progress blessing of 50 %: stage 16 lit up starts again at stage 8.
        PrestigeSettings settings = Prestige.prestigeSettings;
        // Only the first tier 1 chance is non-zero and the list keeps only start-progress bonuses,
        // so the roll below cannot give another blessing.
        settings.tier1Chances = new[] { 100, 0, 0 };
        settings.tier1BonusList = settings.tier1BonusList.Where(b => b.prestigeBonusData.prestigeStatType == Stat.Type.PrestigeStartProgress).ToList();
        // Min and max are both 500, fixing the amount; the text at the overlay shows 500 as 50%.
        settings.tier1BonusList[0].prestigeBonusData.minModifier = settings.tier1BonusList[0].prestigeBonusData.maxModifier = 500;
        // The gold pays the first auto creature's upgrade, which reveals later rows; the check
        // below sees row 3 offering Summon.
        PlayerManager.Instance.AddGold(200, true);
        string screen = Play("click UI/m_menuUI OnClickAutoCreatureTab\nclick UI/m_menuUI/m_autoCreatureUI/m_contentContainer/AutoCreatureItem1/m_upgradeButtonUI/m_mainBtn OnClickUpgrade\nscreen\n");
        Assert.Contains("AutoCreatureItem3/m_upgradeButtonUI/m_labelTxt: Summon", screen);
        int gain = Prestige.GetTotalRelicGain();
        Assert.Equal(7, gain);

        Play(StartPrestige);
        // Right after the confirm the rebirth is under way with prestige level 1, creature levels
        // at 0 and no blessing yet, so the stats total is taken before any roll.
        Assert.True(Prestige.isPrestiging);
        Assert.Equal(1, (int)PlayerManager.Instance.m_prestigeLevel);
        Assert.Equal(0, CreatureManager.Instance.GetAutoCreatureTotalLevels());
        Assert.Equal(1, StatisticsManager.Instance.m_statistics[StatisticsManager.AllTimeStatisticsType.AccumulatedPrestiges]);
        int stats = StatsTotal();
        Assert.Empty(Blessings);

        // Waiting 4 seconds lets the overlay roll slot 1; the total then rises by exactly the
        // fixed 500.
        screen = Play("wait 4\nscreen\n");
        Assert.Equal(Stat.Type.PrestigeStartProgress, Blessings[1].prestigeStatType);
        Assert.Equal(stats + 500, StatsTotal());
        Assert.Contains(Overlay + "/m_basePanel/descriptionText: Start at 50% of the stage you lit up", screen);
        Assert.Contains(Overlay + "/m_relicGainTxt/m_text: 7", screen);

        screen = Play("click " + Overlay + "/m_continueButton OnClickContinue\nwait 2\nscreen\n");
        Assert.False(Prestige.isPrestiging);
        Assert.False(GameObject.Find(Overlay));
        // Continue ends the rebirth and pays the 7 relics the overlay showed.
        Assert.Equal(7, (int)PlayerManager.Instance.m_relic);
        Assert.Contains("UI/m_menuUI/m_relicPanel/m_text: 7", screen);
        // Stage 16 lit up at 50% gives stage 8, whose first progress is (8 - 1) * 10 + 1 = 71.
        Assert.Equal(71, (int)PlayerManager.Instance.m_progress);
        Assert.Equal(500, GlobalStatsManager.Instance.m_prestigeStartProgress);
        // The tab shows its first row again, not bought, the others hidden until gold reveals them again.
        Assert.Contains("AutoCreatureItem1/m_upgradeButtonUI/m_labelTxt: Summon", screen);
        Assert.DoesNotContain("AutoCreatureItem2", screen);

        // Play goes on: the monsters of stage 8 come and fall.
        for (int i = 0; i < 5; i++)
        {
            Enemy monster = MonsterManager.Instance.CurrentMonster;
            if (monster != null && !monster.m_isInvulnerable)
                monster.DamageEnemy(monster.m_currHealth);
            Play("wait 1\n");
        }
        Assert.True(PlayerManager.Instance.m_progress > 71);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void BlessingSlotsAreUnlockedAndRerolledWithGems()
    {
        // 195 gems plus the 5 a boot holds give the 200 checked below.
        BootAt(155, 195);
        Play(StartPrestige + "wait 4\n");
        PrestigeBonusData first = Blessings[1];
        int stats = StatsTotal();
        Assert.Equal(200, (int)PlayerManager.Instance.m_gem);

        // A reroll takes the slot's first reroll cost and swaps the blessing in the stats.
        string screen = Play("click " + Overlay + "/m_basePanel/rerollButtonObj OnClickReroll\nwait 2\nscreen\n");
        // The first reroll of slot 1 costs 10 (200 to 190), and the button then shows the next
        // cost, 20.
        Assert.Equal(190, (int)PlayerManager.Instance.m_gem);
        Assert.False(Blessings[1].IsSameBonus(first));
        // The old amount leaves the stats and the new one enters.
        Assert.Equal(stats - first.buffAmount + Blessings[1].buffAmount, StatsTotal());
        Assert.Contains(Overlay + "/m_basePanel/rerollButtonObj/rerollCostText: 20", screen);
        Assert.Contains("UI/m_menuUI/m_gemPanel/m_text: 190", screen);

        // Slot 2 opens for 50 gems with a blessing of its own.
        stats = StatsTotal();
        // Unlocking slot 2 takes 50 (190 to 140) and adds only its new blessing to the total.
        screen = Play("click " + Overlay + "/m_secondPanel/unlockButtonObj OnClickUnlock\nwait 2\nscreen\n");
        Assert.Equal(140, (int)PlayerManager.Instance.m_gem);
        Assert.Equal(stats + Blessings[2].buffAmount, StatsTotal());
        Assert.Contains(Overlay + "/m_secondPanel/rerollButtonObj/rerollCostText: 20", screen);
        Assert.DoesNotContain(Overlay + "/m_secondPanel/unlockButtonObj", screen);

        // Slot 3 asks 150: the store pop-up opens and nothing is taken.
        stats = StatsTotal();
        // Slot 3 costs 150 and 140 are held, so the pop-up asks for 10 more and neither gems,
        // blessings nor stats change.
        screen = Play("click " + Overlay + "/m_thirdPanel/unlockButtonObj OnClickUnlock\nwait 2\nscreen\n");
        Assert.Contains("popups: m_prestigeStorePopUp", screen);
        Assert.Contains("UI/m_prestigeStorePopUp/m_descriptionTxt: You need 10 more gems", screen);
        Assert.Equal(140, (int)PlayerManager.Instance.m_gem);
        Assert.False(Blessings.ContainsKey(3));
        Assert.Equal(stats, StatsTotal());

        // The extra slot stays hidden while its purchase is unpaid.
        ShopManager.Instance.RequestItemPurchase(ShopManager.Instance.GetPremiumShopItem(PremiumShopItem.PREMIUM_TYPE.DivineTiara), CloudSaveManager.Instance.UserId, null);
        Play("wait 2\n");
        Assert.False(Prestige.unlockedExtraPrestige);
        Assert.False(StageManagerUI.Instance.m_prestigeOverlay.m_extraPanel.gameObject.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void RerollsKeepEveryRule()
    {
        // 4995 + 5 boot gems = 5000; unlocking slots 2 and 3 leaves 4800.
        BootAt(155, 4995);
        Play(StartPrestige + "wait 4\nclick " + Overlay + "/m_secondPanel/unlockButtonObj OnClickUnlock\nwait 2\n"
            + "click " + Overlay + "/m_thirdPanel/unlockButtonObj OnClickUnlock\nwait 2\n");
        Assert.Equal(5000 - 50 - 150, (int)PlayerManager.Instance.m_gem);
        // Stats without blessings, so each later check only needs the sum of the blessings held.
        int baseStats = StatsTotal() - Blessings.Values.Sum(b => b.buffAmount);
        PrestigeSettings settings = Prestige.prestigeSettings;
        for (int i = 0; i < 18; i++)
        {
            // 18 rerolls go round slots 1, 2, 3, six on each slot.
            int slot = 1 + i % 3;
            PrestigeBonusData old = Blessings[slot];
            int gems = PlayerManager.Instance.m_gem;
            string panel = new[] { "m_basePanel", "m_secondPanel", "m_thirdPanel" }[slot - 1];
            Play("click " + Overlay + "/" + panel + "/rerollButtonObj OnClickReroll\nwait 2\n");
            List<int> slotCosts = slot == 1 ? settings.tier1RerollCost : slot == 2 ? settings.tier2RerollCost : settings.tier3RerollCost;
            // i / 3 counts this slot's earlier rerolls and picks its cost, held at the last entry
            // once the list runs out; e.g. i = 7 is slot 2's third reroll, index 2.
            Assert.Equal(slotCosts[Mathf.Min(i / 3, slotCosts.Count - 1)], gems - PlayerManager.Instance.m_gem);

            PrestigeBonusData now = Blessings[slot];
            // Each reroll must give a different blessing, an amount within its own min and max,
            // one the settings know, no unique stat type twice across slots, and a matching stats
            // total.
            Assert.False(now.IsSameBonus(old));
            Assert.InRange(now.buffAmount, now.minModifier, now.maxModifier);
            Assert.NotNull(settings.GetPrestigeBonus(now));
            List<Stat.Type> unique = Blessings.Values.Where(b => b.isUnique).Select(b => b.prestigeStatType).ToList();
            Assert.Equal(unique.Count, unique.Distinct().Count());
            Assert.Equal(baseStats + Blessings.Values.Sum(b => b.buffAmount), StatsTotal());
        }
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void EachBlessingKindRaisesTheNumberItsTextNames()
    {
        BootAt(155);
        // Each phrase a blessing description may hold maps to the number it should raise; the
        // charge maximum is negated so that a lower maximum reads as a rise.
        Dictionary<string, Func<double>> numbers = new Dictionary<string, Func<double>>
        {
            { "tap damage", () => CalculationSystem.CalculateTapDamage().ToDouble() },
            { "charge damage", () => CalculationSystem.CalculateChargeDamage().ToDouble() },
            { "toward the charge", () => -CreatureManager.Instance.ChargeMax },
            { "relics", () => Prestige.GetTotalRelicGain() },
            { "gold", () => CalculationSystem.CalculateMonsterGold(16, MONSTER_TYPE.Normal).ToDouble() },
        };
        PrestigeSettings settings = Prestige.prestigeSettings;
        // The start-progress blessing's stage is checked by a prestige above.
        foreach (PrestigeBonusData kind in settings.tier1BonusList.Concat(settings.tier2BonusList).Concat(settings.tier3BonusList)
            .Select(b => b.prestigeBonusData).Where(b => b.prestigeStatType != Stat.Type.PrestigeStartProgress))
        {
            // Single throws unless the description holds exactly one phrase, so a new blessing
            // text needs its own entry.
            Func<double> number = numbers.Single(n => kind.Description.Contains(n.Key)).Value;
            double before = number();
            // Adding 100 then taking it away leaves the stats as they were for the next kind.
            GlobalStatsManager.Instance.UpdateStats(kind.prestigeStatType, 100);
            Assert.True(number() > before, kind.prestigeStatType.ToString());
            GlobalStatsManager.Instance.UpdateStats(kind.prestigeStatType, -100);
        }
    }

    [Fact]
    public void AfterTheFirstPrestigeARerollInTheOverlayIsSavedWithItsCost()
    {
        // 95 + 5 boot gems = 100; the first prestige runs to its end, progress goes back to 155
        // and a second prestige rerolls slot 1 for 10.
        BootAt(155, 95);
        Play(StartPrestige + "wait 4\nclick " + Overlay + "/m_continueButton OnClickContinue\nwait 1\n");
        PlayerManager.Instance.m_progress = 155;
        Play(StartPrestige + "wait 4\nclick " + Overlay + "/m_basePanel/rerollButtonObj OnClickReroll\nwait 2\n");
        PrestigeBonusData rolled = Blessings[1];
        // The restart loads the rebirth in progress with the rerolled blessing, 90 gems, and the
        // counter that makes the next reroll cost 20.
        Restart();
        Play("wait 4\n");
        Assert.True(Blessings[1].IsSameBonus(rolled) && Blessings[1].buffAmount == rolled.buffAmount);
        Assert.Equal(90, (int)PlayerManager.Instance.m_gem);
        Assert.Equal(20, Prestige.GetRerollCost(1));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheRelicGainAddsTheMilestoneAndTheRelicBlessing()
    {
        // Stage 21 reaches the first milestone (stage 20): 12 for the distance and 10 for the milestone,
        // and a blessing of +50 % relics at the next light up makes it 33.
        BootAt(205);
        // 12 for the distance + 10 for the milestone = 22; with +50% it is 22 * 1.5 = 33.
        Assert.Equal(22, Prestige.GetTotalRelicGain());
        GlobalStatsManager.Instance.UpdateStats(Stat.Type.PrestigeBonusExtraAeroliteAfterLightUp, 50);
        Assert.Equal(33, Prestige.GetTotalRelicGain());
        GlobalStatsManager.Instance.UpdateStats(Stat.Type.PrestigeBonusExtraAeroliteAfterLightUp, -50);

        // The milestone is paid once: the next one asks for stage 30. (Slot 1 rolls a tier 1 blessing, none of relics.)
        Prestige.prestigeSettings.tier1Chances = new[] { 100, 0, 0 };
        // The prestige pays 22 relics and moves the reward level to 1, so at the same progress
        // only the 12 for distance remain.
        Play(StartPrestige + "wait 4\nclick " + Overlay + "/m_continueButton OnClickContinue\nwait 1\n");
        Assert.Equal(22, (int)PlayerManager.Instance.m_relic);
        Assert.Equal(1, (int)PlayerManager.Instance.m_prestigeRewardLevel);
        PlayerManager.Instance.m_progress = 205;
        Assert.Equal(12, Prestige.GetTotalRelicGain());
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void BlessingsAndCountersAreSavedAlsoInTheMiddleOfAPrestige()
    {
        BootAt(155, 100);
        // Restarting right after the confirm saves in the middle of the rebirth, before the
        // overlay has rolled.
        Play(StartPrestige);
        Restart();
        // The rebirth comes back: its overlay rolls the base slot again and the rebirth ends as usual.
        Assert.True(Prestige.isPrestiging);
        Assert.True(GameObject.Find(Overlay));
        string screen = Play("wait 4\nscreen\n");
        Assert.True(Blessings.ContainsKey(1));
        Assert.DoesNotContain(Overlay + "/m_basePanel/descriptionText: Unlock", screen);

        // The Divine Tiara paid in the rebirth opens the extra slot; its purchase saves (with the reroll
        // counter) before the slot's roll, so the rebirth loaded from that save rolls it.
        Play("click " + Overlay + "/m_basePanel/rerollButtonObj OnClickReroll\nwait 2\n");
        IAPAgent.Instance.m_payNextPurchase = true;
        ShopManager.Instance.RequestItemPurchase(ShopManager.Instance.GetPremiumShopItem(PremiumShopItem.PREMIUM_TYPE.DivineTiara), CloudSaveManager.Instance.UserId, null);
        Restart();
        Play("wait 4\n");
        // The reroll made before the purchase is kept, so the next one costs 20.
        Assert.Equal(20, Prestige.GetRerollCost(1));
        Assert.True(Blessings.ContainsKey(0) && Blessings.ContainsKey(1));
        Assert.True(StageManagerUI.Instance.m_prestigeOverlay.m_continueButton.gameObject.activeSelf);
        Play("click " + Overlay + "/m_basePanel/rerollButtonObj OnClickReroll\nwait 2\n"
            + "click " + Overlay + "/m_secondPanel/unlockButtonObj OnClickUnlock\nwait 2\n"
            + "click " + Overlay + "/m_continueButton OnClickContinue\nwait 1\n");
        // Continue pays the same 7 relics as a prestige from progress 155 elsewhere.
        Assert.Equal(7, (int)PlayerManager.Instance.m_relic);
        // A copy, so the check after the restart compares with the blessings held now.
        Dictionary<int, PrestigeBonusData> held = new Dictionary<int, PrestigeBonusData>(Blessings);
        int stats = StatsTotal();

        Restart();
        Assert.False(Prestige.isPrestiging);
        Assert.Equal(new[] { 0, 1, 2 }, Blessings.Keys.OrderBy(k => k));
        Assert.All(held, b => Assert.True(Blessings[b.Key].IsSameBonus(b.Value) && Blessings[b.Key].buffAmount == b.Value.buffAmount));
        Assert.Equal(stats, StatsTotal());
        Assert.Equal(7, (int)PlayerManager.Instance.m_relic);
        // The reroll counter and the slot unlock ended with the rebirth.
        Assert.Equal(10, Prestige.GetRerollCost(1));
        Assert.Empty(EngineLoop.Exceptions);
    }
}
