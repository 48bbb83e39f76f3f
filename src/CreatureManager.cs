using System;
using System.Collections.Generic;
using GameSettings;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The creatures' damage: taps and the charge attack of the hero, and the auto creatures the queen
/// summons (their levels, skills and total damage per second). Also the paid creature upgrades,
/// the Keepers of the Light and the Lumi Crown Lantern. Saved under CREATURE_KEY.
/// </summary>
public class CreatureManager : ManagerBase<CreatureManager>, ISaveGameDataHandler
{
    [Serializable]
    class CreatureManagerSaveData
    {
        public int[] m_levels = new int[0];
        public int m_chargeCount;
        public bool m_purchasedKeepersOfTheLight;
        public bool m_purchasedLumiCrownLantern;
    }

    public List<AutoCreatureSlot> m_autoCreatureSlots = new List<AutoCreatureSlot>();
    public BigNumber m_totalAutoCreatureDPS;
    public BigNumber m_totalChargeDamage;
    public int m_chargeCount;
    public bool m_chargeBarUnlocked;
    public bool m_chargeAttackReady;
    // Stops every attack (taps, the queen's summons) while a story pop-up or another mode is shown.
    public bool m_seizeAttack;
    // True while the auto creatures' values are being worked out (QueenHive waits for it).
    public bool m_recalculateAutoCreatureStats;

    public Callback m_updateAutoCreatureSlots;

    public bool PurchasedKeepersOfTheLight { get; private set; }
    public bool PurchasedLumiCrownLantern { get; private set; }

    readonly Dictionary<int, AutoCreature> m_autoCreatures = new Dictionary<int, AutoCreature>();

    /// <summary>Taps that fill the charge bar; the bonus lowers it, and with the multiplier each tap counts more.</summary>
    public int ChargeMax
    {
        get
        {
            GlobalStatsManager g = ManagerBase<GlobalStatsManager>.Instance;
            return Mathf.Max(1, Mathf.CeilToInt((FormulaSettings.Instance.m_damageVars.m_chargeTapCount - g.m_chargeAmountMaxDecrease) * 100f / (100 + g.m_chargeCountMutliplier)));
        }
    }

    protected override void InitManager()
    {
        CreatureSettings.AutoCreatureBaseSetting[] settings = CreatureSettings.Instance.m_autoCreatureBaseSettings;
        for (int i = 0; i < settings.Length; i++)
        {
            AutoCreatureSlot slot = new AutoCreatureSlot(settings[i]);
            m_autoCreatureSlots.Add(slot);

            AutoCreature creature = new GameObject("AutoCreature" + slot.m_id).AddComponent<AutoCreature>();
            creature.transform.SetParent(transform, false);
            creature.m_slot = slot;
            m_autoCreatures[slot.m_id] = creature;
        }

        SaveSystem.RegisterSaveKey("CREATURE_KEY", this);
    }

    protected override void StartManager()
    {
        RecalculateTotalDPS();
        RegisterSpawners(ManagerBase<PlayerManager>.Instance.m_queenHive);
    }

    public AutoCreature GetAutoCreature(int id)
    {
        return m_autoCreatures[id];
    }

    public int GetAutoCreatureTotalLevels()
    {
        int total = 0;
        for (int i = 0; i < m_autoCreatureSlots.Count; i++)
            total += m_autoCreatureSlots[i].m_level;
        return total;
    }

    public void RecalculateTotalDPS()
    {
        m_recalculateAutoCreatureStats = true;

        // The skills' stats first: they raise the damage worked out below.
        for (int i = 0; i < m_autoCreatureSlots.Count; i++)
        {
            AutoCreatureSlot slot = m_autoCreatureSlots[i];
            slot.m_isEvolve = slot.m_level >= CreatureSettings.Instance.m_autoCreatureEvolveLevel;
            ApplyUnlockedSkills(slot);
        }

        BigNumber total = BigNumber.ZERO;
        for (int i = 0; i < m_autoCreatureSlots.Count; i++)
        {
            AutoCreatureSlot slot = m_autoCreatureSlots[i];
            slot.m_finalSpawnInterval = CalculationSystem.CalculateAutoCreatureSpawnInterval(slot);
            slot.m_attackDamage = CalculationSystem.CalculateAutoCreatureDamage(slot);
            slot.m_dps = slot.m_attackDamage / (BigNumber)slot.m_finalSpawnInterval;
            total += slot.m_dps;
        }
        m_totalAutoCreatureDPS = total;

        m_recalculateAutoCreatureStats = false;

        if (m_updateAutoCreatureSlots != null)
            m_updateAutoCreatureSlots();
    }

    /// <summary>Adds the stat of each skill the slot's level has reached (once for each form).</summary>
    void ApplyUnlockedSkills(AutoCreatureSlot slot)
    {
        List<CreatureSkill> skills = slot.m_baseSetting.m_skills;
        for (int i = 0; i < skills.Count * 2; i++)
        {
            CreatureSkill skill = skills[i % skills.Count];
            int level = skill.m_levelRequirement + (i < skills.Count ? 0 : CreatureSettings.Instance.m_autoCreatureEvolveLevel);
            if (slot.m_level >= level && slot.m_unlockedSkills.Add(i))
                ManagerBase<GlobalStatsManager>.Instance.UpdateStats(skill.m_stat.type, skill.m_stat.amount);
        }
    }

