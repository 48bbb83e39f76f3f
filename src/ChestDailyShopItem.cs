/// <summary>
/// The free daily chest; it can be claimed again when its cooldown (seconds) has passed.
/// </summary>
public class ChestDailyShopItem : ChestShopItem
{
    public float m_timeCooldown;
}
