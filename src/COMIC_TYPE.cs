/// <summary>
/// The story comics, unlocked one after another as the prefix quests are done.
/// </summary>
public enum COMIC_TYPE
{
    Comic1 = 1,
    Comic2,
    Comic3,
    Comic4,
    Comic5,
    Comic6,
    Comic7,
    Comic8,
    Comic9,
    Comic10
}
