/*
 * Collects gifts from two cloud functions, one for global gifts and one for gifts addressed to the
 * logged-in user, and keeps them in two lists that are read through GiftAvailable and GetGift.
 * StartManager starts both loads as coroutines. The global load first waits up to 10 seconds for
 * server time sync, and the user load waits up to 10 seconds for login. The known global gift ids
 * and the time of the last successful global check are sent with each global request and persisted
 * under GIFT_SAVE. ConfirmClaim drops a claimed gift and saves at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using Parse;
using CodeStage.AntiCheat.ObscuredTypes;

using Newtonsoft.Json;

public class GiftManager : ManagerBase<GiftManager>, ISaveGameDataHandler 
{
    public List<GiftData> m_globalGiftDataList = new List<GiftData>();
    public List<GiftData> m_userGiftDataList = new List<GiftData>();
    

    /// <summary>
    /// Persisted with the save data and reset to false by LoadDefaultData.
    /// </summary>
    public ObscuredBool m_preRegisterClaim = false;

    /// <summary>
    /// Sent to the server as a string; LoadDefaultData starts it at DateTime.MinValue, and each
    /// successful global load moves it to server UTC time.
    /// </summary>
    DateTime m_lastGlobalGiftCheckTime;
    bool m_loadedGlobalGifts = false;
    bool m_loadedUserGifts = false;
    /// <summary>
    /// Ids of global gifts, kept apart from m_globalGiftDataList because they are also filled from
    /// saved data before any gift object exists; the list is sent as globalGiftArrayId and written
    /// back into the save.
    /// </summary>
    List<string> m_globalGiftId = new List<string>();

    public bool LoadedGlobalGift
    {
        get
        {
            return m_loadedGlobalGifts;
        }
    }

    public bool LoadedUserGift
    {
        get
        {
            return m_loadedUserGifts;
        }
    }

    public bool IsPreRegisterReady
    {
        get
        {
            // True once the player has prestiged at least once or has reached the stage set in the
            // formula settings.
            if (ManagerBase<PlayerManager>.Instance.m_prestigeLevel > 0 ||
                ManagerBase<PlayerManager>.Instance.Stage >= FormulaSettings.Instance.m_gameVars.m_preRegisterStageRequirement)
                return true;

            return false;
        }
    }

    public bool GiftAvailable
    {
        get
        {
            return m_userGiftDataList.Count > 0 ||
                m_globalGiftDataList.Count > 0;
        }
    }

    protected override void InitManager()
    {
        SaveSystem.RegisterSaveKey("GIFT_SAVE", this);
    }

    protected override void StartManager()
    {
        LoadGlobalGifts();
        LoadUserGifts();
    }    

    void LoadGlobalGifts()
    {
        if (m_loadedGlobalGifts)
            return;

        StartCoroutine(LoadGlobalGiftAsync());
    }

    void LoadUserGifts()
    {
        if (m_loadedUserGifts)
            return;

        StartCoroutine(LoadUserGiftAsync());
    }

    void AddNewGlobalGift(GiftData data)
    {
        // Skips a gift whose id is already in the list, so repeated loads do not duplicate it.
        for(int i=0; i<m_globalGiftDataList.Count;i++)
        {
            if (m_globalGiftDataList[i].m_id == data.m_id)
                return;
        }

        data.m_isGlobalGift = true;
        m_globalGiftDataList.Add(data);

        // The id may already be present from saved data, so it is added only once.
        if(!m_globalGiftId.Contains(data.m_id))
        {
            Debug.Log("Added new Gift: " + data.m_id);
            m_globalGiftId.Add(data.m_id);
        }
            
    }

    void AddNewUserGift(GiftData data)
    {
        for (int i = 0; i < m_userGiftDataList.Count; i++)
        {
            if (m_userGiftDataList[i].m_id == data.m_id)
                return;
        }

        // User gifts are matched only by id within their own list and never enter the persisted id
        // list.
        data.m_isGlobalGift = false;
        Debug.Log("UserGiftData: " + data.m_messageKey);
        m_userGiftDataList.Add(data);
    }

    void RemoveGift(GiftData data)
    {
        // m_isGlobalGift, set when the gift was added, decides which list loses the gift; only
        // global gifts also lose their id from the persisted list.
        if (data.m_isGlobalGift)
        {
            if (m_globalGiftDataList.Contains(data))
                m_globalGiftDataList.Remove(data);

            if (m_globalGiftId.Contains(data.m_id))
                m_globalGiftId.Remove(data.m_id);
                
        }
        else
        {
            if(m_userGiftDataList.Contains(data))
                m_userGiftDataList.Remove(data);
        }
    }

    public GiftData GetGift()
    {
        // Global gifts come first, and the most recently added is returned. With both lists empty
        // the user-list index is -1 and List indexing throws, so check GiftAvailable beforehand.
        if (m_globalGiftDataList.Count > 0)
            return m_globalGiftDataList[(m_globalGiftDataList.Count - 1)];
        else
            return m_userGiftDataList[(m_userGiftDataList.Count - 1)];
    }

    public void SaveGiftInformation()
    {
        // Saves only after the global load has finished and at least one global gift is held.
        if (LoadedGlobalGift && m_globalGiftDataList.Count > 0)
        {
            Debug.Log("SaveGiftInformation called!");
            SaveSystem.SaveGame(false);
        }
            
    }

    IEnumerator LoadGlobalGiftAsync()
    {
        if (!NetworkUtils.IsConnectionReachable())
        {
            // Returning here leaves m_loadedGlobalGifts false, unlike a finished request, so a
            // later LoadGlobalGifts call can start the load again.
            Debug.LogWarning("[GIFT_MANAGER] Internet connection fail. Will not load events");
            yield break;
        }

        Timeout serverTimeSyncTimeOut = TimeoutHelper.CreateTimeout(10);
        // Waits up to 10 seconds, one frame at a time, because ServerUtcTime is stored as the next
        // check time once the request succeeds.
        while (!serverTimeSyncTimeOut.HasReached)
        {
            if (TimeManager.Instance.IsServerTimeSync)
                break;

            yield return null;
        }

        if(!TimeManager.Instance.IsServerTimeSync)
        {
            Debug.LogWarning("[GIFT_MANAGER] Fail to sync with the server time. Will not load events");
            yield break;
        }

        Dictionary<string, object> requestParams = new Dictionary<string, object>();
        requestParams.Add("gameMinVersion", 80);
        requestParams.Add("lastDateChecked", m_lastGlobalGiftCheckTime.ToString());
        // The whole id list goes with the request; the parameters are encrypted before the call
        // and the reply is decrypted after it.
        requestParams.Add("globalGiftArrayId", m_globalGiftId);

        /// ENCRYPT CLOUDCODE PARAM
        Task<string> task = ParseCloud.CallFunctionAsync<string>("getGlobalGifts", SecureUtils.EncryptCloudCodeParams(requestParams));
        Timeout timeout = TimeoutHelper.CreateTimeout(10f);

        while (!task.IsCompleted && !timeout.HasReached)
        {
            yield return null;
        }

        if (ParseUtils.CheckTaskSuccess("LoadGlobalGiftAsync", task, timeout))
        {
            List<JsonObject> giftDataList = SecureUtils.DecryptParseObjectList(task.Result);

            Debug.Log("GIFT LIST: " + giftDataList.Count);
            for (int i = 0; i < giftDataList.Count; i++)
            {
                AddNewGlobalGift(new GiftData(giftDataList[i]));
            }

            // Updated only on success, so a failed request sends the previous timestamp again next
            // time.
            m_lastGlobalGiftCheckTime = TimeManager.Instance.ServerUtcTime;
        }

        // Set after success or timeout alike, marking the end of the attempt rather than a
        // successful load.
        m_loadedGlobalGifts = true;
    }

    IEnumerator LoadUserGiftAsync()
    {
        if (!NetworkUtils.IsConnectionReachable())
        {
            Debug.LogWarning("[GIFT_MANAGER] Internet connection fail. Will not load events");
            yield break;
        }

        Timeout isUserLogInTimeOut = TimeoutHelper.CreateTimeout(10);
        // Waits up to 10 seconds for the cloud-save login because the request needs the user's id.
        while (!isUserLogInTimeOut.HasReached)
        {
            if (CloudSaveManager.Instance.IsUserLoggedIn)
                break;

            yield return null;
        }

        if (!CloudSaveManager.Instance.IsUserLoggedIn)
        {
            Debug.LogWarning("[GIFT_MANAGER] Fail to get user gift. User is not log in!");
            yield break;
        }

        Dictionary<string, object> requestParams = new Dictionary<string, object>();
        requestParams.Add("gameMinVersion", 80);
        requestParams.Add("userId", CloudSaveManager.Instance.UserId);

        /// ENCRYPT CLOUDCODE PARAM
        Task<string> task = ParseCloud.CallFunctionAsync<string>("getUserGifts", SecureUtils.EncryptCloudCodeParams(requestParams));
        Timeout timeout = TimeoutHelper.CreateTimeout(10f);

        while (!task.IsCompleted && !timeout.HasReached)
        {
            yield return null;
        }

        if (ParseUtils.CheckTaskSuccess("LoadUserGiftAsync", task, timeout))
        {
            List<JsonObject> giftDataList = SecureUtils.DecryptParseObjectList(task.Result);

            Debug.Log("USER GIFT: " + giftDataList.Count);
            for (int i = 0; i < giftDataList.Count; i++)
            {
                AddNewUserGift(new GiftData(giftDataList[i]));
            }
        }

        m_loadedUserGifts = true;
    }

    public void RetrieveGift()
    {
        if (m_globalGiftDataList.Count == 0)
            return;

        GiftData data = m_globalGiftDataList[0];
    }

    public GiftItemData[] ConvertStringToGiftItemData(string dataString)
    {
        // Json.NET reads the payload as an array of objects with m_type and m_amount, turning
        // numeric type codes into GIFT_TYPE values.
        return JsonConvert.DeserializeObject<GiftItemData[]>(dataString);
    }

    public void ConfirmClaim(GiftData giftData)
    {
        // The gift is removed first so the save written right after no longer holds its id.
        RemoveGift(giftData);
        SaveSystem.SaveGame(false);
    }

    void RewardGift(GiftItemData data)
    {
        // Vector3.back is (0, 0, -1), so the particles are created at (0, 0, -450).
        Vector3 pearlCreatePos = Vector3.back * 450;
        // Gem adds gems, reports analytics and plays a particle effect; Dress unlocks a body
        // dress, passing m_amount as the first argument; Pet and any other value give nothing.
        switch (data.m_type)
        {
            case GiftData.GIFT_TYPE.Gem:
                ManagerBase<PlayerManager>.Instance.AddGems(data.m_amount, false);
                ManagerBase<AnalyticsManager>.Instance.SendResourceAnalytic(ResourceFlowType.Source,
                    ResourceCurrency.Diamond,
                    data.m_amount,
                    "Gift",
                    "GiftDiamond");
                ManagerBase<CurrencyManager>.Instance.CreatePearlParticle(5, data.m_amount, pearlCreatePos, ManagerBase<StageManagerUI>.Instance.m_menuUI.m_panelTransform, true);
                break;
            case GiftData.GIFT_TYPE.Dress:
                ManagerBase<AvatarManager>.Instance.GetNewDress(data.m_amount, DressData.DRESS_TYPE.Body, true);
                break;
            case GiftData.GIFT_TYPE.Pet:
                break;
        }
    }

    IEnumerator PromptGiftClaimed(GiftData data)
    {
        // Each entry of the gift's JSON payload is rewarded in order, and then the coroutine
        // yields a single frame.
        GiftItemData[] dataList = ConvertStringToGiftItemData(data.m_giftData);

        for(int i=0; i<dataList.Length; i++)
        {
            RewardGift(dataList[i]);  
        }

        yield return null;
    }

    IEnumerator DisplayReward()
    {
        // Autosave and tutorials stay off while the pop-ups run and are turned back on just before
        // the final save.
        ManagerBase<StageManager>.Instance.m_autoSaveEnable = false;
        ManagerBase<TutorialManager>.Instance.m_disableTutorial = true;

        //DISPLAY awards
        bool next = false;
        // Each pop-up's callback sets next, and the loop after it holds the coroutine until that
        // callback runs; next is reset between the two pop-ups.
        ManagerBase<StageManagerUI>.Instance.DisplayAvatarRewardUI(2, DressData.DRESS_TYPE.Body, AvatarRewardUI.DISPLAY_TYPE.Obtain, () =>
        {
            next = true;
        }, StageManagerUI.POP_STYLE.Stack);

        while (!next)
            yield return null;

        next = false;
        ManagerBase<StageManagerUI>.Instance.DisplayAvatarRewardUI(2, DressData.DRESS_TYPE.Head, AvatarRewardUI.DISPLAY_TYPE.Obtain, () =>
        {
            next = true;
        }, StageManagerUI.POP_STYLE.Stack);


        while (!next)
            yield return null;

        //unlock&wear dress
        Dress newDress = ManagerBase<AvatarManager>.Instance.GetNewDress(2, DressData.DRESS_TYPE.Body, true);
        ManagerBase<AvatarManager>.Instance.ChangeDress(newDress);

        Dress newHat = ManagerBase<AvatarManager>.Instance.GetNewDress(2, DressData.DRESS_TYPE.Head, true);
        ManagerBase<AvatarManager>.Instance.ChangeDress(newHat);

        while (!next)
                yield return null;


        // Grants 180 gems, shows the gem pop-up and logs the same amount as a diamond source under
        // PreRegister.
        ManagerBase<PlayerManager>.Instance.AddGems(180, false);
        ManagerBase<StageManagerUI>.Instance.DisplayGemPurchasePopUp(true, StageManagerUI.POP_STYLE.Switch, null);
        ManagerBase<AnalyticsManager>.Instance.SendResourceAnalytic(ResourceFlowType.Source,
            ResourceCurrency.Diamond,
            180,
            "Gift",
            "PreRegister");

        ManagerBase<StageManager>.Instance.m_autoSaveEnable = true;
        ManagerBase<TutorialManager>.Instance.m_disableTutorial = false;
        SaveSystem.SaveGame(true);
    }

    public void LoadDefaultData()
    {
        // Defaults used when no save exists: the check time becomes DateTime.MinValue and the
        // pre-register claim is cleared, while the global id list is left as it is.
        m_lastGlobalGiftCheckTime = DateTime.MinValue;
        m_preRegisterClaim = false;
    }

    public string GetSaveGameData()
    {
        GiftManagerSaveData gMSaveData = new GiftManagerSaveData();
        gMSaveData.m_lastGlobalGiftCheckTime = m_lastGlobalGiftCheckTime;
        gMSaveData.m_preRegisterClaim = m_preRegisterClaim;

        for (int i = 0; i < m_globalGiftId.Count; i++)
            gMSaveData.m_globalGiftSaveId.Add(m_globalGiftId[i]);
            
        return JsonConvert.SerializeObject(gMSaveData);
    }

    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        GiftManagerSaveData gMSaveData = JsonConvert.DeserializeObject<GiftManagerSaveData>(dataString);
        m_lastGlobalGiftCheckTime = gMSaveData.m_lastGlobalGiftCheckTime;
        m_preRegisterClaim = gMSaveData.m_preRegisterClaim;

        // Saved ids are appended to whatever the list already holds.
        for (int i = 0; i < gMSaveData.m_globalGiftSaveId.Count; i++)
        {
            m_globalGiftId.Add(gMSaveData.m_globalGiftSaveId[i]);
        }
    }

    /// <summary>
    /// Reads the same format as LoadSaveGameData but returns it without changing the manager's
    /// state.
    /// </summary>
    public static GiftManagerSaveData ParseSaveData(int versionNumber, string dataString)
    {
        return JsonConvert.DeserializeObject<GiftManagerSaveData>(dataString);
    }
}

/// <summary>
/// A gift read from the server: an id, a message key and a payload string that
/// ConvertStringToGiftItemData turns into reward items. m_isGlobalGift is not read from JSON;
/// AddNewGlobalGift and AddNewUserGift set it.
/// </summary>
public class GiftData
{
    public enum GIFT_TYPE
    {
        Gem = 1,
        Dress = 2,
        Pet = 3,
    }

    public string m_id;

    public string m_messageKey;
    public ObscuredString m_giftData;

    public bool m_isGlobalGift;

    public GiftData()
    {

    }

    public GiftData(JsonObject obj)
    {
        this.m_id = obj.ObjectId;
        this.m_messageKey = obj.Get<string>("messageKey");
        this.m_giftData = obj.Get<string>("giftData");
    }
}

/// <summary>
/// One reward entry from a gift payload; RewardGift decides what m_amount means for each type.
/// </summary>
public class GiftItemData
{
    public GiftData.GIFT_TYPE m_type;
    public int m_amount;

    public GiftItemData()
    {

    }
}
