/*
 * Lets a DressData be stored as an asset made from the editor's Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GuildDressData", menuName = "GuildDressData")]
public class GuildDressData : ScriptableObject
{
    public DressData m_dressData;
}
