using UnityEngine;

/// <summary>
/// The stage number and the kills made toward the stage's boss; it follows the player's progress.
/// </summary>
public class StageIndicatorUI : MonoBehaviour
{
    public tk2dTextMesh m_stageText;
    public tk2dTextMesh m_progressText;

    void Start()
    {
        PlayerManager.Instance.m_isProgress += UpdateCurrStageNode;
        PlayerManager.Instance.m_isProgressStage += UpdateCurrStageNode;
        UpdateCurrStageNode();
    }

    public void UpdateCurrStageNode()
    {
        PlayerManager player = PlayerManager.Instance;
        m_stageText.text = Language.Get("ui_stage") + " " + player.Stage;
        m_progressText.text = player.m_bossFight ? Language.Get("ui_stage_boss")
            : player.GetProgressCount + "/" + player.GetMaxProgress;
    }
}
