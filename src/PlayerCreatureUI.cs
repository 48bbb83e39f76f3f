using UnityEngine;

/// <summary>
/// The menu tab of the player's fairies: its content shows once a fairy has joined the player.
/// </summary>
public class PlayerCreatureUI : MonoBehaviour
{
    public GameObject m_content;
    public tk2dTextMesh m_unlockReqLbl;

    public void CheckLockState()
    {
        bool unlocked = PlayerManager.Instance.GetFairyUnlockCount() > 0;
        m_content.SetActive(unlocked);
        m_unlockReqLbl.gameObject.SetActive(!unlocked);
        m_unlockReqLbl.text = Language.Get("ui_playercreature_locked");
    }
}
