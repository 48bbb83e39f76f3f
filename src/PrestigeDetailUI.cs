/*
 * A popup that breaks down the relics a prestige would give: from total queen levels, from
 * progress, and from a mutation bonus based on those two plus the artifact count. It also shows a
 * bar toward the next prestige reward stage. Open subscribes PopulateInfo to PlayerManager's
 * stage-progress event and fills the view at once, and Close removes that subscription.
 * OnClickPrestige closes every popup and hands off to StageManager and PrestigeManager.
 * m_displayAsComplete keeps the complete bar sprite from being set again on each refresh until the
 * next prestige resets it.
 */
using DG.Tweening;
using UnityEngine;
using static UnityEngine.Mathf;

public class PrestigeDetailUI : PopUpBase 
{
    public tk2dTextMesh m_titleTxt;
    public tk2dTextMesh m_descriptionTxt;

    public tk2dTextMesh m_titleQueenEarnTxt;
    public tk2dTextMesh m_titleDistanceEarnTxt;
    public tk2dTextMesh m_titleMutationEarnTxt;

    public tk2dTextMesh m_queenEarnTxt;
    public tk2dTextMesh m_distanceEarnTxt;
    public tk2dTextMesh m_mutationEarnTxt;

    public IconText m_totalEarnedTxt;

    public ButtonBase m_prestigeButton;

    [Header("Mission Reward")]
    public GameObject m_missionInfoPanel;
    public GameObject m_lockedMissionPanel;
    public tk2dTextMesh m_lockedMissionTxt;
    /// <summary>
    /// Index 0 is the in-progress bar sprite and index 1 is the complete one, as OnClickPrestige
    /// and UpdateMissionRewardInfo use them.
    /// </summary>
    public tk2dSpriteData[] m_progressBarSprites;

    public IconText m_prestigeRewardRelicTxt;
    public tk2dTextMesh m_prestigeRewardStageTxt;
    public tk2dSlicedSprite m_prestigeRewardProgressBar;

    public bool m_onClickPrestigeBtn;

    /// <summary>
    /// Captured in Init from the bar's starting width. Every later width is this value times the
    /// fill ratio, so Init must run before any refresh shrinks the bar.
    /// </summary>
    private float m_prestigeRewardBarMaxX;
    private bool m_displayAsComplete;

    public override void Init()
    {
        m_prestigeButton.Init();

        m_titleQueenEarnTxt.text = Language.Get("ui_popup_prestige_queen");
        m_titleDistanceEarnTxt.text = Language.Get("ui_popup_prestige_distance");
        m_titleMutationEarnTxt.text = Language.Get("ui_popup_prestige_mutation");

        m_prestigeRewardBarMaxX = m_prestigeRewardProgressBar.dimensions.x;
        m_lockedMissionTxt.text = string.Format(Language.Get("ui_textformat_unlockbyworld"), 2);
    }

    public override void Open()
    {
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.ICON_OPEN);
        this.gameObject.SetActive(true);

