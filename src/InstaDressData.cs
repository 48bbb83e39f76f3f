using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Insta Dress event's outfits (Resources/InstaDressData.json): the dress ids on offer, each with a body
/// and a head piece, and the price of a piece in cam points by its type.
/// </summary>
public class InstaDressData : ScriptableObject
{
    public List<int> m_dressIds = new List<int>();
    public int m_bodyCost;
    public int m_headCost;

    public static InstaDressData Instance
    {
        get { return Resources.Load<InstaDressData>("InstaDressData"); }
    }

    public int GetCost(DressData.DRESS_TYPE dressType)
    {
        return dressType == DressData.DRESS_TYPE.Head ? m_headCost : m_bodyCost;
    }
}
