using UnityEngine;

/// <summary>
/// The named text colours, and their codes inside a text: the hex for Unity rich text (RRGGBBAA, which the
/// caller puts in &lt;color=#...&gt;) and tk2d inline colour (^CRRGGBBAA).
/// </summary>
public static class FontColorManager
{
    public static Color GetColor(FONT_COLOR_TYPE type)
    {
        switch (type)
        {
            case FONT_COLOR_TYPE.StatBuffGreen: return new Color(0.45f, 0.9f, 0.3f);
            case FONT_COLOR_TYPE.StatBuffBlue: return new Color(0.3f, 0.7f, 1f);
            case FONT_COLOR_TYPE.DressRoomStatDescription: return new Color(0.4f, 0.3f, 0.25f);
            case FONT_COLOR_TYPE.GuildChatBlue: return new Color(0.25f, 0.55f, 0.95f);
            case FONT_COLOR_TYPE.GuildChatGreen: return new Color(0.3f, 0.75f, 0.3f);
            case FONT_COLOR_TYPE.GuildChatPurple: return new Color(0.6f, 0.35f, 0.85f);
            default: return new Color(0.75f, 0.75f, 0.75f);
        }
    }

    public static string GetColorCodeUnity(FONT_COLOR_TYPE type)
    {
        return Hex(GetColor(type));
    }

    public static string GetColorCodeTK2D(FONT_COLOR_TYPE type)
    {
        return "^C" + Hex(GetColor(type));
    }

    static string Hex(Color c)
    {
        return Byte(c.r) + Byte(c.g) + Byte(c.b) + Byte(c.a);
    }

    static string Byte(float value)
    {
        return Mathf.RoundToInt(Mathf.Clamp01(value) * 255f).ToString("X2");
    }
}
