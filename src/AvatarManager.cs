using System.Collections.Generic;
using Newtonsoft.Json;
using Spine;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// The avatar room: the dresses the player owns, with their levels, and the head and body worn, saved under
/// AVATAR_KEY. The unlocked stats of the worn dresses are the dress stats of GlobalStatsManager, and the
/// player's skeleton wears them.
/// </summary>
public class AvatarManager : ManagerBase<AvatarManager>, ISaveGameDataHandler
{
    class SaveData
    {
        // Level of each owned dress, by skin name.
        public Dictionary<string, int> m_ownedLevels = new Dictionary<string, int>();
        public int m_headId;
        public int m_bodyId;
    }

    const string SAVE_KEY = "AVATAR_KEY";

    public Callback<Dress> m_onReceiveDress;
    // Fires when whether an upgrade can be bought changes (see UpgradeExist).
    public Callback m_onUpgradeAvailable;
    public Callback m_onClickAvatarButtonUI;
    // Set to have the upgrades checked on the next frame.
    public bool m_checkForUpgradeableDress;

    readonly List<Dress> m_dressList = new List<Dress>();
    Dress m_head;
    Dress m_body;
    bool m_upgradeExist;

    /// <summary>The room opens once the player owns a dress besides the starting ones.</summary>
    public bool UnlockAvatarRoom
    {
        get { return m_dressList.Exists(d => d.m_owned && d.m_dressData.m_id != AvatarSettings.Instance.m_defaultDressId); }
    }

    /// <summary>True when an owned dress can be upgraded with the gems the player holds.</summary>
    public bool UpgradeExist
    {
        get { return m_dressList.Exists(d => d.m_owned && !d.IsMaxLevel && ManagerBase<PlayerManager>.Instance.m_gem >= GetUpgradeCost(d)); }
    }

    protected override void InitManager()
    {
        foreach (DressData data in AvatarSettings.Instance.m_dressList)
            m_dressList.Add(new Dress(data));
        SaveSystem.RegisterSaveKey(SAVE_KEY, this);
    }

    protected override void StartManager()
    {
        ManagerBase<PlayerManager>.Instance.m_gemObtained += () => m_checkForUpgradeableDress = true;
        ReloadAvatarStats();
        DressPlayer();
    }

    void Update()
    {
        if (!m_checkForUpgradeableDress)
            return;
        m_checkForUpgradeableDress = false;
        bool exist = UpgradeExist;
        if (exist != m_upgradeExist)
        {
            m_upgradeExist = exist;
            if (m_onUpgradeAvailable != null)
                m_onUpgradeAvailable();
        }
    }

    public Dress GetDress(int id, DressData.DRESS_TYPE type)
    {
        return m_dressList.Find(d => d.m_dressData.m_id == id && d.m_dressData.m_dressType == type);
    }

    public List<Dress> GetDressList(DressData.DRESS_TYPE type)
    {
        return m_dressList.FindAll(d => d.m_dressData.m_dressType == type);
    }

    public bool IsOwnedDress(int id, DressData.DRESS_TYPE type)
    {
        return GetDress(id, type).m_owned;
    }

    public bool IsWorn(Dress dress)
    {
        return dress == m_head || dress == m_body;
    }

    /// <summary>Makes the dress owned (its giver saves); with notify, m_onReceiveDress tells the avatar button.</summary>
    public Dress GetNewDress(int id, DressData.DRESS_TYPE type, bool notify)
    {
        Dress dress = GetDress(id, type);
        dress.m_owned = true;
        m_checkForUpgradeableDress = true;
        if (notify && m_onReceiveDress != null)
            m_onReceiveDress(dress);
        return dress;
    }

    /// <summary>Wears the dress in place of the one of its type.</summary>
    public void ChangeDress(Dress dress)
    {
        if (dress.m_dressData.m_dressType == DressData.DRESS_TYPE.Head)
            m_head = dress;
        else
            m_body = dress;
        ReloadAvatarStats();
        DressPlayer();
    }

