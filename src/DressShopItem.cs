/// <summary>
/// A dress of the avatar, given through AvatarManager.
/// </summary>
public class DressShopItem : ShopItem
{
    public int m_id;
    public DressData.DRESS_TYPE m_dressType;
}
