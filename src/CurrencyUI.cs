using UnityEngine;

/// <summary>
/// The gold on screen, with the icon the coins fly to; it also refreshes the menu's gem and relic
/// panels. It shows the player's display balances and follows them as they change.
/// </summary>
public class CurrencyUI : MonoBehaviour
{
    public tk2dTextMesh m_goldText;
    public Transform m_currencyIcon;

    void Start()
    {
        PlayerManager.Instance.m_goldObtained += UpdatePlayerCurrency;
        PlayerManager.Instance.m_gemObtained += UpdatePlayerCurrency;
        PlayerManager.Instance.m_relicObtained += UpdatePlayerCurrency;
        UpdatePlayerCurrency();
    }

    public void UpdatePlayerCurrency()
    {
        PlayerManager player = PlayerManager.Instance;
        MenuUI menu = StageManagerUI.Instance.m_menuUI;
        m_goldText.text = CalculationSystem.ValueToString(player.m_displayGold);
        menu.m_gemPanel.SetText(((int)player.m_displayGem).ToString());
        menu.m_relicPanel.SetText(((int)player.m_displayRelic).ToString());
    }
}
