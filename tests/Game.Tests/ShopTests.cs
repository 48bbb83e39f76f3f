/*
 * Exercises the shop through the same command runner: listing and prices, buying chests with gems,
 * store purchases that stay unpaid unless the test sets the payment flag, the pop-ups each
 * purchase opens, limited-time offers started by progress with their saved timers, and the
 * pre-register gift. Results are read from the gem count, owned flags, chest counters and the
 * screen lines, and some tests boot twice to check what the save keeps.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
    const string Shop = "click UI/m_shopButtonUI OnClick\n";

    static ShopManager Manager => ShopManager.Instance;
    static int Gems => PlayerManager.Instance.m_gem;

    /// <summary>
    /// Click path of a shop row's buy button; the row is named by the item's short key.
    /// </summary>
    static string Buy(string row) => "click UI/m_shopUI/m_itemContainer/" + row + "/m_buyButton OnClickBuy\n";

    /// <summary>
    /// The first item with that short key that is not a promo item.
    /// </summary>
    static ShopItem Item(string shortKey) => Manager.m_items.Find(i => i.shortKey == shortKey && !i.m_isPromoItem);

    /// <summary>A store purchase that the test pays, then every pop-up it opens is closed in turn.</summary>
    static void PayAndClose(ShopItem item)
    {
        IAPAgent.Instance.m_payNextPurchase = true;
        Manager.RequestItemPurchase(item, "player", null);
        while (!StageManagerUI.Instance.IsAllPopUpClear())
        {
            StageManagerUI.Instance.ClosePopUp();
            EngineLoop.RunFrame();
        }
    }

    [Fact]
    public void TheShopListsItsItemsWithTheirPrices()
    {
        GameSystem.Boot();
        // At boot the gold chest costs 500 gems, the silver chest is free, gem packs show a store
        // price, and the ancient fey item is not listed.
        string screen = Run("wait 1\n" + Shop + "screen\n");
        Assert.Contains("goldchest/m_nameText: Gold Chest", screen);
        Assert.Contains("goldchest/m_priceText: 500", screen);
        Assert.Contains("silverchest/m_priceText: Free", screen);
        Assert.Contains("gems1/m_priceText: $0.99", screen);
        Assert.Contains("keepersofthelight/m_priceText: $0.99", screen);
        Assert.DoesNotContain("ancientfey", screen);
        Assert.Contains("popups: m_shopUI", screen);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void BuyingAChestWithGemsTakesItsPriceOnceAndOpensIt()
    {
        GameSystem.Boot();
        // Tops the boot gems up to exactly 600, whatever they were.
        PlayerManager.Instance.AddGems(600 - Gems, true);
        string screen = Run("wait 1\n" + Shop + Buy("goldchest") + "screen\n");
        // 600 - 500 = 100: the price was taken once.
        Assert.Equal(100, Gems);
        Assert.Contains("m_chestDiscoverUI/m_titleText: Gold Chest opened!", screen);
        Assert.Contains("popups: m_shopUI > m_chestDiscoverUI", screen);
        ChestManager chests = ChestManager.Instance;
        Assert.Equal(3, chests.m_staffs);
        Assert.Equal(5, chests.m_orbs);
        // Staffs and orbs are fixed by the chest; opals vary between 7 and 12.
        Assert.InRange(chests.m_opals, 7, 12);
        // The save file holds the data with escaped quotes, so the field is searched in that form.
        Assert.Contains("\\\"m_staffs\\\":3", File.ReadAllText(Path.Combine(m_dataDir, "save.json")));

        screen = Run("click UI/m_chestDiscoverUI OnClickClose\n" + Buy("goldchest") + "screen\n");
        // 500 needed and 100 held: 400 missing, and nothing changes.
        Assert.Contains("m_notEnoughGemPopUp/m_messageText: Gems missing: 400", screen);
        Assert.Equal(100, Gems);
        Assert.Equal(3, chests.m_staffs);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void WithoutEnoughGemsTheGemOfferOpensAndNothingIsTaken()
    {
        GameSystem.Boot();
        string screen = Run("wait 1\n" + Shop + Buy("epicchest") + "screen\n");
        // A boot holds 5 gems, so 1495 missing means the epic chest costs 1500.
        Assert.Contains("m_notEnoughGemPopUp/m_messageText: Gems missing: 1495", screen);
        Assert.Contains("m_notEnoughGemPopUp/m_offer1/m_nameText: Sack of Gems", screen);
        Assert.Contains("m_notEnoughGemPopUp/m_offer2/m_nameText: Vault of Gems", screen);
        Assert.Equal(5, Gems);
        Assert.Equal(0, ChestManager.Instance.m_staffs);

        // The offer's purchase is paid: 5 + 2500 = 2505.
        IAPAgent.Instance.m_payNextPurchase = true;
        screen = Run("click UI/m_notEnoughGemPopUp/m_offer1/m_buyButton OnClickBuy\nscreen\n");
        Assert.Equal(2505, Gems);
        Assert.Contains("m_gemPanel/m_text: 2505", screen);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Theory]
    [InlineData(100, "gems1", "gems3")]
    [InlineData(20000, "gems6", "gems3")]
    public void TheGemOfferIsTheSmallestPackThatCoversTheNeedAndALargerOne(int needed, string first, string second)
    {
        GameSystem.Boot();
        GemShopItem[] offer = Manager.GetGemOffer(needed);
        Assert.Equal(first, offer[0].shortKey);
        Assert.Equal(second, offer[1].shortKey);
    }

    [Fact]
    public void AStorePurchaseIsUnpaidAndOnlyATestsPaymentGivesTheItemOnce()
    {
        GameSystem.Boot();
        // Without the flag a store purchase stays unpaid: an error pop-up, gems at 5 and no
        // unfulfilled item left over.
        string screen = Run("wait 1\n" + Shop + Buy("gems1") + "screen\n");
        Assert.Contains("m_errorPopUp/m_messageText: The purchase was not paid.", screen);
        Assert.Equal(5, Gems);
        Assert.Empty(Manager.m_unfulfilledItems);

        // Restore after the error gives nothing and leaves no pop-up open.
        Run("click UI/m_errorPopUp OnClickClose\nclick UI/m_shopUI OnClickRestore\nwait 2\n");
        Assert.Equal(5, Gems);
        Assert.True(StageManagerUI.Instance.IsAllPopUpClear());

        // Standard error is captured to count the IAP log lines and restored in finally so a
        // failing run does not keep the capture.
        TextWriter stderr = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetError(log);
        try
        {
            IAPAgent.Instance.m_payNextPurchase = true;
            screen = Run(Shop + Buy("gems1") + "screen\n");
        }
        finally
        {
            Console.SetError(stderr);
        }
        // 5 + 180 = 185 from gems1.
        Assert.Equal(185, Gems);
        Assert.Contains("m_gemPurchasePopUp/m_messageText: Your gems have arrived!", screen);
        Assert.Contains("m_gemPanel/m_text: 185", screen);
        // Exactly one line starts with "[IAP] confirmed", so the paid purchase was confirmed once.
        Assert.Single(log.ToString().Split('\n'), line => line.StartsWith("[IAP] confirmed"));

        // A second buy without the flag adds nothing.
        Run("click UI/m_gemPurchasePopUp OnClickClose\n" + Buy("gems1"));
        Assert.Equal(185, Gems);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void EachKindOfItemGivesWhatItHolds()
    {
        GameSystem.Boot();
        Run("wait 1\n");
        // Five one-time items are bought in turn; each sets its own owned flag below.
        PayAndClose(Item("ancientfey"));
        PayAndClose(Item("keepersofthelight"));
        PayAndClose(Item("lumicrownlantern"));
        PayAndClose(Item("divinetiara"));
        PayAndClose(Item("spiritofthestaff"));
        Assert.True(AbilityManager.Instance.OwnsAncientFey);
        Assert.True(CreatureManager.Instance.PurchasedKeepersOfTheLight);
        Assert.True(CreatureManager.Instance.PurchasedLumiCrownLantern);
        Assert.True(PrestigeManager.Instance.unlockedExtraPrestige);
        Assert.True(StaffManager.Instance.m_premiumOrbSlotPurchased);
        string screen = Run(Shop + "screen\n");
        // An owned item shows Owned in place of a buy button.
        Assert.Contains("keepersofthelight/m_priceText: Owned", screen);
        Assert.DoesNotContain("keepersofthelight/m_buyButton", screen);

        BigNumber gold = PlayerManager.Instance.m_gold;
        // The storm adds gold; only a rise is checked.
        PayAndClose(Item("starduststorm"));
        Assert.True(PlayerManager.Instance.m_gold > gold);

        PayAndClose(Item("starterpackbundle1"));
        Assert.Equal(10, ChestManager.Instance.m_staffs);
        Assert.Equal(20, ChestManager.Instance.m_orbs);

        PayAndClose(Item("guildpackbundle1"));
        Assert.Equal(20000, GuildManager.Instance.DisplayLightSeed);
        MaterialData rare = MaterialDataSettings.Instance.GetMaterialByType(MaterialData.TYPE_ID.Mushroom, MaterialData.RARITY.Rare);
        Assert.Equal(8, GuildManager.Instance.GetMaterial(rare.m_id));

        PayAndClose(Item("halloweendress"));
        Assert.True(AvatarManager.Instance.IsOwnedDress(16, DressData.DRESS_TYPE.Body));

        int days = DailyGemManager.Instance.m_daysLeft;
        PayAndClose(Item("dailygem"));
        Assert.True(DailyGemManager.Instance.m_daysLeft > days);

        int gems = Gems;
        IAPAgent.Instance.m_payNextPurchase = true;
        // This purchase skips PayAndClose so the order of its pop-ups can be checked: the avatar
        // reward comes first with dress 11 and 1000 gems, and the gem pop-up only after it closes.
        Manager.RequestItemPurchase(Item("easterbundle2018"), "player", null);
        Assert.Equal("m_avatarRewardUI", StageManagerUI.Instance.GetCurrentPopUp().name);
        Assert.True(AvatarManager.Instance.IsOwnedDress(11, DressData.DRESS_TYPE.Body));
        Assert.Equal(gems + 1000, Gems);
        Run("click UI/m_avatarRewardUI OnClickClose\n");
        Assert.Equal("m_gemPurchasePopUp", StageManagerUI.Instance.GetCurrentPopUp().name);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheDailyChestIsFreeOnceAndThenWaitsForItsCooldown()
    {
        GameSystem.Boot();
        string screen = Run("wait 1\n" + Shop + Buy("silverchest") + "screen\n");
        Assert.Contains("m_chestDiscoverUI/m_titleText: Silver Chest opened!", screen);
        Assert.Equal(1, ChestManager.Instance.m_staffs);
        // Run, not Play, is used: the second click's error line is the check, as the buy button is
        // inactive while the 8-hour cooldown shows.
        screen = Run("click UI/m_chestDiscoverUI OnClickClose\n" + Shop + Buy("silverchest") + "screen\n");
        Assert.Contains("error: no active object at UI/m_shopUI/m_itemContainer/silverchest/m_buyButton", screen);
        Assert.Contains("silverchest/m_priceText: 8:00:00", screen);
        Assert.Equal(1, ChestManager.Instance.m_staffs);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ProgressStartsTheOffersWithTheirTimersAndTheyComeBackOnTheNextStart()
    {
        // Progress 451 is stage 46 with no prestige, which starts all three offers at boot.
        BootWith("PLAYER_KEY", "m_progress", 451);
        Assert.True(Manager.IsThisLimitedIAPRunning("ANCIENT_FEY_PROMO"));
        Assert.True(Manager.IsThisLimitedIAPRunning("STARTER_PACK1_2019"));
        Assert.True(Manager.IsThisLimitedIAPRunning("STARDUST_STORM_2019"));
        string screen = Run("wait 4\nscreen\n");
        // The timer is checked only to its tens of seconds, so a few seconds of run time do not
        // matter.
        Assert.Contains("m_stardustStormButtonUI/m_timerText: 1:59:5", screen);
        Assert.DoesNotContain("m_ancientFeyOfferButtonUI", screen);
        // The fey promo shows first as a spawned object; two seconds later it is gone and its
        // button timer counts down from 72 hours.
        Assert.NotNull(GameObject.Find("AncientFeyPromo(Clone)"));
        screen = Run("wait 2\nscreen\n");
        Assert.Contains("m_ancientFeyOfferButtonUI/m_timerText: 71:59:5", screen);
        Assert.Null(GameObject.Find("AncientFeyPromo(Clone)"));

        Run("wait 10\n");
        // Taken after 10 more seconds, to compare with the timers restored by the next boot.
        float left = Manager.GetLimitedTimeIAP("STARDUST_STORM_2019").m_timerDuration.GetDuration();
        DateTime feyEnd = Manager.GetLimitedTimeIAP("ANCIENT_FEY_PROMO").m_timerDuration.m_completeDateTime;
        // The unpaid buy opens the error pop-up and the offer stays unbought; the save that
        // follows keeps its timers.
        screen = Run("click UI/m_stardustStormButtonUI OnClick\nclick UI/m_limitedOfferPopUp OnClickBuy\nscreen\n");
        Assert.Contains("m_errorPopUp", screen);
        Assert.False(Manager.GetLimitedTimeIAP("STARDUST_STORM_2019").m_bought);
        SaveSystem.SaveGame();

        GameSystem.Boot();
        LimitedTimeIAP storm = Manager.GetLimitedTimeIAP("STARDUST_STORM_2019");
        // The restored storm timer must lie within the tenth of a second below the whole seconds
        // of left; e.g. left 7150.6 gives 7149.9 to 7150.
        Assert.InRange(storm.m_timerDuration.GetDuration(), (int)left - 0.1f, (int)left);
        // The fey offer keeps its exact end time.
        Assert.Equal(feyEnd, Manager.GetLimitedTimeIAP("ANCIENT_FEY_PROMO").m_timerDuration.m_completeDateTime);
        screen = Run("wait 1\nscreen\n");
        Assert.Contains("m_starterPack1ButtonUI/m_timerText", screen);
        Assert.Contains("m_ancientFeyOfferButtonUI/m_timerText", screen);
        Assert.True(storm.m_timerDuration.GetDuration() < (int)left);

        // Paid this time: the offer is bought and its button is removed.
        IAPAgent.Instance.m_payNextPurchase = true;
        screen = Run("click UI/m_stardustStormButtonUI OnClick\nclick UI/m_limitedOfferPopUp OnClickBuy\nscreen\n");
        Assert.True(storm.m_bought);
        Assert.DoesNotContain("m_stardustStormButtonUI", screen);
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>
    /// Progress 60 and 61 are stages 6 and 7, 191 is stage 20 and 451 is stage 46; with a prestige
    /// level of 1 no offer starts even at 451. The keys are joined in the dictionary's order.
    /// </summary>
    [Theory]
    [InlineData(60, 0, "")]
    [InlineData(61, 0, "ANCIENT_FEY_PROMO")]
    [InlineData(191, 0, "ANCIENT_FEY_PROMO STARTER_PACK1_2019")]
    [InlineData(451, 1, "")]
    public void OffersStartAtLevels7And20And46BeforeTheFirstPrestige(int progress, int prestige, string started)
    {
        GameSystem.Boot();
        PlayerManager.Instance.m_progress = progress;
        PlayerManager.Instance.m_prestigeLevel = prestige;
        // IsProgress is called directly, so the offers are checked without a wait.
        PlayerManager.Instance.IsProgress();
        Assert.Equal(started, string.Join(" ", Manager.m_limitedTimeIAPDict.Keys));
    }

    [Fact]
    public void ThePreRegisterGiftIsClaimedOnceItsStageIsReached()
    {
        // Progress 91 is stage 10, the gift's 10/10.
        BootWith("PLAYER_KEY", "m_progress", 91);
        string screen = Run("wait 1\nclick UI/m_preRegisterGiftButtonUI OnClickGift\nscreen\n");
        Assert.Contains("m_preRegisterPopUp/m_stageProgressTxt: 10/10", screen);
        Run("click UI/m_preRegisterPopUp/m_claimButton OnClickClaim\n");
        Assert.True(GiftManager.Instance.m_preRegisterClaim);
        // Two avatar reward pop-ups are closed, and the gem pop-up follows with 185 gems held.
        screen = Run("click UI/m_avatarRewardUI OnClickClose\nclick UI/m_avatarRewardUI OnClickClose\nwait 0.1\nscreen\n");
        Assert.True(AvatarManager.Instance.IsOwnedDress(2, DressData.DRESS_TYPE.Body));
        Assert.True(AvatarManager.Instance.IsOwnedDress(2, DressData.DRESS_TYPE.Head));
        Assert.Equal(185, Gems);
        Assert.Contains("popups: m_gemPurchasePopUp", screen);

        // After a reboot the claim is kept, so the button opens the gift pop-up, given a gift
        // entry to show.
        GameSystem.Boot();
        Assert.True(GiftManager.Instance.m_preRegisterClaim);
        GiftManager.Instance.m_userGiftDataList.Add(new GiftData() { m_id = "gift", m_messageKey = "gift", m_giftData = "[]" });
        screen = Run("wait 1\nclick UI/m_preRegisterGiftButtonUI OnClickGift\nscreen\n");
        Assert.Contains("popups: m_giftUI", screen);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void BeforeItsStageThePreRegisterPopUpShowsTheProgressUntilTheStageIsReached()
    {
        GameSystem.Boot();
        PreRegisterPopUp popUp = StageManagerUI.Instance.m_preRegisterPopUp;
        string screen = Run("wait 1\nclick UI/m_preRegisterGiftButtonUI OnClickGift\nscreen\n");
        // A fresh boot is at stage 1 of 10: no claim button and no glow.
        Assert.Contains("m_preRegisterPopUp/m_stageProgressTxt: 1/10", screen);
        Assert.False(popUp.m_claimButton.gameObject.activeSelf);
        Assert.False(StageManagerUI.Instance.m_preRegisterGiftButtonUI.m_glowSprite.gameObject.activeSelf);

        // Progress 91 with IsProgress shows the claim button and the glow at once.
        PlayerManager.Instance.m_progress = 91;
        PlayerManager.Instance.IsProgress();
        Assert.True(popUp.m_claimButton.gameObject.activeSelf);
        Assert.True(StageManagerUI.Instance.m_preRegisterGiftButtonUI.m_glowSprite.gameObject.activeSelf);

        // With progress back to 1 after a prestige the gift stays ready and unclaimed.
        PlayerManager.Instance.m_progress = 1;
        PlayerManager.Instance.m_prestigeLevel = 1;
        Assert.True(GiftManager.Instance.IsPreRegisterReady);
        Assert.False(GiftManager.Instance.m_preRegisterClaim);
    }
}
