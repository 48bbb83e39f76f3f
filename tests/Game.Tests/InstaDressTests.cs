/*
 * Tests the cam bird dress event. From stage 18, while the event is open, birds appear. Tapping
 * them earns cam points, which buy cam upgrades and outfits, and the grace date ends the event.
 * Prepare writes a player at a chosen stage with some gems, an optional saved event state, an
 * INSTA_DRESS_2018 event dated in days from now, and shared owned counts for dresses 12 to 15.
 * Each test then boots and plays through host commands. Event reads the live mission, SavedEvent
 * reads what the game saved, and FavCount reads or changes the store's counts as other players'
 * purchases would.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static GiftsTests;

public class InstaDressTests : GameTest
{
    /// <summary>
    /// A paid upgrade takes two presses of this button.
    /// </summary>
    const string Upgrade = "click UI/m_instaDressCamUpgradePopUp/m_upgradeButton OnClickUpgrade\n";
    /// <summary>
    /// Waits out the discovery pop-up that follows a paid upgrade, then clicks it away.
    /// </summary>
    const string Reveal = "wait 2.5\nclick UI/m_instaDressCamUpgDiscoverPopUp OnClick\n";

    /// <summary>A player at that stage with those gems, the event's save (none: a new event) and the event's window
    /// (days from now; none: no event on the server).</summary>
    void Prepare(int stage, int gems, string eventSave, double[] window)
    {
        DateTime wall = DateTime.UtcNow, game = GameNow();
        Dictionary<string, string> save = new Dictionary<string, string>
        {
            { "PLAYER_KEY", "{\"m_name\":\"Hero\",\"m_progress\":" + ((stage - 1) * 10 + 1) + ",\"m_gem\":" + gems + "}" }
        };
        // With no event save, the event starts as new.
        if (eventSave != null)
            save["EVENT_MISSION_SAVE"] = JsonConvert.SerializeObject(new Dictionary<string, string> { { "EvtInstaDress", eventSave } });
        // The server answers from the wall clock and the game from its own, which is never behind it.
        Func<double, string> day = d => Iso(d < 0 ? wall.AddDays(d) : game.AddDays(d));
        // Dates are in days from now, ordered start, end, grace; a null window puts no event in
        // the store.
        object[] events = window == null ? new object[0] : new object[]
        {
            new { objectId = "e1", eventCode = "INSTA_DRESS_2018", startDate = day(window[0]), endDate = day(window[1]), graceDate = day(window[2]) }
        };
        // Dresses 12 to 15, each of type 0 and type 1, start with an owned count of 10 * id +
        // type: body 12 at 120 and head 12 at 121.
        object[] favs = Enumerable.Range(12, 4).SelectMany(id => new[] { 0, 1 }.Select(type =>
            (object)new { objectId = "f" + id + type, dressId = id, dressType = type, ownedCount = 10 * id + type })).ToArray();
        GiftsTests.Prepare(m_dataDir, save, new { Event = events, InstagramFavDress = favs });
    }

    static string Started(int points, int level)
    {
        return "{\"m_eventCode\":\"INSTA_DRESS_2018\",\"m_playerCamPoints\":" + points + ",\"m_eventStarted\":true,\"m_camBirdLvl\":" + level + "}";
    }

    /// <summary>
    /// Started a day ago, it ends in five days, and its grace date is in seven.
    /// </summary>
    static readonly double[] Open = { -1, 5, 7 };

    static EvtInstaDress Event
    {
        get
        {
            EventMission mission;
            // Looked up by type on each use, so it returns the mission of the latest start.
            EventMissionManager.Instance.GetEventMission(EventMissionManager.EVENT_MISSION_TYPE.EvtInstaDress, out mission);
            return (EvtInstaDress)mission;
        }
    }

    /// <summary>Waits for the next cam bird and taps it where the screen shows it.</summary>
    static string TapBird()
    {
        string tap = null;
        // Waits up to 70 seconds, one second at a time, for a bird to be printed. The text printed
        // for the bird is then run as a command, which taps it where it stands.
        for (int i = 0; i < 70 && tap == null; i++)
            tap = Shown(Run("wait 1\nscreen\n"), "CamBirdContainer/CamBird(Clone)");
        return Run(tap + "\nwait 1\nscreen\n");
    }

    JObject SavedEvent()
    {
        // The event save maps each mission name to its own JSON string, so that string is parsed
        // again.
        return JObject.Parse((string)Saved(m_dataDir, "EVENT_MISSION_SAVE")["EvtInstaDress"]);
    }

    /// <summary>The shared owned count of a dress on the server; a count given is written there first.</summary>
    int FavCount(int dressId, int dressType, int count = -1)
    {
        string path = Path.Combine(m_dataDir, "parse-store.json");
        JObject store = JObject.Parse(File.ReadAllText(path));
        JToken fav = store["InstagramFavDress"].First(f => (int)f["dressId"] == dressId && (int)f["dressType"] == dressType);
        // The default of -1 only reads the count.
        if (count >= 0)
        {
            fav["ownedCount"] = count;
            File.WriteAllText(path, store.ToString());
        }
        return (int)fav["ownedCount"];
    }

    [Fact]
    public void AtStage18TheEventStartsAndTheFirstBirdTappedShowsTheIntro()
    {
        Prepare(18, 0, null, Open);
        GameSystem.Boot();
        Run("wait 14\n");
        // No bird has come yet, and the button stays hidden until the event starts.
        Assert.Null(UnityEngine.Object.FindObjectOfType<CamBird>());
        Assert.False(StageManagerUI.Instance.m_instaDressButtonUI.gameObject.activeSelf);

        string output = TapBird();
        Assert.Equal("popups: m_instaDressIntroOverlay", PopUps(output));
        // The first bird pays its point before the intro is closed.
        Assert.Equal(1, (int)Event.m_playerCamPoints);
        Run("click UI/m_instaDressIntroOverlay OnClick\n");
        Assert.True(StageManagerUI.Instance.m_instaDressButtonUI.gameObject.activeSelf);
        Assert.True((bool)SavedEvent()["m_eventStarted"]);
        Assert.Equal(1, (int)SavedEvent()["m_playerCamPoints"]);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void BelowStage18TheEventWaitsForProgress()
    {
        Prepare(17, 0, null, Open);
        GameSystem.Boot();
        Run("wait 20\n");
        Assert.Null(UnityEngine.Object.FindObjectOfType<CamBird>());

        PlayerManager.Instance.m_progress = 171;
        // Progress 171 is stage 18, and IsProgress makes the game check it; a bird then comes
        // within a tenth of a second.
        PlayerManager.Instance.IsProgress();
        Run("wait 0.1\n");
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<CamBird>());
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void BirdsPayByLevelAndEveryFifthSpawnOffersTheAdForTenTimesThePoints()
    {
        Prepare(18, 0, Started(0, 3), Open);
        GameSystem.Boot();
        Assert.True(StageManagerUI.Instance.m_instaDressButtonUI.gameObject.activeSelf);
        for (int i = 0; i < 4; i++)
            TapBird();
        // Level 3 birds pay 4 points each, so four taps make 16.
        Assert.Equal(16, (int)Event.m_playerCamPoints);
        Assert.Equal(16, (int)SavedEvent()["m_playerCamPoints"]);
        // The points fly to the button and hide there.
        Run("wait 0.5\n");
        Assert.Null(UnityEngine.Object.FindObjectOfType<CamPointObject>());

        string output = TapBird();
        Assert.Equal("popups: m_instaDressAdsUI", PopUps(output));
        // The fifth spawn offers the ad instead of paying.
        Assert.Equal(16, (int)Event.m_playerCamPoints);
        output = Run("click UI/m_instaDressAdsUI/m_watchAdBtn OnClickWatchAds\nwait 1.1\nscreen\nclick UI/m_instaDressAdsUI/m_okAfterAdBtn OnClickOk\n");
        // Ten times the bird's 4 points.
        Assert.Equal("+40 cam points", Shown(output, "UI/m_instaDressAdsUI/m_receiveTxt"));
        Assert.Equal(56, (int)Event.m_playerCamPoints);

        // Spawning goes on after the ad.
        TapBird();
        Assert.Equal(60, (int)Event.m_playerCamPoints);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheCamUpgradeTakesGemsOnTheSecondPressUpToLevel5()
    {
        Prepare(18, 800, Started(0, 1), Open);
        GameSystem.Boot();
        Run("wait 1\n");
        int gems = PlayerManager.Instance.m_gem;
        string output = Run("click UI/m_instaDressButtonUI OnClick\nclick UI/m_instaDressUI/m_upgradeCamBirdBtn OnClickUpgradeCamBird\n" + Upgrade + "screen\n");
        // The first press only turns the button to Confirm and takes nothing.
        Assert.Equal("Confirm", Shown(output, "UI/m_instaDressCamUpgradePopUp/m_upgradeButton/m_text"));
        Assert.Equal(gems, (int)PlayerManager.Instance.m_gem);

        output = Run(Upgrade + "screen\n");
        Assert.Equal("popups: m_instaDressUI > m_instaDressCamUpgradePopUp > m_instaDressCamUpgDiscoverPopUp", PopUps(output));
        Assert.Equal(2, (int)Event.m_camBirdLvl);
        // Level 2 costs 50 gems.
        Assert.Equal((gems - 50).ToString(), Shown(output, "UI/m_menuUI/m_gemPanel/m_text"));

        // Each upgrade asks again: 100 for level 3, 200 for level 4, 400 for level 5.
        output = Run(Reveal + Upgrade + "screen\n");
        // After the reveal, a single press only asks again, so gems are still 50 down.
        Assert.Equal(gems - 50, (int)PlayerManager.Instance.m_gem);
        Run(Upgrade + Reveal + Upgrade + Upgrade + Reveal + Upgrade + Upgrade + Reveal);
        Assert.Equal(5, (int)Event.m_camBirdLvl);
        // The three later upgrades each take two presses and a reveal; in all 50 + 100 + 200 + 400
        // = 750 gems.
        Assert.Equal(gems - 750, (int)PlayerManager.Instance.m_gem);
        Assert.Equal("popups: m_instaDressUI", PopUps(Run("screen\n")));
        Run("click UI/m_instaDressUI/m_upgradeCamBirdBtn OnClickUpgradeCamBird\n");
        // At level 5 the max button replaces the upgrade button.
        Assert.True(StageManagerUI.Instance.m_instaDressCamUpgradePopUp.m_maxButton.activeSelf);
        Assert.False(StageManagerUI.Instance.m_instaDressCamUpgradePopUp.m_upgradeButton.gameObject.activeSelf);
        Assert.Equal(5, (int)SavedEvent()["m_camBirdLvl"]);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void WithoutEnoughGemsTheUpgradeTakesNothing()
    {
        Prepare(18, 30, Started(0, 1), Open);
        GameSystem.Boot();
        Run("wait 1\n");
        int gems = PlayerManager.Instance.m_gem;
        string output = Run("click UI/m_instaDressButtonUI OnClick\nclick UI/m_instaDressUI/m_upgradeCamBirdBtn OnClickUpgradeCamBird\n" + Upgrade + Upgrade + "screen\n");
        // 30 gems are fewer than the 50 the first upgrade costs, so the confirming press opens the
        // not-enough-gems pop-up.
        Assert.EndsWith("m_notEnoughGemPopUp", PopUps(output));
        Assert.Equal(gems, (int)PlayerManager.Instance.m_gem);
        Assert.Equal(1, (int)Event.m_camBirdLvl);
    }

    [Fact]
    public void OutfitsAreRedeemedWithPointsOrBoughtWithTwoGemsPerMissingPoint()
    {
        Prepare(18, 500, Started(300, 1), Open);
        GameSystem.Boot();
        Run("wait 1\n");
        int gems = PlayerManager.Instance.m_gem;
        string output = Run("click UI/m_instaDressButtonUI OnClick\nclick UI/m_instaDressUI/m_itemContainer/Body12 OnClick\n"
            + "click UI/m_instaDressDetailUI/m_buttonGroup/m_bigRedeemButton OnClickRedeem\nwait 0.1\nscreen\n");
        Assert.Equal("popups: m_instaDressUI > m_avatarRewardUI", PopUps(output));
        Assert.True(AvatarManager.Instance.GetDress(12, DressData.DRESS_TYPE.Body).m_owned);
        // The body piece costs 200, so 300 points leave 100.
        Assert.Equal("100", Shown(output, "UI/m_instaDressUI/m_camPointTxt/m_text"));
        Assert.Equal("Owned", Shown(output, "UI/m_instaDressUI/m_itemContainer/Body12/m_ownedTxt"));
        // The shared count goes from 120 to 121.
        Assert.Equal(121, FavCount(12, 0));

        // 150 points for the head piece: 50 missing make 100 gems, and the points go too.
        output = Run("click UI/m_avatarRewardUI OnClickClose\nclick UI/m_instaDressUI/m_itemContainer/Head12 OnClick\n"
            + "click UI/m_instaDressDetailUI/m_buttonGroup/m_redeemButton OnClickRedeem\n"
            + "click UI/m_instaDressDetailUI/m_buttonGroup/m_buyNowButton OnClickBuyNow\nclick UI/m_avatarRewardUI OnClickClose\nscreen\n");
        // With too few points the plain redeem button's collider is off, so the click reports it
        // and Buy Now is used.
        Assert.Contains("error: not clickable (its collider is off): UI/m_instaDressDetailUI/m_buttonGroup/m_redeemButton", output);
        Assert.True(AvatarManager.Instance.GetDress(12, DressData.DRESS_TYPE.Head).m_owned);
        Assert.Equal("0", Shown(output, "UI/m_instaDressUI/m_camPointTxt/m_text"));
        Assert.Equal((gems - 100).ToString(), Shown(output, "UI/m_menuUI/m_gemPanel/m_text"));
        Assert.Equal(122, FavCount(12, 1));
        Assert.Equal(0, (int)SavedEvent()["m_playerCamPoints"]);

        // Other players' purchases show while the screen is open.
        FavCount(15, 0, 155);
        output = Run("wait 91\nscreen\n");
        // After the 91-second wait, the open screen shows the count changed in the store.
        Assert.Equal("155 owned", Shown(output, "UI/m_instaDressUI/m_itemContainer/Body15/m_favCountTxt"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void UntilTheGraceDateOutfitsAreRedeemedThenTheLastChanceShowsOnceAndTheEventQuits()
    {
        // Ended yesterday: no more birds, but the button and the outfits stay till the grace date.
        Prepare(18, 0, Started(200, 1), new double[] { -5, -1, 3 });
        GameSystem.Boot();
        Assert.Equal("popups: ", PopUps(Run("wait 20\nscreen\n")));
        string output = Run("click UI/m_instaDressButtonUI OnClick\nclick UI/m_instaDressUI/m_itemContainer/Body12 OnClick\n"
            + "click UI/m_instaDressDetailUI/m_buttonGroup/m_bigRedeemButton OnClickRedeem\nwait 0.1\nscreen\n");
        Assert.Equal("popups: m_instaDressUI > m_avatarRewardUI", PopUps(output));
        // A grace date three days ahead of the game clock, read after the test's waits, shows as 2
        // days left.
        Assert.Equal("2 days left", Shown(output, "UI/m_instaDressUI/m_remainingDayTxt"));
        Assert.True(AvatarManager.Instance.GetDress(12, DressData.DRESS_TYPE.Body).m_owned);
        Assert.Null(UnityEngine.Object.FindObjectOfType<CamBird>());

        // Grace ended yesterday with 14 points unspent, so the screen opens by itself with the
        // last-chance text.
        Prepare(18, 0, Started(14, 1), new double[] { -5, -3, -1 });
        GameSystem.Boot();
        output = Run("wait 1\nscreen\n");
        Assert.Equal("popups: m_instaDressUI", PopUps(output));
        Assert.NotNull(Shown(output, "UI/m_instaDressUI/m_lastChanceTxt"));
        Assert.Equal("14", Shown(output, "UI/m_instaDressUI/m_camPointTxt/m_text"));
        Run("click UI/m_instaDressUI OnClickClose\n");
        Assert.False(StageManagerUI.Instance.m_instaDressButtonUI.gameObject.activeSelf);
        // The saved flag keeps the last chance from showing again, as the next start checks.
        Assert.True((bool)SavedEvent()["m_shownLastChance"]);

        GameSystem.Boot();
        Assert.Equal("popups: ", PopUps(Run("wait 1\nscreen\n")));
        Assert.False(StageManagerUI.Instance.m_instaDressButtonUI.gameObject.activeSelf);

        // A new player after the grace date: the event quits at once.
        Prepare(18, 0, null, new double[] { -5, -3, -1 });
        GameSystem.Boot();
        Assert.Equal("popups: ", PopUps(Run("wait 16\nscreen\n")));
        Assert.Null(UnityEngine.Object.FindObjectOfType<CamBird>());
        // A new player past the grace date gets the flag too, so nothing shows later.
        Assert.True((bool)SavedEvent()["m_shownLastChance"]);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
