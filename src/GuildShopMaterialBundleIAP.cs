using System;

/// <summary>
/// One entry of the guild's special daily pack: a material type and rarity, and the amount.
/// </summary>
[Serializable]
public class GuildShopMaterialBundleIAP
{
    public int m_matType;
    public MaterialData.RARITY m_rarity;
    public int m_amount;
}
