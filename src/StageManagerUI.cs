using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The UI of the stage: its panels and buttons, and the pop-ups, which open on a stack.
/// </summary>
public class StageManagerUI : ManagerBase<StageManagerUI>
{
    public enum POP_STYLE
    {
        // Opens on top; the pop-up below stays open under it.
        Stack,
        // Closes the pop-up on top, then opens.
        Switch,
        // Hides the pop-up on top, which comes back when the new one closes.
        SwitchKeep
    }

    [Header("Stage")]
    public CurrencyUI m_currencyUI;
    public StageIndicatorUI m_stageIndicatorUI;
    public WinCountUI m_winCountUI;
    public ProgressBarUI m_healthBar;
    public ProgressBarUI m_bossTimerBar;
    public BossWarningUI m_bossWarningUI;
    public MenuUI m_menuUI;
    public LeftPanelUI m_leftPanel;
    // Covers the view of a camera while the scene changes.
    public tk2dSprite m_sceneTransition;
    public float m_sceneTransitionTime = 0.5f;

    [Header("Side buttons")]
    public SideButtonUI m_returnGoldButtonUI;
    public SideButtonUI m_monsterGoldBoostBtnUI;
    public SideButtonUI m_dailyMonsterButtonUI;
    public SideButtonUI m_dailyLootRewardButtonUI;
    public SideButtonUI m_questButtonUI;
    public SideButtonUI m_achievementButtonUI;

    [Header("Pop-ups")]
    public ReturnGoldPopUp m_returnGoldPopUp;
    public PauseMenuUIPopUp m_pauseMenuUIPopUp;
    public PlayerSkillDetailUI m_playerSkilDetailUI;
    public MessagePopUp m_errorPopUp;
    public MessagePopUp m_noInternetPopUp;
    public MessagePopUp m_gemPurchasePopUp;
    public GemOfferPopUp m_notEnoughGemPopUp;
    public MessagePopUp m_storySummaryPopUp;
    // Not on the stack: it blocks the screen while a request runs.
    public MessagePopUp m_requestBlockerUI;

    public bool m_backButtonEnabled = true;

    readonly List<PopUpBase> m_popUpStack = new List<PopUpBase>();

    protected override void InitManager()
    {
        HostCommands.ScreenExtras = () => new[] { "popups: " + string.Join(" > ", m_popUpStack.Select(p => p.name)) };
    }

    protected override void StartManager()
    {
        foreach (PopUpBase popUp in GetComponentsInChildren<PopUpBase>(true))
            popUp.Init();
        foreach (ButtonBase button in GetComponentsInChildren<ButtonBase>(true))
            button.Init();
        m_menuUI.Init();
        // Shown when the stage needs them.
        m_healthBar.gameObject.SetActive(false);
        m_bossTimerBar.gameObject.SetActive(false);
        m_bossWarningUI.gameObject.SetActive(false);
        m_winCountUI.m_bossButtonUI.gameObject.SetActive(false);
        m_sceneTransition.gameObject.SetActive(false);
        m_requestBlockerUI.gameObject.SetActive(false);
    }

    /// <summary>Opens the pop-up in the given style.</summary>
    public void DisplayPopUp(PopUpBase popUp, POP_STYLE style)
    {
        PopUpBase current = GetCurrentPopUp();
        if (current != null && style == POP_STYLE.Switch)
        {
            if (!current.Close())
                return;
            m_popUpStack.Remove(current);
        }
        else if (current != null && style == POP_STYLE.SwitchKeep)
        {
            current.gameObject.SetActive(false);
        }
        m_popUpStack.Remove(popUp);
        m_popUpStack.Add(popUp);
        popUp.Open();
    }

    /// <summary>Closes the pop-up on top; the one below, if any, shows again and takes the focus.</summary>
    public void ClosePopUp()
    {
        PopUpBase current = GetCurrentPopUp();
        if (current == null || !current.Close())
            return;
        m_popUpStack.Remove(current);
        PopUpBase below = GetCurrentPopUp();
        if (below != null)
        {
            below.gameObject.SetActive(true);
            below.Focus();
        }
    }

