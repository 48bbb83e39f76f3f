// The host's typed commands (wait, tap, click, type, screen, quit), doing what Unity and the player would do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>A component whose text the `screen` command lists (text meshes, UI texts).</summary>
    public interface IScreenText
    {
        string ScreenText { get; }
    }

    /// <summary>A component that takes the `click` command (a UI item that sends its message to its target);
    /// it gives back an error when the typed method is not what it sends.</summary>
    public interface IClickable
    {
        string Click(string methodName);
    }

    public static class HostCommands
    {
        /// <summary>Lines that the game adds to `screen` (the open pop-ups).</summary>
        public static Func<IEnumerable<string>> ScreenExtras;
        /// <summary>The root of the UI: an object without a UI item takes a click only under it.</summary>
        public static Transform UIRoot;

        /// <summary>Runs one command per line until `quit` or the end of the input (which quits too).
        /// Blank lines and lines starting with # are skipped; a bad command prints a line starting with "error:".</summary>
        public static int Run(TextReader input, TextWriter output)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                string error = null;
                switch (words[0])
                {
                    case "wait":
                        if (words.Length == 2 && TryFloat(words[1], out float seconds)) EngineLoop.RunSeconds(seconds);
                        else error = "usage: wait SECONDS";
                        break;
                    case "tap":
                        if (words.Length == 3 && TryFloat(words[1], out float x) && TryFloat(words[2], out float y))
                        {
                            Input.Tap(new Vector2(x, y));
                            EngineLoop.RunFrame();
                        }
                        else error = "usage: tap X Y";
                        break;
                    case "click":
                        error = Click(words);
                        break;
                    case "type":
                        error = TypeInto(line, words);
                        break;
                    case "screen":
                        PrintScreen(output);
                        break;
                    case "quit":
                        EngineLoop.Quit();
                        return 0;
                    default:
                        error = "unknown command " + words[0];
                        break;
                }
                if (error != null) output.WriteLine("error: " + error);
            }
            EngineLoop.Quit();
            return 0;
        }

        static bool TryFloat(string s, out float f) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);

        /// <summary>`click PATH METHOD`: the path is every word between the command and the method. A UI item
        /// sends only its own message; an object without one, under the UI root, takes a button's handler
        /// (a method named OnClick… or Click…).</summary>
        static string Click(string[] words)
        {
            if (words.Length < 3) return "usage: click PATH METHOD";
            string path = string.Join(" ", words, 1, words.Length - 2), method = words[words.Length - 1];
            GameObject go = GameObject.Find(path);
            if (go == null) return "no active object at " + path;
            Collider collider = go.GetComponent<Collider>();
            if (collider != null && !collider.enabled) return "not clickable (its collider is off): " + path;
            IClickable clickable = go.GetComponent<IClickable>();
            if (clickable == null && !IsHandler(go, method)) return "no button sends " + method + " to " + path;
            string error = null;
            try
            {
                if (clickable != null) error = clickable.Click(method);
                else go.SendMessage(method, SendMessageOptions.DontRequireReceiver);
            }
            catch (Exception e) { EngineLoop.ReportException(e); }
            if (error == null) EngineLoop.RunFrame();
            return error;
        }

        static bool IsHandler(GameObject go, string method)
        {
            Transform t = go.transform;
            while (t != null && t != UIRoot) t = t.parent;
            if (t == null || !(method.StartsWith("OnClick") || method.StartsWith("Click"))) return false;
            foreach (Component c in go.GetComponents<Component>())
                if (EngineLoop.FindMethod(c.GetType(), method) != null) return true;
            return false;
        }

        /// <summary>`type PATH TEXT`: the path is one word, the text the rest of the line.</summary>
        static string TypeInto(string line, string[] words)
        {
            if (words.Length < 2) return "usage: type PATH TEXT";
            GameObject go = GameObject.Find(words[1]);
            InputField field = go != null ? go.GetComponent<InputField>() : null;
            if (field == null) return "no active input field at " + words[1];
            int start = line.IndexOf(words[1], "type".Length) + words[1].Length;
            try { field.TypeText(line.Substring(start).TrimStart()); }
            catch (Exception e) { EngineLoop.ReportException(e); }
            EngineLoop.RunFrame();
            return null;
        }

        /// <summary>`screen`: each text on an active object, in hierarchy order, then the game's extra lines.</summary>
        static void PrintScreen(TextWriter output)
        {
            foreach (GameObject go in EngineLoop.AllGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (IScreenText text in go.GetComponents<IScreenText>())
                {
                    if (text is Behaviour b && !b.enabled) continue;
                    string path = go.name;
                    for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
                    output.WriteLine(path + ": " + (text.ScreenText ?? "").Replace("\r", "").Replace("\n", "\\n"));
                }
            }
            if (ScreenExtras != null)
                foreach (string extra in ScreenExtras()) output.WriteLine(extra);
        }
    }
}
