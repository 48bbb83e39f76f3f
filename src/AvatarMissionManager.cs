using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The avatar missions of AvatarSettings: counts of what the player does, kept from the end of the
/// tutorial on (StartAvatarMission) and saved under AVATAR_MISSION_KEY. A mission whose count reaches
/// its target gives its dress, shown in the reward pop-up; a mission is done once its dress is owned.
/// </summary>
public class AvatarMissionManager : ManagerBase<AvatarMissionManager>, ISaveGameDataHandler
{
    const string SAVE_KEY = "AVATAR_MISSION_KEY";

    Dictionary<DRESS_MISSION_TYPE, int> m_progress = new Dictionary<DRESS_MISSION_TYPE, int>();
    bool m_started;

    /// <summary>True while a mission's dress is still to be earned (the avatar button's bubble).</summary>
    public bool CanShowMissingDress
    {
        get { return m_started && AvatarSettings.Instance.m_missionList.Exists(m => !IsDone(m)); }
    }

    protected override void InitManager()
    {
        SaveSystem.RegisterSaveKey(SAVE_KEY, this);
    }

    public void StartAvatarMission()
    {
        m_started = true;
    }

    public void PopUpOnGameStart()
    {
        ManagerBase<StageManagerUI>.Instance.m_avatarButtonUI.SetMissingDressNotification();
    }

    public void CheckProgress(DRESS_MISSION_TYPE type, int amount)
    {
        if (!m_started)
            return;
        m_progress[type] = GetProgress(type) + amount;
        foreach (AvatarSettings.MissionData mission in AvatarSettings.Instance.m_missionList)
        {
            if (mission.m_type != type || IsDone(mission) || m_progress[type] < mission.m_target)
                continue;
            ManagerBase<AvatarManager>.Instance.GetNewDress(mission.m_dressId, mission.m_dressType, true);
            ManagerBase<StageManagerUI>.Instance.DisplayAvatarRewardUI(mission.m_dressId, mission.m_dressType,
                AvatarRewardUI.DISPLAY_TYPE.Obtain, null, StageManagerUI.POP_STYLE.Stack);
        }
    }

    public int GetProgress(DRESS_MISSION_TYPE type)
    {
        int progress;
        m_progress.TryGetValue(type, out progress);
        return progress;
    }

    /// <summary>The mission that gives the dress, with its count ("" when no mission gives it).</summary>
    public string GetMissionText(DressData dressData)
    {
        AvatarSettings.MissionData mission = AvatarSettings.Instance.m_missionList.Find(
            m => m.m_dressId == dressData.m_id && m.m_dressType == dressData.m_dressType);
        if (mission == null)
            return "";
        return Language.Get("avatar_mission_" + mission.m_type) + " " + GetProgress(mission.m_type) + "/" + mission.m_target;
    }

    bool IsDone(AvatarSettings.MissionData mission)
    {
        return ManagerBase<AvatarManager>.Instance.IsOwnedDress(mission.m_dressId, mission.m_dressType);
    }

    public void LoadDefaultData()
    {
        m_progress = new Dictionary<DRESS_MISSION_TYPE, int>();
    }

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(m_progress);
    }

    public void LoadSaveGameData(int version, string dataString)
    {
        m_progress = JsonConvert.DeserializeObject<Dictionary<DRESS_MISSION_TYPE, int>>(dataString);
    }
}
