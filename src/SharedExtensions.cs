/*
 * Extension methods that replace only some parts of a value and keep the rest: the z scale of a
 * transform, or the alpha of a text's colour.
 */
using UnityEngine;

namespace SharedModule
{
    /// <summary>
    /// Shorthands shared by the UI modules.
    /// </summary>
    public static class SharedExtensions
    {
        public static void SetLocalScale(this Transform transform, float x, float y)
        {
            transform.localScale = new Vector3(x, y, transform.localScale.z);
        }

        public static void SwapColorWithoutAlpha(this tk2dTextMesh text, Color color)
        {
            text.color = new Color(color.r, color.g, color.b, text.color.a);
        }
    }
}
