/// <summary>
/// The gold earned while away; collecting it pays it out with coins flying to the gold icon. Closed
/// without collecting, the gold stays pending (the return-gold button opens it again).
/// </summary>
public class ReturnGoldPopUp : PopUpBase
{
    public tk2dTextMesh m_goldText;

    public override void Open()
    {
        base.Open();
        m_goldText.text = CalculationSystem.ValueToString(PlayerManager.Instance.m_uncollectedOfflineGold);
    }

    public void OnClickCollect()
    {
        StageManager.Instance.CollectOfflineGold(transform.position, BigNumber.ZERO);
        StageManagerUI.Instance.ClosePopUp();
    }

    public void OnClickClose()
    {
        StageManagerUI.Instance.ClosePopUp();
    }
}
