/// <summary>
/// The tabs of the bottom menu.
/// </summary>
public enum MENU_TYPE
{
    PlayerCreature,
    AutoCreature
}
