/// <summary>
/// The areas of the world, in the order the first levels walk through them (five levels each).
/// </summary>
public enum AREA_TYPE
{
    Area1,
    Area2,
    Area3,
    Area4
}
