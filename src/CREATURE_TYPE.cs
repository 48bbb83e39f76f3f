/// <summary>
/// The three kinds of fairy that follow the hero.
/// </summary>
public enum CREATURE_TYPE
{
    TypeA,
    TypeB,
    TypeC
}
