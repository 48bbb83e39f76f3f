/// <summary>
/// The Insta Dress event's intro, shown at the first cam bird tapped; on closing, the event's button
/// appears with its glow.
/// </summary>
public class InstaDressIntroOverlay : PopUpBase
{
    public tk2dTextMesh m_introTxt;

    public override void Open()
    {
        base.Open();
        m_introTxt.text = Language.Get("event_instadress_intro", "Events");
    }

    public override bool Close()
    {
        base.Close();
        StageManagerUI stageManagerUI = ManagerBase<StageManagerUI>.Instance;
        stageManagerUI.m_instaDressButtonUI.ShowWithGlow(true);
        stageManagerUI.DisplayInstaDressButtonUI(true);
        return true;
    }

    public void OnClick()
    {
        ManagerBase<StageManagerUI>.Instance.ClosePopUp();
    }
}