    public void CloseAllPopUp()
    {
        while (m_popUpStack.Count > 0)
        {
            PopUpBase current = GetCurrentPopUp();
            current.Close();
            m_popUpStack.Remove(current);
        }
    }

    public PopUpBase GetCurrentPopUp()
    {
        return m_popUpStack.Count > 0 ? m_popUpStack[m_popUpStack.Count - 1] : null;
    }

    /// <summary>True while the pop-up is open (on top or under another).</summary>
    public bool CheckCurrentPopUp(PopUpBase popUp)
    {
        return m_popUpStack.Contains(popUp);
    }

    public bool IsAllPopUpClear()
    {
        return m_popUpStack.Count == 0;
    }

    /// <summary>Fits a layout made for a 9:16 screen to the width of a narrower one.</summary>
    public static void AdjustLayout(tk2dUILayout layout)
    {
        float scale = Mathf.Min(1f, (float)Screen.width / Screen.height / (9f / 16f));
        layout.transform.localScale = Vector3.one * scale;
    }

    // ---- Stage panels ----

    public void DisplayHealthBar(bool flag)
    {
        m_healthBar.gameObject.SetActive(flag);
    }

    /// <summary>Shows the enemy's health (called as it spawns and with every hit).</summary>
    public void UpdateMonsterHealthBar(Enemy enemy)
    {
        BigNumber health = enemy.m_currHealth;
        BigNumber maxHealth = enemy.m_maxHealth;
        float fraction = maxHealth > BigNumber.ZERO ? (float)(health / maxHealth).ToDouble() : 0f;
        m_healthBar.SetBar(fraction, CalculationSystem.ValueToString(health));
    }

    public void UpdateLumiHealthBar(CorruptedLumi lumi)
    {
        UpdateMonsterHealthBar(lumi);
    }

    public void DisplayBossTimer(bool flag)
    {
        m_bossTimerBar.gameObject.SetActive(flag);
    }

