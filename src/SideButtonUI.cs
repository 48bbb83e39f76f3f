/// <summary>
/// A button at the side of the stage that shows only while its feature has something to offer (return
/// gold, gold boost, daily monster, daily loot, quests, achievements). Its click goes to the target and
/// method that the scene gives its UI item.
/// </summary>
public class SideButtonUI : ButtonBase
{
    public tk2dTextMesh m_label;
    public bool m_isShowing;

    public bool isShowing
    {
        get { return m_isShowing; }
    }

    public void Display(bool flag)
    {
        m_isShowing = flag;
        gameObject.SetActive(flag);
    }
}
