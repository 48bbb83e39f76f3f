using UnityEngine;

/// <summary>
/// What the player sees of a flying bonus (the bonus and event birds, Lumi), for the host's `screen`:
/// the tap that hits it, at the screen point of its middle, or that it is off the screen.
/// </summary>
public class FlyerScreenPoint : MonoBehaviour, IScreenText
{
    public string ScreenText
    {
        get
        {
            Vector3 point = MainCameraSystem.MainCamera.WorldToScreenPoint(transform.position);
            if (point.x < 0f || point.x > Screen.width || point.y < 0f || point.y > Screen.height)
                return "off the screen";
            return "tap " + Mathf.RoundToInt(point.x) + " " + Mathf.RoundToInt(point.y);
        }
    }
}
