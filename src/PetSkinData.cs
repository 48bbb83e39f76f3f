using System;
using UnityEngine;

/// <summary>
/// One pet skin: its Spine skin, its colour type (the colour of its ray in the guild boss battle), the
/// colour of its core and the damage it adds to the player's pet.
/// </summary>
[Serializable]
public class PetSkinData
{
    public enum TYPE
    {
        Red,
        Green,
        Blue
    }

    public int m_id;
    public TYPE m_type;
    public string m_skinName;
    public Color m_coreColor = Color.white;
    public int m_damage;
}
