/// <summary>
/// The daily gem subscription: buying it gives gems day by day through DailyGemManager.
/// </summary>
public class GemDailyShopItem : ShopItem
{
}
