/// <summary>
/// The button that buys an upgrade; its label says what the next level costs or gives. Disabled, it shows
/// the look of a press that waits for its confirmation, and still takes that press.
/// </summary>
public class UpgradeButton : CommonButton
{
    public new void EnableButton(bool flag)
    {
        base.EnableButton(flag);
        m_boxCollider.enabled = true;
    }
}
