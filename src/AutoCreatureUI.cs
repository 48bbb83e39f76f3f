/*
 * Drives the auto creature lantern panel: Init builds one item per CreatureManager slot, cloned
 * from a template, then refreshes totals, item visibility and the menu reminder, and subscribes to
 * gold, slot and prestige events that OnDestroy unsubscribes. Items after the first stay hidden
 * until a slot has been levelled or the player can afford the upgrade of the slot before them.
 * m_curShownTabCount tracks how many items are visible, so the scroll length is measured again
 * when that count changes. Prestige collapses the list back to the first item. The header switches
 * between the default and upgraded lantern looks depending on whether the crown lantern was
 * bought.
 */
using GameSettings;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoCreatureUI : MonoBehaviour
{
    MenuUI m_menuUI;
    [Header("Sprite Data")]
    public tk2dSpriteData m_normalLumiSprite;
    public tk2dSpriteData m_upgradedLumiSprite;
    [Space]
    public tk2dSprite m_lumiIconSprite;
    public Color m_nameFrameEnableColor;
    public Color m_levelFrameEnableColor;
    public Color m_nameFrameDisableColor;
    public Color m_levelFrameDisableColor;
    public Color m_defaultTotalTxtColor;
    public Color m_upgradedTotalTxtColor;
    public Color m_defaultLanternColor;
    public Color m_upgradedLanternColor;
    public GameObject m_defaultLanternBg;
    public GameObject m_upgradedLanternBg;

    public tk2dUIScrollableArea m_scrollableArea;
    public Transform m_contentContainer;

    public AutoCreatureItemUI m_autoCreatureItemUISample;

    public tk2dUILayout m_mainLayout;

    public float m_yGap;

    public tk2dTextMesh m_unlockReqLbl;

    public tk2dTextMesh m_lanternNameTxt;

    public IconText m_totalDPSTxt;
    public tk2dTextMesh m_totalTxt;

    /// <summary>
    /// CheckForReminder scans only this many items from the top of the list.
    /// </summary>
    private int m_curShownTabCount;

    List<AutoCreatureItemUI> m_autoCreatureItemUIList = new List<AutoCreatureItemUI>();

    [Header("Evolved Button")]
    public ButtonBase m_upgradeLanternButton;
    public GameObject m_completedUpgradeLanterButton;
    public void Init(MenuUI menuUI)
    {
        m_menuUI = menuUI;

        m_menuUI.AdjustLayout(m_mainLayout);
        m_lanternNameTxt.text = Language.Get("autocreature_lantern_name", "AutoCreatures");

        // Order matters: the items must exist before UpdateMainContent and UpdateOnGoldObtained
        // walk m_autoCreatureItemUIList, and m_curShownTabCount must be set before
        // CheckForReminder reads it.
        PopulateAutoCreatures();
        UpdateMainContent();
        UpdateOnGoldObtained();
        CheckForReminder();

        if (CreatureManager.Instance.PurchasedLumiCrownLantern)
        {
            ShowUpgradedLumiIcon();
        }
        else
        {
            m_upgradeLanternButton.Init();
            m_upgradeLanternButton.gameObject.SetActive(true);
            m_completedUpgradeLanterButton.SetActive(false);
            //else set back to default rusty lancer
            m_defaultLanternBg.SetActive(true);
            m_upgradedLanternBg.SetActive(false);
            m_totalTxt.color = m_defaultTotalTxtColor;
            m_lanternNameTxt.color = m_defaultLanternColor;
        }

        // Subscribed after the first refresh; OnDestroy removes the same three handlers so the
        // managers keep no reference to a destroyed panel.
        RegisterEvents();
    }

    public void CheckLockState()
    {
        // The whole list stays hidden behind the unlock requirement label until the queen is
        // unlocked.
        if (PlayerManager.Instance.m_queenHive.m_queenUnlocked)
        {
            m_contentContainer.gameObject.SetActive(true);
            m_unlockReqLbl.gameObject.SetActive(false);
        }
        else
        {
            m_contentContainer.gameObject.SetActive(false);
            m_unlockReqLbl.gameObject.SetActive(true);
        }

        CheckForReminder();
    }

    //Called when user completes stage -> queen unlocked -> trigger event to refresh
    public void UnlockQueen()
    {
        m_contentContainer.gameObject.SetActive(true);
        m_unlockReqLbl.gameObject.SetActive(false);
    }

    void RegisterEvents()
    {
        PlayerManager.Instance.m_goldObtained += UpdateOnGoldObtained;
        CreatureManager.Instance.m_updateAutoCreatureSlots += UpdateMainContent;
        PrestigeManager.Instance.m_prestigeComplete += UpdateOnPrestige;
    }

    void UnregisterEvents()
    {
        PlayerManager.Instance.m_goldObtained -= UpdateOnGoldObtained;
        CreatureManager.Instance.m_updateAutoCreatureSlots -= UpdateMainContent;
        PrestigeManager.Instance.m_prestigeComplete -= UpdateOnPrestige;
    }

    void OnDestroy()
    {
        UnregisterEvents();
    }

    void PopulateAutoCreatures()
    {
        var autoCreatureSlots = CreatureManager.Instance.m_autoCreatureSlots;

        // Starts at 1 for the first item, which is always shown; each later item left visible adds
        // one.
        m_curShownTabCount = 1;

        // Index of the highest slot whose level is above zero, or -1 if none is; e.g. levels
        // [3,1,0,0] give 1.
        var lastSlotWithLevel = -1;
        for (int i = autoCreatureSlots.Count - 1; i >= 0; i--)
        {
            if (autoCreatureSlots[i].m_level > 0)
            {
                lastSlotWithLevel = i;
                break;
            }
        }

        //instantiate
        for (int i = 0; i < autoCreatureSlots.Count; i++)
        {
            var autoCreatureItemObject = Instantiate(m_autoCreatureItemUISample.gameObject);
            autoCreatureItemObject.transform.parent = m_contentContainer;
            autoCreatureItemObject.transform.localScale = Vector3.one;
            // Each copy sits m_yGap lower per index, so item i is placed i*m_yGap below the
            // template.
            autoCreatureItemObject.transform.position = m_autoCreatureItemUISample.transform.position + (Vector3.down * (m_yGap * i));
            var autoCreatureItem = autoCreatureItemObject.GetComponent<AutoCreatureItemUI>();

            autoCreatureItem.Init(autoCreatureSlots[i], this);

            m_autoCreatureItemUIList.Add(autoCreatureItem);

            //Vertical list first, hide 2nd one onward, only runs in the first time
            if (i > 0)
            {
                if (lastSlotWithLevel < 0)
                {
                    autoCreatureItemObject.SetActive(false);
                    continue;
                }

                // Visible items run up to one past the last levelled slot; with lastSlotWithLevel
                // 1, items 0 to 2 show, 3 onward are hidden, and m_curShownTabCount ends at 3.
                if (i > lastSlotWithLevel + 1)
                {
                    autoCreatureItemObject.SetActive(false);
                    continue;
                }

                autoCreatureItemObject.SetActive(true);
                m_curShownTabCount++;

            }
        }

        // refresh scrollbar only if character list when character experience changes
		if (m_contentContainer.gameObject.activeSelf && m_autoCreatureItemUIList.Count > 1)
        {
            // The scroll length is measured only while the container is active and the list holds
            // more than one item.
            m_scrollableArea.ContentLength = m_scrollableArea.MeasureContentLength();
        }
        

        //Hide the sample button as it is the template
        m_autoCreatureItemUISample.gameObject.SetActive(false);
    }

    void UpdateMainContent()
    {
        // update total dps calc
        var creatureDPSText = string.Format(Language.Get("ui_textformat_fps", "Stats"), CalculationSystem.ValueToString(CreatureManager.Instance.m_totalAutoCreatureDPS));

        // draw total dps
        m_totalDPSTxt.SetText(creatureDPSText);


        // Only active items get their content and button refreshed; hidden items are skipped.
        for (int i = 0; i < m_autoCreatureItemUIList.Count; i++)
        {
            if (m_autoCreatureItemUIList[i].gameObject.activeSelf)
            {
                m_autoCreatureItemUIList[i].UpdateMainContent();
                m_autoCreatureItemUIList[i].UpdateButton();
            }
        }
    }

    /// <summary>
    /// Walks the list in order, counting visible items and refreshing their purchasable state; a
    /// hidden item is shown when display gold covers the upgrade cost of the slot before it, and
    /// the first hidden item that can't be afforded stops the walk.
    /// </summary>
    void UpdateOnGoldObtained()
    {
        var autoCreatureSlots = CreatureManager.Instance.m_autoCreatureSlots;
        BigNumber gold = PlayerManager.Instance.m_displayGold;

        var newCount = 0;

        for (int i = 0; i < m_autoCreatureItemUIList.Count; i++)
        {
            if (m_autoCreatureItemUIList[i].gameObject.activeSelf)
            {
                m_autoCreatureItemUIList[i].UpdatePurchaseable();
                newCount++;
                continue;
            }

			//Skip 1st one since always active
            if (i == 0)
                continue;

            // Item i is checked against slot i-1; e.g. item 2 appears once gold reaches the
            // upgrade cost of slot 1.
            BigNumber calculatedCost = CalculationSystem.CalculateAutoCreatureUpgradeCost(autoCreatureSlots[i - 1]);

            // enough gold to buy
            if (gold >= calculatedCost)
            {
                //enable character 
                newCount++;
                m_autoCreatureItemUIList[i].gameObject.SetActive(true);
                m_autoCreatureItemUIList[i].UpdateButton();
            }
            else
                break;
        }

        // refresh scrollbar only if character list when character experience changes
        if (m_contentContainer.gameObject.activeSelf && m_autoCreatureItemUIList.Count > 1 && m_curShownTabCount != newCount)
        {
            // The new count is stored only inside this check, together with one new measure of the
            // scroll length.
            m_curShownTabCount = newCount;
            m_scrollableArea.ContentLength = m_scrollableArea.MeasureContentLength();
        }

        CheckForReminder();
    }

    /// <summary>
    /// Each item resets through its own UpdateOnPrestige, every item after the first is hidden, and
    /// the scroll position returns to the top.
    /// </summary>
    void UpdateOnPrestige()
    {
        for (int i = 0; i < m_autoCreatureItemUIList.Count; i++)
        {
            m_autoCreatureItemUIList[i].UpdateOnPrestige();
			
            if (i == 0)
                continue;
            
            m_autoCreatureItemUIList[i].gameObject.SetActive(false);
        }

        UpdateMainContent();

        // With the count at zero, CheckForReminder below scans no items and hides the reminder
        // until UpdateOnGoldObtained recounts.
        m_curShownTabCount = 0;

        // character list refresh scrollbar
        if (m_contentContainer.gameObject.activeSelf && m_autoCreatureItemUIList.Count > 1)
        {
            m_scrollableArea.ContentLength = m_scrollableArea.MeasureContentLength();
            
        }

        m_scrollableArea.contentContainer.transform.localPosition = Vector3.zero;

        CheckForReminder();
    }

    public void ClickQueenyProfile()
    {
        ManagerBase<StageManagerUI>.Instance.DisplayQueenyDetailUI(StageManagerUI.POP_STYLE.Stack);
    }

    public void DeactivateReminderForPrestige()
    {
        m_menuUI.HideReminder(MENU_TYPE.AutoCreature);
    }

    /// <summary>
    /// Shows the menu reminder when one of the first m_curShownTabCount items is still at level 0
    /// and display gold covers its base cost; otherwise hides it.
    /// </summary>
    public void CheckForReminder()
    {
        var playerGold = PlayerManager.Instance.m_displayGold;
        for (int i = 0; i < m_curShownTabCount; i++)
        {
            BigNumber baseCost = m_autoCreatureItemUIList[i].m_slot.m_baseSetting.m_baseCost;
            // e.g. 500 gold against a base cost of 400 on an unbought slot shows the reminder; the
            // same slot at level 1 no longer counts.
            if (playerGold >= baseCost && m_autoCreatureItemUIList[i].m_slot.m_level == 0)
            {
                m_menuUI.ShowReminder(MENU_TYPE.AutoCreature);
                return;
            }
        }

        m_menuUI.HideReminder(MENU_TYPE.AutoCreature);
    }

    //=========================  
    //For purchased lumi crown lantern component
    //=========================
    public void ShowUpgradedLumiIcon()
    {
        // Counterpart of the default branch in Init: hides the upgrade button, shows the completed
        // one, and swaps sprite, background, colors and lantern name to the upgraded set.
        m_upgradeLanternButton.gameObject.SetActive(false);
        m_lumiIconSprite.SetSprite(m_upgradedLumiSprite);
        m_completedUpgradeLanterButton.gameObject.SetActive(true);
        m_defaultLanternBg.SetActive(false);
        m_upgradedLanternBg.SetActive(true);
        m_totalTxt.color = m_upgradedTotalTxtColor;
        m_lanternNameTxt.color = m_upgradedLanternColor;
        m_lanternNameTxt.text = Language.Get("lumicrownlantern_name", "Shop");
    }

    public void OnClickUpgradeLanternButton()
    {
        AudioManager.Instance.PlaySFX(AudioDefination.PURCHASE_PREMIUM_ITEM, 0);
        ManagerBase<StageManagerUI>.Instance.DisplayLumiLanternPremiumPopUp(StageManagerUI.POP_STYLE.Stack);
    }

    /// <summary>
    /// Tutorial step: scrolls to the top, points at the first item's upgrade button, moves its
    /// container to the highlight position and blocks swipe scrolling until that button is clicked,
    /// then restores the position and the scrolling.
    /// </summary>
    public IEnumerator ClickPurchaseFirstSpirit()
    {
        var pointer = TutorialManager.Instance.GetPointer();
        var button = m_autoCreatureItemUIList[0].m_upgradeButtonUI.m_mainBtn;

        pointer.Point(button.transform.position, false, true);

        m_scrollableArea.contentContainer.transform.localPosition = Vector3.zero;

        var oldPos = m_autoCreatureItemUIList[0].m_buttonContainer.transform.position;

        m_autoCreatureItemUIList[0].m_buttonContainer.transform.position = TutorialManager.Instance.GetPosForHighlight(oldPos);
        m_scrollableArea.allowSwipeScrolling = false;

        yield return new WaitForClick(button.m_tk2dUIItem);

        m_scrollableArea.allowSwipeScrolling = true;
        m_autoCreatureItemUIList[0].m_buttonContainer.transform.position = oldPos;

        pointer.Deactivate();
    }

    /// <summary>
    /// Points an arrow at the first item's button but waits for a click on the tutorial popup, not
    /// on the button itself.
    /// </summary>
    public IEnumerator HintLevelUpFirstSpirit()
    {
        var pointer = TutorialManager.Instance.GetPointer();
        var button = m_autoCreatureItemUIList[0].m_upgradeButtonUI.m_mainBtn;

        pointer.Point(button.transform.position, true, TutorialPointer.SPRITE_TYPE.Arrow, true);

        m_scrollableArea.contentContainer.transform.localPosition = Vector3.zero;

        yield return new WaitForClick(TutorialManager.Instance.m_tutorialPopUp.m_uiItem);

        pointer.Deactivate();
    }
}
