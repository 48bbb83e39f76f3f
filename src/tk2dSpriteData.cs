using System;

/// <summary>
/// A sprite picked in the editor: its collection and its name.
/// </summary>
[Serializable]
public class tk2dSpriteData
{
    public tk2dSpriteCollectionData m_collection;
    public string SpriteName;
}
