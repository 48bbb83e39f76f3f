using UnityEngine;

/// <summary>
/// A pop-up that shows what was bought or received: a title, an icon and the contents. Its callback runs
/// when it closes.
/// </summary>
public class ShopRewardPopUp : PopUpBase
{
    public tk2dTextMesh m_titleText;
    public tk2dSprite m_icon;
    public tk2dTextMesh m_contentText;

    public void SetContent(string titleKey, tk2dSpriteCollectionData collection, string spriteName, string content, Callback onClose)
    {
        m_titleText.text = Language.Get(titleKey, "Shop");
        m_icon.gameObject.SetActive(!string.IsNullOrEmpty(spriteName));
        if (!string.IsNullOrEmpty(spriteName))
        {
            m_icon.SetSprite(collection, spriteName);
        }
        m_contentText.text = content;
        m_onClose = onClose;
    }


    public void OnClickClose()
    {
        ManagerBase<StageManagerUI>.Instance.ClosePopUp();
    }
}
