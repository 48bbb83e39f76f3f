/// <summary>
/// Save versions: a save keeps the version it was written with, and each loader upgrades older data.
/// </summary>
public enum VersionData
{
    QUEST_EXPANSION_FAER_UPDATE = 26,
    CURRENT = 27,
}
