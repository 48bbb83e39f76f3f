using System;
using System.IO;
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

    public void Dispose()
    {
        EngineLoop.Reset();
        if (Directory.Exists(m_dataDir))
            Directory.Delete(m_dataDir, true);
    }
}
