using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The game's texts: Resources/Language.json holds one table per sheet. A key that no table holds comes
/// back as itself.
/// </summary>
public static class Language
{
    /// <summary>Sheet names, for the callers that name a sheet by category.</summary>
    public static class TableCategory
    {
        public const string Blessings = "Blessings";
    }

    static Dictionary<string, Dictionary<string, string>> s_sheets;

    static Dictionary<string, Dictionary<string, string>> Sheets
    {
        get
        {
            if (s_sheets == null)
            {
                TextAsset asset = Resources.Load<TextAsset>("Language");
                s_sheets = asset == null
                    ? new Dictionary<string, Dictionary<string, string>>()
                    : JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(asset.text);
            }
            return s_sheets;
        }
    }

    public static string Get(string key, string sheet)
    {
        Dictionary<string, string> table;
        string text;
        if (Sheets.TryGetValue(sheet, out table) && table.TryGetValue(key, out text))
            return text;
        return key;
    }

    public static string Get(string key)
    {
        string text;
        foreach (Dictionary<string, string> table in Sheets.Values)
        {
            if (table.TryGetValue(key, out text))
                return text;
        }
        return key;
    }
}
