// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite), sprite collections and
// sprite animator. They hold what they show (sprite, colour, scale, size); nothing is drawn.
// A collection finds any sprite name, giving it a stable id; sprites without a collection use a shared one.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
    internal static readonly tk2dSpriteCollectionData s_shared = new tk2dSpriteCollectionData();
    readonly List<string> m_names = new List<string>();

    public int GetSpriteIdByName(string name)
    {
        int id = m_names.IndexOf(name);
        if (id >= 0) return id;
        m_names.Add(name);
        return m_names.Count - 1;
    }

    internal string SpriteName(int id) => id >= 0 && id < m_names.Count ? m_names[id] : null;
}

public abstract class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField] tk2dSpriteCollectionData collection;
    [SerializeField] int _spriteId = -1;
    [SerializeField] Color _color = Color.white;
    [SerializeField] Vector3 _scale = Vector3.one;

    public tk2dSpriteCollectionData Collection => collection != null ? collection : tk2dSpriteCollectionData.s_shared;
    public tk2dSpriteDefinition CurrentSprite => new tk2dSpriteDefinition { name = Collection.SpriteName(_spriteId) };
    public Color color { get => _color; set => _color = value; }
    public Vector3 scale { get => _scale; set => _scale = value; }
    /// <summary>A flip is a negative x scale, as in 2D Toolkit.</summary>
    public bool FlipX
    {
        get => _scale.x < 0f;
        set => _scale.x = Mathf.Abs(_scale.x) * (value ? -1f : 1f);
    }

    public bool SetSprite(string spriteName)
    {
        _spriteId = Collection.GetSpriteIdByName(spriteName);
        return true;
    }

    public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
    {
        collection = newCollection;
        return SetSprite(spriteName);
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
    [SerializeField] Vector2 _dimensions = new Vector2(50f, 50f);

    public Vector2 dimensions { get => _dimensions; set => _dimensions = value; }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    /// <summary>Plays the named clip: nothing is shown, so nothing is kept.</summary>
    public void Play(string name) { }
}
