/// <summary>
/// The queen's profile, opened from the auto-creature tab: her name and story, and the damage per
/// second of all the creatures she sends.
/// </summary>
public class QueenyDetailUI : PopUpBase
{
    public tk2dTextMesh m_nameTxt;
    public tk2dTextMesh m_descriptionTxt;
    public IconText m_totalDPSTxt;

    public override void Open()
    {
        base.Open();
        m_nameTxt.text = Language.Get("queeny_name", "AutoCreatures");
        m_descriptionTxt.text = Language.Get("queeny_desc", "AutoCreatures");
        m_totalDPSTxt.SetText(string.Format(Language.Get("ui_textformat_fps", "Stats"), CalculationSystem.ValueToString(CreatureManager.Instance.m_totalAutoCreatureDPS)));
    }

    public void OnClickClose()
    {
        StageManagerUI.Instance.ClosePopUp();
    }
}
