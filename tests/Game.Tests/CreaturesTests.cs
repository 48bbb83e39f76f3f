/*
 * Exercises the auto-creature side of the game: buying and levelling slots from the tab, which
 * rows the tab shows, the detail pop-ups, the queen hive's timed summons, the fairies' wandering
 * and unlocking, and two paid items that change the fairies and the queen. Tests drive the UI with
 * Play or Run scripts and also set manager fields directly. They read results back from
 * CreatureManager, PlayerManager and the screen dump. Restart lets a test check that levels,
 * purchases and the chosen queen survive a new start. Each test ends by asserting that EngineLoop
 * recorded no exceptions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The auto-creature tab, the queen hive, the fairies and the paid looks.</summary>
public class CreaturesTests : GameTest
{
    const string Tab = "UI/m_menuUI/m_autoCreatureUI";
    /// <summary>
    /// Row ids are 1-based, so Row + "1" is the row of Slot(0).
    /// </summary>
    const string Row = Tab + "/m_contentContainer/AutoCreatureItem";

    static string BuyButton(int id)
    {
        return Row + id + "/m_upgradeButtonUI/m_mainBtn";
    }

    /// <summary>
    /// Indexes are 0-based, one below the row id used in BuyButton.
    /// </summary>
    static AutoCreatureSlot Slot(int index)
    {
        return CreatureManager.Instance.m_autoCreatureSlots[index];
    }

    /// <summary>Runs the commands; none may fail (a path not found, a collider off).</summary>
    static string Play(string commands)
    {
        // Fails the test on any "error:" in the output, so a wrong path or a disabled button in
        // the script is caught here rather than by a later assertion.
        string output = Run(commands);
        Assert.DoesNotContain("error:", output);
        return output;
    }

    static void GiveGold(int gold)
    {
        PlayerManager.Instance.AddGold(gold, true);
    }

    static bool RowShown(int id)
    {
        // GameObject.Find returns only active objects, so a row that exists but is hidden also
        // counts as not shown.
        return GameObject.Find(Row + id) != null;
    }

    static bool ReminderShown()
    {
        // activeSelf reads only the reminder's own flag, not its parents'.
        return StageManagerUI.Instance.m_menuUI.m_autoCreatureReminder.gameObject.activeSelf;
    }

    /// <summary>Saves as the quit does and starts again from that save.</summary>
    static void Restart()
    {
        Run("quit\n");
        GameSystem.Boot();
    }

    [Fact]
    public void TheTabsButtonBuysAndLevelsASlotWithGold()
    {
        GameSystem.Boot();
        GiveGold(50);
        Assert.True(ReminderShown());
        // Read while the slot is still at level 0, so this is the summon price.
        BigNumber cost = CalculationSystem.CalculateAutoCreatureUpgradeCost(Slot(0));

        // The output holds both dumps, so Contains can match the "Summon" label from before the
        // click and "Level up" from after it.
        string screen = Play("click UI/m_menuUI OnClickAutoCreatureTab\nscreen\nclick " + BuyButton(1) + " OnClickUpgrade\nscreen\n");

        Assert.Contains(Row + "1/m_upgradeButtonUI/m_costTxt/m_text: " + CalculationSystem.ValueToString(cost), screen);
        Assert.Contains(Row + "1/m_upgradeButtonUI/m_labelTxt: Summon", screen);
        Assert.Equal(1, Slot(0).m_level);
        // With 50 gold given, only the summon price was spent.
        Assert.Equal((BigNumber)50 - cost, (BigNumber)PlayerManager.Instance.m_gold);
        Assert.Contains(Row + "1/m_levelTxt: Lv. 1", screen);
        Assert.Contains(Row + "1/m_upgradeButtonUI/m_labelTxt: Level up", screen);
        Assert.True(CreatureManager.Instance.m_totalAutoCreatureDPS > 0);
        Assert.Equal(Slot(0).m_dps, CreatureManager.Instance.m_totalAutoCreatureDPS);
        Assert.Contains(Tab + "/m_totalDPSTxt/m_text: " + CalculationSystem.ValueToString(Slot(0).m_dps) + " DPS", screen);
        // The second slot's summon costs more than the gold left: no reminder, and its button buys nothing.
        Assert.False(ReminderShown());
        BigNumber gold = PlayerManager.Instance.m_gold;
        Play("click " + BuyButton(2) + " OnClickUpgrade\n");
        // The failed click leaves both the level and the gold unchanged.
        Assert.Equal(0, Slot(1).m_level);
        Assert.Equal(gold, (BigNumber)PlayerManager.Instance.m_gold);

        // The next level costs more and adds damage.
        GiveGold(1000);
        BigNumber dps = CreatureManager.Instance.m_totalAutoCreatureDPS;
        // Read at level 1, so it is compared with the level 0 price.
        BigNumber nextCost = CalculationSystem.CalculateAutoCreatureUpgradeCost(Slot(0));
        Assert.True(nextCost > cost);
        Play("click " + BuyButton(1) + " OnClickUpgrade\n");
        Assert.Equal(2, Slot(0).m_level);
        Assert.True(CreatureManager.Instance.m_totalAutoCreatureDPS > dps);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ARowShowsOnceGoldCoversTheSlotBeforeIt()
    {
        GameSystem.Boot();
        // The price of the first slot's summon at level 0, which also decides when the second row
        // appears.
        BigNumber firstCost = CalculationSystem.CalculateAutoCreatureUpgradeCost(Slot(0));
        Run("click UI/m_menuUI OnClickAutoCreatureTab\n");
        Assert.True(RowShown(1));
        Assert.False(RowShown(2));

        // One gold short of firstCost keeps row 2 hidden, and the next single gold reveals it.
        PlayerManager.Instance.AddGold(firstCost - 1, true);
        Assert.False(RowShown(2));
        GiveGold(1);
        Assert.True(RowShown(2));
        Assert.False(RowShown(3));

        // A saved game shows the levelled slots and the one after the last of them.
        Slot(0).m_level = 3;
        Slot(1).m_level = 1;
        PlayerManager.Instance.AddGold(-(BigNumber)PlayerManager.Instance.m_gold, true);
        Restart();
        Run("click UI/m_menuUI OnClickAutoCreatureTab\n");
        Assert.True(RowShown(1) && RowShown(2) && RowShown(3));
        Assert.False(RowShown(4));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheSkillNodeQueenAndLanternOpenTheirPopUps()
    {
        GameSystem.Boot();
        string screen = Play("click UI/m_menuUI OnClickAutoCreatureTab\nclick " + Row + "1 OnClickDetail\n"
            + "click UI/m_autoCreatureDetailUI/SkillItem0 OnClick\nscreen\n");
        // The doubled backslash matches a literal backslash followed by n in the dump, not a line
        // break.
        Assert.Contains("UI/m_autoCreatureDetailUI/SkillItem0/m_level: Lv.\\n10", screen);
        Assert.Contains("UI/m_autoCreatureDetailUI/m_statPopUp/m_text: ^C73E64DFF+10% ^CFFFFFFFFdamage of all Lumis", screen);
        Assert.Contains("popups: m_autoCreatureDetailUI", screen);

        // Each pop-up is closed before the next opens, so each check sees its pop-up alone in the
        // list.
        screen = Play("click UI/m_autoCreatureDetailUI OnClickClose\nclick " + Tab + " ClickQueenyProfile\nscreen\n");
        Assert.Contains("UI/m_queenyDetailUI/m_nameTxt: Queeny", screen);
        Assert.Contains("popups: m_queenyDetailUI", screen);

        screen = Play("click UI/m_queenyDetailUI OnClickClose\nclick " + Tab + "/m_upgradeLanternButton OnClickUpgradeLanternButton\nscreen\n");
        Assert.Contains("popups: m_lumiLanternPremiumPopUp", screen);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheQueenSummonsEachBoughtCreatureOnItsTimerAndMonstersDie()
    {
        GameSystem.Boot();
        QueenHive queen = PlayerManager.Instance.m_queenHive;
        // A new game uses the normal queen, not the upgraded one.
        Assert.Same(PlayerManager.Instance.queenContainer.normalQueen, queen);
        Play("wait 2\nclick UI/m_menuUI OnClickAutoCreatureTab\n");
        Assert.True(queen.gameObject.activeInHierarchy);
        // The last argument is the precision in decimal places.
        Assert.Equal(-3f, queen.transform.position.x, 3);

        // The first summon flies at once (0.5 s); the next comes after the interval plus 2.75 s, then every interval.
        GiveGold(10);
        Play("click " + BuyButton(1) + " OnClickUpgrade\n");
        BigNumber damage = Slot(0).m_attackDamage;
        float interval = Slot(0).m_finalSpawnInterval;
        Enemy monster = MonsterManager.Instance.CurrentMonster;
        BigNumber health = monster.m_maxHealth;
        // At 0.6 s one hit has landed, since the first summon flies in 0.5 s. Just before interval
        // + 3.25 s it is still one hit, and 0.6 s later it is two.
        Run("wait 0.6\n");
        Assert.Equal(health - damage, monster.m_currHealth);
        Run("wait " + (interval + 2.75f - 0.2f) + "\n");
        Assert.Equal(health - damage, monster.m_currHealth);
        Run("wait 0.6\n");
        Assert.Equal(health - damage - damage, monster.m_currHealth);

        // Seized attacks freeze the timers.
        CreatureManager.Instance.m_seizeAttack = true;
        Run("wait " + (interval * 2) + "\n");
        Assert.Equal(health - damage - damage, monster.m_currHealth);
        CreatureManager.Instance.m_seizeAttack = false;

        // Without a tap the creatures kill monsters and the stage goes on.
        GiveGold(100000);
        // Twenty more levels on slot 0 give enough DPS for the creatures alone to kill monsters
        // within 30 s.
        for (int i = 0; i < 20; i++)
            Play("click " + BuyButton(1) + " OnClickUpgrade\n");
        Run("wait 30\n");
        Assert.True(PlayerManager.Instance.m_progress > 1);

        // A saved slot is summoned again after a new start.
        Restart();
        monster = MonsterManager.Instance.CurrentMonster;
        health = monster.m_currHealth;
        // 1 s plus one interval plus 1 s covers a summon after the new start. Either the same
        // monster lost health or it died and was replaced.
        Run("wait " + (1f + interval + 1f) + "\n");
        Assert.True(monster.m_currHealth < health || MonsterManager.Instance.CurrentMonster != monster);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void FairiesShowByTheirUnlockAndWanderInsideTheBounds()
    {
        GameSystem.Boot();
        PlayerFairy[] fairies = PlayerManager.Instance.m_playerFairyList;
        Assert.All(fairies, f => Assert.True(f.gameObject.activeSelf));
        Vector3 min = StageManager.Instance.m_fairyMinBound.position, max = StageManager.Instance.m_fairyMaxBound.position;
        Vector3 start = fairies[0].transform.position;
        // They curve into their goals, which lie inside the bounds, so they pass the bounds by less than a turn.
        for (int i = 0; i < 60; i++)
        {
            Run("wait 1\n");
            foreach (PlayerFairy fairy in fairies)
            {
                Vector3 p = fairy.transform.position;
                // The 1.5 margin allows the overshoot of a fairy's curve past the bounds.
                Assert.InRange(p.x, min.x - 1.5f, max.x + 1.5f);
                Assert.InRange(p.y, min.y - 1.5f, max.y + 1.5f);
            }
        }
        Assert.NotEqual(start, fairies[0].transform.position);

        // Before the awakening only the red fairy flies; unlocking one spawns it at the hero.
        TutorialManager.Instance.m_prefixAwakenFairy = false;
        Restart();
        fairies = PlayerManager.Instance.m_playerFairyList;
        Assert.True(fairies[0].gameObject.activeSelf);
        Assert.False(fairies[1].gameObject.activeSelf || fairies[2].gameObject.activeSelf);
        PlayerManager.Instance.UnlockFairy(CREATURE_TYPE.TypeB);
        Assert.True(fairies[1].gameObject.activeSelf);
        Assert.False(fairies[2].gameObject.activeSelf);
        // Compared to 3 decimal places, which checks that the unlocked fairy is placed at the
        // hero's x.
        Assert.Equal(PlayerManager.Instance.m_player.transform.position.x, fairies[1].transform.position.x, 3);
        Run("wait 1\n");
        Assert.Empty(EngineLoop.Exceptions);
    }

    static void Purchase(PremiumShopItem.PREMIUM_TYPE type)
    {
        // No callback is passed.
        ShopManager.Instance.RequestItemPurchase(ShopManager.Instance.GetPremiumShopItem(type), CloudSaveManager.Instance.UserId, null);
    }

    [Fact]
    public void TheKeeperOfTheLightEvolvesTheFairiesOnlyWhenPaid()
    {
        GameSystem.Boot();
        Spine.Slot head = PlayerManager.Instance.m_playerFairyList[0].m_fairySkeleton.skeleton.FindSlot("head");
        Assert.Equal("head", head.Attachment.Name);

        // Without m_payNextPurchase the purchase is not granted, and even 4 s later the head is
        // unchanged.
        Purchase(PremiumShopItem.PREMIUM_TYPE.KeepersOfTheLight);
        Run("wait 4\n");
        Assert.False(CreatureManager.Instance.PurchasedKeepersOfTheLight);
        Assert.Equal("head", head.Attachment.Name);

        // Makes the next purchase succeed; the flag and the evolve object are checked at once,
        // with no frames run.
        IAPAgent.Instance.m_payNextPurchase = true;
        Purchase(PremiumShopItem.PREMIUM_TYPE.KeepersOfTheLight);
        Assert.True(CreatureManager.Instance.PurchasedKeepersOfTheLight);
        Assert.NotNull(Object.FindObjectOfType<KeeperOfTheLightEvolve>());
        // One second into the evolution the old head still shows, and by 4 s the evolve object is
        // gone and every fairy wears head_evolved.
        Run("wait 1\n");
        Assert.Equal("head", head.Attachment.Name);
        Run("wait 3\n");
        Assert.Null(Object.FindObjectOfType<KeeperOfTheLightEvolve>());
        Assert.All(PlayerManager.Instance.m_playerFairyList, f => Assert.Equal("head_evolved", f.m_fairySkeleton.skeleton.FindSlot("head").Attachment.Name));

        Restart();
        Assert.All(PlayerManager.Instance.m_playerFairyList, f => Assert.Equal("head_evolved", f.m_fairySkeleton.skeleton.FindSlot("head").Attachment.Name));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheLumiCrownLanternSwapsTheQueenOnlyWhenPaid()
    {
        GameSystem.Boot();
        QueenContainer queens = PlayerManager.Instance.queenContainer;
        GiveGold(10);
        // The first buy goes unpaid, and the next script starts by closing the error pop-up it
        // leaves.
        Play("wait 2\nclick UI/m_menuUI OnClickAutoCreatureTab\nclick " + BuyButton(1) + " OnClickUpgrade\n"
            + "click " + Tab + "/m_upgradeLanternButton OnClickUpgradeLanternButton\n"
            + "click UI/m_lumiLanternPremiumPopUp/m_buyButton OnClickBuy\nwait 3\n");
        Assert.False(CreatureManager.Instance.PurchasedLumiCrownLantern);
        Assert.Same(queens.normalQueen, queens.currentQueenHive);
        Assert.True(queens.normalQueen.gameObject.activeSelf);

        IAPAgent.Instance.m_payNextPurchase = true;
        string screen = Play("click UI/m_errorPopUp OnClickClose\nclick " + Tab + "/m_upgradeLanternButton OnClickUpgradeLanternButton\n"
            + "click UI/m_lumiLanternPremiumPopUp/m_buyButton OnClickBuy\nwait 3\nscreen\n");
        Assert.True(CreatureManager.Instance.PurchasedLumiCrownLantern);
        Assert.Same(queens.upgradedQueen, queens.currentQueenHive);
        Assert.False(queens.normalQueen.gameObject.activeSelf);
        // Find returns null for a missing or inactive object, and Unity's bool conversion turns
        // that into false.
        Assert.False(GameObject.Find(Tab + "/m_upgradeLanternButton"));
        Assert.True(StageManagerUI.Instance.m_menuUI.m_autoCreatureUI.m_upgradedLanternBg.activeSelf);
        Assert.True(StageManagerUI.Instance.m_menuUI.m_autoCreatureUI.m_completedUpgradeLanterButton.activeSelf);

        // The upgraded queen summons the bought creature, also after a new start.
        for (int i = 0; i < 2; i++)
        {
            Enemy monster = MonsterManager.Instance.CurrentMonster;
            BigNumber health = monster.m_currHealth;
            Run("wait " + (Slot(0).m_finalSpawnInterval + 1f) + "\n");
            Assert.True(monster.m_currHealth < health || MonsterManager.Instance.CurrentMonster != monster);
            Restart();
            queens = PlayerManager.Instance.queenContainer;
            Assert.Same(queens.upgradedQueen, queens.currentQueenHive);
            Play("wait 2\n");
        }
        Assert.Empty(EngineLoop.Exceptions);
    }
}
