/*
 * Builds one slot per configured pet skin at setup and tracks the unlocked flag, the equipped skin
 * and which skins are obtained. It recomputes TotalPetDamage from the obtained skins whenever that
 * set may change: load, defaults, spawn and app resume. SpawnPet unlocks the pet, marks the
 * equipped skin obtained and shows the pet, then saves. Skin ids map to slots by position, so id n
 * is slot n - 1.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// The player's pet (the Turtie caught from Erebus) and its skins. The pet's damage is the sum of the
/// damage of the skins obtained; it is what the player's pet deals in the guild boss battle.
/// </summary>
public class PetManager : ManagerBase<PetManager>, ISaveGameDataHandler
{
    /// <summary>
    /// If a save lacks a field, deserialization keeps these initial values: skin 1 equipped and no
    /// skins obtained.
    /// </summary>
    class PetManagerSaveData
    {
        public bool m_petUnlocked;
        public int m_equippedSkinId = 1;
        public List<int> m_obtainedSkinIds = new List<int>();
    }

    public PlayerPet m_playerPet;
    /// <summary>
    /// Raised only from SpawnPet, and only when the equipped skin was not yet obtained.
    /// </summary>
    public Callback<PetSkinSlot> m_newPetSkinObtained;

    private List<PetSkinSlot> m_petSkinSlotList = new List<PetSkinSlot>();
    private bool m_petUnlocked;
    private int m_equippedSkinId = 1;
    private int m_totalPetDamage;

    public int TotalPetDamage
    {
        get { return m_totalPetDamage; }
    }

    public int EquippedSkinId
    {
        get { return m_equippedSkinId; }
    }

    protected override void InitManager()
    {
        foreach (PetSkinData petData in GuildSettings.Instance.m_petSkins)
        {
            // Slots keep the settings' order, which the id-to-index mapping in GetPetSkinSlot
            // relies on.
            m_petSkinSlotList.Add(new PetSkinSlot(petData));
        }
        SaveSystem.RegisterSaveKey("PET_KEY", this);
    }

    /// <summary>Shows the pet in the world once the player has it.</summary>
    public void InitPet()
    {
        ReloadPetStats();
        m_playerPet.gameObject.SetActive(m_petUnlocked);
        if (m_petUnlocked)
        {
            UpdateSpineSkinBasedOnId(m_equippedSkinId, m_playerPet.m_skeleton);
            m_playerPet.PlayIdleAnimation();
        }
    }

    /// <summary>The captured Turtie becomes the player's pet, with its first skin.</summary>
    public void SpawnPet()
    {
        m_petUnlocked = true;
        PetSkinSlot slot = GetPetSkinSlot(m_equippedSkinId);
        // This guard keeps a repeat spawn from announcing a skin the player already owns.
        if (!slot.m_obtained)
        {
            slot.m_obtained = true;
            if (m_newPetSkinObtained != null)
            {
                m_newPetSkinObtained(slot);
            }
        }
        // InitPet recomputes the damage, so the new skin counts before the game is saved.
        InitPet();
        SaveSystem.SaveGame(false);
    }

    public void ReloadPetStats()
    {
        // The total is rebuilt from zero on each call. Obtained skins with damage 5 and 8 give 13.
        m_totalPetDamage = 0;
        foreach (PetSkinSlot slot in m_petSkinSlotList)
        {
            if (slot.m_obtained)
            {
                m_totalPetDamage += slot.m_petData.m_damage;
            }
        }
    }

    public void OnAppResume()
    {
        ReloadPetStats();
    }

    public PetSkinSlot GetPetSkinSlot(int id)
    {
        // Id 1 is index 0. An id below 1, or above the slot count, is outside the list and throws.
        return m_petSkinSlotList[id - 1];
    }

    public void UpdateSpineSkinBasedOnId(int id, SkeletonAnimation skeleton)
    {
        skeleton.Skeleton.SetSkin(GetPetSkinSlot(id).m_petData.m_skinName);
        // After the skin changes, resetting the slots to the setup pose makes the new skin's
        // attachments show.
        skeleton.Skeleton.SetSlotsToSetupPose();
    }

    public Color GetCoreColor(int id)
    {
        return GetPetSkinSlot(id).m_petData.m_coreColor;
    }

    public void LoadDefaultData()
    {
        m_petUnlocked = false;
        m_equippedSkinId = 1;
        foreach (PetSkinSlot slot in m_petSkinSlotList)
        {
            slot.m_obtained = false;
        }
        ReloadPetStats();
    }

    public string GetSaveGameData()
    {
        PetManagerSaveData saveData = new PetManagerSaveData();
        saveData.m_petUnlocked = m_petUnlocked;
        saveData.m_equippedSkinId = m_equippedSkinId;
        foreach (PetSkinSlot slot in m_petSkinSlotList)
        {
            if (slot.m_obtained)
            {
                // Skins are saved by data id, not by slot index.
                saveData.m_obtainedSkinIds.Add(slot.m_petData.m_id);
            }
        }
        return JsonConvert.SerializeObject(saveData);
    }

    public void LoadSaveGameData(int version, string data)
    {
        PetManagerSaveData saveData = JsonConvert.DeserializeObject<PetManagerSaveData>(data);
        m_petUnlocked = saveData.m_petUnlocked;
        m_equippedSkinId = saveData.m_equippedSkinId;
        foreach (PetSkinSlot slot in m_petSkinSlotList)
        {
            // A slot counts as obtained only if its id is in the saved list; saved ids with no
            // matching slot are ignored.
            slot.m_obtained = saveData.m_obtainedSkinIds.Contains(slot.m_petData.m_id);
        }
        ReloadPetStats();
    }
}
