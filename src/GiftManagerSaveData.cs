using System;
using System.Collections.Generic;

/// <summary>
/// GiftManager's part of the save (key GIFT_SAVE): when global gifts were last fetched, the ids already
/// received, and whether the pre-register gift was claimed.
/// </summary>
[Serializable]
public class GiftManagerSaveData
{
    public DateTime m_lastGlobalGiftCheckTime;
    public bool m_preRegisterClaim;
    public List<string> m_globalGiftSaveId = new List<string>();
}
