using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class SideButtonsTests : GameTest
{
    static int Gems => PlayerManager.Instance.m_gem;
    static BigNumber Gold => PlayerManager.Instance.m_gold;

    static string Taps(int count)
    {
        return string.Concat(Enumerable.Repeat("tap 360 640\nwait 0.05\n", count));
    }

    /// <summary>A new game is started and saved, the saved fields are changed (key, field, value, ...), and the game starts again.</summary>
    void BootWith(params object[] changes)
    {
        GameSystem.Boot();
        string path = Path.Combine(m_dataDir, "save.json");
        JObject save = JObject.Parse(File.ReadAllText(path));
        for (int i = 0; i < changes.Length; i += 3)
        {
            JObject data = JObject.Parse((string)save["m_data"][(string)changes[i]]);
            data[(string)changes[i + 1]] = JToken.FromObject(changes[i + 2]);
            save["m_data"][(string)changes[i]] = data.ToString();
        }
        File.WriteAllText(path, save.ToString());
        GameSystem.Boot();
    }

    [Fact]
    public void TheBonusBirdWaitsHiddenUntilItsRoutineSendsIt()
    {
        BootWith("TUTORIAL_KEY", "m_currStep", 1);
        Assert.DoesNotContain("BonusBird", Run("wait 1.5\nscreen\ntap 360 640\nwait 2\n"));
        Assert.Equal(BigNumber.ZERO, Gold);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
