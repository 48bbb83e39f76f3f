// Stand-in for the device plug-in (PluginAgent): local notifications are written to the log.
using System;
using UnityEngine;

public class PluginAgent
{
    public static PluginAgent Instance { get; } = new PluginAgent();

    public void setNotification(string title, string message, DateTime time, string key, int id, string icon)
    {
        Debug.Log("[NOTIFICATION] " + key + " at " + time.ToString("u") + ": " + title + " / " + message);
    }
}
