using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The avatar room's data (Resources/AvatarSettings.json): every dress with its stats, the starting dress,
/// the gem cost of each dress upgrade (to level 2, 3, ...) and the avatar missions, each giving a dress.
/// </summary>
public class AvatarSettings : ScriptableObject
{
    [Serializable]
    public class MissionData
    {
        public DRESS_MISSION_TYPE m_type;
        public int m_target;
        public int m_dressId;
        public DressData.DRESS_TYPE m_dressType;
    }

    static AvatarSettings s_instance;

    public static AvatarSettings Instance
    {
        get
        {
            if (s_instance == null)
                s_instance = Resources.Load<AvatarSettings>("AvatarSettings");
            return s_instance;
        }
    }

    public int m_defaultDressId;
    public List<DressData> m_dressList;
    public List<int> m_upgradeCostList;
    public List<MissionData> m_missionList;

    public DressData GetDressById(int id, DressData.DRESS_TYPE type)
    {
        return m_dressList.Find(d => d.m_id == id && d.m_dressType == type);
    }
}
