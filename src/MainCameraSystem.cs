using UnityEngine;

/// <summary>
/// The scene's cameras: the main one and the guild boss one, of which one renders at a time. Init
/// measures the main camera's view (its world corners and pixels per world unit).
/// </summary>
public static class MainCameraSystem
{
    public enum CAMERA_TYPE
    {
        Main,
        GuildBoss
    }

    // Set by the scene.
    public static Camera MainCamera { get; set; }
    public static Camera GuildBossCamera { get; set; }

    public static Vector3 MainCamMinPoint { get; private set; }
    public static Vector3 MainCamMaxPoint { get; private set; }
    public static float PixelPerMeter { get; private set; }

    public static void Init()
    {
        MainCamMinPoint = MainCamera.ViewportToWorldPoint(new Vector3(0f, 0f));
        MainCamMaxPoint = MainCamera.ViewportToWorldPoint(new Vector3(1f, 1f));
        PixelPerMeter = Screen.height / (MainCamMaxPoint.y - MainCamMinPoint.y);
    }

    public static void SwitchCamera(CAMERA_TYPE type)
    {
        MainCamera.enabled = type == CAMERA_TYPE.Main;
        GuildBossCamera.enabled = type == CAMERA_TYPE.GuildBoss;
    }
}