    public int GetUpgradeCost(Dress dress)
    {
        return AvatarSettings.Instance.m_upgradeCostList[dress.m_level - 1];
    }

    /// <summary>Pays the gems of the next level and raises the dress to it.</summary>
    public void UpgradeDress(Dress dress)
    {
        ManagerBase<PlayerManager>.Instance.AddGems(-GetUpgradeCost(dress), true);
        dress.m_level++;
        ReloadAvatarStats();
        m_checkForUpgradeableDress = true;
        SaveSystem.SaveGame();
    }

    /// <summary>Sets the dress stats of GlobalStatsManager to the unlocked stats of the worn dresses.</summary>
    public void ReloadAvatarStats()
    {
        GlobalStatsManager stats = ManagerBase<GlobalStatsManager>.Instance;
        foreach (Dress dress in m_dressList)
        {
            foreach (Stat stat in dress.m_dressData.m_statList)
                stats.SetStats(stat.type, 0);
        }
        foreach (Dress dress in new[] { m_head, m_body })
        {
            for (int i = 0; i < dress.m_level; i++)
                stats.UpdateStats(dress.m_dressData.m_statList[i].type, dress.m_dressData.m_statList[i].amount);
        }
    }

    public void OnClickAvatarButtonUI()
    {
        if (m_onClickAvatarButtonUI != null)
            m_onClickAvatarButtonUI();
    }

    /// <summary>Puts the body's skin and the head's attachment on the skeleton.</summary>
    public void UpdateCustomSkin(SkeletonAnimation skeletonAnimation, DressData head, DressData body)
    {
        SetSkin(skeletonAnimation, body);
        skeletonAnimation.Skeleton.SetAttachment("head", head.SkinName);
    }

    /// <summary>Shows one dress on the skeleton (as its skin).</summary>
    public void SetSkin(SkeletonAnimation skeletonAnimation, DressData dressData)
    {
        skeletonAnimation.Skeleton.SetSkin(dressData.SkinName);
        skeletonAnimation.Skeleton.SetSlotsToSetupPose();
    }

    /// <summary>The player's skeleton wears the worn dresses and keeps its staff.</summary>
    void DressPlayer()
    {
        SkeletonAnimation skeletonAnimation = ManagerBase<PlayerManager>.Instance.m_player.m_skeletonAnimation;
        Slot staff = skeletonAnimation.Skeleton.FindSlot("staff");
        Attachment staffAttachment = staff.Attachment;
        UpdateCustomSkin(skeletonAnimation, m_head.m_dressData, m_body.m_dressData);
        staff.Attachment = staffAttachment;
    }

    public void LoadDefaultData()
    {
        foreach (Dress dress in m_dressList)
        {
            dress.m_owned = false;
            dress.m_level = 1;
        }
        int id = AvatarSettings.Instance.m_defaultDressId;
        m_head = GetDress(id, DressData.DRESS_TYPE.Head);
        m_body = GetDress(id, DressData.DRESS_TYPE.Body);
        m_head.m_owned = true;
        m_body.m_owned = true;
    }

    public string GetSaveGameData()
    {
        SaveData data = new SaveData();
        data.m_headId = m_head.m_dressData.m_id;
        data.m_bodyId = m_body.m_dressData.m_id;
        foreach (Dress dress in m_dressList)
        {
            if (dress.m_owned)
                data.m_ownedLevels[dress.m_dressData.SkinName] = dress.m_level;
        }
        return JsonConvert.SerializeObject(data);
    }

    public void LoadSaveGameData(int version, string dataString)
    {
        LoadDefaultData();
        SaveData data = JsonConvert.DeserializeObject<SaveData>(dataString);
        foreach (Dress dress in m_dressList)
        {
            int level;
            if (data.m_ownedLevels.TryGetValue(dress.m_dressData.SkinName, out level))
            {
                dress.m_owned = true;
                dress.m_level = level;
            }
        }
        m_head = GetDress(data.m_headId, DressData.DRESS_TYPE.Head);
        m_body = GetDress(data.m_bodyId, DressData.DRESS_TYPE.Body);
    }
}
