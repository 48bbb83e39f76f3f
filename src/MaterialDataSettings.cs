/*
 * Loads the asset from Resources on first access and keeps it in a static field; lookups then
 * search its list for an entry matching both type and rarity.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The guild materials (Resources/MaterialDataSettings.json lists their assets).
/// </summary>
public class MaterialDataSettings : ScriptableObject
{
    private static MaterialDataSettings s_instance;

    public List<MaterialData> m_materials = new List<MaterialData>();

    public static MaterialDataSettings Instance
    {
        get
        {
            if (s_instance == null)
            {
                // Resources.Load gives null when no asset of that name exists, and the next access
                // then tries loading again.
                s_instance = Resources.Load<MaterialDataSettings>("MaterialDataSettings");
            }
            return s_instance;
        }
    }

    public MaterialData GetMaterialByType(MaterialData.TYPE_ID type, MaterialData.RARITY rarity)
    {
        // Gives the first match, or null when no material has this type and rarity.
        return m_materials.Find(m => m.m_typeId == type && m.m_rarity == rarity);
    }
}
