// Stand-in for the sign-in / cloud save service behind CloudSaveManager: a local user, always logged in, whose id
// is made once and kept in the data folder (user-id.txt).
using System;
using System.IO;
using UnityEngine;

public class CloudSaveManager : MonoSingleton<CloudSaveManager>
{
    public bool IsUserLoggedIn => true;
    public string UserId { get; private set; }

    protected override void init()
    {
        string path = Path.Combine(Application.persistentDataPath, "user-id.txt");
        if (!File.Exists(path))
            File.WriteAllText(path, Guid.NewGuid().ToString("N"));
        UserId = File.ReadAllText(path).Trim();
    }
}
