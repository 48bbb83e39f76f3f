/*
 * Keeps the list of unlocked comics and stores it as a JSON array, restoring it on load or
 * clearing it for a new game.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The story comics the player has unlocked. Saved under COMIC_KEY.
/// </summary>
public class ComicManager : ManagerBase<ComicManager>, ISaveGameDataHandler
{
    public List<COMIC_TYPE> m_unlockedComics = new List<COMIC_TYPE>();

    protected override void InitManager()
    {
        SaveSystem.RegisterSaveKey("COMIC_KEY", this);
    }

    public void UnlockComic(COMIC_TYPE comic)
    {
        // The Contains check keeps each comic in the list once, so unlocking a comic again changes
        // nothing.
        if (!m_unlockedComics.Contains(comic))
            m_unlockedComics.Add(comic);
    }

    public void LoadDefaultData()
    {
        m_unlockedComics.Clear();
    }

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(m_unlockedComics);
    }

    public void LoadSaveGameData(int version, string dataString)
    {
        // This replaces the whole list with the loaded one, and duplicates in the stored data are
        // not removed.
        m_unlockedComics = JsonConvert.DeserializeObject<List<COMIC_TYPE>>(dataString);
    }
}
