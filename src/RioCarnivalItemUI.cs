/*
 * Displays one carnival dress set as two child panels, index 0 for the body dress and index 1 for
 * the head dress. Init looks up both dresses from the set's data and sets their skins and feather
 * prices. UpdateContent then refreshes each panel's owned or price state and its favourite count
 * from the main popup's event mission. A click opens the detail view for the chosen dress unless
 * the main popup is scrolling.
 */
using UnityEngine;
using DG.Tweening;

using CodeStage.AntiCheat.ObscuredTypes;

using Spine;
using Spine.Unity;

using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;
using Action = System.Action;
using Exception = System.Exception;

public class RioCarnivalItemUI : MonoBehaviour
{
    /// <summary>
    /// One dress panel: a skinned preview, plus a price panel shown while the dress is not owned
    /// and an owned panel otherwise.
    /// </summary>
    [System.Serializable]
    public class ChildPanelUI
    {
        public SkeletonAnimation m_spineAnim;
        public ButtonBase m_panelButton;
        public IconText m_featherIconTxt;
        public IconText m_favCountIconTxt;
        public GameObject m_pricePanel;
        public GameObject m_ownedPanel;

        [HideInInspector] public Dress m_dress;
        [HideInInspector] public int m_featherNeeded;
        [HideInInspector] public int m_favCount;

        /// <summary>
        /// Must run before UpdateContent, which reads m_dress.
        /// </summary>
        public void Init(Dress dressData)
        {
            m_dress = dressData;
            m_panelButton.Init();

            AvatarManager.Instance.SetSkin(m_spineAnim, m_dress.m_dressData);

        }

        public void SetFeatherNeeded(int point)
        {
            m_featherNeeded = point;
            m_featherIconTxt.SetText(m_featherNeeded.ToString());
        }

        public void SetFavCount(int favCount)
        {
            m_favCount = favCount;
            m_favCountIconTxt.SetText(m_favCount.ToString());
        }

        public void UpdateContent()
        {
            m_ownedPanel.SetActive(m_dress.m_owned);
            m_pricePanel.SetActive(!m_dress.m_owned);
        }
    }
    public RioCarnivalMainPopUp m_rioCarnivalMainPopUp;
    public ChildPanelUI[] m_panelList;

    public tk2dTextMesh m_dressSetNameTxt;

    private RioCarnivalDressData m_data;

    public void Init(RioCarnivalDressData data)
    {
        m_data = data;

        Dress bodyDress = AvatarManager.Instance.GetDress(m_data.m_dressData.m_id, m_data.m_dressData.m_dressType);
        Dress headDress = AvatarManager.Instance.GetDress(m_data.m_headDressData.m_id, m_data.m_headDressData.m_dressType);
        m_panelList[0].Init(bodyDress);
        m_panelList[0].SetFeatherNeeded(m_data.m_bodyDressCost);

        m_panelList[1].Init(headDress);
        m_panelList[1].SetFeatherNeeded(m_data.m_headDressCost);

        // The name key is built from the body dress id only, so the head dress id does not change
        // it.
        m_dressSetNameTxt.text = Language.Get("event_carnival_dresssetname"+ m_data.m_dressData.m_id, "Events");

        UpdateContent();
    }

    public void UpdateContent()
    {
        m_panelList[0].UpdateContent();
        m_panelList[0].SetFavCount(m_rioCarnivalMainPopUp.m_eventMission.GetFavCount(m_panelList[0].m_dress));
        m_panelList[1].UpdateContent();
        m_panelList[1].SetFavCount(m_rioCarnivalMainPopUp.m_eventMission.GetFavCount(m_panelList[1].m_dress));
    }

    public void OnClickDressPanel()
    {
        // Ignores taps that arrive while the list is scrolling.
        if(m_rioCarnivalMainPopUp.m_isScrolling)
        {
            return;
        }
        StageManagerUI.Instance.DisplayRioCarnivalDetailUI(m_data, m_data.m_dressData);
    }

    public void OnClickHeadDressPanel()
    {
        if (m_rioCarnivalMainPopUp.m_isScrolling)
        {
            return;
        }
        StageManagerUI.Instance.DisplayRioCarnivalDetailUI(m_data, m_data.m_headDressData);
    }
}
