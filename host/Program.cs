using System;
using UnityEngine;

// Starts the game as Unity would load its scene, then runs frames on the typed commands from stdin.
public static class Program
{
    public static int Main()
    {
        GameSystem.Boot();
        return HostCommands.Run(Console.In, Console.Out);
    }
}
