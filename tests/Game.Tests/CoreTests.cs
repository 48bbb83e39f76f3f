/*
 * Drives the booted game through text command scripts (taps, waits, clicks, screen dumps). It
 * checks the tap and kill loop, boss fights and limbo, saves and autosave, offline gold, coin
 * counting, global bonuses and golden monsters against the screen dumps and the managers' fields.
 * A test either boots a new game or first writes save.json with WriteSave, whose player string
 * Player builds, and only then calls GameSystem.Boot and Run. Shown reads a value back from the
 * last dump, and Health and Gold wrap two of its paths. All tests but the coin test end by
 * asserting that EngineLoop recorded no exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class CoreTests : GameTest
{
    /// <summary>
    /// The trailing newline lets this be concatenated straight into a script between other
    /// commands.
    /// </summary>
    const string BossButton = "click UI/m_winCountUI/m_bossButtonUI OnClick\n";

    /// <summary>Taps on the monster, each a few frames after the last (taps closer than 25 ms count once).</summary>
    static string Taps(int count)
    {
        // The 0.05 s wait after each tap keeps consecutive taps past the 25 ms threshold, so
        // Taps(4) gives four counted taps over 0.2 s.
        return string.Concat(Enumerable.Repeat("tap 360 640\nwait 0.05\n", count));
    }

    /// <summary>The text that the last `screen` of the output shows at the path.</summary>
    static string Shown(string output, string path)
    {
        // Keeps lines starting with the path plus ": ", strips that prefix and takes the last
        // match, so a later screen command wins over an earlier one; with no match it returns
        // null, which tests use to assert that something is hidden. For path "UI/x", the line
        // "UI/x: 5" yields "5".
        return output.Split('\n').Where(l => l.StartsWith(path + ": ")).Select(l => l.Substring(path.Length + 2)).LastOrDefault();
    }

    static string Health(string output) { return Shown(output, "UI/m_healthBar/m_text"); }
    static string Gold(string output) { return Shown(output, "UI/m_currencyUI/m_goldText"); }

    /// <summary>A save of the given keys (missing keys load their defaults).</summary>
    void WriteSave(string player, string creature = null, string stage = null)
    {
        // PLAYER_KEY is always written, while CREATURE_KEY and STAGE_KEY are written only when
        // given, so the others load their defaults.
        Dictionary<string, string> data = new Dictionary<string, string> { { "PLAYER_KEY", player } };
        if (creature != null) data["CREATURE_KEY"] = creature;
        if (stage != null) data["STAGE_KEY"] = stage;
        // CreateDirectory does nothing when the folder exists, so this is harmless on a second
        // save in the same test.
        Directory.CreateDirectory(m_dataDir);
        File.WriteAllText(Path.Combine(m_dataDir, "save.json"),
            JsonConvert.SerializeObject(new { m_version = (int)VersionData.CURRENT, m_data = data }));
    }

    /// <summary>
    /// Builds the player JSON by concatenation, and extra is spliced in verbatim before the closing
    /// brace, so it must begin with a comma. Player(9) gives
    /// {"m_name":"Hero","m_progress":9,"m_bossFight":false,"m_fightingBoss":false}.
    /// </summary>
    static string Player(int progress, bool bossFight = false, bool fightingBoss = false, string extra = "")
    {
        return "{\"m_name\":\"Hero\",\"m_progress\":" + progress + ",\"m_bossFight\":" + (bossFight ? "true" : "false")
            + ",\"m_fightingBoss\":" + (fightingBoss ? "true" : "false") + extra + "}";
    }

    JObject SavedPlayer()
    {
        JObject save = JObject.Parse(File.ReadAllText(Path.Combine(m_dataDir, "save.json")));
        // The PLAYER_KEY value is itself a JSON string inside the save, so it is cast to string
        // and parsed a second time.
        return JObject.Parse((string)save["m_data"]["PLAYER_KEY"]);
    }

    [Fact]
    public void ANewGameStartsAtTheFirstMonster()
    {
        // No WriteSave before Boot, so these checks see the defaults of a new game.
        GameSystem.Boot();
        string output = Run("wait 1.5\nscreen\n");
        Assert.Equal("0", Gold(output));
        Assert.Equal("Stage 1", Shown(output, "UI/m_stageIndicatorUI/m_stageText"));
        Assert.Equal("1/10", Shown(output, "UI/m_stageIndicatorUI/m_progressText"));
        Assert.Equal("10", Health(output));
        Assert.Equal("Hero", PlayerManager.Instance.m_name);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TapsHitTheMonsterAndItsDeathPaysAndBringsTheNext()
    {
        GameSystem.Boot();
        // One tap per frame: 16.7 ms apart, under the 25 ms the tap check asks for, so only the first counts.
        Assert.Equal("8", Health(Run("wait 1.5\ntap 360 640\ntap 360 640\ntap 360 640\nscreen\n")));
        // The leading 0.05 s keeps the first tap clear of the earlier ones. Health went 10 to 8 on
        // one tap, so these four taps at 2 each finish the monster, and after 3.5 s the next one
        // stands at full 10 with gold 2 and progress 2.
        string output = Run("wait 0.05\n" + Taps(4) + "screen\nwait 3.5\nscreen\n");
        Assert.Contains("Managers/TextManager/DamageText: 2\n", output);
        Assert.Equal("2", Gold(output));
        Assert.Equal("2/10", Shown(output, "UI/m_stageIndicatorUI/m_progressText"));
        Assert.Equal("10", Health(output));
        Assert.Equal(2, (int)PlayerManager.Instance.m_progress);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheStagesLastKillBringsTheBossWhoseDeathOpensTheNextStage()
    {
        // Progress 9 makes the coming kill the stage's last. Five taps at 2 each clear the 10
        // health and bring the 40-health boss.
        WriteSave(Player(9));
        GameSystem.Boot();
        string output = Run("wait 1.5\n" + Taps(5) + "wait 3.5\nscreen\n");
        Assert.True(PlayerManager.Instance.m_bossFight && PlayerManager.Instance.m_fightingBoss);
        Assert.Equal("Boss", Shown(output, "UI/m_stageIndicatorUI/m_progressText"));
        Assert.Equal("Leave", Shown(output, "UI/m_winCountUI/m_bossButtonUI/m_text"));
        Assert.Equal("40", Health(output));
        Assert.NotNull(Shown(output, "UI/m_bossTimerBar/m_text"));

        // Twenty taps at 2 each deal exactly the boss's 40.
        output = Run(Taps(20) + "wait 4\nscreen\n");
        Assert.Equal(11, (int)PlayerManager.Instance.m_progress);
        Assert.False(PlayerManager.Instance.m_bossFight);
        Assert.Equal("Stage 2", Shown(output, "UI/m_stageIndicatorUI/m_stageText"));
        Assert.Equal("13", Health(output));
        // 2 for the monster and 6 for the mini-boss, as the coins reach the counter.
        Assert.Equal("8", Gold(output));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ABossKillMovesToTheNextArea()
    {
        // Both boss flags set at progress 50 boot straight into a boss fight, whose health reads
        // 228.
        WriteSave(Player(50, true, true));
        GameSystem.Boot();
        Assert.Equal("228", Health(Run("wait 1.5\nscreen\n")));
        // 115 taps at 2 each deal 230, just over the 228.
        string output = Run(string.Concat(Enumerable.Repeat("tap 360 640\nwait 0.02\n", 115)) + "wait 6\nscreen\n");
        Assert.Equal(51, (int)PlayerManager.Instance.m_progress);
        Assert.Equal(AREA_TYPE.Area2, StageManager.Instance.m_currArea);
        Assert.Equal("Stage 6", Shown(output, "UI/m_stageIndicatorUI/m_stageText"));
        Assert.Equal("37", Health(output));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheTimeOutSendsTheBossToLimboAndTheBossButtonBringsItBack()
    {
        WriteSave(Player(10, true, true));
        GameSystem.Boot();
        // 33 s with no taps outlasts the boss timer.
        string output = Run("wait 33\nscreen\n");
        Assert.True(PlayerManager.Instance.TrapInLimbo);
        Assert.Equal("Fight boss", Shown(output, "UI/m_winCountUI/m_bossButtonUI/m_text"));
        Assert.Equal("10", Health(output));

        // A kill in limbo does not move on; the button pressed while the monster dies waits for the next one.
        output = Run(Taps(5) + BossButton + "wait 6\nscreen\n");
        Assert.Equal("2", Gold(output));
        Assert.Equal(10, (int)PlayerManager.Instance.m_progress);
        Assert.True(PlayerManager.Instance.m_fightingBoss);
        Assert.Equal("Leave", Shown(output, "UI/m_winCountUI/m_bossButtonUI/m_text"));
        Assert.Equal("40", Health(output));

        // During the fight the button leaves the boss; in limbo it brings it back.
        Assert.Equal("10", Health(Run(BossButton + "wait 3\nscreen\n")));
        Assert.True(PlayerManager.Instance.TrapInLimbo);
        Assert.Equal("40", Health(Run(BossButton + "wait 3\nscreen\n")));
        Assert.Equal(MONSTER_TYPE.MiniBoss, MonsterManager.Instance.CurrentMonster.m_monsterType);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AFullChargeBarFiresTheBeamOnTheNextTap()
    {
        // A saved charge count of 30 with no creature levels is enough for the next tap to fire
        // the beam. 228 minus the beam's 20 and the tap's 2 gives 206, and the count then reads 1.
        WriteSave(Player(50, true, true), "{\"m_levels\":[],\"m_chargeCount\":30}");
        GameSystem.Boot();
        string output = Run("wait 1.5\ntap 360 640\nwait 1\nscreen\n");
        // The beam's 2 x 10 and the tap's 2 from 228.
        Assert.Contains("Managers/TextManager/DamageText: 20\n", output);
        Assert.Equal("206", Health(output));
        Assert.Equal(1, CreatureManager.Instance.m_chargeCount);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheNextStartGoesOnFromTheSaveAndTheAutosaveKeepsTheGame()
    {
        // bossFight true with fightingBoss false loads in limbo. Gold is saved as the string
        // "100", and areaType 2 loads as Area3.
        WriteSave(Player(10, true, false, ",\"m_gold\":\"100\",\"m_gem\":7,\"m_relic\":3"), null,
            "{\"m_areaType\":2,\"m_transitionDist\":[0,0,0,0]}");
        GameSystem.Boot();
        string output = Run("wait 1.5\nscreen\n");
        Assert.Equal(AREA_TYPE.Area3, StageManager.Instance.m_currArea);
        Assert.Equal("100", Gold(output));
        // 7 saved and 5 of the day's loot.
        Assert.Equal("12", Shown(output, "UI/m_menuUI/m_gemPanel/m_text"));
        Assert.Equal("3", Shown(output, "UI/m_menuUI/m_relicPanel/m_text"));
        // Saved in limbo: a normal monster, the boss waits behind the button.
        Assert.Equal("Fight boss", Shown(output, "UI/m_winCountUI/m_bossButtonUI/m_text"));
        Assert.Equal("10", Health(output));

        // Frames without the host's closing quit (which saves): only the autosave writes the kill's gold.
        for (int i = 0; i < 5; i++)
        {
            // Input and EngineLoop are used directly here instead of Run. Five taps kill the
            // 10-health monster, and the 3.5 s lets its coins land, so m_gold reads 102 while the
            // file still holds 100.
            Input.Tap(new Vector2(360, 640));
            EngineLoop.RunSeconds(0.05f);
        }
        EngineLoop.RunSeconds(3.5f);
        Assert.Equal((BigNumber)102, (BigNumber)PlayerManager.Instance.m_gold);
        Assert.Equal("100", (string)SavedPlayer()["m_gold"]);
        // The next 120 s give the autosave time to write the 102.
        EngineLoop.RunSeconds(120f);
        Assert.Equal("102", (string)SavedPlayer()["m_gold"]);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheCreaturesEarnGoldWhileAwayAndTheReturnGoldPopUpPaysIt()
    {
        // Twenty hours back, past the 12-hour cap, in the round-trip "o" format.
        string away = ",\"m_lastLoginDate\":\"" + DateTime.UtcNow.AddHours(-20).ToString("o") + "\"";
        // A single creature slot at level 1 gives the 1 DPS in the formula below.
        WriteSave(Player(35, extra: away), "{\"m_levels\":[1]}");
        GameSystem.Boot();
        string output = Run("screen\n");
        // 12 hours at most: 43200 s x 1 DPS / 22 health x 4.1 gold (5% from the dress) = 7855.
        Assert.Equal("7.85K", Shown(output, "UI/m_returnGoldPopUp/m_goldText"));
        Assert.Contains("popups: m_returnGoldPopUp", output);

        // After collecting, the gold counter shows the 7855, the return-gold button is gone and
        // the pop-up list is empty.
        output = Run("click UI/m_returnGoldPopUp OnClickCollect\nwait 2\nscreen\n");
        Assert.Equal((BigNumber)7855, (BigNumber)PlayerManager.Instance.m_gold);
        Assert.Equal("7.85K", Gold(output));
        Assert.Null(Shown(output, "UI/m_returnGoldButtonUI/m_label"));
        Assert.Contains("popups: \n", output);

        // Without a creature nothing is earned: no pop-up, no button.
        WriteSave(Player(35, extra: away));
        GameSystem.Boot();
        output = Run("screen\n");
        Assert.Equal(BigNumber.ZERO, (BigNumber)PlayerManager.Instance.m_uncollectedOfflineGold);
        Assert.Null(Shown(output, "UI/m_returnGoldButtonUI/m_label"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AStartWithoutInternetLeavesTheTimeAwayToTheNextStart()
    {
        string away = ",\"m_lastLoginDate\":\"" + DateTime.UtcNow.AddHours(-20).ToString("o") + "\"";
        WriteSave(Player(35, extra: away), "{\"m_levels\":[1]}");
        // The first boot runs unreachable, and quit saves with nothing uncollected.
        Application.internetReachability = NetworkReachability.NotReachable;
        GameSystem.Boot();
        Run("wait 1\nquit\n");
        Assert.Equal(BigNumber.ZERO, (BigNumber)PlayerManager.Instance.m_uncollectedOfflineGold);

        // The second boot, with the network back, finds the same 20 hours away and pays the capped
        // 7855.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        GameSystem.Boot();
        Assert.Equal((BigNumber)7855, (BigNumber)PlayerManager.Instance.m_uncollectedOfflineGold);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheCoinsOfAKillAddUpToItsGoldOnTheCounter()
    {
        GameSystem.Boot();
        // 2 gold split into 3, 4 and 5 coins; after 2 s the displayed gold must match the real
        // gold, so no split loses or adds any.
        for (int coins = 3; coins <= 5; coins++)
        {
            // As MonsterManager.MonsterDied pays a kill: the gold, then its coins (Monster.SetFeyPrice).
            PlayerManager.Instance.AddGold(2, false);
            CurrencyManager.Instance.CreateCoinParticles(2, coins, Vector3.zero, StageManagerUI.Instance.m_currencyUI.m_currencyIcon);
            EngineLoop.RunSeconds(2f);
            Assert.Equal((BigNumber)PlayerManager.Instance.m_gold, (BigNumber)PlayerManager.Instance.m_displayGold);
        }
    }

    [Fact]
    public void GlobalBonusesRaiseTheTapsAndTheGold()
    {
        GameSystem.Boot();
        // 100% more tap damage turns the 2-damage tap into 4, leaving 10 - 4 = 6.
        GlobalStatsManager.Instance.m_allCreatureDamageIncrease = 100;
        GlobalStatsManager.Instance.m_allGoldReceivedIncrease = 100;
        // The first monster's gold was set as it came; the next one's has the bonus.
        Assert.Equal("6", Health(Run("wait 1.5\n" + Taps(1) + "screen\n")));
        // Two taps finish the first monster's 6, which pays the 2 set as it came. Three taps of 4
        // kill the next 10-health monster, which pays the doubled 4, so gold reaches 6.
        string output = Run(Taps(2) + "wait 3.5\n" + Taps(3) + "wait 3.5\nscreen\n");
        Assert.Equal("6", Gold(output));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void GoldenMonstersComeOnlyOnceUnlocked()
    {
        GameSystem.Boot();
        // Even with a huge chance, the monsters at the start of a new game stay normal.
        GlobalStatsManager.Instance.m_goldenMonsterChanceIncrease = 100000;
        Run("wait 1.5\n" + Taps(5) + "wait 3.5\n");
        Assert.Equal(MONSTER_TYPE.Normal, MonsterManager.Instance.CurrentMonster.m_monsterType);

        // From progress 21 on, the raised chance does bring golden monsters.
        WriteSave(Player(21));
        GameSystem.Boot();
        GlobalStatsManager.Instance.m_goldenMonsterChanceIncrease = 100000;
        string output = Run("wait 1.5\n" + Taps(9) + "wait 3.5\n" + Taps(9) + "wait 3.5\nscreen\n");
        Assert.Equal(MONSTER_TYPE.Golden, MonsterManager.Instance.CurrentMonster.m_monsterType);
        // A normal monster of level 3 pays 3, a golden one ten times as much.
        Assert.Equal("36", Gold(output));

        // A switch brings a golden monster whatever the roll.
        GlobalStatsManager.Instance.m_goldenMonsterChanceIncrease = -100;
        Run(Taps(9) + "wait 3.5\n");
        Assert.Equal(MONSTER_TYPE.Normal, MonsterManager.Instance.CurrentMonster.m_monsterType);
        MonsterManager.Instance.SwitchToGoldenMonster();
        Run("wait 3\n");
        Assert.Equal(MONSTER_TYPE.Golden, MonsterManager.Instance.CurrentMonster.m_monsterType);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
