using System;
using UnityEngine;

// Starts the game as Unity would load its scene, then runs frames on the typed commands from stdin.
public static class Program
{
    public static int Main()
    {
        // GAME_OFFLINE=1: the device has no connection (no server, no server time).
        if (Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1")
            Application.internetReachability = NetworkReachability.NotReachable;
        GameSystem.Boot();
        return HostCommands.Run(Console.In, Console.Out);
    }
}
