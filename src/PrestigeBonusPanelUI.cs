/*
 * Drives one bonus slot panel through two states: locked, with an unlock button that fades in, and
 * unlocked, with a reroll button whose sprite shows whether the player's gems cover the cost. The
 * slot index stored by InitPanel is passed to PrestigeManager for every cost and bonus call.
 * Clicking unlock or reroll spends gems and starts the closing roll animation, which ends by
 * asking PrestigeManager for a bonus. The reveal coroutines started by PlayRevealAnimation or
 * PlayOpenRollingAnimationNoBuff are the only code that clears the rolling flag, so clicks stay
 * blocked between the two phases.
 */
using System.Collections;

using Spine;
using DG.Tweening;
using SharedModule;
using UnityEngine;

public class PrestigeBonusPanelUI : MonoBehaviour
{
    public tk2dTextMesh descriptionText;
    public tk2dSlicedSprite panelBgSprite;

    [Header("GameObject")]
    public GameObject rerollButtonObj;
    public GameObject unlockButtonObj;

    [Header("Animation")]
    [SerializeField] private string _openPeelAnimation;
    [SerializeField] private string _closePeelAnimation;

    [Header("Icon Stuff")]
    public tk2dSprite iconSprite;
    public tk2dSlicedSprite tierGlowSprite;
    public tk2dSpriteAnimator peelSpriteAnimator;
    public tk2dSprite glowSprite;
    public tk2dSpriteData lockedIconSprite;

    [Header("Reroll Button")]
    public tk2dSlicedSprite rerollButtonSprite;
    public tk2dTextMesh rerollText;
    public tk2dSprite rerollCostIcon;
    public tk2dTextMesh rerollCostText;
    public tk2dSpriteData rerollLockedSpriteData;
    public tk2dSpriteData rerollUnlockedSpriteData;

    [Header("Unlock Button")]
    public tk2dSlicedSprite unlockButtonSprite;
    public tk2dTextMesh unlockCostText;
    public tk2dTextMesh unlockText;
    public tk2dSprite unlockCostIcon;

    /// <summary>
    /// Set by OpenPanelUI and cleared near the end of OpenPanelAnimation. While it is set,
    /// OpenPanelUI ignores calls and both click handlers show the store popup instead of spending
    /// gems.
    /// </summary>
    private bool _runningAnimation = false;

    /// <summary>
    /// Set by RollPanel and cleared only by the two reveal coroutines. IsRollingBonus exposes it,
    /// and both click handlers return early while it is true.
    /// </summary>
    private bool _rollingBonus = false;

    public void InitPanel(int index)
    {
        // The index is stored first because UpdateRerollButton and UpdateUnlockButton below read
        // it to query costs.
        _panelIndex = index;
        peelSpriteAnimator.gameObject.SetActive(false);

        rerollButtonObj.SetActive(false);
        unlockButtonObj.SetActive(true);

        rerollButtonObj.GetComponent<ButtonBase>().Init();
        unlockButtonObj.GetComponent<ButtonBase>().Init();

        // The unlock button parts start fully transparent so that OpenPanelAnimation can fade them
        // in.
        unlockButtonSprite.SetAlpha(0f);
        unlockCostText.SetAlpha(0f);
        unlockText.SetAlpha(0f);
        unlockCostIcon.SetAlpha(0f);

        tierGlowSprite.gameObject.SetActive(false);

        iconSprite.SetSprite(lockedIconSprite);

        UpdateRerollButton();
        UpdateUnlockButton();

        panelBgSprite.SetAlpha(0f);
        descriptionText.SetAlpha(0f);

        iconSprite.SetAlpha(0f);
        tierGlowSprite.SetAlpha(0f);
        glowSprite.SetAlpha(0f);

        descriptionText.SwapColorWithoutAlpha(Color.white);
        descriptionText.text = Language.Get("blessing_getmore_desc", Language.TableCategory.Blessings);
        unlockText.text = Language.Get("ui_text_blessing_unlockbutton");
        rerollText.text = Language.Get("ui_text_blessing_rerollbutton");
    }

