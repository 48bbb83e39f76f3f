/// <summary>
/// What an enemy on the stage is: the monsters of the fight and the visitors of the prefix tutorial.
/// </summary>
public enum MONSTER_TYPE
{
    Normal,
    Golden,
    MiniBoss,
    Boss,
    DailyBoss,
    GoldenBoss,
    CorruptedLumi,
    CottageObject,
    MerchantFey,
    TurtieObject,
    ErebusTurtie,
    TowerOfLight
}
