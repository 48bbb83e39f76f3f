/*
 * Sums material amounts into one dictionary entry per material, then turns each entry into a
 * reward object.
 */
using System.Collections.Generic;

/// <summary>
/// A pack of guild materials: each material with its amount.
/// </summary>
public class MaterialPackShopItem : ShopItem
{
    public Dictionary<MaterialData, int> m_materialDict = new Dictionary<MaterialData, int>();

    public void ClearList()
    {
        m_materialDict.Clear();
    }

    public void AddMaterial(MaterialData material, int amount)
    {
        int held;
        // For a material not yet held, TryGetValue leaves held at 0. Adding 3 and then 2 of the
        // same material stores 5.
        m_materialDict.TryGetValue(material, out held);
        m_materialDict[material] = held + amount;
    }

    public List<MaterialRewardObj> GetAsMaterialRewardObj()
    {
        List<MaterialRewardObj> rewards = new List<MaterialRewardObj>();
        // One reward per distinct material, in the dictionary's enumeration order.
        foreach (KeyValuePair<MaterialData, int> kp in m_materialDict)
        {
            rewards.Add(new MaterialRewardObj(kp.Key, kp.Value));
        }
        return rewards;
    }
}