    /// <summary>The time left of the boss fight; flash marks the last seconds.</summary>
    public void UpdateBossTimerBar(float timer, float totalTime, bool flash)
    {
        m_bossTimerBar.SetBar(timer / totalTime, timer.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture));
        if (flash)
            m_bossTimerBar.m_text.transform.DOPunchScale(Vector3.one * 0.3f, 0.3f);
    }

    public void DisplayBossWarning(BossWarningUI.BossWarning warning)
    {
        m_bossWarningUI.Show(warning);
    }

    public void DisplayBossButton(bool flag)
    {
        m_winCountUI.m_bossButtonUI.gameObject.SetActive(flag);
        if (flag)
            m_winCountUI.m_bossButtonUI.SetSprite();
    }

    public void UpdateStageIndicator()
    {
        m_stageIndicatorUI.UpdateCurrStageNode();
    }

    public void ResetStageIndicator()
    {
        m_stageIndicatorUI.UpdateCurrStageNode();
    }

    /// <summary>Fades a cover over the camera's view (reveal: away from it), then calls back.</summary>
    public void DisplaySceneTransition(bool reveal, MainCameraSystem.CAMERA_TYPE cameraType, Callback onComplete)
    {
        Camera camera = cameraType == MainCameraSystem.CAMERA_TYPE.Main ? MainCameraSystem.MainCamera : MainCameraSystem.GuildBossCamera;
        m_sceneTransition.transform.position = camera.transform.position + Vector3.forward;
        m_sceneTransition.gameObject.SetActive(true);
        m_sceneTransition.DOKill();
        m_sceneTransition.SetAlpha(reveal ? 1f : 0f);
        m_sceneTransition.DoTweenFade(reveal ? 0f : 1f, m_sceneTransitionTime).OnComplete(() =>
        {
            if (reveal)
                m_sceneTransition.gameObject.SetActive(false);
            if (onComplete != null)
                onComplete();
        });
    }

    public void EnableBackButton(bool flag)
    {
        m_backButtonEnabled = flag;
    }

    // ---- Side buttons ----

    public void DisplayReturnGoldButton(bool flag)
    {
        m_returnGoldButtonUI.Display(flag);
    }

    public void DisplayMonsterGoldBoostButton(bool flag)
    {
        m_monsterGoldBoostBtnUI.Display(flag);
    }

    public void DisplayDailyMonsterButton(bool flag)
    {
        m_dailyMonsterButtonUI.Display(flag);
    }

    public void DisplayDailyLootRewardButton(bool flag)
    {
        m_dailyLootRewardButtonUI.Display(flag);
    }

    public void DisplayQuestButtonUI(bool flag, bool animate)
    {
        m_questButtonUI.Display(flag);
        if (flag && animate)
            m_questButtonUI.transform.DOPunchScale(Vector3.one * 0.3f, 0.5f);
    }

    public void DisplayAchievementButton(bool flag)
    {
        m_achievementButtonUI.Display(flag);
    }

    /// <summary>The return-gold button's click.</summary>
    public void OnClickReturnGold()
    {
        DisplayReturnGold(POP_STYLE.Stack);
    }

    // ---- Pop-ups ----

    public void DisplayReturnGold(POP_STYLE style)
    {
        DisplayPopUp(m_returnGoldPopUp, style);
    }

    public void DisplayErrorPopUp(int errorCode, POP_STYLE style)
    {
        m_errorPopUp.SetMessage(Language.Get("ui_popup_error_title"), Language.Get("ui_popup_error_" + errorCode));
        DisplayPopUp(m_errorPopUp, style);
    }

    public void DisplayNoInternetPopUp(POP_STYLE style)
    {
        m_noInternetPopUp.SetMessage(Language.Get("ui_popup_nointernet_title"), Language.Get("ui_popup_nointernet_desc"));
        DisplayPopUp(m_noInternetPopUp, style);
    }

    public void DisplayGemPurchasePopUp(bool success, POP_STYLE style, Callback onClose)
    {
        string result = success ? "success" : "fail";
        m_gemPurchasePopUp.SetMessage(Language.Get("ui_popup_gempurchase_title"), Language.Get("ui_popup_gempurchase_" + result), onClose);
        PlayerManager.Instance.MatchDisplayGem();
        DisplayPopUp(m_gemPurchasePopUp, style);
    }

    public void DisplayNotEnoughGemPopUp(int gemsNeeded, POP_STYLE style)
    {
        m_notEnoughGemPopUp.SetMessage(Language.Get("ui_popup_notenoughgem_title"), Language.Get("ui_popup_notenoughgem_desc") + " " + gemsNeeded);
        m_notEnoughGemPopUp.SetOffer(ShopManager.Instance.GetGemOffer(gemsNeeded));
        DisplayPopUp(m_notEnoughGemPopUp, style);
    }

    /// <summary>The story of the comics from first to last; the tutorial and the attacks, held while
    /// it shows, go on when it closes.</summary>
    public void DisplayStorySummaryPopUp(POP_STYLE style, COMIC_TYPE first, COMIC_TYPE last)
    {
        List<string> chapters = new List<string>();
        for (int comic = (int)first; comic <= (int)last; comic++)
            chapters.Add(Language.Get("comic_title_" + comic));
        m_storySummaryPopUp.SetMessage(Language.Get("ui_popup_storysummary_title"), string.Join("\n", chapters), () =>
        {
            TutorialManager.Instance.m_disableTutorial = false;
            CreatureManager.Instance.m_seizeAttack = false;
        });
        DisplayPopUp(m_storySummaryPopUp, style);
    }

    public void DisplayRequestBlockerUI(bool flag, string message)
    {
        m_requestBlockerUI.SetMessage("", Language.Get(message));
        m_requestBlockerUI.gameObject.SetActive(flag);
    }

    // The avatar room's part of the UI: its menu button, its pop-up and the dress reward pop-up.
    public AvatarButtonUI m_avatarButtonUI;
    public AvatarPopUp m_avatarPopUp;
    public AvatarRewardUI m_avatarRewardUI;

    public void DisplayAvatarButtonUI(bool show)
    {
        m_avatarButtonUI.gameObject.SetActive(show);
    }

    public void DisplayAvatarPopUp(POP_STYLE style)
    {
        DisplayPopUp(m_avatarPopUp, style);
    }

    /// <summary>Shows the dress in the reward pop-up; onClose runs when the pop-up closes.</summary>
    public void DisplayAvatarRewardUI(int id, DressData.DRESS_TYPE type, AvatarRewardUI.DISPLAY_TYPE displayType, Callback onClose, POP_STYLE style)
    {
        DisplayPopUp(m_avatarRewardUI, style);
        m_avatarRewardUI.SetReward(id, type, displayType, onClose);
    }

    // The flying bonuses' and seasonal events' part of the UI: the live-ops button and bonus pop-up, the
    // event buttons, and the Rio Carnival and Evmevan Day pop-ups.
    public LiveOpsButtonUI m_liveOpsButtonUI;
    public LiveOpsBonusPopUp m_liveOpsBonusPopUp;
    public EventPointButtonUI m_rioCarnivalButtonUI;
    public EventPointButtonUI m_thanksGivingButtonUI;
    public EventPointButtonUI m_evmevanDayButtonUI;
    public RioCarnivalMainPopUp m_rioCarnivalMainPopUp;
    public RioCarnivalDetailPopUp m_rioCarnivalDetailPopUp;
    public EvmevanDayConvertTokenPopUp m_evmevanDayConvertTokenPopUp;

    public void DisplayLiveOpsButtonUI(bool display, bool animate)
    {
        m_liveOpsButtonUI.SetActive(display, animate);
    }

    public void DisplayLiveOpsBonusPopUp(LiveOpsMiniGame miniGame, int multiplier)
    {
        m_liveOpsBonusPopUp.SetBonus(miniGame, multiplier);
        DisplayPopUp(m_liveOpsBonusPopUp, POP_STYLE.Stack);
    }

    public void DisplayRioCarnivalMainPopUp(POP_STYLE style)
    {
        DisplayPopUp(m_rioCarnivalMainPopUp, style);
    }

    public void DisplayRioCarnivalDetailUI(RioCarnivalDressData data, DressData dressData)
    {
        m_rioCarnivalDetailPopUp.SetDress(m_rioCarnivalMainPopUp.m_eventMission, data, dressData);
        DisplayPopUp(m_rioCarnivalDetailPopUp, POP_STYLE.Stack);
    }

    public void DisplayEvmevanDayConvertTokenPopUp(POP_STYLE style)
    {
        DisplayPopUp(m_evmevanDayConvertTokenPopUp, style);
    }

    // StageManagerUI's part for gifts and the Insta Dress event: the gift pop-up, the event's button, screen,
    // intro and pop-ups.
    public GiftUI m_giftUI;
    public InstaDressButtonUI m_instaDressButtonUI;
    public InstaDressUI m_instaDressUI;
    public InstaDressIntroOverlay m_instaDressIntroOverlay;
    public InstaDressAdsUI m_instaDressAdsUI;
    public InstaDressCamUpgradePopUp m_instaDressCamUpgradePopUp;
    public InstaDressCamUpgDiscoverPopUp m_instaDressCamUpgDiscoverPopUp;
    public InstaDressDetailUI m_instaDressDetailUI;

    public void DisplayGiftUI(POP_STYLE style, GiftData gift)
    {
        m_giftUI.SetGift(gift);
        DisplayPopUp(m_giftUI, style);
    }

    public void DisplayInstaDressButtonUI(bool show)
    {
        m_instaDressButtonUI.SetActive(show);
    }

    public void DisplayInstaDressUI(POP_STYLE style)
    {
        DisplayPopUp(m_instaDressUI, style);
    }

    public void DisplayInstaDressIntroOverlay()
    {
        DisplayPopUp(m_instaDressIntroOverlay, POP_STYLE.Stack);
    }

    public void DisplayInstaDressAdsUI()
    {
        DisplayPopUp(m_instaDressAdsUI, POP_STYLE.Stack);
    }

    public void DisplayInstaDressCamUpgradePopUp(POP_STYLE style)
    {
        DisplayPopUp(m_instaDressCamUpgradePopUp, style);
    }

    public void DisplayInstaDressCamUpgradeDiscoverPopUp(POP_STYLE style)
    {
        DisplayPopUp(m_instaDressCamUpgDiscoverPopUp, style);
    }

    public void DisplayInstaDressDetailUI(InstaDressData instaDressData, DressData dressData, POP_STYLE style)
    {
        m_instaDressDetailUI.SetViewType(instaDressData, dressData);
        DisplayPopUp(m_instaDressDetailUI, style);
    }

    // The guild's part of the stage UI: the guild button, the guild screen and the guild boss result.
    public GuildButtonUI m_guildButtonUI;
    public GuildMainUI m_guildMainUI;
    public GuildBossVictoryPopUp m_guildBossVictoryPopUp;

    public void DisplayGuildButtonUI(bool flag, bool reminder)
    {
        m_guildButtonUI.Display(flag, reminder);
        // The guild pack is offered when the guild first opens (it starts once).
        if (flag)
            ManagerBase<ShopManager>.Instance.StartGuildPack1();
    }

    public void DisplayGuildUI(POP_STYLE style)
    {
        DisplayPopUp(m_guildMainUI, style);
    }

    public void DisplayGuildBossVictoryPopUp(POP_STYLE style)
    {
        DisplayPopUp(m_guildBossVictoryPopUp, style);
    }

    // StageManagerUI's prestige and auto-creature pieces: the rebirth's preview, overlay and gem store,
    // the queen's profile, the lantern offer and the creature detail.
    public PrestigeDetailUI m_prestigeDetailUI;
    public PrestigeOverlayUI m_prestigeOverlay;
    public PrestigeStorePopUp m_prestigeStorePopUp;
    public QueenyDetailUI m_queenyDetailUI;
    public LumiLanternPremiumPopUp m_lumiLanternPremiumPopUp;
    public AutoCreatureDetailUI m_autoCreatureDetailUI;

    public void DisplayPrestigeDetailUI(POP_STYLE style)
    {
        DisplayPopUp(m_prestigeDetailUI, style);
    }

    /// <summary>The prestige button: the preview of the rebirth.</summary>
    public void OnClickPrestigeButton()
    {
        DisplayPrestigeDetailUI(POP_STYLE.Stack);
    }

    /// <summary>Shows the rebirth overlay: show is true for a new rebirth (blessings rolled), false for one loaded from a save.</summary>
    public void DisplayPrestigeOverlay(bool show)
    {
        m_prestigeOverlay.Open(show);
    }

    public void DisplayPrestigeStorePopUP(int cost)
    {
        m_prestigeStorePopUp.SetCost(cost);
        DisplayPopUp(m_prestigeStorePopUp, POP_STYLE.Stack);
    }

    public void DisplayQueenyDetailUI(POP_STYLE style)
    {
        DisplayPopUp(m_queenyDetailUI, style);
    }

    public void DisplayLumiLanternPremiumPopUp(POP_STYLE style)
    {
        DisplayPopUp(m_lumiLanternPremiumPopUp, style);
    }

    public void DisplayAutoCreatureDetailUI(AutoCreatureSlot slot, POP_STYLE style)
    {
        m_autoCreatureDetailUI.SetSlot(slot);
        DisplayPopUp(m_autoCreatureDetailUI, style);
    }

    /// <summary>A rebirth starts: the pop-ups close and the fight's bars and buttons hide.</summary>
    public void PrestigeReset()
    {
        CloseAllPopUp();
        DisplayHealthBar(false);
        DisplayBossTimer(false);
        DisplayBossButton(false);
    }

    // The shop's part of the stage UI: the shop and its button, the limited-offer buttons and pop-up, the
    // pop-ups of what was bought, and the pre-register gift.
    public ShopButtonUI m_shopButtonUI;
    public ShopUI m_shopUI;
    public LimitedOfferButtonUI m_starterPack1ButtonUI;
    public LimitedOfferButtonUI m_stardustStormButtonUI;
    public LimitedOfferButtonUI m_guildPack1ButtonUI;
    public LimitedOfferButtonUI m_ancientFeyOfferButtonUI;
    public LimitedOfferPopUp m_limitedOfferPopUp;
    public ChestDiscoverUI m_chestDiscoverUI;
    public ShopRewardPopUp m_lightSeedPurchasePopUp;
    public ShopRewardPopUp m_guildChestRewardUI;
    public ShopRewardPopUp m_shopItemPurchaseDiscoverUI;
    public PreRegisterGiftButtonUI m_preRegisterGiftButtonUI;
    public PreRegisterPopUp m_preRegisterPopUp;

    public void DisplayShopButtonUI(bool flag, bool animate)
    {
        m_shopButtonUI.Show(flag, animate);
    }

    public void DisplayStarterPack1Button(bool flag, bool animate)
    {
        m_starterPack1ButtonUI.Show(flag, animate);
    }

    public void DisplayStardustStormButton(bool flag, bool animate)
    {
        m_stardustStormButtonUI.Show(flag, animate);
    }

    public void DisplayGuildPack1Button(bool flag, bool animate)
    {
        m_guildPack1ButtonUI.Show(flag, animate);
    }

    public void DisplayGuildPack1PopUp(POP_STYLE style)
    {
        m_limitedOfferPopUp.SetOffer(m_guildPack1ButtonUI.m_itemKey);
        DisplayPopUp(m_limitedOfferPopUp, style);
    }

    public void DisplayAncientFeyOfferButton(bool flag, bool animate)
    {
        m_ancientFeyOfferButtonUI.Show(flag, animate);
    }

    public void DisplayDiscoverChestPopUp(ChestPurchaseResult result, ChestDiscoverUI.CHEST_TYPE chestType, POP_STYLE style, Callback callback)
    {
        m_chestDiscoverUI.SetChest(result, chestType, callback);
        DisplayPopUp(m_chestDiscoverUI, style);
    }

    public void DisplayLightSeedPurchasePopUp(bool success, POP_STYLE style, Callback callback)
    {
        m_lightSeedPurchasePopUp.SetContent(success ? "ui_shop_lightseed_success" : "ui_shop_lightseed_fail", null, "icon_lightseed", string.Empty, callback);
        DisplayPopUp(m_lightSeedPurchasePopUp, style);
    }

    public void DisplayGuildChestRewardUI(List<MaterialRewardObj> rewards, POP_STYLE style)
    {
        string content = string.Join("\n", rewards.Select(r => r.m_data.Name + " x" + r.m_amount));
        m_guildChestRewardUI.SetContent("ui_guild_chest_reward", null, null, content, null);
        DisplayPopUp(m_guildChestRewardUI, style);
    }

    public void DisplayShopItemPurchaseDiscoverUI(PremiumShopItem item, POP_STYLE style, Callback callback)
    {
        m_shopItemPurchaseDiscoverUI.SetContent("ui_shop_obtained", item.spriteCollectionData, item.spriteName, item.Name, callback);
        DisplayPopUp(m_shopItemPurchaseDiscoverUI, style);
    }

    public void DisplayPreRegisterPopUp(POP_STYLE style)
    {
        DisplayPopUp(m_preRegisterPopUp, style);
    }
}
