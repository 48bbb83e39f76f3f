using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The UI of the stage: its panels and buttons, and the pop-ups, which open on a stack.
/// </summary>
public partial class StageManagerUI : ManagerBase<StageManagerUI>
{
    public enum POP_STYLE
    {
        // Opens on top; the pop-up below stays open under it.
        Stack,
        // Closes the pop-up on top, then opens.
        Switch,
        // Hides the pop-up on top, which comes back when the new one closes.
        SwitchKeep
    }

    readonly List<PopUpBase> m_popUpStack = new List<PopUpBase>();

    protected override void InitManager()
    {
        HostCommands.ScreenExtras = () => new[] { "popups: " + string.Join(" > ", m_popUpStack.Select(p => p.name)) };
    }

    protected override void StartManager()
    {
        foreach (PopUpBase popUp in GetComponentsInChildren<PopUpBase>(true))
            popUp.Init();
        foreach (ButtonBase button in GetComponentsInChildren<ButtonBase>(true))
            button.Init();
    }

    /// <summary>Opens the pop-up in the given style.</summary>
    public void DisplayPopUp(PopUpBase popUp, POP_STYLE style)
    {
        PopUpBase current = GetCurrentPopUp();
        if (current != null && style == POP_STYLE.Switch)
        {
            if (!current.Close())
                return;
            m_popUpStack.Remove(current);
        }
        else if (current != null && style == POP_STYLE.SwitchKeep)
        {
            current.gameObject.SetActive(false);
        }
        m_popUpStack.Remove(popUp);
        m_popUpStack.Add(popUp);
        popUp.Open();
    }

    /// <summary>Closes the pop-up on top; the one below, if any, shows again and takes the focus.</summary>
    public void ClosePopUp()
    {
        PopUpBase current = GetCurrentPopUp();
        if (current == null || !current.Close())
            return;
        m_popUpStack.Remove(current);
        PopUpBase below = GetCurrentPopUp();
        if (below != null)
        {
            below.gameObject.SetActive(true);
            below.Focus();
        }
    }

    public void CloseAllPopUp()
    {
        while (m_popUpStack.Count > 0)
        {
            PopUpBase current = GetCurrentPopUp();
            current.Close();
            m_popUpStack.Remove(current);
        }
    }

    public PopUpBase GetCurrentPopUp()
    {
        return m_popUpStack.Count > 0 ? m_popUpStack[m_popUpStack.Count - 1] : null;
    }

    /// <summary>True while the pop-up is open (on top or under another).</summary>
    public bool CheckCurrentPopUp(PopUpBase popUp)
    {
        return m_popUpStack.Contains(popUp);
    }

    public bool IsAllPopUpClear()
    {
        return m_popUpStack.Count == 0;
    }
}
