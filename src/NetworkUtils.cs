using UnityEngine;

/// <summary>
/// Whether the device has a connection, as the engine reports it.
/// </summary>
public static class NetworkUtils
{
    public static bool IsConnectionReachable()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
