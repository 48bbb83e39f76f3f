/*
 * Scans each .cs file directly in the src folder for Language.Get calls whose key is a string
 * literal, and collects every key that has no text in its sheet. A literal sheet is used as
 * written, a sheet given by name is looked up in the small table, and a call with no sheet uses
 * Game.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class LanguageTests
{
    /// <summary>Each text that the game's code asks for by a written key is in the sheet it names (Game when none).</summary>
    [Fact]
    public void EveryWrittenKeyHasItsText()
    {
        Dictionary<string, string> sheets = new Dictionary<string, string>
        {
            { "Language.TableCategory.Blessings", Language.TableCategory.Blessings },
            { "LOCALIZATION_SHEET_NAME", MaterialData.LOCALIZATION_SHEET_NAME }
        };
        Regex call = new Regex("Language\\.Get\\(\"([^\"]+)\"(?:,\\s*(?:\"([^\"]+)\"|([\\w.]+)))?\\)");
        List<string> missing = new List<string>();
        foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "../../../../../src"), "*.cs"))
        {
            foreach (Match m in call.Matches(File.ReadAllText(file)))
            {
                string key = m.Groups[1].Value;
                // A sheet name missing from the table throws KeyNotFoundException, so each new
                // sheet constant must be added to it.
                string sheet = m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Success ? sheets[m.Groups[3].Value] : "Game";
                if (Language.Get(key, sheet) == key)
                    missing.Add(Path.GetFileName(file) + ": " + sheet + "/" + key);
            }
        }
        Assert.Empty(missing);
    }
}
