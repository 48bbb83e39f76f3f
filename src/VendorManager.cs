/// <summary>
/// The merchant fey's trade. Her wares are the shop's (ShopManager); she keeps no timers of her own,
/// so a resume has nothing to refresh.
/// </summary>
public class VendorManager : ManagerBase<VendorManager>
{
    public void OnAppResume()
    {
    }
}
