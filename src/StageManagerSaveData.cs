using System;

/// <summary>
/// StageManager's part of the save (key STAGE_KEY): the area and how far each background layer has
/// scrolled.
/// </summary>
[Serializable]
public class StageManagerSaveData
{
    public AREA_TYPE m_areaType;
    public float[] m_transitionDist = new float[0];
}
