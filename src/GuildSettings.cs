using UnityEngine;

/// <summary>
/// The guild's settings (Resources/GuildSettings.json): the emblem sprites and colours, the members a
/// guild holds, the guild boss and the pet skins. Emblem ids and pet skin ids start at 1.
/// </summary>
public class GuildSettings : ScriptableObject
{
    static GuildSettings s_instance;

    public tk2dSpriteData[] m_emblemIconSpriteList;
    public tk2dSpriteData[] m_emblemFrameSpriteList;
    public Color[] m_iconColors;
    public Color[] m_frameColors;

    public int m_maxMembers = 10;

    [Header("Guild boss")]
    public float m_bossFightTime = 30f;
    // The boss of level n has n times this hp.
    public long m_bossBaseHp = 10000;

    public PetSkinData[] m_petSkins;

    public static GuildSettings Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = Resources.Load<GuildSettings>("GuildSettings");
            }
            return s_instance;
        }
    }

    public Color GetIconColor(int id)
    {
        return m_iconColors[id - 1];
    }

    public Color GetFrameColor(int id)
    {
        return m_frameColors[id - 1];
    }
}
