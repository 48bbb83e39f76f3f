using UnityEngine;

/// <summary>
/// The bottom menu: its tabs (the player's fairies, the auto creatures) open over the lower half of
/// the screen, each tab button with a reminder mark; the gem and relic amounts sit on it.
/// </summary>
public class MenuUI : MonoBehaviour
{
    public Transform m_panelTransform;
    public PlayerCreatureUI m_playerCreatureUI;
    public AutoCreatureUI m_autoCreatureUI;
    public ReminderUIScript m_playerCreatureReminder;
    public ReminderUIScript m_autoCreatureReminder;
    public CurrencyPanelUI m_gemPanel;
    public CurrencyPanelUI m_relicPanel;
    public bool m_isOpen;

    public void Init()
    {
        m_autoCreatureUI.Init(this);
        CloseMenu();
    }

    public void AdjustLayout(tk2dUILayout layout)
    {
        StageManagerUI.AdjustLayout(layout);
    }

    public void OpenMenu(MENU_TYPE type)
    {
        m_isOpen = true;
        m_panelTransform.gameObject.SetActive(true);
        m_playerCreatureUI.gameObject.SetActive(type == MENU_TYPE.PlayerCreature);
        m_autoCreatureUI.gameObject.SetActive(type == MENU_TYPE.AutoCreature);
    }

    public void CloseMenu()
    {
        m_isOpen = false;
        m_panelTransform.gameObject.SetActive(false);
        m_playerCreatureUI.gameObject.SetActive(false);
        m_autoCreatureUI.gameObject.SetActive(false);
    }

    public void OnClickPlayerCreatureTab()
    {
        OpenMenu(MENU_TYPE.PlayerCreature);
    }

    public void OnClickAutoCreatureTab()
    {
        OpenMenu(MENU_TYPE.AutoCreature);
    }

    public void ShowReminder(MENU_TYPE type)
    {
        GetReminder(type).ActivateReminder();
    }

    public void HideReminder(MENU_TYPE type)
    {
        GetReminder(type).DeactivateReminder();
    }

    ReminderUIScript GetReminder(MENU_TYPE type)
    {
        return type == MENU_TYPE.AutoCreature ? m_autoCreatureReminder : m_playerCreatureReminder;
    }
}
