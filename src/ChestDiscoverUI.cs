/// <summary>
/// The opened chest: its kind and what it gave.
/// </summary>
public class ChestDiscoverUI : ShopRewardPopUp
{
    public enum CHEST_TYPE
    {
        Daily,
        Gold,
        Epic,
        HalloweenChestOfStaves,
        CNYProsperityBag,
        ChristmasBag,
        RioCarnivalBag,
        ThanksGivingChestOfStaves,
        ForestDayBag,
        EvmevanDayBag,
        MayCovidBag,
        FairyDayBag
    }

    public void SetChest(ChestPurchaseResult result, CHEST_TYPE chestType, Callback onClose)
    {
        // This builds three lines of the form "name xcount". For example, 3 opals, 2 staffs and 0
        // orbs give "opal x3", "staff x2" and "orb x0" in the localized names.
        string content = string.Format("{0} x{1}\n{2} x{3}\n{4} x{5}",
            Language.Get("ui_chest_opal", "Shop"), result.m_opals,
            Language.Get("ui_chest_staff", "Shop"), result.m_staffs,
            Language.Get("ui_chest_orb", "Shop"), result.m_orbs);
        // Both keys come from the lowercased enum name, so CNYProsperityBag gives
        // "ui_chest_cnyprosperitybag" and "chest_cnyprosperitybag".
        SetContent("ui_chest_" + chestType.ToString().ToLower(), null, "chest_" + chestType.ToString().ToLower(), content, onClose);
    }
}
