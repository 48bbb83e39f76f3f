using DG.Tweening;
using UnityEngine;

/// <summary>
/// Shows stage progress toward the pre-register requirement, or the claim button once it is met.
/// </summary>
public class PreRegisterPopUp : PopUpBase 
{
    public tk2dUILayout m_mainLayout;
    public tk2dTextMesh m_stageProgressTxt;
    public Spine.Unity.SkeletonAnimation m_girlSpine;
    public ButtonBase m_claimButton;
    // the text progress UI element
    public GameObject m_progressPanel;

    public override void Init()
    {
        StageManagerUI.AdjustLayout(m_mainLayout);
        
        m_claimButton.Init();
        this.gameObject.SetActive(false);
    }

    public override void Open()
    {
        this.gameObject.SetActive(true);
        /// checks if pre-register is completed
        /// if yes, the claim button is displayed
        /// if no, the progress panel will be displayed
        
        ManagerBase<PlayerManager>.Instance.m_isProgress += UpdateProgress;
        // Called once directly so the state is correct on the first frame, not only after the next
        // progress event.
        UpdateProgress();
    }

    public override void Focus()
    {

    }

    public override bool Close()
    {
        //Cleanup listener for the progress to update
        ManagerBase<PlayerManager>.Instance.m_isProgress -= UpdateProgress;
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.ICON_CLOSE);
        this.gameObject.SetActive(false);
        return true;
    }

    public void OnClickClose()
    {
        ManagerBase<StageManagerUI>.Instance.ClosePopUp();
    }

    void UpdateProgress()
    {
        if (ManagerBase<GiftManager>.Instance.IsPreRegisterReady)
        {
            // unhook the listener on progress change so that this UI does not do stuff in the background
            ManagerBase<PlayerManager>.Instance.m_isProgress -= UpdateProgress;
            m_claimButton.gameObject.SetActive(true);
            m_progressPanel.SetActive(false);
        }
        else
        {
            m_claimButton.gameObject.SetActive(false);
            m_progressPanel.SetActive(true);
            
        }

        // Shown as current stage over required stage, for example 12/30; it is not clamped, so it
        // can exceed the requirement.
        m_stageProgressTxt.text = ManagerBase<PlayerManager>.Instance.Stage + "/" + FormulaSettings.Instance.m_gameVars.m_preRegisterStageRequirement;
    }

    public void OnClickClaim()
    {
        ManagerBase<StageManagerUI>.Instance.ClosePopUp();
        ManagerBase<GiftManager>.Instance.m_preRegisterClaim = true;
        ManagerBase<GiftManager>.Instance.StartCoroutine("DisplayReward");
    }
}
