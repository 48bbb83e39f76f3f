using System;
using System.Collections.Generic;

/// <summary>
/// One dress of the avatar room (a body or a head piece) as AvatarSettings holds it: its id, its type and
/// its stats, the first one given at level 1 and one more at each level after.
/// </summary>
[Serializable]
public class DressData
{
    public enum DRESS_TYPE
    {
        Body,
        Head
    }

    public int m_id;
    public DRESS_TYPE m_dressType;
    public List<Stat> m_statList;

    /// <summary>The Spine skin (and shop icon) of the dress, e.g. "body_2".</summary>
    public string SkinName
    {
        get { return m_dressType.ToString().ToLower() + "_" + m_id; }
    }

    public string Name
    {
        get { return Language.Get("dress_name_" + SkinName); }
    }

    public string Description
    {
        get { return Language.Get("dress_desc_" + SkinName); }
    }
}
