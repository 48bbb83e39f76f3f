/*
 * Builds a bundle out of parts. Each SetFor call creates one ShopItem of the matching subclass,
 * and AddPart stamps it with the bundle's shortKey, no currency, and its item type and quantity
 * before appending it. GetItemData then returns each part's itemData in the order the parts were
 * added. shortKey must be set on the bundle before any SetFor call, because AddPart copies it at
 * that moment. Repeating a call adds another part and never merges with an earlier one.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A bundle: several items sold as one. Each part is a real item of its kind, given with its own quantity.
/// </summary>
public class BundleShopItem : ShopItem
{
    public enum BUNDLE_TYPE
    {
        StarterPackBundle1,
        GuildPackBundle1,
        Easter2018,
        Easter2019,
        Easter2019DressSet,
        Halloween2019DressSet,
        Halloween2019Bundle,
        Cny2019DressSet,
        Cny2020DressSet,
        Cny2019ProsperityChest,
        Christmas2018DressSet,
        Christmas2018SantaChest,
        Christmas2019DressSet,
        Christmas2019Bundle,
        RioCarnival2019DressSet,
        RioCarnival2019ChestSet,
        Ramadan2019Bundle,
        Ramadan2019DressSet,
        MidAutumn2019Bundle,
        MidAutumn2019DressSet,
        ThanksGiving2019Bundle,
        ThanksGiving2019DressSet,
        ForestDay2020Bundle,
        ForestDay2020DressSet,
        EvmevanDay2020Bundle,
        EvmevanDay2020DressSet,
        MayCovidBundle,
        MayCovidDressSet,
        FairyDay2020Bundle,
        FairyDay2020DressSet
    }

    public BUNDLE_TYPE m_bundleType;
    public List<ShopItem> bundledItemTypes = new List<ShopItem>();

    public override ItemData[] GetItemData()
    {
        // ConvertAll keeps the order of the parts; a bundle with no parts yields an empty array.
        return bundledItemTypes.ConvertAll(part => part.itemData).ToArray();
    }

    /// <summary>A chest of that type with these staffs and orbs (no opals).</summary>
    public void SetForChestShopItem(ChestDiscoverUI.CHEST_TYPE chestType, int staffQuantity, int orbQuantity)
    {
        // The chest counts as a single part of quantity 1, and its staffs and orbs are carried
        // inside the ChestShopItem itself.
        AddPart(new ChestShopItem() { m_chestType = chestType, m_staffQuantity = staffQuantity, m_orbQuantity = orbQuantity }, ItemType.Chest, 1);
    }

    /// <summary>Of every material type: this many normal, rare and epic pieces.</summary>
    public void SetForMaterialPack(int normal, int rare, int epic)
    {
        MaterialPackShopItem pack = new MaterialPackShopItem();
        // Three AddMaterial calls are made for each TYPE_ID value. With four types and arguments
        // (2, 1, 0), that gives 12 calls, one of them with 0 for every epic piece.
        foreach (MaterialData.TYPE_ID type in Enum.GetValues(typeof(MaterialData.TYPE_ID)))
        {
            pack.AddMaterial(MaterialDataSettings.Instance.GetMaterialByType(type, MaterialData.RARITY.Normal), normal);
            pack.AddMaterial(MaterialDataSettings.Instance.GetMaterialByType(type, MaterialData.RARITY.Rare), rare);
            pack.AddMaterial(MaterialDataSettings.Instance.GetMaterialByType(type, MaterialData.RARITY.Epic), epic);
        }
        // The whole pack is a single part of quantity 1, and the per-material counts live inside
        // the pack.
        AddPart(pack, ItemType.MaterialChest, 1);
    }

    public void SetForLightSeedItem(int quantity)
    {
        // A plain ShopItem is enough here, because the part only needs its type and quantity.
        AddPart(new ShopItem(), ItemType.LightSeed, quantity);
    }

    public void SetForDressShopItem(int id, DressData.DRESS_TYPE dressType)
    {
        AddPart(new DressShopItem() { m_id = id, m_dressType = dressType }, ItemType.DressItem, 1);
    }

    public void SetForGemShopItem(int quantity)
    {
        AddPart(new GemShopItem(), ItemType.Gems, quantity);
    }

    private void AddPart(ShopItem part, ItemType type, int partQuantity)
    {
        // This copies the bundle's shortKey as it stands now, so a later change to the bundle does
        // not reach parts that were already added.
        part.shortKey = shortKey;
        part.currency = CurrencyType.None;
        part.itemType = type;
        part.quantity = partQuantity;
        // itemData repeats the same type and quantity, so GetItemData reports exactly what was set
        // here.
        part.itemData = new ItemData() { itemType = type, quantity = partQuantity };
        bundledItemTypes.Add(part);
    }
}
