using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The tutorial's flags: which parts of the prefix tutorial (the story before the game runs freely)
/// and of the later tutorials are done, the quest reached, and the pointer and text box the
/// tutorials use. The prefix tutorial's steps are not part of this game, so a new game starts with
/// it done. The [JsonProperty] fields are saved under TUTORIAL_KEY.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class TutorialManager : ManagerBase<TutorialManager>, ISaveGameDataHandler
{
    public enum TUTORIAL_PREFIX_STEP
    {
        EndOfPrefixTutorial
    }

    public enum PREFIX_QUEST_ID
    {
        FirstBossQuest = 1,
        FirstLightNavigatorQuest,
        Turtieward3Quest,
        SleepPetQuest,
        LumiFinalQuest,
        PaintedShore,
        ApproachingWhisperingCoast,
        TheWhisperingCoasts
    }

    [JsonProperty]
    public TUTORIAL_PREFIX_STEP m_currStep;
    [JsonProperty]
    public int m_currQuestId;
    public int m_maxId = (int)PREFIX_QUEST_ID.TheWhisperingCoasts;

    // Parts of the prefix tutorial.
    [JsonProperty]
    public bool m_prefixRedFairyIntro;
    [JsonProperty]
    public bool m_prefixAwakenFairy;
    [JsonProperty]
    public bool m_prefixLumiEnd;
    [JsonProperty]
    public bool m_prefixFirstBossIntro;
    [JsonProperty]
    public bool m_cottageFound;
    [JsonProperty]
    public bool m_unlockFirstChest;
    [JsonProperty]
    public bool m_saveTurtie;

    // Later tutorials: the guild's light seeds, the buffs of the first prestige.
    [JsonProperty]
    public bool m_introGuildLightSeed;
    [JsonProperty]
    public bool m_firstLightUpBuffs;

    // Set while a pop-up must not be covered by a tutorial step, and while a step runs.
    public bool m_disableTutorial;
    public bool m_tutorialIsRunning;

    public TutorialPointer m_pointer;
    public TutorialPopUp m_tutorialPopUp;

    /// <summary>A guild step of a running tutorial goes on after the guild boss fight.</summary>
    public bool IsGuildFuncResumable
    {
        get { return m_tutorialIsRunning; }
    }

    protected override void InitManager()
    {
        m_pointer.gameObject.SetActive(false);
        SaveSystem.RegisterSaveKey("TUTORIAL_KEY", this);
    }

    /// <summary>A loaded game never resumes in the middle of a step.</summary>
    public void LoadTutorial()
    {
        m_tutorialIsRunning = false;
    }

    /// <summary>Runs the step the game is at; past the prefix tutorial there is none to run.</summary>
    public void StartTutorial()
    {
        m_tutorialIsRunning = !m_disableTutorial && m_currStep != TUTORIAL_PREFIX_STEP.EndOfPrefixTutorial;
    }

    public TutorialPointer GetPointer()
    {
        return m_pointer;
    }

    /// <summary>The position in front of the tutorial's highlight (nearer the camera).</summary>
    public Vector3 GetPosForHighlight(Vector3 position)
    {
        position.z = m_pointer.m_highlight.transform.position.z - 1f;
        return position;
    }

    public void LoadDefaultData()
    {
        m_currStep = TUTORIAL_PREFIX_STEP.EndOfPrefixTutorial;
        m_currQuestId = m_maxId;
        m_prefixRedFairyIntro = true;
        m_prefixAwakenFairy = true;
        m_prefixLumiEnd = true;
        m_prefixFirstBossIntro = true;
        m_cottageFound = true;
        m_unlockFirstChest = true;
        m_saveTurtie = true;
        m_introGuildLightSeed = false;
        m_firstLightUpBuffs = false;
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
