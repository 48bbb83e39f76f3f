/*
 * Holds a battle position and a taken flag that BattleGuildTurtie sets in Init and clears in
 * Reset.
 */
using UnityEngine;

public class BattleSpawnPoint : MonoBehaviour
{
    public Transform m_battlePoint;
    public bool m_taken;
}
