// The host's typed commands (wait, tap, click, type, screen, quit), doing what Unity and the player would do.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A component whose text the `screen` command lists (text meshes, UI texts).</summary>
    public interface IScreenText
    {
        string ScreenText { get; }
    }

    /// <summary>A component that takes the `click` command (a UI item that sends its message to its target).</summary>
    public interface IClickable
    {
        void Click(string methodName);
    }

    public static class HostCommands
    {
        /// <summary>Lines that the game adds to `screen` (the open pop-ups).</summary>
        public static Func<IEnumerable<string>> ScreenExtras;
    }
}
