using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The game's texts: one table per sheet, Resources/Language/&lt;sheet&gt;.json. A key that the table does not
/// hold comes back as itself. Texts asked for without a sheet are in the "Game" sheet.
/// </summary>
public static class Language
{
    /// <summary>Sheet names, for the callers that name a sheet by category.</summary>
    public static class TableCategory
    {
        public const string Blessings = "Blessings";
    }

    static readonly Dictionary<string, Dictionary<string, string>> s_sheets = new Dictionary<string, Dictionary<string, string>>();

    public static string Get(string key, string sheet)
    {
        Dictionary<string, string> table;
        if (!s_sheets.TryGetValue(sheet, out table))
        {
            TextAsset asset = Resources.Load<TextAsset>("Language/" + sheet);
            table = asset == null ? new Dictionary<string, string>() : JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text);
            s_sheets[sheet] = table;
        }
        string text;
        return table.TryGetValue(key, out text) ? text : key;
    }

    public static string Get(string key)
    {
        return Get(key, "Game");
    }
}