    /// <summary>The queen summons every bought creature on its timer.</summary>
    void RegisterSpawners(QueenHive queenHive)
    {
        for (int i = 0; i < m_autoCreatureSlots.Count; i++)
        {
            if (m_autoCreatureSlots[i].m_level > 0)
                queenHive.SetSpawner(m_autoCreatureSlots[i]);
        }
    }

    public void TapAttack(Vector3 position = default(Vector3))
    {
        Enemy enemy = ManagerBase<MonsterManager>.Instance.CurrentMonster;
        if (m_seizeAttack || enemy == null || enemy.m_isInvulnerable)
            return;

        BigNumber damage = CalculationSystem.CalculateTapDamage();
        string text = CalculationSystem.ValueToString(damage);
        ManagerBase<TextManager>.Instance.SpawnText(ref text, TEXT_TYPE.Tap, enemy.m_monsterDamageTextPivot.position);
        enemy.DamageEnemy(damage);

        if (m_chargeBarUnlocked && !m_chargeAttackReady)
        {
            m_chargeCount++;
            m_chargeAttackReady = m_chargeCount >= ChargeMax;
        }
    }

    /// <summary>The full charge bar is spent: the hero's beam (Player.ChargeAtk) deals the charge damage.</summary>
    public void ChargeAttack()
    {
        m_chargeAttackReady = false;
        m_chargeCount = 0;
        m_totalChargeDamage = CalculationSystem.CalculateChargeDamage();
        ManagerBase<PlayerManager>.Instance.m_player.PlayAnimation(Player.ANIMATION_STATE.ChargeAtk);
    }

    /// <summary>The charge bar opens with the first boss of the prefix tutorial.</summary>
    public void InitChargeBarUnlockState()
    {
        m_chargeBarUnlocked = ManagerBase<TutorialManager>.Instance.m_prefixFirstBossIntro;
        m_chargeAttackReady = m_chargeBarUnlocked && m_chargeCount >= ChargeMax;
    }

    public void PrestigeReset()
    {
        for (int i = 0; i < m_autoCreatureSlots.Count; i++)
        {
            // GlobalStatsManager.PrestigeReset has taken the skills' stats away.
            m_autoCreatureSlots[i].m_level = 0;
            m_autoCreatureSlots[i].m_unlockedSkills.Clear();
        }
        m_chargeCount = 0;
        m_chargeAttackReady = false;
        RecalculateTotalDPS();
    }

    /// <summary>The paid evolution of the fairies: each one's evolved look flies into it.</summary>
    public void ActivateKeeperOfTheLight()
    {
        PurchasedKeepersOfTheLight = true;

        PlayerFairy[] fairies = ManagerBase<PlayerManager>.Instance.m_playerFairyList;
        for (int i = 0; i < fairies.Length; i++)
        {
            if (!fairies[i].m_fairyUnlock)
                continue;
            KeeperOfTheLightEvolve evolve = SceneBuilder.Create<KeeperOfTheLightEvolve>("KeeperOfTheLightEvolve", null);
            evolve.transform.position = ManagerBase<PlayerManager>.Instance.m_player.transform.position;
            evolve.SetUpEvolveFairy(fairies[i]);
        }
    }

    /// <summary>The paid lantern: the upgraded queen takes over the summons and the creatures hit harder.</summary>
    public void ActivateLumiCrownLantern()
    {
        PurchasedLumiCrownLantern = true;

        QueenContainer queenContainer = ManagerBase<PlayerManager>.Instance.queenContainer;
        queenContainer.FadeBetweenQueens();
        RegisterSpawners(queenContainer.currentQueenHive);
        RecalculateTotalDPS();
        ManagerBase<StageManagerUI>.Instance.m_menuUI.m_autoCreatureUI.ShowUpgradedLumiIcon();
    }

    public void LoadDefaultData()
    {
    }

    public string GetSaveGameData()
    {
        CreatureManagerSaveData data = new CreatureManagerSaveData();
        data.m_levels = new int[m_autoCreatureSlots.Count];
        for (int i = 0; i < m_autoCreatureSlots.Count; i++)
        {
            data.m_levels[i] = m_autoCreatureSlots[i].m_level;
        }
        data.m_chargeCount = m_chargeCount;
        data.m_purchasedKeepersOfTheLight = PurchasedKeepersOfTheLight;
        data.m_purchasedLumiCrownLantern = PurchasedLumiCrownLantern;
        return JsonConvert.SerializeObject(data);
    }

    public void LoadSaveGameData(int version, string dataString)
    {
        CreatureManagerSaveData data = JsonConvert.DeserializeObject<CreatureManagerSaveData>(dataString);
        for (int i = 0; i < m_autoCreatureSlots.Count && i < data.m_levels.Length; i++)
            m_autoCreatureSlots[i].m_level = data.m_levels[i];
        m_chargeCount = data.m_chargeCount;
        PurchasedKeepersOfTheLight = data.m_purchasedKeepersOfTheLight;
        PurchasedLumiCrownLantern = data.m_purchasedLumiCrownLantern;
    }
}
