// Stand-in for the analytics SDK behind the game's AnalyticsManager: each event is written to the log.
using UnityEngine;

public enum ResourceFlowType
{
    Source,
    Sink
}

public enum ResourceCurrency
{
    Diamond
}

public class AnalyticsManager : ManagerBase<AnalyticsManager>
{
    public void TrackProgress(int level) => Log("TrackProgress", level);
    public void TrackFirstTimeProgress(int level) => Log("TrackFirstTimeProgress", level);
    public void UpgradeCamBird(int level) => Log("UpgradeCamBird", level);
    public void EnterInstaDressEvent() => Log("EnterInstaDressEvent");
    public void BoughtInstaDress(int dressId, DressData.DRESS_TYPE dressType) => Log("BoughtInstaDress", dressId, dressType);
    public void CompleteInstaDress(int dressId, DressData.DRESS_TYPE dressType) => Log("CompleteInstaDress", dressId, dressType);
    public void ReportLightUp() => Log("ReportLightUp");

    public void SendResourceAnalytic(ResourceFlowType flow, ResourceCurrency currency, int amount, string itemType, string itemId)
    {
        Log("Resource", flow, currency, amount, itemType, itemId);
    }

    static void Log(string name, params object[] values)
    {
        Debug.Log("[ANALYTICS] " + name + " " + string.Join(" ", values));
    }
}
