using UnityEngine;

/// <summary>
/// A button of the UI: its collider takes the touches and its tk2d UI item sends the click.
/// </summary>
public class ButtonBase : MonoBehaviour
{
    public Collider m_boxCollider;
    public tk2dUIItem m_tk2dUIItem;

    public virtual void Init()
    {
    }
}
