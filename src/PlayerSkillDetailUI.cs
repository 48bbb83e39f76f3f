/// <summary>
/// The player's details: the buffs that the blessings and bonuses give at the moment.
/// </summary>
public class PlayerSkillDetailUI : PopUpBase
{
    public tk2dTextMesh m_buffText;

    public override void Open()
    {
        base.Open();
        RefreshBuffPanel();
    }

    public void RefreshBuffPanel()
    {
        GlobalStatsManager stats = GlobalStatsManager.Instance;
        m_buffText.text = Language.Get("ui_buff_damage") + " +" + stats.m_allCreatureDamageIncrease + "%\n"
            + Language.Get("ui_buff_gold") + " +" + stats.m_goldDropped + "%\n"
            + Language.Get("ui_buff_bosstime") + " +" + stats.m_bossTimeIncrease + "%";
    }
}
