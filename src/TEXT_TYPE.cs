/// <summary>
/// The kinds of damage text that TextManager pops up.
/// </summary>
public enum TEXT_TYPE
{
    Tap,
    Critical,
    Charge
}
