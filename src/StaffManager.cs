using Newtonsoft.Json;

/// <summary>
/// The hero's staff: put in the hand when the game starts and after a prestige, put away while a
/// prestige runs; and the paid extra orb slot of the staff. Saved under STAFF_KEY.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class StaffManager : ManagerBase<StaffManager>, ISaveGameDataHandler
{
    public Staff m_equippedStaff = new Staff();

    [JsonProperty]
    public bool m_premiumOrbSlotPurchased;

    protected override void InitManager()
    {
        m_equippedStaff.m_data.m_spineName = "staff";
        SaveSystem.RegisterSaveKey("STAFF_KEY", this);
    }

    public void InitEquipStaff()
    {
        ManagerBase<PlayerManager>.Instance.m_player.EquipWandSprite(m_equippedStaff);
    }

    public void DeactivateStaff()
    {
        ManagerBase<PlayerManager>.Instance.m_player.m_skeletonAnimation.Skeleton.SetAttachment("staff", null);
    }

    public void UnlockIAPSlot()
    {
        m_premiumOrbSlotPurchased = true;
    }

    public void LoadDefaultData()
    {
        m_premiumOrbSlotPurchased = false;
    }

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(this);
    }

    public void LoadSaveGameData(int version, string dataString)
    {
        JsonConvert.PopulateObject(dataString, this);
    }
}
