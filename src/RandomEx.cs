using UnityEngine;

/// <summary>
/// Small random helpers beside UnityEngine.Random.
/// </summary>
public static class RandomEx
{
    /// <summary>One of the two values, each with even chance.</summary>
    public static int RandomBetweenTwo(int first, int second)
    {
        return Random.Range(0, 2) == 0 ? first : second;
    }
}
