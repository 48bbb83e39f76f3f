/// <summary>
/// What an avatar mission counts (AvatarMissionManager.CheckProgress).
/// </summary>
public enum DRESS_MISSION_TYPE
{
    // Minutes played.
    StayOnGameDuration,
    // Normal and golden monsters defeated.
    ExpelUmbras,
    // Bosses, mini-bosses and golden bosses defeated.
    ExpelBosses,
    // Daily bosses defeated.
    ExpelErebus,
    // Blessings received on light-ups.
    ReceiveBlessing,
    LightupTimes
}
