/// <summary>
/// The button that buys an upgrade; its label says what the next level costs or gives.
/// </summary>
public class UpgradeButton : CommonButton
{
}
