using UnityEngine;

/// <summary>
/// The start's part for gifts and the Insta Dress event: the prefabs of the camera bird and its cam points.
/// </summary>
public partial class GameSystem
{
    static partial void BuildGifts()
    {
        Resources.RegisterPrefab("Objects/CamBird", () =>
        {
            CamBird camBird = SceneBuilder.Create<CamBird>("CamBird", null);
            camBird.gameObject.AddComponent<BoxCollider>();
            // A tap finds flying bonuses on the bird layer (StageManager.m_birdLayer, the mask of that one layer).
            for (int mask = ManagerBase<StageManager>.Instance.m_birdLayer; mask > 1; mask >>= 1)
                camBird.gameObject.layer++;
            return camBird.gameObject;
        });
        Resources.RegisterPrefab("Objects/CamPointObj", () => SceneBuilder.Create<CamPointObject>("CamPointObj", null).gameObject);
    }
}
