/// <summary>
/// The bonus of a token hunt round, shown on the round's first tap on Lumi: each tap of the round counts
/// m_multiplier times. Closing it gives the bonus; the next tap starts the round.
/// </summary>
public class LiveOpsBonusPopUp : PopUpBase
{
    public tk2dTextMesh m_multiplierTxt;
    public ButtonBase m_okBtn;

    private LiveOpsMiniGame m_miniGame;
    private int m_multiplier;

    public void SetBonus(LiveOpsMiniGame miniGame, int multiplier)
    {
        m_miniGame = miniGame;
        m_multiplier = multiplier;
    }

    public override void Open()
    {
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.ICON_OPEN);
        base.Open();
        m_multiplierTxt.text = "x" + m_multiplier;
    }

    public override bool Close()
    {
        m_miniGame.m_promptedBonus = true;
        m_miniGame.SetScoreMultiplier(m_multiplier);
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.ICON_CLOSE);
        return base.Close();
    }

    public void OnClickOk()
    {
        ManagerBase<StageManagerUI>.Instance.ClosePopUp();
    }
}
