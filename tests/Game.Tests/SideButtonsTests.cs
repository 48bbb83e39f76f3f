/*
 * Drives the booted game through text scripts of commands (wait, tap, click, screen, quit) passed
 * to Run, then checks player gems and gold, the current monster and the screen dump Run returns.
 * Each test starts from GameSystem.Boot or BootWith, and each ends by asserting EngineLoop
 * collected no exceptions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SideButtonsTests : GameTest
{
    static int Gems => PlayerManager.Instance.m_gem;
    static BigNumber Gold => PlayerManager.Instance.m_gold;

    /// <summary>
    /// Builds a script of count taps at the same point, each followed by a 0.05 second wait;
    /// Taps(3) yields three tap and wait line pairs.
    /// </summary>
    static string Taps(int count)
    {
        return string.Concat(Enumerable.Repeat("tap 360 640\nwait 0.05\n", count));
    }

    [Fact]
    public void TheDailyMonsterComesAfterThirtyKillsAndPaysItsGemsOnceADay()
    {
        const string Summon = "click UI/m_dailyMonsterButtonUI SummonDailyMonster\nwait 3\n";
        BootWith("PLAYER_KEY", "m_progress", 52, "DAILY_MONSTER_KEY", "m_dailyProgress", 29);
        // The first summon click must leave a Normal monster, since 29 daily kills are below the
        // threshold.
        Run("wait 1.5\n" + Summon);
        Assert.Equal(MONSTER_TYPE.Normal, MonsterManager.Instance.CurrentMonster.m_monsterType);

        Run(Taps(20) + "wait 4\n" + Summon);
        Assert.Equal(MONSTER_TYPE.DailyBoss, MonsterManager.Instance.CurrentMonster.m_monsterType);
        int gems = Gems;
        Run(Taps(80) + "wait 4\n" + Summon);
        // Killing the daily boss pays 10 gems, and the monster reverts to Normal even after
        // another summon click.
        Assert.Equal(gems + 10, Gems);
        Assert.Equal(MONSTER_TYPE.Normal, MonsterManager.Instance.CurrentMonster.m_monsterType);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ADayBegunWhilePlayingShowsTheDailyLootButtonWhichPaysOnce()
    {
        GameSystem.Boot();
        // Moving the last reveal day back one day makes a new day begin while the game runs.
        DailyLootManager.Instance.m_lastRevealDay = DailyLootManager.Instance.m_lastRevealDay.AddDays(-1);
        Assert.Contains("UI/m_dailyLootRewardButtonUI/m_label: Daily loot", Run("wait 1.5\n" + Taps(5) + "wait 4\nscreen\n"));
        int gems = Gems;
        string screen = Run("click UI/m_dailyLootRewardButtonUI Reveal\nscreen\n");
        Assert.Equal(gems + 5, Gems);
        // After one reveal the button leaves the screen, so it cannot pay twice.
        Assert.DoesNotContain("m_dailyLootRewardButtonUI", screen);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheGoldBoostDoublesTheKillsGoldForAMinuteAndAClickDuringItAddsNothing()
    {
        const string Boost = "click UI/m_monsterGoldBoostBtnUI StartMonsterGoldBoost\n";
        BootWith("PLAYER_KEY", "m_progress", 52);
        BigNumber gold = Gold;
        Run("wait 1.5\n" + Taps(20) + "wait 4\n");
        Assert.Equal(gold + 6, Gold);
        // The second Boost click falls inside the running minute; 20 boosted taps bring gold from
        // +6 to +19.
        Run(Boost + Taps(20) + "wait 4\n" + Boost);
        Assert.Equal(gold + 19, Gold);
        // After 56 more seconds the boost has ended, and the same 20 taps add 6 again, from +19 to
        // +25.
        Run("wait 56\n" + Taps(20) + "wait 4\n");
        Assert.Equal(gold + 25, Gold);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AfterTheFirstPrestigeTheGuildPackIsOfferedOnceAndComesBackWithItsTimer()
    {
        BootWith("PLAYER_KEY", "m_prestigeLevel", 1);
        string screen = Run("wait 1\nscreen\nclick UI/m_limitedOfferPopUp OnClickBuy\n");
        Assert.Contains("UI/m_limitedOfferPopUp/m_nameText: Guild Pack", screen);
        Assert.Contains("UI/m_guildPack1ButtonUI/m_timerText: 2:00:00", screen);
        Assert.Contains("popups: m_limitedOfferPopUp\n", screen);
        // OnClickBuy does not mark the pack bought here.
        Assert.False(ShopManager.Instance.GetLimitedTimeIAP("GUILD_PACK1_2019").m_bought);

        Run("wait 30\nquit\n");
        GameSystem.Boot();
        screen = Run("wait 1\nscreen\n");
        // The 30 seconds before quitting show up after the reboot, so the timer keeps counting
        // across restarts.
        Assert.Contains("UI/m_guildPack1ButtonUI/m_timerText: 1:59:2", screen);
        // The empty popup list shows the offer is not shown a second time.
        Assert.Contains("popups: \n", screen);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheBonusBirdWaitsHiddenUntilItsRoutineSendsIt()
    {
        BootWith("TUTORIAL_KEY", "m_currStep", 1);
        Assert.DoesNotContain("BonusBird", Run("wait 1.5\nscreen\ntap 360 640\nwait 2\n"));
        // Gold staying zero means no bird was tapped.
        Assert.Equal(BigNumber.ZERO, Gold);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
