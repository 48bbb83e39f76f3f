using UnityEngine;

/// <summary>
/// One piece of an event outfit on the Insta Dress screen: its price in cam points, how many players own it
/// and whether the player does; a click opens its detail.
/// </summary>
public class InstaDressItemUI : MonoBehaviour
{
    public tk2dTextMesh m_costTxt;
    public tk2dTextMesh m_favCountTxt;
    public tk2dTextMesh m_ownedTxt;

    int m_dressId;
    DressData.DRESS_TYPE m_dressType;

    public void Init(int dressId, DressData.DRESS_TYPE dressType)
    {
        m_dressId = dressId;
        m_dressType = dressType;
    }

    public void Refresh(EvtInstaDress eventMission)
    {
        Dress dress = ManagerBase<AvatarManager>.Instance.GetDress(m_dressId, m_dressType);
        m_costTxt.text = InstaDressData.Instance.GetCost(m_dressType).ToString();
        m_favCountTxt.text = string.Format(Language.Get("ui_textformat_totalowned", "Game"), eventMission.GetFavCount(dress));
        m_ownedTxt.text = Language.Get("event_owned", "Events");
        m_ownedTxt.gameObject.SetActive(dress.m_owned);
    }

    public void OnClick()
    {
        Dress dress = ManagerBase<AvatarManager>.Instance.GetDress(m_dressId, m_dressType);
        ManagerBase<StageManagerUI>.Instance.DisplayInstaDressDetailUI(InstaDressData.Instance, dress.m_dressData, StageManagerUI.POP_STYLE.Stack);
    }
}
