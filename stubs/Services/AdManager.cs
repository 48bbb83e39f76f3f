// Stand-in for the ad network behind the game's AdManager: there is no ad to show, and each video ad is
// reported as watched so that the code after it runs.
using System;
using UnityEngine;

public enum VideoAdsLocation
{
    INSTA_CAMPOINT_BOOST,
    BONUS_BIRD,
    MONSTER_GOLD_BOOST
}

public class AdManager : ManagerBase<AdManager>
{
    public void ShowVideoAds(VideoAdsLocation location, Action<bool> callback)
    {
        Debug.Log("[ADS] no video ad at " + location + ": reported as watched");
        if (callback != null)
            callback(true);
    }
}
