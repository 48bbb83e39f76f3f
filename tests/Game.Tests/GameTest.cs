using System;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays in a new data folder of its own.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string m_dataDir;

    protected GameTest()
    {
        m_dataDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", m_dataDir);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    /// <summary>Runs the host's commands and gives back what they printed.</summary>
    protected static string Run(string commands)
    {
        StringWriter output = new StringWriter();
        HostCommands.Run(new StringReader(commands), output);
        return output.ToString();
    }

    /// <summary>A new game is started and saved, the saved fields are changed (key, field, value, ...), and the game starts again.</summary>
    protected void BootWith(params object[] changes)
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

    public void Dispose()
    {
        EngineLoop.Reset();
        if (Directory.Exists(m_dataDir))
            Directory.Delete(m_dataDir, true);
    }
}
