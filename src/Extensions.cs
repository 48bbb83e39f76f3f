/*
 * Extension methods that change one part of a transform's position, the alpha of a sprite's or
 * text's colour, or one side of a sliced sprite's size, keeping the other parts. It also has fades
 * through DOTween and a layer's bit mask.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Shorthands of the game for transforms, sprites and texts.
/// </summary>
public static class Extensions
{
    public static void SetPositionX(this Transform transform, float x)
    {
        // A position is returned as a copy of a struct, so one coordinate is changed by reading
        // it, building a new vector and assigning that back.
        Vector3 p = transform.position;
        transform.position = new Vector3(x, p.y, p.z);
    }

    public static void SetPositionZ(this Transform transform, float z)
    {
        Vector3 p = transform.position;
        transform.position = new Vector3(p.x, p.y, z);
    }

    public static void SetPositionXY(this Transform transform, float x, float y)
    {
        transform.position = new Vector3(x, y, transform.position.z);
    }

    public static void SetLocalPositionX(this Transform transform, float x)
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(x, p.y, p.z);
    }

    public static void SetLocalPositionY(this Transform transform, float y)
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(p.x, y, p.z);
    }

    public static void SetLocalPositionZ(this Transform transform, float z)
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(p.x, p.y, z);
    }

    /// <summary>The point at this distance in front of the main camera.</summary>
    public static Vector3 OffsetFromCamera(this Vector3 position, float distance)
    {
        // Keeps x and y and sets z relative to the main camera: with the camera at z -1000 and a
        // distance of 500, z becomes -500.
        return new Vector3(position.x, position.y, Camera.main.transform.position.z + distance);
    }

    /// <summary>The layer mask of the object's layer.</summary>
    public static int BitShiftLayer(this GameObject gameObject)
    {
        // Layer 9 gives 1 << 9 = 512, the form that a layer mask takes.
        return 1 << gameObject.layer;
    }

    public static void SetAlpha(this tk2dBaseSprite sprite, float alpha)
    {
        Color c = sprite.color;
        // Keeps r, g and b and replaces only alpha; Color is a struct, so the change has to be
        // assigned back through color.
        sprite.color = new Color(c.r, c.g, c.b, alpha);
    }

    public static void SetAlpha(this tk2dTextMesh text, float alpha)
    {
        Color c = text.color;
        text.color = new Color(c.r, c.g, c.b, alpha);
    }

    public static Tweener DoTweenFade(this tk2dBaseSprite sprite, float alpha, float duration)
    {
        // SetTarget ties the tween to the sprite, so DOTween calls made by target, such as killing
        // the sprite's tweens, reach it.
        return DOTween.ToAlpha(() => sprite.color, c => sprite.color = c, alpha, duration).SetTarget(sprite);
    }

    public static Tweener DoTweenFade(this tk2dTextMesh text, float alpha, float duration)
    {
        return DOTween.ToAlpha(() => text.color, c => text.color = c, alpha, duration).SetTarget(text);
    }

    public static void SetSprite(this tk2dBaseSprite sprite, tk2dSpriteData data)
    {
        sprite.SetSprite(data.m_collection, data.SpriteName);
    }

    public static void SetDimensionX(this tk2dSlicedSprite sprite, float x)
    {
        // Only the x of the dimensions changes; y is read back from the current value.
        sprite.dimensions = new Vector2(x, sprite.dimensions.y);
    }

    public static void SetDimensionY(this tk2dSlicedSprite sprite, float y)
    {
        sprite.dimensions = new Vector2(sprite.dimensions.x, y);
    }

    /// <summary>Sets the text; commit asks for the mesh at once, and a text here always shows at once.</summary>
    public static void SetText(this tk2dTextMesh textMesh, string text, bool commit = false)
    {
        textMesh.text = text;
    }
}