        // The subscription keeps the figures current while the popup is open. Close removes it.
        ManagerBase<PlayerManager>.Instance.m_isProgressStage += PopulateInfo; 
        PopulateInfo();
    }

    public override void Focus()
    {

    }

    public override bool Close()
    {
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.ICON_CLOSE);
        ManagerBase<PlayerManager>.Instance.m_isProgressStage -= PopulateInfo;

        this.gameObject.SetActive(false);
        return true;
    }

    public void OnClickClose()
    {
        ManagerBase<StageManagerUI>.Instance.ClosePopUp();
    }

    public void PopulateInfo()
    {
        int progress = (int)ManagerBase<PlayerManager>.Instance.m_progress;
        int queenLevelsRelics = CalculationSystem.CalculateRelicsForTotalQueenLevels(ManagerBase<CreatureManager>.Instance.GetAutoCreatureTotalLevels());
        int progressRelics = CalculationSystem.CalculateRelicsForProgress(progress);
        // The mutation bonus takes the sum of the two values above, so those must be computed
        // first.
        int mutationRelics = CalculationSystem.CalculateRelicsForMutationBonus(queenLevelsRelics + progressRelics, ManagerBase<ArtifactManager>.Instance.ArtifactsCount);
        // The total is read from PrestigeManager, not summed from the three values shown.
        int totalRelics = ManagerBase<PrestigeManager>.Instance.GetTotalRelicGain();
        int prestigeRewardRelics = CalculationSystem.GetPrestigeRewardRelic((int)ManagerBase<PlayerManager>.Instance.m_prestigeRewardLevel);

        m_descriptionTxt.text = Language.Get("ui_popup_prestige_desc");
        m_queenEarnTxt.SetText(queenLevelsRelics.ToString());
        m_distanceEarnTxt.SetText(progressRelics.ToString());
        m_mutationEarnTxt.SetText(mutationRelics.ToString());

        if (ManagerBase<GlobalStatsManager>.Instance.m_prestigeBonusExtraAeroliteAfterLightUp > 0)
        {
            // The bonus is a percentage on top of 100. For example, 20 appears as " (x120%)" after
            // a blue color code.
            int multiplierPercent = ManagerBase<GlobalStatsManager>.Instance.m_prestigeBonusExtraAeroliteAfterLightUp + 100;
            string text = FontColorManager.GetColorCodeTK2D(FONT_COLOR_TYPE.StatBuffBlue) + " (x" + multiplierPercent + "%)";
            m_totalEarnedTxt.SetText(totalRelics.ToString() + text);
        }
        else
            m_totalEarnedTxt.SetText(totalRelics.ToString());
        
        // The title field is optional, and a null reference skips it.
        if (m_titleTxt != null)
        {
            m_titleTxt.SetText(string.Format(Language.Get("ui_textformat_world"), ManagerBase<PlayerManager>.Instance.WorldLevel));
        }

        m_prestigeRewardRelicTxt.SetText(prestigeRewardRelics.ToString());

        UpdateMissionRewardInfo();
    }

    public void OnClickPrestige()
    {
        m_onClickPrestigeBtn = true;
        m_displayAsComplete = false;
        // Resets the bar to the in-progress sprite and clears the flag, so the next run can mark
        // completion again.
        m_prestigeRewardProgressBar.SetSprite(m_progressBarSprites[0].SpriteName);
        ManagerBase<StageManagerUI>.Instance.CloseAllPopUp();
        ManagerBase<StageManager>.Instance.InitPrestigeEnvironment();
        ManagerBase<PrestigeManager>.Instance.InitiatePrestige();

        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.LIGHTUP_START);

        // The flag is true only for the length of this call, while the environment and prestige
        // setup run.
        m_onClickPrestigeBtn = false;
    }

    private void UpdateMissionRewardInfo()
    {
        m_lockedMissionPanel.SetActive(false);
        m_missionInfoPanel.SetActive(true);

        int currentLevel = CalculationSystem.GetLevelFromProgress((int)ManagerBase<PlayerManager>.Instance.m_progress);
        int targetLevel = CalculationSystem.GetPrestigeRewardStage((int)ManagerBase<PlayerManager>.Instance.m_prestigeRewardLevel);
        // The ratio is clamped to the 0 to 1 range. For example, level 3 of a target of 10 fills
        // 30% of the maximum width, and any level past the target fills 100%.
        float fillRatio = (float)currentLevel / (float)targetLevel;
        fillRatio = Clamp01(fillRatio);

        // At or past the target the text caps at target/target, and the complete sprite is set
        // only on the first refresh that reaches it.
        if (currentLevel >= targetLevel)
        {
            currentLevel = targetLevel;
            if (!m_displayAsComplete)
            {
                m_displayAsComplete = true;
                m_prestigeRewardProgressBar.SetSprite(m_progressBarSprites[1].SpriteName);
            }
        }

        m_prestigeRewardProgressBar.SetDimensionX(m_prestigeRewardBarMaxX * fillRatio);
        m_prestigeRewardStageTxt.text = currentLevel + "/" + targetLevel;
    }
}
