using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The save: one JSON file in the data folder holding each registered key's data and the version it was
/// written with. A handler gets its saved data when it registers, or loads its defaults.
/// </summary>
public static class SaveSystem
{
    class SaveFile
    {
        public int m_version = (int)VersionData.CURRENT;
        public Dictionary<string, string> m_data = new Dictionary<string, string>();
    }

    public static bool IsSaveEnabled = true;
    public static float m_autoSaveTimer;
    public static float m_autoCloudSaveTimer;

    static SaveFile s_saveFile;
    static readonly Dictionary<string, ISaveGameDataHandler> s_handlers = new Dictionary<string, ISaveGameDataHandler>();

    static string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, "save.json"); }
    }

    /// <summary>Reads the save file again and forgets the registered handlers (a new start).</summary>
    public static void LoadSaveFile()
    {
        s_handlers.Clear();
        IsSaveEnabled = true;
        s_saveFile = File.Exists(SavePath)
            ? JsonConvert.DeserializeObject<SaveFile>(File.ReadAllText(SavePath))
            : new SaveFile();
    }

    public static void RegisterSaveKey(string key, ISaveGameDataHandler handler)
    {
        if (s_saveFile == null)
            LoadSaveFile();
        s_handlers[key] = handler;

        string data;
        if (s_saveFile.m_data.TryGetValue(key, out data))
            handler.LoadSaveGameData(s_saveFile.m_version, data);
        else
            handler.LoadDefaultData();
    }

    /// <summary>The gift part of the loaded save (key GIFT_SAVE), or null when the save has none.</summary>
    public static GiftManagerSaveData GetGiftManagerSaveData()
    {
        if (s_saveFile == null)
            LoadSaveFile();

        string data;
        if (!s_saveFile.m_data.TryGetValue("GIFT_SAVE", out data))
            return null;
        return GiftManager.ParseSaveData(s_saveFile.m_version, data);
    }

    public static void SaveGame(bool cloudSave = false)
    {
        if (!IsSaveEnabled)
            return;

        SaveFile saveFile = new SaveFile();
        foreach (KeyValuePair<string, ISaveGameDataHandler> pair in s_handlers)
            saveFile.m_data[pair.Key] = pair.Value.GetSaveGameData();
        File.WriteAllText(SavePath, JsonConvert.SerializeObject(saveFile, Formatting.Indented));
        s_saveFile = saveFile;

        m_autoSaveTimer = 0;
        if (cloudSave)
        {
            m_autoCloudSaveTimer = 0;
            Debug.Log("Cloud save: kept in the local save");
        }
    }
}
