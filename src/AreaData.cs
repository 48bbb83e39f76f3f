using System;
using UnityEngine;

/// <summary>
/// One area of AreaSettings: its background layers (one texture per layer, at most four), its monster
/// prefab and the skins its monsters and its boss wear.
/// </summary>
[Serializable]
public class AreaData
{
    public AREA_TYPE m_areaType;
    public Texture[] m_bgTextures;
    public GameObject m_monsterPrefab;
    public string[] m_monsterSkins;
    public string m_bossSkinsName;
}
