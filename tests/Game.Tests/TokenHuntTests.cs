/*
 * Tests the token hunt mini-game through the host's text commands. BootAway edits the saved player
 * and hunt to fake time away and rounds already played, then boots again, and TapLumi finds Lumi
 * in each new `screen` dump before tapping her. The tests then check the meter, gold, beans, the
 * play timer, the uploaded token row, the saved member and the button's texts. Each test ends by
 * checking that the engine loop caught no exceptions.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Parse;
using UnityEngine;
using Xunit;

/// <summary>The token hunt mini-game.</summary>
public class TokenHuntTests : EventTest
{
    /// <summary>
    /// Prefix of the live-ops button's lines in the `screen` dump; assertions append a field and
    /// value, as in "m_progressTxt: 20%".
    /// </summary>
    const string Button = "UI/m_leftPanel/m_liveOpsButtonUI/";
    /// <summary>
    /// Read from the singleton on each use, so the instance made by the latest boot is the one
    /// checked.
    /// </summary>
    static LiveOpsTokenHunt TokenHunt { get { return ManagerBase<LiveOpsTokenHunt>.Instance; } }
    static LiveOpsMiniGame Game { get { return TokenHunt.m_miniGame; } }

    /// <summary>The token hunt runs; the player comes back after that many seconds away, with that save of
    /// the hunt (its rounds played), and Lumi comes in if the time away filled the meter.</summary>
    void BootAway(int secondsAway, int roundsPlayed = 0)
    {
        Boot(LiveOpsTokenHunt.EVENT_CODE);
        Run("quit\n");
        JObject save = JObject.Parse(File.ReadAllText(Path.Combine(m_dataDir, "save.json")));
        JObject player = JObject.Parse((string)save["m_data"]["PLAYER_KEY"]);
        // Moving the last login back makes the next boot count the gap as time away, e.g. 100 s at
        // 0.2 a second gives 20 of the 100.
        player["m_lastLoginDate"] = ((DateTime)player["m_lastLoginDate"]).AddSeconds(-secondsAway);
        save["m_data"]["PLAYER_KEY"] = player.ToString();
        JObject hunt = JObject.Parse((string)save["m_data"]["LiveOpsTokenHunt"]);
        // Ties the saved hunt to the event code booted above.
        hunt["m_eventId"] = "event" + LiveOpsTokenHunt.EVENT_CODE;
        // The bonus test passes 2, so the round it plays is the bonus round.
        hunt["m_roundCount"] = roundsPlayed;
        save["m_data"]["LiveOpsTokenHunt"] = hunt.ToString();
        File.WriteAllText(Path.Combine(m_dataDir, "save.json"), save.ToString());
        GameSystem.Boot();
        // The charge test's range of 20.2 to 20.3 allows for the second played after this boot.
        Run("wait 2\n");
    }

    /// <summary>Taps Lumi where `screen` shows her, n times, each after her dash.</summary>
    static string TapLumi(int times)
    {
        string output = "";
        for (int i = 0; i < times; i++)
            output += Run(TapOn(Run("screen\n"), "RainbowLumi(Clone)") + "wait 0.5\n");
        return output;
    }

    [Fact]
    public void TheMeterChargesFromTimeAwayFromTapsAndFromEachSecond()
    {
        BootAway(100);
        // 0.2 a second: 100 s away give 20 of 100, and each whole second played since 0.2 more.
        Assert.InRange((float)Game.ChargeProgress, 20.2f, 20.3f);
        Assert.Contains(Button + "m_progressTxt: 20%", Run("screen\n"));
        float charge = Game.ChargeProgress;
        // One tap adds exactly 1 to the meter.
        Run("tap 480 490\n");
        Assert.Equal(charge + 1f, Game.ChargeProgress, 3);
        Run("wait 5\n");
        // Five seconds at 0.2 a second add the second point.
        Assert.Equal(charge + 2f, Game.ChargeProgress, 3);
        Assert.Contains(Button + "m_progressTxt: 22%", Run("screen\n"));
        Assert.DoesNotContain("RainbowLumi(Clone): tap", Run("screen\n"));

        // Disabled and enabled again, the mini-game still charges from taps.
        Game.gameObject.SetActive(false);
        Game.gameObject.SetActive(true);
        charge = Game.ChargeProgress;
        Run("tap 480 490\n");
        Assert.Equal(charge + 1f, Game.ChargeProgress, 3);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AFullMeterSendsLumiAndATapOnHerScoresDropsGoldAndSpawnsABean()
    {
        // 600 s would give 120, but the meter shows no more than 100%.
        BootAway(600);
        Assert.Contains(Button + "m_progressTxt: 100%", Run("screen\n"));
        Assert.True(Game.IsGamePlayable);
        BigNumber gold = (BigNumber)Player.m_gold;
        Vector3 before = Game.BulbyTrans.position;
        TapLumi(1);
        // Each tap on Lumi pays exactly GetBulbyStardust.
        Assert.Equal(gold + TokenHunt.GetBulbyStardust, (BigNumber)Player.m_gold);
        Assert.Single(Game.GetComponentsInChildren<Bean>());
        Assert.True(Game.m_gameplayTimer.CountDownStarted);

        // She dashes away and keeps inside the walls.
        for (int i = 0; i < 5; i++)
        {
            Vector3 after = Game.BulbyTrans.position;
            Assert.NotEqual(before, after);
            Assert.InRange(after.x, -3.25f, 3.25f);
            Assert.InRange(after.y, -1.25f, 4.5f);
            before = after;
            TapLumi(1);
        }
        // One bean for each tap: the first plus five more.
        Assert.Equal(6, Game.GetComponentsInChildren<Bean>().Length);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void WhenThePlayTimeIsUpLumiLeavesTheBeansFlyHomeAndTheScoreIsUploadedOnce()
    {
        TextWriter log = Console.Error;
        StringWriter notifications = new StringWriter();
        // Notification lines are caught from standard error, where the log is written.
        Console.SetError(notifications);
        try
        {
            BootAway(600);
            TapLumi(2);
            // Eleven seconds outlast the play time started by the first tap.
            string screen = Run("wait 11\nscreen\n");
            Assert.Contains("RainbowLumi(Clone): off the screen", screen);
            Assert.Contains(Button + "m_tokenTxt: 2", screen);
            Assert.Contains(Button + "m_progressTxt: 0%", screen);
            Assert.Empty(Game.GetComponentsInChildren<Bean>());
            Assert.False(Game.IsGamePlayable);
            // Two taps score 2, on the server row and in the save alike.
            Assert.Equal(2, ParseServer.Find("TokenHuntMember").Single().Get<int>("token"));
            Assert.Equal(2, (int)JObject.Parse((string)Save()["LiveOpsTokenHunt"])["m_member"]["m_token"]);

            // The meter fills again in some 510 s; the next round adds to the uploaded tokens, and
            // the end-of-event notification was set once.
            Run("wait 520\n");
            TapLumi(1);
            Run("wait 11\n");
            // The one new tap adds to the 2 already uploaded, so the single row now holds 3.
            Assert.Equal(3, ParseServer.Find("TokenHuntMember").Single().Get<int>("token"));
            // Only one end-of-event notification line may appear over both rounds.
            Assert.Single(notifications.ToString().Split('\n'), l => l.StartsWith("[NOTIFICATION] LIVE_OPS_EVENT_END"));
        }
        finally
        {
            // Standard error is put back even when an assertion fails.
            Console.SetError(log);
        }
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ABonusRoundMultipliesTheScoreAndRanksUpTheButton()
    {
        BootAway(600, 2);
        // The bonus round's first tap offers the bonus; the taps after its OK count three times.
        string screen = TapLumi(1);
        Assert.Contains("UI/m_liveOpsBonusPopUp/m_multiplierTxt: x3", Run("screen\n"));
        // The play timer waits until the bonus is accepted.
        Assert.False(Game.m_gameplayTimer.CountDownStarted);
        Run("click UI/m_liveOpsBonusPopUp/m_okBtn OnClickOk\n");
        // A server row of 45 tokens is seeded first; the two tripled taps add 6, giving 51.
        ParseObject row = new ParseObject("TokenHuntMember");
        row["eventId"] = TokenHunt.m_eventId;
        row["userId"] = MonoSingleton<CloudSaveManager>.Instance.UserId;
        row["token"] = 45;
        ParseServer.Save(row);
        TapLumi(2);
        Assert.Equal(6, Game.GetComponentsInChildren<Bean>().Length);
        screen = Run("wait 11\nscreen\n");
        Assert.Equal(51, ParseServer.Find("TokenHuntMember").Single().Get<int>("token"));
        Assert.Contains(Button + "m_tokenTxt: 51", screen);
        // As the only member, the player ranks 1st, and the button's icon follows that rank.
        Assert.Equal(1, TokenHunt.MyMember.m_rank);
        Assert.Equal("liveops_rank_1", StageManagerUI.Instance.m_liveOpsButtonUI.m_rankIcon.CurrentSprite.name);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
