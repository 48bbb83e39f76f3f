/// <summary>
/// The power-ups that AbilityManager holds.
/// </summary>
public enum ABILITY_TYPE
{
    AutoSpawnPowerUp
}
