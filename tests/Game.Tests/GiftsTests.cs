/*
 * Tests gifts and events that the game fetches from a store file of server objects in the test's
 * data folder. Prepare writes that folder before the game starts: a user id, an optional save, and
 * the store. Tests then boot, drive the game through host commands, and read the printed screen.
 * Shown and PopUps pick values out of that printed screen, and Saved reads one key back from the
 * save the game wrote. Prepare, Iso, GameNow, Shown, PopUps and Saved are internal and static so
 * that other test classes can reuse them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class GiftsTests : GameTest
{
    /// <summary>
    /// Written to user-id.txt and set as the userId of every gift built by Gift, so user gifts
    /// belong to the player the game loads.
    /// </summary>
    internal const string UserId = "a1b2c3d4e5f6";
    /// <summary>
    /// A one-item gift list; the first test shows type 1 with amount 50 as "Gem x50", and claiming
    /// it adds 50 gems.
    /// </summary>
    const string GemGift = "[{\"m_type\":1,\"m_amount\":50}]";
    /// <summary>
    /// Type 2 with amount 3: after it is claimed, body dress 3 is owned in the first test.
    /// </summary>
    const string DressGift = "[{\"m_type\":2,\"m_amount\":3}]";

    /// <summary>A save of the given keys (the others load their defaults), the user id, and the server's objects.</summary>
    internal static void Prepare(string dataDir, Dictionary<string, string> save, object store)
    {
        // GameTest only picks the folder's path, so the folder is created here before any file is
        // written into it.
        Directory.CreateDirectory(dataDir);
        File.WriteAllText(Path.Combine(dataDir, "user-id.txt"), UserId);
        // With a null save, no save.json is written and the game starts from its defaults;
        // otherwise each key's JSON string goes under m_data with the current version.
        if (save != null)
            File.WriteAllText(Path.Combine(dataDir, "save.json"), JsonConvert.SerializeObject(new { m_version = (int)VersionData.CURRENT, m_data = save }));
        // Each property of the store object becomes a class of server objects, such as GlobalGift,
        // UserGift or Event.
        File.WriteAllText(Path.Combine(dataDir, "parse-store.json"), JsonConvert.SerializeObject(store));
    }

    internal static string Iso(DateTime time)
    {
        // The time is not converted, so it should already be UTC; 2020-01-01 at midnight prints as
        // 2020-01-01T00:00:00.000Z, the default date in Gift.
        return time.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
    }

    /// <summary>The game's clock as it will be at the next start (it never goes back within a run of the tests).</summary>
    internal static DateTime GameNow()
    {
        // Read from the running TimeManager, not from DateTime.UtcNow, so tests can date server
        // objects by the clock the game will judge them with.
        return MonoSingleton<TimeManager>.Instance.ServerUtcTime;
    }

    internal static string Shown(string output, string path)
    {
        // The last match wins, so when one output holds several screens the latest value is read;
        // a path that was never printed gives null.
        return output.Split('\n').Where(l => l.StartsWith(path + ": ")).Select(l => l.Substring(path.Length + 2)).LastOrDefault();
    }

    internal static string PopUps(string output)
    {
        // Last throws when no popups line was printed, so the commands given must include a
        // screen.
        return output.Split('\n').Last(l => l.StartsWith("popups:"));
    }

    internal static JObject Saved(string dataDir, string key)
    {
        JObject save = JObject.Parse(File.ReadAllText(Path.Combine(dataDir, "save.json")));
        // Each m_data value is itself a JSON string, so it is parsed a second time to reach the
        // key's fields.
        return JObject.Parse((string)save["m_data"][key]);
    }

    static object Gift(string id, string message, string content, string created = "2020-01-01T00:00:00.000Z")
    {
        // Not yet delivered and dated 2020 by default; passing a later created date lets a test
        // place the gift after the last check.
        return new { objectId = id, createdAt = created, userId = UserId, messageKey = message, giftData = content, delivered = false };
    }

    /// <summary>The gift button's press, after the pre-register reward was claimed.</summary>
    static string PressGiftButton()
    {
        StageManagerUI.Instance.m_preRegisterGiftButtonUI.OnClickGift();
        // The short wait lets the pop-up open before the screen is printed.
        return Run("wait 0.1\nscreen\n");
    }

    /// <summary>A save where the pre-register reward was claimed (and global gifts were last checked then).</summary>
    static Dictionary<string, string> Claimed(DateTime lastCheck = default(DateTime))
    {
        // The default lastCheck is DateTime.MinValue, which Iso prints as
        // 0001-01-01T00:00:00.000Z, so every gift counts as made after it.
        return new Dictionary<string, string> { { "GIFT_SAVE", "{\"m_lastGlobalGiftCheckTime\":\"" + Iso(lastCheck) + "\",\"m_preRegisterClaim\":true,\"m_globalGiftSaveId\":[]}" } };
    }

    [Fact]
    public void GiftsAreFetchedAtStartShownClaimedAndNotGivenAgain()
    {
        Prepare(m_dataDir, Claimed(), new
        {
            GlobalGift = new[] { Gift("g1", "gift_welcome", GemGift) },
            UserGift = new[] { Gift("u1", "gift_sorry", DressGift) }
        });
        GameSystem.Boot();
        string output = Run("wait 1\nscreen\n");
        // Gems before any claim, the baseline for the +50 check below.
        int gems = int.Parse(Shown(output, "UI/m_menuUI/m_gemPanel/m_text"));

        // The global gift comes first, then the user's.
        output = PressGiftButton();
        Assert.Equal("popups: m_giftUI", PopUps(output));
        Assert.Equal("Welcome! Here is a gift for you.", Shown(output, "UI/m_giftUI/m_messageTxt"));
        Assert.Equal("Gem x50", Shown(output, "UI/m_giftUI/m_contentTxt"));
        // The two-second wait lets the menu's gem counter show the new total.
        output = Run("click UI/m_giftUI OnClickClaim\nwait 2\nscreen\n");
        Assert.Equal((gems + 50).ToString(), Shown(output, "UI/m_menuUI/m_gemPanel/m_text"));
        Assert.Equal(gems + 50, (int)PlayerManager.Instance.m_gem);

        Assert.Equal("gift_sorry", Shown(PressGiftButton(), "UI/m_giftUI/m_messageTxt"));
        output = Run("click UI/m_giftUI OnClickClaim\nwait 0.1\nscreen\n");
        Assert.Equal("popups: ", PopUps(output));
        Assert.True(AvatarManager.Instance.GetDress(3, DressData.DRESS_TYPE.Body).m_owned);
        Assert.False(GiftManager.Instance.GiftAvailable);
        // The claimed global gift's id is no longer kept; the next test shows that ids of gifts
        // fetched but not claimed stay in this list.
        Assert.Empty(Saved(m_dataDir, "GIFT_SAVE")["m_globalGiftSaveId"]);
        Assert.Empty(EngineLoop.Exceptions);

        // Claimed gifts are not fetched again; the button then opens nothing.
        GameSystem.Boot();
        Assert.False(GiftManager.Instance.GiftAvailable);
        Assert.Equal("popups: ", PopUps(PressGiftButton()));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AGlobalGiftFetchedButNotClaimedComesBackOnceAfterARestart()
    {
        Prepare(m_dataDir, Claimed(), new { GlobalGift = new[] { Gift("g1", "gift_welcome", GemGift) } });
        GameSystem.Boot();
        Run("wait 1\nquit\n");
        // Only quitting saves here, and g1 was fetched but not claimed.
        Assert.Equal(new[] { "g1" }, Saved(m_dataDir, "GIFT_SAVE")["m_globalGiftSaveId"].ToObject<string[]>());

        // A later check would not find it by date: the saved id brings it back, and it is listed once.
        GameSystem.Boot();
        Run("wait 1\nquit\n");
        Assert.Single(GiftManager.Instance.m_globalGiftDataList);
        // The id stays saved because the gift is still not claimed.
        Assert.Equal(new[] { "g1" }, Saved(m_dataDir, "GIFT_SAVE")["m_globalGiftSaveId"].ToObject<string[]>());
    }

    [Fact]
    public void OnlyGiftsMadeAfterTheLastCheckAreNew()
    {
        DateTime now = GameNow();
        // The last check was two days before the game clock. The gift "old" keeps the 2020 date,
        // and "new" is dated one day before now, so only "new" falls after the check.
        Prepare(m_dataDir, Claimed(now.AddDays(-2)), new
        {
            GlobalGift = new[] { Gift("old", "gift_old", GemGift), Gift("new", "gift_new", GemGift, Iso(now.AddDays(-1))) }
        });
        GameSystem.Boot();
        Assert.Equal(new[] { "new" }, GiftManager.Instance.m_globalGiftDataList.Select(g => g.m_id));
    }

    [Fact]
    public void ActiveEventsAreLoadedAtStartAndAnsweredFromTheGameClock()
    {
        // Dates that must have passed use the wall clock, and dates that must still be ahead use
        // the game clock, so each one lies on the same side by either clock.
        DateTime wall = DateTime.UtcNow, game = GameNow();
        Prepare(m_dataDir, null, new
        {
            Event = new[]
            {
                new { objectId = "e1", eventCode = "RUNNING", startDate = Iso(wall.AddDays(-1)), endDate = Iso(game.AddDays(2)), graceDate = Iso(game.AddDays(4).AddHours(1)) },
                new { objectId = "e2", eventCode = "IN_GRACE", startDate = Iso(wall.AddDays(-3)), endDate = Iso(wall.AddHours(-1)), graceDate = Iso(game.AddDays(1)) },
                new { objectId = "e3", eventCode = "OVER", startDate = Iso(wall.AddDays(-3)), endDate = Iso(wall.AddDays(-2)), graceDate = Iso(wall.AddHours(-1)) },
                new { objectId = "e4", eventCode = "LATER", startDate = Iso(game.AddDays(1)), endDate = Iso(game.AddDays(2)), graceDate = Iso(game.AddDays(3)) }
            }
        });
        GameSystem.Boot();
        GameEventManager events = GameEventManager.Instance;
        Assert.True(events.IsEventLoadingComplete);
        Assert.True(events.CheckEventIsActive("RUNNING"));
        // The remaining days match the whole days left to the grace date (four days and an hour),
        // not to the end date two days ahead.
        Assert.Equal(4, events.GetEvent("RUNNING").RemainingDay);
        // OVER's grace date has passed and LATER has not started, so GetEvent returns null for
        // both.
        Assert.Null(events.GetEvent("OVER"));
        Assert.Null(events.GetEvent("LATER"));

        // Ended but within its grace period; the active check keeps it till the grace date.
        Assert.True(events.CheckEventIsActiveBeforeGracePeriod("IN_GRACE"));
        Assert.False(events.CheckEventIsActive("IN_GRACE"));
        Assert.True(events.CheckEventIsActiveBeforeGracePeriod("IN_GRACE"));

        List<string> status = new List<string>();
        events.CheckEventStatus("RUNNING", s => status.Add("RUNNING " + s));
        events.CheckEventStatus("OVER", s => status.Add("OVER " + s));
        // The status callbacks run only during frames, so they are checked after the wait, in the
        // order the calls were made.
        Run("wait 0.1\n");
        Assert.Equal(new[] { "RUNNING True", "OVER False" }, status);
    }

    [Fact]
    public void WithoutAConnectionNothingIsFetchedAndTheGameGoesOn()
    {
        Prepare(m_dataDir, Claimed(), new
        {
            GlobalGift = new[] { Gift("g1", "gift_welcome", GemGift) },
            Event = new[] { new { objectId = "e1", eventCode = "RUNNING", startDate = "2000-01-01T00:00:00.000Z", endDate = "2100-01-01T00:00:00.000Z", graceDate = "2100-01-01T00:00:00.000Z" } }
        });
        // Set after Prepare and before Boot so the start sees no network; GameTest's constructor
        // makes the network reachable for every other test.
        Application.internetReachability = NetworkReachability.NotReachable;
        GameSystem.Boot();
        string output = Run("wait 1\ntap 360 640\nwait 1\nscreen\n");
        Assert.False(GiftManager.Instance.GiftAvailable);
        Assert.False(GiftManager.Instance.LoadedGlobalGift);
        // Loading still completes with nothing fetched, so no event is active.
        Assert.True(GameEventManager.Instance.IsEventLoadingComplete);
        Assert.False(GameEventManager.Instance.CheckEventIsActive("RUNNING"));
        Assert.Equal("popups: ", PopUps(PressGiftButton()));
        Assert.NotNull(Shown(output, "UI/m_healthBar/m_text"));
        Assert.Empty(EngineLoop.Exceptions);
    }
}
