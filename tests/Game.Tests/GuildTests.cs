/*
 * Tests the guild screens, the boss fight and light seeds against a guild kept in the store file.
 * BootInGuild starts the game once so that it writes its save and a store holding the player's own
 * guild. It then edits both files and starts again, so the game loads the edited state.
 * StoredGuild and StorePath read the store back after the game has written to it. Tests drive the
 * UI through Run with click, type and tap commands. They check the printed screen, the singleton
 * managers reached through the properties below, and EngineLoop.Exceptions for errors raised
 * during frames.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class GuildTests : GameTest
{
    /// <summary>
    /// Paths as the screen command prints them and as click and type accept them.
    /// </summary>
    const string Edit = "UI/m_guildMainUI/m_editPage";
    const string NameField = Edit + "/m_detailGroup/m_guildNameField";

    /// <summary>
    /// Expression-bodied, so each use reads Instance anew instead of keeping the manager from an
    /// earlier start.
    /// </summary>
    static GuildManager Manager => ManagerBase<GuildManager>.Instance;
    static GuildMainUI GuildUI => ManagerBase<StageManagerUI>.Instance.m_guildMainUI;
    static GuildBossManager Boss => ManagerBase<GuildBossManager>.Instance;

    string StorePath => Path.Combine(m_dataDir, "parse-store.json");

    /// <summary>A game that has prestiged once (so the guild button shows), with its pet caught (skin 1, damage 25),
    /// in its own guild with a friend (skin 2, damage 40); another guild is called "Moon Keepers".</summary>
    void BootInGuild(long bossHp = 10000)
    {
        GameSystem.Boot();
        Run("wait 1\n");
        JObject save = JObject.Parse(File.ReadAllText(Path.Combine(m_dataDir, "save.json")));
        // A prestige level of 1 is what shows the guild button, as the first test checks.
        EditSave(save["m_data"], "PLAYER_KEY", o => o["m_prestigeLevel"] = 1);
        // Skin 1 is the player's pet; in the fight it shows as red, and Ayla's skin 2 shows as
        // green.
        EditSave(save["m_data"], "PET_KEY", o => { o["m_petUnlocked"] = true; o["m_obtainedSkinIds"] = new JArray(1); });
        File.WriteAllText(Path.Combine(m_dataDir, "save.json"), save.ToString());

        JObject store = JObject.Parse(File.ReadAllText(StorePath));
        // The first guild in the store is the player's own, written there by the first start.
        string guildId = (string)store["Guild"][0]["objectId"];
        // The player's guild takes the chosen boss hp. A second guild named Moon Keepers, used by
        // the name check, is then added, along with Ayla, a member with pet skin 2 and damage 40.
        store["Guild"][0]["bossHp"] = bossHp;
        ((JArray)store["Guild"]).Add(JObject.FromObject(new { objectId = "other", name = "Moon Keepers", greeting = "", inviteType = 0, emblem = new[] { 1, 1, 1, 1 }, bossLevel = 1, bossHp = 10000 }));
        ((JArray)store["GuildMember"]).Add(JObject.FromObject(new { objectId = "m2", guildId, userId = "friend", name = "Ayla", position = 2, petSkinId = 2, petDamage = 40 }));
        // c2, of type 1 with empty text, prints as a join notice, and c1, of type 0, as a message.
        // c2 has the earlier time and is shown first, even though it is listed second.
        store["GuildChat"] = JArray.FromObject(new[]
        {
            new { objectId = "c1", guildId, type = 0, userId = "friend", name = "Ayla", position = 2, text = "Hello all", notification = new string[0], time = "2026-01-01T10:05:00Z" },
            new { objectId = "c2", guildId, type = 1, userId = "friend", name = "Ayla", position = 2, text = "", notification = new string[0], time = "2026-01-01T10:00:00Z" }
        });
        File.WriteAllText(StorePath, store.ToString());
        // The second start loads the edited save and store.
        GameSystem.Boot();
    }

    static void EditSave(JToken data, string key, System.Action<JObject> change)
    {
        // As in BootWith, each save key holds a JSON string, so it is parsed, changed and written
        // back as a string.
        JObject o = JObject.Parse((string)data[key]);
        change(o);
        data[key] = o.ToString();
    }

    /// <summary>
    /// Read from the file on each use, so it shows what the game last wrote for the player's guild.
    /// </summary>
    JObject StoredGuild => (JObject)JObject.Parse(File.ReadAllText(StorePath))["Guild"][0];

    [Fact]
    public void TheGuildButtonShowsAfterAPrestigeAndOpensTheGuildScreen()
    {
        GameSystem.Boot();
        // Before any prestige the guild button is hidden.
        Assert.False(ManagerBase<StageManagerUI>.Instance.m_guildButtonUI.gameObject.activeSelf);

        BootInGuild();
        // The screen is printed before OnClickTree, so the text shows the main page, while the
        // page checks below see the tree page.
        string screen = Run("click UI/m_guildButtonUI OnClick\nscreen\nclick UI/m_guildMainUI OnClickTree\n");
        // The guild pack, offered as the guild first opened, waits under the guild screen.
        Assert.Contains("popups: m_limitedOfferPopUp > m_guildMainUI", screen);
        Assert.Contains("m_mainPage/m_guildNameTxt: Guild ", screen);
        // Level, then hp over max hp: level 1 at 10000 of 10000.
        Assert.Contains("m_mainPage/m_bossTxt: 1 10000/10000", screen);
        Assert.True(GuildUI.m_treePage.gameObject.activeSelf);
        Assert.False(GuildUI.m_mainPage.gameObject.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheEditPageChecksTheNameThenSavesTheGuildAndOpensTheMainPage()
    {
        BootInGuild();
        Run("click UI/m_guildButtonUI OnClick\nclick UI/m_guildMainUI OnClickEdit\n");
        string ownName = GuildUI.m_editPage.m_guildNameField.text;
        GuildUI.m_editPage.m_guildNameField.text = "";
        Assert.Contains("m_isNameValidTxt: Enter a name for the guild.", Run("click " + Edit + " OnClickOk\nscreen\n"));
        // The field drops - and _, so M-o_o becomes Moo, which has three characters.
        Assert.Contains("m_isNameValidTxt: The name needs at least 4 characters.", Run("type " + NameField + " M-o_o\nclick " + Edit + " OnClickOk\nscreen\n"));
        // Typing adds to what the field holds: Moo plus N KEEPERS gives MooN KEEPERS, which
        // matches Moon Keepers when case is ignored.
        Assert.Contains("m_isNameValidTxt: Another guild has this name.", Run("type " + NameField + " N KEEPERS\nclick " + Edit + " OnClickOk\nscreen\n"));
        // No rejected name reached the store.
        Assert.Equal(ownName, (string)StoredGuild["name"]);

        // Adding 2 gives MooN KEEPERS2, a free name. The greeting loses its comma and exclamation
        // mark, and one press of the invitation toggle gives leader approval.
        string screen = Run("type " + NameField + " 2\ntype " + Edit + "/m_detailGroup/m_guildDescField Hi, all!\n"
            + "click " + Edit + " OnClickChangeInvitation\nclick " + Edit + " OnClickOk\nscreen\n");
        Assert.Contains("m_mainPage/m_guildNameTxt: MooN KEEPERS2", screen);
        Assert.Contains("m_mainPage/m_greetingTxt: Hi all", screen);
        Assert.Equal("MooN KEEPERS2", (string)StoredGuild["name"]);
        Assert.Equal("Hi all", (string)StoredGuild["greeting"]);
        Assert.Equal((int)Guild.INVITE_TYPE.LeaderApproval, (int)StoredGuild["inviteType"]);

        // The guild's own name, unchanged, is not taken.
        Run("click UI/m_guildMainUI OnClickEdit\nclick " + Edit + " OnClickOk\n");
        // The save went through, so the edit page closed back to the main page.
        Assert.True(GuildUI.m_mainPage.gameObject.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void EmblemIdsStartAtOneForPicksShufflesAndThePreview()
    {
        BootInGuild();
        GuildSettings settings = GuildSettings.Instance;
        int icons = settings.m_emblemIconSpriteList.Length, colors = settings.m_iconColors.Length;
        string group = Edit + "/m_emblemGroup/";
        // The child names are one-based: this picks the last icon as Icon{icons}, the last icon
        // colour as IconColor{colors}, and the second frame colour.
        Run("click UI/m_guildButtonUI OnClick\nclick UI/m_guildMainUI OnClickEdit\nclick " + Edit + " OnClickEdit\n"
            + "click " + group + "m_iconGroup/Icon" + icons + " OnClick\nclick " + group + "m_iconGroup/IconColor" + colors + " OnClick\n"
            + "click " + group + "m_frameGroup/FrameColor2 OnClick\nclick " + Edit + " OnClickEmblemConfirm\n");
        GuildEmblemIcon preview = GuildUI.m_editPage.m_guildEmblemIcon;
        // A one-based pick maps to array index count minus one, here the last entry.
        Assert.Equal(settings.m_emblemIconSpriteList[icons - 1].SpriteName, preview.m_iconSprite.CurrentSprite.name);
        Assert.Equal(settings.m_iconColors[colors - 1], preview.m_iconSprite.color);
        Assert.Equal(settings.m_frameColors[1], preview.m_frameSprite.color);
        Assert.All(GuildUI.m_editPage.m_iconItemUIList, item => Assert.Equal(settings.m_iconColors[colors - 1], item.m_colorSprite.color));

        Run("click " + Edit + " OnClickOk\n");
        // Stored one-based: the icon, 1, the icon colour, and frame colour 2.
        Assert.Equal(new[] { icons, 1, colors, 2 }, StoredGuild["emblem"].ToObject<int[]>());

        Run("click UI/m_guildMainUI OnClickEdit\nclick " + Edit + " OnClickEdit\n");
        // Shuffles are random, so forty are tried, and each is checked for an error line and for
        // ids that stay one-based.
        for (int i = 0; i < 40; i++)
        {
            Assert.DoesNotContain("error:", Run("click " + Edit + " OnClickShuffle\n"));
            Assert.InRange(Manager.EmblemData[0], 1, icons);
            Assert.InRange(Manager.EmblemData[2], 1, colors);
        }
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheTreeShowsEachMembersPetAndHidesEmptyPlaces()
    {
        BootInGuild();
        // Slot 0 holds the player and slot 1 holds Ayla; with no third member, no TurtieSlot2 line
        // is printed.
        string screen = Run("click UI/m_guildButtonUI OnClick\nclick UI/m_guildMainUI OnClickTree\nscreen\nclick UI/m_guildMainUI/m_treePage/TurtieSlot1 OnClick\nscreen\n");
        Assert.Contains("TurtieSlot0/m_nameTxt: Player ", screen);
        Assert.Contains("TurtieSlot1/m_nameTxt: Ayla", screen);
        Assert.DoesNotContain("TurtieSlot2", screen);
        // Name, position and pet damage each go on their own line, printed escaped as \n; position
        // 2 reads as Member.
        Assert.Contains("m_memberInfoTxt: Ayla\\nMember\\n40", screen);
        GuildTurtleObj slot = GuildUI.m_treePage.m_turtieSlotList[1];
        Assert.Equal("green", slot.m_turtleSkele.m_skeleton.Skeleton.Skin.Name);
        Assert.Equal("idle", slot.m_turtleSkele.m_skeleton.AnimationName);
        // The pet's object sits under the slot's container.
        Assert.Same(slot.m_skeleContainer, slot.m_turtleSkele.transform.parent);

        // Ayla leaves: her place is empty again and her pet goes back to the pool.
        GuildTurtiePoolable pet = slot.m_turtleSkele;
        JObject store = JObject.Parse(File.ReadAllText(StorePath));
        store["GuildMember"].First(m => (string)m["userId"] == "friend").Remove();
        File.WriteAllText(StorePath, store.ToString());
        // The guild screen is closed and opened again so that the tree is rebuilt from the edited
        // store.
        Assert.DoesNotContain("TurtieSlot1", Run("click UI/m_guildMainUI OnClickClose\nclick UI/m_guildButtonUI OnClick\nclick UI/m_guildMainUI OnClickTree\nscreen\n"));
        // m_isPool set and the object off mark a pet handed back to the pool.
        Assert.True(pet.m_isPool && !pet.gameObject.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheChatShowsMessagesAndNoticesInTheirColoursAndSendsLines()
    {
        BootInGuild();
        string screen = Run("click UI/m_guildButtonUI OnClick\nclick UI/m_guildMainUI OnClickChat\n"
            + "type UI/m_guildMainUI/m_chatPage/m_chatField Hi Ayla\nclick UI/m_guildMainUI/m_chatPage OnClickSend\nscreen\n");
        string[] lines = screen.Split('\n').Where(l => l.Contains("m_chatTextSample(Clone)/m_text")).ToArray();
        Assert.Equal(3, lines.Length);
        Assert.EndsWith("Ayla joined the guild.", lines[0]);
        Assert.EndsWith("Ayla: Hello all", lines[1]);
        Assert.Matches(@"\[\d\d:\d\d\] Player \w{4}: Hi Ayla$", lines[2]);

        // A member's name in blue, the leader's in purple, the time in light gray.
        ChatTextObj[] texts = GuildUI.m_chatPage.GetComponentsInChildren<ChatTextObj>();
        Assert.Matches(@"^<color=#BFBFBFFF>\[\d\d:\d\d\]</color> <color=#408CF2FF>Ayla</color>: Hello all$", texts[1].m_text.text);
        Assert.StartsWith("<color=#BFBFBFFF>[", texts[0].m_text.text);
        Assert.Contains("<color=#9959D9FF>Player", texts[2].m_text.text);
        Assert.Contains("Hi Ayla", File.ReadAllText(StorePath));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void LightSeedsFlyToTheOpenCounterAndAreKept()
    {
        BootInGuild();
        Run("click UI/m_guildButtonUI OnClick\n");
        Manager.AddLightSeed(5, true);
        // While the seeds fly, the open counter still reads 0; it shows 5 once they arrive, and
        // the flying object then hides.
        Assert.Contains("m_lightSeedTxt: 0", Run("screen\n"));
        Assert.Contains("m_lightSeedTxt: 5", Run("wait 2\nscreen\n"));
        Assert.False(GuildUI.m_lightSeedObj.gameObject.activeSelf);

        Run("click UI/m_guildMainUI OnClickClose\n");
        Manager.AddLightSeed(3, true);
        // With the screen closed, DisplayLightSeed counts the 3 at once: 5 + 3 = 8.
        Assert.Equal(8, Manager.DisplayLightSeed);
        // Writes the save now, so the next start loads 8.
        SaveSystem.SaveGame(true);
        GameSystem.Boot();
        Assert.Contains("m_lightSeedTxt: 8", Run("click UI/m_guildButtonUI OnClick\nscreen\n"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheGuildPackFromTheShopAddsLightSeedsAndMaterials()
    {
        BootInGuild();
        ShopItem pack = ManagerBase<ShopManager>.Instance.m_items.First(i => i is BundleShopItem b && b.m_bundleType == BundleShopItem.BUNDLE_TYPE.GuildPackBundle1);
        // Lets the next purchase go through as paid.
        IAPAgent.Instance.m_payNextPurchase = true;
        ManagerBase<ShopManager>.Instance.RequestItemPurchase(pack, "user", null);
        Run("wait 1\n");
        Assert.Equal(20000, Manager.DisplayLightSeed);
        MaterialDataSettings materials = MaterialDataSettings.Instance;
        Assert.Equal(75, Manager.GetMaterial(materials.GetMaterialByType(MaterialData.TYPE_ID.Cotton, MaterialData.RARITY.Normal).m_id));
        Assert.Equal(2, Manager.GetMaterial(materials.GetMaterialByType(MaterialData.TYPE_ID.Flower, MaterialData.RARITY.Epic).m_id));

        SaveSystem.SaveGame(true);
        GameSystem.Boot();
        // The pack gives 20000 seeds, 75 normal cotton, 2 epic flowers and 8 rare mushrooms; the
        // mushrooms are checked after a save and a restart, which shows the materials are kept.
        Assert.Equal(8, Manager.GetMaterial(materials.GetMaterialByType(MaterialData.TYPE_ID.Mushroom, MaterialData.RARITY.Rare).m_id));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheBossFightRunsWhereItsCameraLooksAndEndsWithTheVictoryPopUp()
    {
        BootInGuild();
        Run("click UI/m_guildButtonUI OnClick\nclick UI/m_guildMainUI OnClickFight\nwait 1.5\n");
        // The fight draws through its own camera, and the boss and the pets must lie within 3.6
        // units of it in x.
        Assert.True(MainCameraSystem.GuildBossCamera.enabled);
        Vector3 view = MainCameraSystem.GuildBossCamera.transform.position;
        Assert.InRange(Boss.m_battleGuildBoss.transform.position.x, view.x - 3.6f, view.x + 3.6f);
        BattleGuildTurtie[] pets = Boss.GetComponentsInChildren<BattleGuildTurtie>().Where(t => t.gameObject.activeSelf).ToArray();
        // Sorted by skin name, so the order of the child objects does not matter.
        Assert.Equal(new[] { "green", "red" }, pets.Select(p => p.m_spine.Skeleton.Skin.Name).OrderBy(n => n));
        Assert.All(pets, p => Assert.InRange(p.transform.position.x, view.x - 3.6f, view.x + 3.6f));

        long dealt = Boss.m_damageDealt;
        Run("tap 360 640\n");
        // At least 25, the player's pet damage, since other pets may also hit in the same frames.
        Assert.True(Boss.m_damageDealt >= dealt + 25);
        Assert.Equal("hit", Boss.m_battleGuildBoss.m_spine.AnimationName);

        // Thirty-one more seconds run the fight out of time with the boss still up.
        string screen = Run("wait 31\nscreen\n");
        Assert.Contains("m_resultTxt: Time is up!", screen);
        Assert.Contains("popups: m_guildBossVictoryPopUp", screen);
        Assert.Contains("m_damageTxt: " + Boss.m_damageDealt, screen);
        // The boss hp in the store drops by exactly the damage dealt.
        Assert.Equal(10000 - Boss.m_damageDealt, (long)StoredGuild["bossHp"]);
        Assert.True(MainCameraSystem.MainCamera.enabled);
        Assert.All(pets, p => Assert.False(p.gameObject.activeSelf));
        // A chat notice reports the fight.
        Assert.Contains("fought the guild boss.", Run("click UI/m_guildBossVictoryPopUp OnClickClose\nclick UI/m_guildButtonUI OnClick\nclick UI/m_guildMainUI OnClickChat\nscreen\n"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ABossBroughtDownComesBackALevelUpWithATrophyNotice()
    {
        // With 300 hp the boss falls within the 12 seconds, and the damage shown is the 300 hp it
        // had.
        BootInGuild(300);
        string screen = Run("click UI/m_guildButtonUI OnClick\nclick UI/m_guildMainUI OnClickFight\nwait 12\nscreen\n"
            + "click UI/m_guildBossVictoryPopUp OnClickClose\nclick UI/m_guildButtonUI OnClick\nscreen\nclick UI/m_guildMainUI OnClickChat\nscreen\n");
        Assert.Contains("m_resultTxt: The guild boss is down!", screen);
        Assert.Contains("m_damageTxt: 300", screen);
        // The boss comes back at level 2 with 20000 hp.
        Assert.Contains("m_bossTxt: 2 20000/20000", screen);
        Assert.Contains("won a trophy!", screen);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheOwnPetDealsItsWholeDamageAndOthersATenthRoundedUpAndATenthOfHpLostShakesTheBoss()
    {
        // 1010 hp, so the three rays below (4 + 1 + 25 = 30) take it to 980, under a tenth of its
        // 10000 max; only the last ray crosses 1000.
        BootInGuild(1010);
        JObject store = JObject.Parse(File.ReadAllText(StorePath));
        ((JArray)store["GuildMember"]).Add(JObject.FromObject(new { objectId = "m3", guildId = store["Guild"][0]["objectId"], userId = "weak", name = "Bo", position = 2, petSkinId = 1, petDamage = 1 }));
        File.WriteAllText(StorePath, store.ToString());
        // The guild is reloaded from the edited store and the fight is set up by direct calls,
        // with no restart.
        Manager.LoadGuild();
        Boss.InitBossFight();
        // Other pets deal a tenth of their damage, rounded up: Ayla's 40 gives 4 and Bo's 1 gives
        // 0.1, rounded up to 1. The player's pet deals its whole 25.
        foreach ((string name, long damage) in new[] { ("Ayla", 4L), ("Bo", 1L), (Manager.MyMember.m_memberName, 25L) })
        {
            long dealt = Boss.m_damageDealt;
            Boss.GetComponentsInChildren<BattleGuildTurtie>().First(t => t.gameObject.activeSelf && t.m_data.m_memberName == name).PlayRay();
            Assert.Equal(damage, Boss.m_damageDealt - dealt);
        }

        // The last ray took the boss below 1000 hp, a tenth of its 10000: the camera shakes and the boss flashes.
        Transform camera = MainCameraSystem.GuildBossCamera.transform;
        Vector3 view = camera.position;
        Material material = Boss.m_battleGuildBoss.m_meshRenderer.sharedMaterial;
        // Four frames of about 1/60 second each are sampled, which catches both the flash value
        // 0.3 and 0.
        float[] flashes = Enumerable.Range(0, 4).Select(i => { Run("wait 0.0167\n"); return material.GetFloat("_FillPhase"); }).ToArray();
        Assert.Contains(0.3f, flashes);
        Assert.Contains(0f, flashes);
        Assert.NotEqual(view, camera.position);
        Run("wait 2\n");
        // After two seconds the shake has ended and the camera is back where it was.
        Assert.Equal(view, camera.position);
        Assert.Equal(0f, material.GetFloat("_FillPhase"));
        Assert.Equal("idle", Boss.m_battleGuildBoss.m_spine.AnimationName);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