    /// <summary>
    /// Repeats InitPanel's visual reset but keeps the index, does not call Init on the buttons
    /// again, and leaves the button labels as they are.
    /// </summary>
    public void ResetPanel()
    {
        peelSpriteAnimator.gameObject.SetActive(false);

        rerollButtonObj.SetActive(false);
        unlockButtonObj.SetActive(true);

        unlockButtonSprite.SetAlpha(0f);
        unlockCostText.SetAlpha(0f);
        unlockText.SetAlpha(0f);
        unlockCostIcon.SetAlpha(0f);

        tierGlowSprite.gameObject.SetActive(false);

        iconSprite.SetSprite(lockedIconSprite);

        UpdateRerollButton();
        UpdateUnlockButton();

        panelBgSprite.SetAlpha(0f);
        descriptionText.SetAlpha(0f);

        iconSprite.SetAlpha(0f);
        tierGlowSprite.SetAlpha(0f);
        glowSprite.SetAlpha(0f);

        descriptionText.SwapColorWithoutAlpha(Color.white);
        descriptionText.text = Language.Get("blessing_getmore_desc", Language.TableCategory.Blessings);
    }

    /// <summary>
    /// Sets every reroll part to full alpha at once, with no fade, and swaps the unlock button out
    /// for the reroll button.
    /// </summary>
    void UnlockRerollButton()
    {
        rerollButtonSprite.SetAlpha(1f);
        rerollCostText.SetAlpha(1);
        rerollText.SetAlpha(1);
        rerollCostIcon.SetAlpha(1);

        rerollButtonObj.SetActive(true);
        unlockButtonObj.SetActive(false);
    }

    public void OpenPanelUI()
    {
        if (_runningAnimation)
            return;

        _runningAnimation = true;

        StartCoroutine(OpenPanelAnimation());
    }

    IEnumerator OpenPanelAnimation()
    {
        // The background fades to 0.2 alpha over 1.5 s. After 0.5 s the other elements fade to
        // full over 0.5 s. The flag clears at 0.9 s, while the background tween is still running.
        panelBgSprite.DoTweenFade(0.2f, 1.5f);
        yield return new WaitForSeconds(0.5f);
        unlockButtonSprite.DoTweenFade(1, 0.5f);
        unlockCostText.DoTweenFade(1, 0.5f);
        unlockText.DoTweenFade(1, 0.5f);
        unlockCostIcon.DoTweenFade(1, 0.5f);

        descriptionText.DoTweenFade(1, 0.5f);
        iconSprite.DoTweenFade(1, 0.5f);
        tierGlowSprite.DoTweenFade(1, 0.5f);

        yield return new WaitForSeconds(0.4f);
        _runningAnimation = false;
    }

    public void UpdateRerollButton()
    {
        int rerollCost = ManagerBase<PrestigeManager>.Instance.GetRerollCost(_panelIndex);

        rerollCostText.text = rerollCost.ToString();

        // The sprite only signals whether the player can pay. OnClickReroll checks the gem balance
        // again on its own.
        if (ManagerBase<PlayerManager>.Instance.m_gem >= rerollCost)
        {
            rerollButtonSprite.SetSprite(rerollUnlockedSpriteData);
        }
        else
        {
            rerollButtonSprite.SetSprite(rerollLockedSpriteData);
        }
    }

    private void UpdateUnlockButton()
    {
        // Only the cost label is refreshed, because the unlock button has no locked or unlocked
        // sprite swap.
        int cost = ManagerBase<PrestigeManager>.Instance.GetUnlockCost(_panelIndex);
        unlockCostText.text = cost.ToString();
    }

    /// <summary>
    /// Both click handlers call this after spending gems and pass true. newBonus picks
    /// AssigNewPrestigeBonus or GetOldPrestigeBonus at the end of the closing animation.
    /// </summary>
    public void RollPanel(bool newBonus)
    {
        _rollingBonus = true;
        StartCoroutine(PlayClosingRollAnimation(newBonus));
    }

    public void PlayRevealAnimation(PrestigeBonusData pBonus)
    {
        StartCoroutine(PlayOpenRollingAnimation(pBonus));
    }

    public void PlayOpenRollingAnimationNoBuff()
    {
        StartCoroutine(PlayOpenRollingAnimationNoBonus());
    }

