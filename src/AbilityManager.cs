using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The power-ups and the paid helpers: the Ancient Fey, which taps the monster on its own while it is
/// owned, and the Stardust Storm, which rains a heap of gold at once. Saved under ABILITY_KEY.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class AbilityManager : ManagerBase<AbilityManager>, ISaveGameDataHandler
{
    public AutoSpawnPowerUp m_autoSpawnPowerUp;
    public float m_ancientFeyTapInterval = 0.5f;
    // The storm's gold, in normal monsters of the current level.
    public int m_stardustStormKills = 50;

    [JsonProperty]
    public bool OwnsAncientFey { get; private set; }

    bool m_pauseSkills;
    Coroutine m_ancientFeyRoutine;

    protected override void InitManager()
    {
        SaveSystem.RegisterSaveKey("ABILITY_KEY", this);
    }

    protected override void StartManager()
    {
        if (OwnsAncientFey)
            ActivateAncientFey();
    }

    public MonoBehaviour GetMainPowerUp(ABILITY_TYPE abilityType)
    {
        return m_autoSpawnPowerUp;
    }

    public void ActivateAncientFey()
    {
        OwnsAncientFey = true;
        if (m_ancientFeyRoutine == null)
            m_ancientFeyRoutine = StartCoroutine(AncientFeyRoutine());
    }

    IEnumerator AncientFeyRoutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(m_ancientFeyTapInterval);

            StageManager stage = ManagerBase<StageManager>.Instance;
            if (!m_pauseSkills && stage.m_currState == StageManager.STATE.Fighting
                && ManagerBase<MonsterManager>.Instance.CurrentMonster != null)
            {
                stage.AutoTap();
            }
        }
    }

    public void ActivateStardustStorm()
    {
        BigNumber gold = ManagerBase<MonsterManager>.Instance.GetCurrLevelMonsterGold() * m_stardustStormKills;
        ManagerBase<PlayerManager>.Instance.AddGold(gold, false);
        ManagerBase<CurrencyManager>.Instance.CreateCoinParticles(gold, 10, ManagerBase<MonsterManager>.Instance.m_monsterExplosionPivot.position,
            ManagerBase<StageManagerUI>.Instance.m_currencyUI.m_currencyIcon);
    }

    public void PauseAllSkills(bool pause)
    {
        m_pauseSkills = pause;
    }

    /// <summary>The fey goes on tapping after the game comes back.</summary>
    public void OnAppResumeCheck()
    {
        if (OwnsAncientFey)
            ActivateAncientFey();
    }

    /// <summary>The fey rests during a prestige; StageManager.ShowInGameCharacters wakes it again.</summary>
    public void PrestigeReset()
    {
        if (m_ancientFeyRoutine != null)
            StopCoroutine(m_ancientFeyRoutine);
        m_ancientFeyRoutine = null;
        m_autoSpawnPowerUp.StopRainMove();
    }

    public void LoadDefaultData()
    {
        OwnsAncientFey = false;
    }

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(this);
    }

    public void LoadSaveGameData(int version, string dataString)
    {
        JsonConvert.PopulateObject(dataString, this);
    }
}
