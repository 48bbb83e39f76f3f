/*
 * Drives the booted game through GameTest's Run script (tap, wait, click, screen, quit) and
 * through the managers' own methods. It checks avatar dress ownership, the bonuses
 * GlobalStatsManager holds, the Spine skin and slot attachments, the popups that `screen` lists,
 * and the avatar button's reminder. Boot can seed save.json with one key before GameSystem.Boot,
 * and a "quit" followed by a second Boot restarts the game from what was saved. Each test ends by
 * checking that EngineLoop caught no exception.
 */
using System.IO;
using System.Text;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class AvatarTests : GameTest
{
    /// <summary>
    /// These read ManagerBase&lt;T&gt;.Instance at each use, so after a second Boot they give
    /// whatever instance is current then, not one kept from the first start.
    /// </summary>
    static AvatarManager Avatar { get { return ManagerBase<AvatarManager>.Instance; } }
    static GlobalStatsManager Stats { get { return ManagerBase<GlobalStatsManager>.Instance; } }
    static AvatarButtonUI Button { get { return ManagerBase<StageManagerUI>.Instance.m_avatarButtonUI; } }

    /// <summary>
    /// The save holds version 27 and a single m_data entry whose value is saveData nested as a JSON
    /// string, which is why its double quotes are escaped. saveData must not be null when saveKey
    /// is given, since Replace is called on it. Without a key nothing is written before the boot.
    /// </summary>
    void Boot(string saveKey = null, string saveData = null)
    {
        if (saveKey != null)
        {
            Directory.CreateDirectory(m_dataDir);
            File.WriteAllText(Path.Combine(m_dataDir, "save.json"),
                "{\"m_version\": 27, \"m_data\": {\"" + saveKey + "\": \"" + saveData.Replace("\"", "\\\"") + "\"}}");
        }
        GameSystem.Boot();
    }

    /// <summary>
    /// Gives count pairs of commands, one to a line: a tap at one fixed point, then a 0.2 s wait.
    /// For example, Taps(2) is four lines: tap, wait, tap, wait.
    /// </summary>
    static string Taps(int count)
    {
        StringBuilder commands = new StringBuilder();
        for (int i = 0; i < count; i++)
            commands.Append("tap 360 640\nwait 0.2\n");
        return commands.ToString();
    }

    /// <summary>
    /// A new game owns body dress 0, and the gold 5 and relic 5 checked first come from what is
    /// worn at the start. Obtaining robe 3 makes it owned and returned by GetDress, but it adds no
    /// all-damage bonus until ChangeDress wears it.
    /// </summary>
    [Fact]
    public void AnOwnedDressGivesItsStatsOnlyOnceWornAndBothAreKeptAcrossAStart()
    {
        Boot();
        Assert.True(Avatar.IsOwnedDress(0, DressData.DRESS_TYPE.Body));
        Assert.False(Avatar.IsOwnedDress(3, DressData.DRESS_TYPE.Body));
        Assert.Equal(5, Stats.m_dressGoldDroppedIncrease);
        Assert.Equal(5, Stats.m_dressRelicDroppedIncrease);

        Dress robe = Avatar.GetNewDress(3, DressData.DRESS_TYPE.Body, true);
        Assert.True(Avatar.IsOwnedDress(3, DressData.DRESS_TYPE.Body));
        Assert.Same(robe, Avatar.GetDress(3, DressData.DRESS_TYPE.Body));
        Assert.Equal(0, Stats.m_dressAllDamageIncrease);

        SkeletonAnimation player = ManagerBase<PlayerManager>.Instance.m_player.m_skeletonAnimation;
        // The staff is set by hand before the change, so the checks below show that wearing a body
        // dress leaves the staff slot as it was, while the skin becomes body_3 and the head stays
        // head_0.
        player.Skeleton.SetAttachment("staff", "staff_7");
        Avatar.ChangeDress(robe);
        // Robe 3 replaces body 0: the gold bonus drops from 5 to 0 and the all-damage 5 comes in.
        // The relic 5, which the body dress did not give, stays.
        Assert.Equal(0, Stats.m_dressGoldDroppedIncrease);
        Assert.Equal(5, Stats.m_dressAllDamageIncrease);
        Assert.Equal(5, Stats.m_dressRelicDroppedIncrease);
        Assert.Equal("body_3", player.Skeleton.Skin.Name);
        Assert.Equal("head_0", player.Skeleton.FindSlot("head").Attachment.Name);
        Assert.Equal("staff_7", player.Skeleton.FindSlot("staff").Attachment.Name);

        // Quit, then Boot, restarts from the saved data: ownership, the worn robe and its stats
        // must all come back, and the player skeleton is read again from the manager.
        Run("quit\n");
        GameSystem.Boot();
        Assert.True(Avatar.IsOwnedDress(0, DressData.DRESS_TYPE.Body));
        Assert.True(Avatar.IsWorn(Avatar.GetDress(3, DressData.DRESS_TYPE.Body)));
        Assert.Equal(5, Stats.m_dressAllDamageIncrease);
        Assert.Equal(0, Stats.m_dressGoldDroppedIncrease);
        Assert.Equal("body_3", ManagerBase<PlayerManager>.Instance.m_player.m_skeletonAnimation.Skeleton.Skin.Name);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ADressWornInABossFightChangesTheBossGoldItsDamageAndTheRelics()
    {
        Boot("PLAYER_KEY", "{\"m_name\": \"Hero\", \"m_progress\": 20, \"m_bossFight\": true, \"m_fightingBoss\": true}");
        // The mini-boss of stage 2: 52 health, 8 gold; 2 a tap.
        Run("wait 3\n" + Taps(2));
        Enemy boss = ManagerBase<MonsterManager>.Instance.CurrentMonster;
        // Two taps of 2 take the boss from 52 to 48; its gold stays 8 until a worn dress changes
        // it.
        Assert.Equal(48, boss.m_currHealth.ToDouble());
        Assert.Equal(8, boss.m_currGold.ToDouble());
        Assert.Equal(95, CalculationSystem.CalculateTotalRelicsAmount(0, 1000, 0));

        // Hat No. 3 at level 2: +5% damage against bosses and +10% gold of bosses, no +5% relics of the first hat.
        Dress hat = Avatar.GetNewDress(3, DressData.DRESS_TYPE.Head, true);
        // The level is set directly, with no gems spent, so the hat's level-2 bonus applies as
        // soon as it is worn.
        hat.m_level = 2;
        Avatar.ChangeDress(hat);
        // The living boss's gold changes at once: 8 with 10% more is 8.8, and the boss holds 9.
        // Relics fall from 95 to 91 because the first hat's relic bonus leaves with it.
        Assert.Equal(9, boss.m_currGold.ToDouble());
        Assert.Equal(91, CalculationSystem.CalculateTotalRelicsAmount(0, 1000, 0));
        Run(Taps(2));
        // Two more taps, each 2 plus 5%, take 4.2 in all: 48 − 4.2 = 43.8, compared to six
        // decimals.
        Assert.Equal(43.8, boss.m_currHealth.ToDouble(), 6);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheAvatarButtonOpensOnceAMissionGivesADress()
    {
        // The mission counter starts at 499, and the thirty taps below are expected to finish the
        // mission and grant Robe No. 3.
        Boot("AVATAR_MISSION_KEY", "{\"ExpelUmbras\":499}");
        // Before the reward, the button refuses the click, no popup opens and the reminder is
        // hidden.
        string locked = Run("wait 1\nclick UI/m_avatarButtonUI OnClick\nscreen\n");
        Assert.Contains("error: not clickable", locked);
        Assert.Contains("popups: \n", locked);
        Assert.False(Button.m_reminder.gameObject.activeSelf);

        // The mission's dress arrives owned but not worn, the reward UI names it, and the button's
        // reminder comes on.
        string reward = Run(Taps(30) + "screen\n");
        Assert.True(Avatar.IsOwnedDress(3, DressData.DRESS_TYPE.Body));
        Assert.False(Avatar.IsWorn(Avatar.GetDress(3, DressData.DRESS_TYPE.Body)));
        Assert.Contains("UI/m_avatarRewardUI/m_dressNameTxt: Robe No. 3", reward);
        Assert.True(Button.m_reminder.gameObject.activeSelf);

        // Once the reward is closed, the button opens the avatar popup, and opening it clears the
        // reminder.
        string open = Run("click UI/m_avatarRewardUI OnClickClose\nclick UI/m_avatarButtonUI OnClick\nscreen\n");
        Assert.DoesNotContain("error:", open);
        Assert.Contains("popups: m_avatarPopUp\n", open);
        Assert.False(Button.m_reminder.gameObject.activeSelf);

        // The next start finds the room open.
        Run("quit\n");
        GameSystem.Boot();
        // After a restart the button opens at once, with no mission run again, so the unlock was
        // saved.
        Assert.Contains("popups: m_avatarPopUp\n", Run("wait 1\nclick UI/m_avatarButtonUI OnClick\nscreen\n"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ThePopUpsAvatarWearsTheShownDressWithoutItsStaffPlayingIdle()
    {
        Boot();
        Avatar.GetNewDress(2, DressData.DRESS_TYPE.Body, true);
        Run("wait 1\nclick UI/m_avatarButtonUI OnClick\n");
        SkeletonAnimation spine = ManagerBase<StageManagerUI>.Instance.m_avatarPopUp.m_avatar.m_spine;
        // The popup's avatar starts on the worn body_0 with head_0, shows no staff and plays idle.
        Assert.Equal("body_0", spine.Skeleton.Skin.Name);
        Assert.Equal("head_0", spine.Skeleton.FindSlot("head").Attachment.Name);
        Assert.Null(spine.Skeleton.FindSlot("staff").Attachment);
        Assert.Equal("idle", spine.AnimationState.GetCurrent(0).Animation.Name);

        // Next, close, reopen and one Next: the avatar takes both the body_2 skin and the head_2
        // attachment, though GetNewDress was called only for body dress 2, and it still has no
        // staff.
        Run("click UI/m_avatarPopUp OnClickNext\nclick UI/m_avatarPopUp OnClickClose\nclick UI/m_avatarButtonUI OnClick\nclick UI/m_avatarPopUp OnClickNext\n");
        Assert.Equal("body_2", spine.Skeleton.Skin.Name);
        Assert.Equal("head_2", spine.Skeleton.FindSlot("head").Attachment.Name);
        Assert.Null(spine.Skeleton.FindSlot("staff").Attachment);
        Assert.Equal("idle", spine.AnimationState.GetCurrent(0).Animation.Name);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AnUpgradeWithGemsUnlocksTheNextStatRowAndAddsItsStatWhenWorn()
    {
        Boot();
        Dress robe = Avatar.GetNewDress(3, DressData.DRESS_TYPE.Body, true);
        string rows = Run("wait 1\nclick UI/m_avatarButtonUI OnClick\nclick UI/m_avatarPopUp OnClickNext\nclick UI/m_avatarPopUp OnClickNext\n"
            + "screen\nclick UI/m_avatarPopUp OnClickUpgrade\nscreen\n");
        // At level 1 only row 0 is unlocked and row 1 shows its lock level. An upgrade without
        // enough gems stacks the not-enough-gem popup over the avatar popup and leaves the level
        // at 1.
        Assert.Contains("UI/m_avatarPopUp/m_dressNameTxt: Robe No. 3", rows);
        Assert.Contains("UI/m_avatarPopUp/m_statItem0/m_unlockGroup/m_statIconTxt/m_text: ^C73E64DFF+5% ^C664D40FFall damage", rows);
        Assert.Contains("UI/m_avatarPopUp/m_statItem1/m_lockedGroup/m_lockTxt: Lv. 2", rows);
        Assert.DoesNotContain("m_statItem1/m_unlockGroup", rows);
        Assert.Contains("popups: m_avatarPopUp > m_notEnoughGemPopUp", rows);
        Assert.Equal(1, robe.m_level);

        // Unworn, the upgrade changes no stat; worn, the second stat counts too.
        ManagerBase<PlayerManager>.Instance.AddGems(95, true);
        // The short wait runs the game loop before the reminder, which the added gems should
        // light, is checked.
        Run("wait 0.1\n");
        Assert.True(Button.m_reminder.gameObject.activeSelf);
        rows = Run("click UI/m_notEnoughGemPopUp OnClickClose\nclick UI/m_avatarPopUp OnClickUpgrade\nscreen\n");
        // The upgrade to level 2 spends gems and leaves 50; the relic bonus stays 5 because the
        // robe is not worn.
        Assert.Equal(2, robe.m_level);
        Assert.Equal(50, (int)ManagerBase<PlayerManager>.Instance.m_gem);
        Assert.Equal(5, Stats.m_dressRelicDroppedIncrease);
        Assert.Contains("UI/m_avatarPopUp/m_statItem1/m_unlockGroup/m_statIconTxt/m_text: ^C73E64DFF+10% ^C664D40FFrelics gained", rows);
        Assert.Equal("stat_icon_relic", ManagerBase<StageManagerUI>.Instance.m_avatarPopUp.m_statItems[1].m_statIconSprite.CurrentSprite.name);
        // At level 2 the upgrade button is no longer on screen and the reminder goes off.
        Assert.DoesNotContain("m_upgradeButton", rows);
        Assert.False(Button.m_reminder.gameObject.activeSelf);

        Run("click UI/m_avatarPopUp OnClickWear\n");
        // Once the robe is worn, its 10% relics add to the hat's 5 for 15, alongside its 5% all
        // damage.
        Assert.Equal(15, Stats.m_dressRelicDroppedIncrease);
        Assert.Equal(5, Stats.m_dressAllDamageIncrease);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ADressNotOwnedCannotBeWorn()
    {
        Boot();
        Run("wait 1\n");
        Avatar.GetNewDress(4, DressData.DRESS_TYPE.Body, true);
        // Dress 4 is obtained, but the first Next shows Robe No. 2, so Wear is tried on a dress
        // that is not owned.
        string screen = Run("click UI/m_avatarButtonUI OnClick\nclick UI/m_avatarPopUp OnClickNext\nclick UI/m_avatarPopUp OnClickWear\nscreen\n");
        Assert.Contains("UI/m_avatarPopUp/m_dressNameTxt: Robe No. 2", screen);
        Assert.DoesNotContain("m_stateTxt: Worn", screen);
        // The refused wear leaves body 0 worn with its gold 5 and gives no boss-gold bonus.
        Assert.True(Avatar.IsWorn(Avatar.GetDress(0, DressData.DRESS_TYPE.Body)));
        Assert.Equal(5, Stats.m_dressGoldDroppedIncrease);
        Assert.Equal(0, Stats.m_dressBossGoldDroppedIncrease);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ARewardShownOverAnOpenRewardKeepsTheFirstCallbackForTheClose()
    {
        Boot();
        Run("wait 1\n");
        bool closed = false;
        StageManagerUI ui = ManagerBase<StageManagerUI>.Instance;
        // Two rewards are stacked: the first with a callback that sets closed, the second with no
        // callback.
        ui.DisplayAvatarRewardUI(2, DressData.DRESS_TYPE.Body, AvatarRewardUI.DISPLAY_TYPE.Obtain, () => closed = true, StageManagerUI.POP_STYLE.Stack);
        ui.DisplayAvatarRewardUI(3, DressData.DRESS_TYPE.Head, AvatarRewardUI.DISPLAY_TYPE.Obtain, null, StageManagerUI.POP_STYLE.Stack);
        Assert.Contains("UI/m_avatarRewardUI/m_dressNameTxt: Hat No. 3", Run("screen\n"));
        // The screen shows the second reward's Hat No. 3, yet a single close still runs the first
        // call's callback; the second's null does not replace it.
        Run("click UI/m_avatarRewardUI OnClickClose\n");
        Assert.True(closed);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
