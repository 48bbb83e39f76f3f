// Stand-in for UnityEngine.Input: fed by the host's commands.
namespace UnityEngine
{
    public static class Input
    {
        internal static void BeginFrame() { }
        internal static void EndFrame() { }
    }
}
