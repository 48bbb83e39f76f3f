using UnityEngine;

/// <summary>
/// A fey of MonsterManager's pool; a monster holds it while it is owned.
/// </summary>
public class FeyScript : MonoBehaviour
{
    public bool isOwned;
}
