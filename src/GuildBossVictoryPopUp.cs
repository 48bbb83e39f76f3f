/// <summary>
/// The end of a guild boss fight: the damage the guild's pets dealt, and whether the boss fell.
/// </summary>
public class GuildBossVictoryPopUp : PopUpBase
{
    public tk2dTextMesh m_resultTxt;
    public tk2dTextMesh m_damageTxt;

    public override void Open()
    {
        base.Open();
        GuildBossManager bossManager = ManagerBase<GuildBossManager>.Instance;
        m_resultTxt.text = Language.Get(bossManager.IsBossAlive ? "ui_guildboss_timeup" : "ui_guildboss_defeated", "Guild");
        m_damageTxt.text = bossManager.m_damageDealt.ToString();
    }

    public void OnClickClose()
    {
        ManagerBase<StageManagerUI>.Instance.ClosePopUp();
    }
}
