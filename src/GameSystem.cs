using System;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start of the game: builds what the scene holds, lets the managers load the save, and starts the
/// game. Also runs coroutines for the classes that are not MonoBehaviours.
/// </summary>
public partial class GameSystem : MonoBehaviour
{
    static GameSystem s_instance;
    static Transform s_managers;
    static Transform s_world;
    static StageManagerUI s_ui;

    void Awake()
    {
        s_instance = this;
    }

    public static Coroutine RunStaticClassCoroutine(IEnumerator routine)
    {
        return s_instance.StartCoroutine(routine);
    }

    public static void Boot()
    {
        EngineLoop.Reset();
        SaveSystem.LoadSaveFile();

        GameObject system = new GameObject("GameSystem");
        system.AddComponent<GameSystem>();

        Camera camera = SceneBuilder.Create<Camera>("Main Camera", null);
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);

        // The scene's roots are built inactive: every reference is set before any Awake, as a scene's are.
        s_managers = Root("Managers");
        s_world = Root("World");
        s_ui = Root("UI").gameObject.AddComponent<StageManagerUI>();
        SceneBuilder.Fill(s_ui);
        foreach (Type type in typeof(GameSystem).Assembly.GetTypes().Where(IsManagerType).OrderBy(t => t.Name))
        {
            if (type == typeof(StageManagerUI))
                continue;
            GameObject manager = new GameObject(type.Name);
            manager.transform.SetParent(s_managers, false);
            SceneBuilder.Fill(manager.AddComponent(type));
        }

        BuildCore();
        BuildMonsters();
        BuildPrestige();
        BuildShop();
        BuildGifts();
        BuildEvents();
        BuildGuild();
        BuildAvatar();

        s_managers.gameObject.SetActive(true);
        s_world.gameObject.SetActive(true);
        s_ui.gameObject.SetActive(true);

        // The first frame runs every Start (StartManager), then the game starts.
        EngineLoop.RunFrame();
        StartCore();
    }

    static partial void BuildCore();
    static partial void BuildMonsters();
    static partial void BuildPrestige();
    static partial void BuildShop();
    static partial void BuildGifts();
    static partial void BuildEvents();
    static partial void BuildGuild();
    static partial void BuildAvatar();
    static partial void StartCore();

    static Transform Root(string name)
    {
        GameObject root = new GameObject(name);
        root.SetActive(false);
        return root.transform;
    }

    static bool IsManagerType(Type type)
    {
        if (type.IsAbstract || type.IsGenericType)
            return false;
        for (Type t = type.BaseType; t != null; t = t.BaseType)
        {
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(ManagerBase<>))
                return true;
        }
        return false;
    }

    /// <summary>A manager of the scene, before its Awake has set its Instance.</summary>
    protected static T Manager<T>() where T : Component
    {
        return typeof(T) == typeof(StageManagerUI) ? s_ui as T : s_managers.GetComponentInChildren<T>(true);
    }
}
