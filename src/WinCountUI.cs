using UnityEngine;

/// <summary>
/// The panel beside the stage indicator that holds the boss button.
/// </summary>
public class WinCountUI : MonoBehaviour
{
    public BossButtonUI m_bossButtonUI;
}