    IEnumerator PlayClosingRollAnimation(bool rollNewBonus)
    {
        tierGlowSprite.gameObject.SetActive(true);

        UpdateRerollButton();
        // The locked sprite is forced after the refresh, so the button looks disabled during the
        // roll whatever the gem balance is.
        rerollButtonSprite.SetSprite(rerollLockedSpriteData);

        glowSprite.DoTweenFade(1, 0.3f);

        peelSpriteAnimator.gameObject.SetActive(true);
        peelSpriteAnimator.Play(_closePeelAnimation);

        descriptionText.DoTweenFade(0, 0.4f);

        yield return new WaitForSeconds(0.4f);
        descriptionText.SwapColorWithoutAlpha(Color.white);
        descriptionText.text = Language.Get("ui_text_rolling");

        descriptionText.DoTweenFade(1, 0.4f);

        yield return new WaitForSeconds(0.4f);

        // This coroutine does not clear _rollingBonus. The manager call is its last step, and a
        // reveal coroutine has to follow to end the roll.
        if (rollNewBonus)
            ManagerBase<PrestigeManager>.Instance.AssigNewPrestigeBonus(_panelIndex);
        else
            ManagerBase<PrestigeManager>.Instance.GetOldPrestigeBonus(_panelIndex);
    }

    IEnumerator PlayOpenRollingAnimation(PrestigeBonusData pBonus)
    {
        // Finishes tweens still targeting the glow sprite and resets its scale, so each punch
        // starts from base size.
        tierGlowSprite.DOComplete();

        tierGlowSprite.scale = Vector3.one;
        float punchDuration = 0.2f;
        float punchModifier = 1.0f;

        tierGlowSprite.color = ManagerBase<PrestigeManager>.Instance.GetTierColor(pBonus.tierIndex);

        // Tier 1 punches for 0.3 s at strength 0.8, tier 2 for 0.3 s at 1.0, and tier 3 for 0.5 s
        // at 1.4. Any other tier keeps the defaults of 0.2 s at 1.0.
        if (pBonus.tierIndex == 1)
        {
            punchDuration = 0.3f;
            punchModifier = 0.8f;
        }
        else if (pBonus.tierIndex == 2)
        {
            punchDuration = 0.3f;
            punchModifier = 1.0f;
        }
        else if (pBonus.tierIndex == 3)
        {
            punchDuration = 0.5f;
            punchModifier = 1.4f;
        }

        tierGlowSprite.transform.DOPunchScale(Vector3.one * punchModifier, punchDuration, 1);
        // Waiting out the punch lets it finish before the icon changes under the peel.
        yield return new WaitForSeconds(punchDuration);

        // The icon is swapped while the closed peel still covers it, then the opening peel reveals
        // the new icon.
        iconSprite.SetSprite(ManagerBase<PrestigeManager>.Instance.prestigeSettings.GetPrestigeBonus(pBonus).prestigeBonusIcon);

        peelSpriteAnimator.Play(_openPeelAnimation);

        glowSprite.DoTweenFade(0, 0.4f);
        descriptionText.DoTweenFade(0, 0.4f);

        yield return new WaitForSeconds(0.4f);

        descriptionText.SwapColorWithoutAlpha(ManagerBase<PrestigeManager>.Instance.GetTierColor(pBonus.tierIndex));

        // The peel is hidden after the 0.4 s wait, by which time its fades have ended.
        peelSpriteAnimator.gameObject.SetActive(false);

        string textToSet;
        // Percentage bonuses format the amount itself. Other bonuses format 100 plus the amount,
        // so an amount of 25 shows as 125.
        if (pBonus.isPercentageType)
        {
            float actualBonusGainForDisplay = pBonus.buffAmount;
            // For PrestigeStartProgress the stored amount is divided by 10 before formatting, so
            // 50 is shown as 5.
            if (pBonus.prestigeStatType == Stat.Type.PrestigeStartProgress)
            {
                actualBonusGainForDisplay /= 10;
            }
            textToSet = string.Format(pBonus.Description, actualBonusGainForDisplay);
        }
        else
            textToSet = string.Format(pBonus.Description, 100 + pBonus.buffAmount);

        descriptionText.text = textToSet;
        descriptionText.DoTweenFade(1, 0.4f);

        // One frame passes before the buttons swap and the rolling flag clears, while the
        // description fade is still running.
        yield return null;

        rerollButtonObj.SetActive(true);
        unlockButtonObj.SetActive(false);

        UpdateRerollButton();

        _rollingBonus = false;
    }

