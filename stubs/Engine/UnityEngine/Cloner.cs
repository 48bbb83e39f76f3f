// Object.Instantiate: a copy of the object and its components.
namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, (Vector3, Quaternion)? placement)
        {
            throw new System.NotImplementedException();
        }
    }
}
