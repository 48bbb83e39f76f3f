/*
 * EventTest boots the game with server events written to parse-store.json. It gives helpers that
 * read a flyer's tap command out of `screen`, collect components from all game objects, and read
 * the saved m_data. BonusEventsTests uses them to time the bonus bird, check what each bird type
 * pays, block the ad bird and pause every bird, and run the Rio carnival, Thanksgiving and Evmevan
 * Day birds and shops. Its last test lets IAPAgent pay one daily-gem purchase and follows the
 * diamond angel's delivery.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Parse;
using UnityEngine;
using Xunit;

/// <summary>A game started with server events, and the flyers' taps as `screen` shows them.</summary>
public abstract class EventTest : GameTest
{
    protected static PlayerManager Player { get { return ManagerBase<PlayerManager>.Instance; } }

    /// <summary>Starts the game with these events running on the server (begun yesterday, ending in ten days).</summary>
    protected void Boot(params string[] eventCodes)
    {
        Directory.CreateDirectory(m_dataDir);
        // Each code becomes an Event row whose objectId is "event" plus the code, with dates in
        // the round-trip "o" format. With no codes the Event array is empty.
        JArray events = new JArray(eventCodes.Select(code => new JObject
        {
            ["objectId"] = "event" + code, ["eventCode"] = code,
            ["startDate"] = DateTime.UtcNow.AddDays(-1).ToString("o"),
            ["endDate"] = DateTime.UtcNow.AddDays(10).ToString("o"),
            ["graceDate"] = DateTime.UtcNow.AddDays(12).ToString("o")
        }));
        File.WriteAllText(Path.Combine(m_dataDir, "parse-store.json"), new JObject { ["Event"] = events }.ToString());
        GameSystem.Boot();
    }

    /// <summary>The tap that `screen` shows for the flyer at that path.</summary>
    protected static string TapOn(string screen, string path)
    {
        // A line such as "World/BonusBird: tap 400 300" gives "tap 400 300\n": the path and ": "
        // are cut off (path.Length + 2), and a newline is added so the result is a Run command.
        // When there is no such line, Assert.NotNull fails the test.
        string line = screen.Split('\n').FirstOrDefault(l => l.StartsWith(path + ": tap "));
        Assert.NotNull(line);
        return line.Substring(path.Length + 2) + "\n";
    }

    protected static T[] All<T>() where T : Component
    {
        // Each game object EngineLoop lists is asked for a T, and the objects without one are
        // dropped.
        return EngineLoop.AllGameObjects().Select(go => go.GetComponent<T>()).Where(c => c != null).ToArray();
    }

    protected JToken Save()
    {
        // Only m_data is returned, and its values are themselves JSON strings, so readers parse
        // them again, as the Evmevan Day test does.
        return JObject.Parse(File.ReadAllText(Path.Combine(m_dataDir, "save.json")))["m_data"];
    }
}

/// <summary>The flying bonuses and the seasonal events.</summary>
public class BonusEventsTests : EventTest
{
    static BirdManager Birds { get { return ManagerBase<BirdManager>.Instance; } }

    static T Event<T>(EventMissionManager.EVENT_MISSION_TYPE type) where T : EventMission
    {
        EventMission eventMission;
        // GetEventMission fills eventMission through out; the cast to T throws when the mission it
        // holds is of another type.
        ManagerBase<EventMissionManager>.Instance.GetEventMission(type, out eventMission);
        return (T)eventMission;
    }

    [Fact]
    public void TheBonusBirdComesEachMinuteATapOnItPaysAndAnUntappedOneLeaves()
    {
        Boot();
        // At 59 s there is no bonus bird on screen; at 61 s one is flying. Its type is then forced
        // to Gold so the reward is known.
        Assert.DoesNotContain("BonusBird", Run("wait 59\nscreen\n"));
        string screen = Run("wait 2\nscreen\n");
        Assert.True(Birds.m_bird.IsAlive);
        Birds.m_bird.m_type = BirdManager.BIRD_TYPE.Gold;
        BigNumber gold = (BigNumber)Player.m_gold;

        // A tap beside the bird (the monster is hit) pays nothing; a tap on it pays and the bird goes.
        string[] onBird = TapOn(screen, "World/BonusBird").Split(' ');
        // onBird holds "tap", x and y, where y still ends in the newline TapOn added, so "wait
        // 0.1" starts its own line. The tap lands 150 to the right of the bird.
        Run("tap " + (float.Parse(onBird[1]) + 150f) + " " + onBird[2] + "wait 0.1\n");
        Assert.True(Birds.m_bird.IsAlive);
        Assert.Equal(gold, (BigNumber)Player.m_gold);
        Run(TapOn(Run("screen\n"), "World/BonusBird") + "wait 3\n");
        // The tapped Gold bird pays 10 times the current level's monster gold.
        Assert.Equal(gold + ManagerBase<MonsterManager>.Instance.GetCurrLevelMonsterGold() * 10, (BigNumber)Player.m_gold);
        Assert.False(Birds.m_bird.IsAlive);

        // The next comes a minute later and flies out of the screen in about 26 s.
        Run("wait 59\n");
        Assert.False(Birds.m_bird.IsAlive);
        Run("wait 2\n");
        Assert.True(Birds.m_bird.IsAlive);
        Run("wait 26\n");
        // An untapped bird leaves on its own within 26 s.
        Assert.False(Birds.m_bird.IsAlive);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void EachBirdTypePaysItsReward()
    {
        Boot();
        BigNumber monsterGold = ManagerBase<MonsterManager>.Instance.GetCurrLevelMonsterGold();
        // The types run in declared order. Each round waits 61 s so a new bird is flying, then
        // forces its type before the tap.
        foreach (BirdManager.BIRD_TYPE type in Enum.GetValues(typeof(BirdManager.BIRD_TYPE)))
        {
            string screen = Run("wait 61\nscreen\n");
            Birds.m_bird.m_type = type;
            BigNumber gold = (BigNumber)Player.m_gold;
            int gems = (int)Player.m_gem;
            Run(TapOn(screen, "World/BonusBird"));
            if (type == BirdManager.BIRD_TYPE.Gem)
            {
                // The gems are added at once; the pearls raise the shown count as they land.
                Assert.Equal(gems + 5, (int)Player.m_gem);
                Assert.Contains("m_gemPanel/m_text: " + gems + "\n", Run("screen\n"));
                Assert.Contains("m_gemPanel/m_text: " + (gems + 5) + "\n", Run("wait 3\nscreen\n"));
            }
            else
            {
                // The ad bird pays once the ad is watched (the ad stand-in reports it watched).
                Assert.Equal(gold + monsterGold * (type == BirdManager.BIRD_TYPE.Gold ? 10 : 50), (BigNumber)Player.m_gold);
                Assert.Equal(gems, (int)Player.m_gem);
                Run("wait 3\n");
            }
        }
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ATokenHuntRoundKeepsTheAdBirdAwayAndAPauseKeepsEveryBirdAway()
    {
        Boot();
        // SendBird is reached through EngineLoop.FindMethod and sends a new bird on each call. Any
        // stops at the first VideoAds bird, within at most thirty sends.
        var send = EngineLoop.FindMethod(typeof(BirdManager), "SendBird");
        Func<bool> adBirdAmongThirty = () => Enumerable.Range(0, 30).Any(i =>
        {
            send.Invoke(Birds, null);
            return Birds.m_bird.m_type == BirdManager.BIRD_TYPE.VideoAds;
        });
        Assert.True(adBirdAmongThirty());
        Birds.SetBlockAds(true);
        // With ads blocked, no VideoAds bird comes in thirty sends.
        Assert.False(adBirdAmongThirty());

        // A pause (the guild boss mode) takes the flying bird away and stops the wait for the next.
        Birds.SetPause(true);
        Assert.False(Birds.m_bird.IsAlive);
        Run("wait 120\n");
        Assert.False(Birds.m_bird.IsAlive);
        Birds.SetPause(false);
        // After SetPause(false), 61 s is enough for the next bird to fly.
        Run("wait 61\n");
        Assert.True(Birds.m_bird.IsAlive);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheRioBirdGivesFeathersAndTheShopSellsTheOutfitsForThem()
    {
        Boot("RIO_CARNIVAL_2019");
        EvtRioCarnival rio = Event<EvtRioCarnival>(EventMissionManager.EVENT_MISSION_TYPE.EvtRioCarnival);
        // Below the unlock stage the bird does not come.
        Assert.Contains("m_rioCarnivalButtonUI/m_pointTxt: 0", Run("wait 40\nscreen\n"));
        Assert.DoesNotContain("RioCarnivalBird(Clone): tap", Run("screen\n"));
        // Progress is set directly to 91 to pass the unlock stage; within 32 s more, the Rio bird
        // shows a tap.
        Player.m_progress = 91;
        string screen = Run("wait 32\nscreen\n");
        Run(TapOn(screen, "RioCarnivalBird(Clone)"));
        // One tap gives 5 feathers. After 3 s the button shows 5, no feather is still active, and
        // at least one firework particle is inactive again.
        Assert.Equal(5, (int)rio.m_feathers);
        Assert.Contains("m_rioCarnivalButtonUI/m_pointTxt: 5", Run("wait 3\nscreen\n"));
        Assert.DoesNotContain(All<RioCarnivalFeather>(), f => f.gameObject.activeSelf);
        Assert.Contains(All<RioFireworkParticle>(), f => !f.gameObject.activeSelf);

        const string Row = "UI/m_rioCarnivalMainPopUp/m_itemContainer/m_itemTemplate(Clone)/";
        // 295 more makes 300, exactly the robe's price, so redeeming it leaves 0.
        rio.m_feathers += 295;
        screen = Run("click UI/m_leftPanel/m_rioCarnivalButtonUI OnClick\nscreen\n");
        Assert.Contains("m_rioCarnivalMainPopUp/m_featherTxt/m_text: 300", screen);
        Assert.Contains(Row + "BodyPanel/m_pricePanel/m_featherIconTxt/m_text: 300", screen);
        Assert.Contains(Row + "HeadPanel/m_pricePanel/m_featherIconTxt/m_text: 200", screen);
        // Clicking the body panel stacks the detail popup over the main one, showing Robe No. 27
        // with 0 owned.
        screen = Run("click " + Row + "BodyPanel/m_panelButton OnClickDressPanel\nscreen\n");
        Assert.Contains("m_rioCarnivalDetailPopUp/m_dressNameTxt: Robe No. 27", screen);
        Assert.Contains("m_rioCarnivalDetailPopUp/m_favCountTxt/m_text: 0 owned", screen);
        Assert.Contains("popups: m_rioCarnivalMainPopUp > m_rioCarnivalDetailPopUp", screen);

        Run("click UI/m_rioCarnivalDetailPopUp/m_redeemButton OnClickRedeem\n");
        Assert.Equal(0, (int)rio.m_feathers);
        Assert.True(ManagerBase<AvatarManager>.Instance.IsOwnedDress(27, DressData.DRESS_TYPE.Body));
        // The redeem writes an InstagramFavDress row to ParseServer with ownedCount 1.
        Assert.Equal(1, ParseServer.Find("InstagramFavDress").Single().Get<int>("ownedCount"));
        screen = Run("click UI/m_avatarRewardUI OnClickClose\nwait 1\nscreen\n");
        // After the reward closes, the body row is marked Owned while the head keeps its price of
        // 200.
        Assert.Contains(Row + "BodyPanel/m_ownedPanel: Owned", screen);
        Assert.Contains(Row + "HeadPanel/m_pricePanel/m_featherIconTxt/m_text: 200", screen);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheThanksgivingBirdGivesStarsThatFlyToItsButton()
    {
        Boot("THANKSGIVING_2019");
        Player.m_progress = 91;
        EvtThanksGivingCollectStar thanksGiving = Event<EvtThanksGivingCollectStar>(EventMissionManager.EVENT_MISSION_TYPE.EvtThanksGivingCollectStar);
        Run(TapOn(Run("wait 32\nscreen\n"), "ThanksGivingBird(Clone)"));
        // The tap gives 5 stars, and as many ThanksGivingPointObj are active at once. Within 3 s
        // they are all inactive, the button shows 5 and the bird is gone.
        Assert.Equal(5, (int)thanksGiving.m_stars);
        Assert.Equal(5, All<ThanksGivingPointObj>().Count(p => p.gameObject.activeSelf));
        Assert.Contains("m_thanksGivingButtonUI/m_pointTxt: 5", Run("wait 3\nscreen\n"));
        Assert.DoesNotContain(All<ThanksGivingPointObj>(), p => p.gameObject.activeSelf);
        Assert.DoesNotContain("ThanksGivingBird(Clone): tap", Run("screen\n"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ClosingTheEvmevanDayPopUpTurnsTenTokensIntoALightSeed()
    {
        Boot("EVMEVAN_DAY_2020");
        Player.m_progress = 91;
        EvtEvmevanDayCollectToken evmevanDay = Event<EvtEvmevanDayCollectToken>(EventMissionManager.EVENT_MISSION_TYPE.EvtEvmevanDayCollectToken);
        // The tokens are set to 28, and after Player.IsProgress the popup shows 29.
        evmevanDay.m_tokenPoints = 28;
        Player.IsProgress();
        string screen = Run("click UI/m_leftPanel/m_evmevanDayButtonUI OnClick\nscreen\n");
        Assert.Contains("m_evmevanDayConvertTokenPopUp/m_tokenTxt: 29", screen);
        // 29 tokens give 2 light seeds, one for each ten. Closing empties all 29 tokens, including
        // the 9 left over.
        Assert.Contains("m_evmevanDayConvertTokenPopUp/m_lightSeedTxt: 2", screen);

        // The seeds and the emptied tokens are saved at once.
        screen = Run("click UI/m_evmevanDayConvertTokenPopUp/m_okBtn OnClickClose\nscreen\n");
        Assert.Contains("m_evmevanDayButtonUI/m_pointTxt: 0", screen);
        Assert.Contains("popups: \n", screen);
        // GUILD_KEY and EVENT_MISSION_SAVE are JSON strings inside m_data, so each is parsed a
        // second time to read the seeds and the tokens.
        JToken save = Save();
        Assert.Equal(2, (int)JObject.Parse((string)save["GUILD_KEY"])["m_lightSeed"]);
        Assert.Equal(0, (int)JObject.Parse((string)JObject.Parse((string)save["EVENT_MISSION_SAVE"])["EvtEvmevanDayCollectToken"])["m_tokenPoints"]);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheDiamondAngelBringsTheDailyGems()
    {
        Boot();
        int gems = (int)Player.m_gem;
        // The next purchase is made paid, so the daily-gem request succeeds: the angel appears and
        // 50 gems are added at once.
        IAPAgent.Instance.m_payNextPurchase = true;
        ShopManager shop = ManagerBase<ShopManager>.Instance;
        shop.RequestItemPurchase(shop.m_items.Find(i => i.itemType == ShopItem.ItemType.DailyGem), "player", null);
        DiamondAngel angel = ManagerBase<DailyGemManager>.Instance.m_diamondAngel;
        Assert.True(angel.gameObject.activeSelf);
        Assert.Equal(gems + 50, (int)Player.m_gem);

        // The diamond falls from the angel, bursts into pearls that raise the shown gems, and the angel goes.
        Assert.Contains("m_gemPanel/m_text: " + gems + "\n", Run("wait 0.5\nscreen\n"));
        Assert.True(angel.diamondTransform.gameObject.activeSelf);
        Assert.Contains("m_gemPanel/m_text: " + (gems + 50) + "\n", Run("wait 4\nscreen\n"));
        Assert.False(angel.diamondTransform.gameObject.activeSelf);
        Assert.False(angel.gameObject.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
