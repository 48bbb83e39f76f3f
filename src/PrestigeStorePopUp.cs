/// <summary>
/// Opens during a rebirth when a blessing slot asks for more gems than the player can pay now: the
/// cost, the gems missing, and the way to the gem purchase.
/// </summary>
public class PrestigeStorePopUp : PopUpBase
{
    public IconText m_costTxt;
    public tk2dTextMesh m_descriptionTxt;

    public void SetCost(int cost)
    {
        m_costTxt.SetText(cost.ToString());
        m_descriptionTxt.text = string.Format(Language.Get("ui_textformat_blessing_gemsneeded", Language.TableCategory.Blessings),
            PlayerManager.Instance.GetGemNeeded(cost));
    }

    public void OnClickGetGems()
    {
        StageManagerUI.Instance.DisplayGemPurchasePopUp(true, StageManagerUI.POP_STYLE.Switch, null);
    }

    public void OnClickClose()
    {
        StageManagerUI.Instance.ClosePopUp();
    }
}