    IEnumerator PlayOpenRollingAnimationNoBonus()
    {
        // The no-bonus path uses a white glow with no punch. It leaves the buttons as they are and
        // refreshes only the unlock cost label.
        tierGlowSprite.color = Color.white;
        yield return new WaitForSeconds(0.2f);

        peelSpriteAnimator.Play(_openPeelAnimation);

        glowSprite.DoTweenFade(0, 0.4f);
        descriptionText.DoTweenFade(0, 0.4f);

        yield return new WaitForSeconds(0.4f);

        descriptionText.SwapColorWithoutAlpha(Color.white);

        peelSpriteAnimator.gameObject.SetActive(false);
        descriptionText.text = Language.Get("blessing_getmore_desc", Language.TableCategory.Blessings);

        descriptionText.DoTweenFade(1, 0.4f);

        yield return null;

        UpdateUnlockButton();

        _rollingBonus = false;
    }

    public bool IsRollingBonus()
    {
        return _rollingBonus;
    }

    #region --- ONCLICK --- 

    public void OnClickUnlock()
    {
        // A click is silently ignored while a roll is in progress or while PrestigeManager is not
        // ready to roll.
        if (_rollingBonus) //in rolling process
            return;

        if (ManagerBase<PrestigeManager>.Instance.readyToRoll == false)
            return;

        int unlockcost = ManagerBase<PrestigeManager>.Instance.GetUnlockCost(_panelIndex);

        // If gems are short, or the open fade is still running, the store popup shows the cost
        // instead of any gems being spent.
        if (ManagerBase<PlayerManager>.Instance.m_gem < unlockcost || _runningAnimation)
        {
            ManagerBase<StageManagerUI>.Instance.DisplayPrestigeStorePopUP(unlockcost);
        }
        else
        {
            ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.BLESSING_UNLOCK);
            ManagerBase<PrestigeManager>.Instance.UnlockSlot(_panelIndex);

            ManagerBase<PlayerManager>.Instance.AddGems(-unlockcost);
            // The button swap and UpdateRerollButton run after the unlock and payment calls, so
            // the reroll label reads the cost and gems after this purchase.
            UnlockRerollButton();
            UpdateRerollButton();

            RollPanel(newBonus : true);

            ManagerBase<AnalyticsManager>.Instance.SendResourceAnalytic(ResourceFlowType.Sink, ResourceCurrency.Diamond, unlockcost, "Blessing", "BlessingUnlock");
        }
    }

    public void OnClickReroll()
    {
        if (_rollingBonus)
            return; 

        if (ManagerBase<PrestigeManager>.Instance.readyToRoll == false)
            return;

        int reroll = ManagerBase<PrestigeManager>.Instance.GetRerollCost(_panelIndex);

        if (ManagerBase<PlayerManager>.Instance.m_gem < reroll
            || _runningAnimation)
        {
            ManagerBase<StageManagerUI>.Instance.DisplayPrestigeStorePopUP(reroll);
        }
        else
        {
            ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.BLESSING_UNLOCK);
            ManagerBase<PlayerManager>.Instance.AddGems(-reroll);
            // The counter is raised before the button refresh, so the label reads the cost after
            // this reroll.
            ManagerBase<PrestigeManager>.Instance.IncreaseRerollCounter(_panelIndex);
            UpdateRerollButton();

            RollPanel(newBonus : true);

            // Records the spend as a diamond sink, tagged as a blessing reroll.
            ManagerBase<AnalyticsManager>.Instance.SendResourceAnalytic(ResourceFlowType.Sink, ResourceCurrency.Diamond, reroll, "Blessing", "BlessingReroll");
        }

    }
    #endregion

    /// <summary>
    /// Declared last, but read by every cost and roll call above. InitPanel must set it before any
    /// of them run.
    /// </summary>
    private int _panelIndex;


}
