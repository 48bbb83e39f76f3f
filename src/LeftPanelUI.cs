using UnityEngine;

/// <summary>
/// The column of buttons on the left of the stage; a new button emerges below the ones shown.
/// </summary>
public class LeftPanelUI : MonoBehaviour
{
    public float m_spacing = 1.2f;

    public Vector3 GetNextEmergePosition(GameObject button)
    {
        int shown = 0;
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeSelf && child.gameObject != button)
                shown++;
        }
        return transform.position + Vector3.down * (m_spacing * shown);
    }
}
