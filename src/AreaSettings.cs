using UnityEngine;

/// <summary>
/// The areas and the prefabs and skins of the monsters that are not an area's own (Resources/AreaSettings).
/// </summary>
[CreateAssetMenu(fileName = "AreaSettings", menuName = "AreaSettings")]
public class AreaSettings : ScriptableObject
{
    public AreaData[] m_areaData;
    public GameObject m_specialMonsterPrefab;
    public GameObject m_dailyMonsterPrefab;
    public GameObject m_goldenMonsterPrefab;
    public string m_dailySkinName;
    public string m_goldenSkinName;

    public static AreaSettings Instance
    {
        get { return Resources.Load<AreaSettings>("AreaSettings"); }
    }

    public AreaData GetAreaData(AREA_TYPE areaType)
    {
        for (int i = 0; i < m_areaData.Length; i++)
        {
            if (m_areaData[i].m_areaType == areaType)
                return m_areaData[i];
        }
        return null;
    }
}
