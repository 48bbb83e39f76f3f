using System.Collections;
using UnityEngine;

/// <summary>
/// The start of the game: builds what the scene holds, lets the managers load the save, and starts the
/// game. Also runs coroutines for the classes that are not MonoBehaviours.
/// </summary>
public class GameSystem : MonoBehaviour
{
    static GameSystem s_instance;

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

        // The first frame runs every Start.
        EngineLoop.RunFrame();
    }
}
