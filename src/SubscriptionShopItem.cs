/// <summary>
/// A store subscription.
/// </summary>
public class SubscriptionShopItem : ShopItem
{
}
