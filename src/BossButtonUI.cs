using UnityEngine;

/// <summary>
/// The boss button: during the boss fight it leaves the boss (to limbo), in limbo it brings the boss
/// back. It is disabled while the monsters swap.
/// </summary>
public class BossButtonUI : CommonButton
{
    public override void Init()
    {
        m_tk2dUIItem.sendMessageTarget = gameObject;
        m_tk2dUIItem.SendMessageOnClickMethodName = "OnClick";
        SetSprite();
    }

    public void SetSprite()
    {
        bool fighting = PlayerManager.Instance.m_fightingBoss;
        m_sprite.SetSprite(fighting ? "btn_boss_leave" : "btn_boss_fight");
        SetText(Language.Get(fighting ? "ui_boss_leave" : "ui_boss_fight"));
    }

    void OnClick()
    {
        if (!m_isEnabled)
            return;
        if (PlayerManager.Instance.m_fightingBoss)
            StageManager.Instance.LeaveBoss();
        else
            StageManager.Instance.ResumeBoss();
    }
}
