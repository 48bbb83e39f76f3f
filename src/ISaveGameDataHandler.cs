/// <summary>
/// A part of the game that keeps its state in the save under a key (see SaveSystem.RegisterSaveKey).
/// </summary>
public interface ISaveGameDataHandler
{
    void LoadDefaultData();

    string GetSaveGameData();

    void LoadSaveGameData(int version, string data);
}
