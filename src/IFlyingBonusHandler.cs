/// <summary>
/// A flying bonus that the player can tap (the bonus bird, the event birds): StageManager.CheckTap
/// calls OnClick on the object whose collider the tap hit.
/// </summary>
public interface IFlyingBonusHandler
{
    void OnClick();
}
