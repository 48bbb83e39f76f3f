/// <summary>
/// Shows the player's collected event tokens and the light seed they convert to, and grants that
/// light seed when the pop-up closes. Open and Focus both look up the event mission through
/// EventMissionManager, cache it in collectTokenEvt and write both values into the text meshes.
/// Close reads that cached mission, so an Open or Focus must come first. Close then adds
/// ConvertedLightSeed to the guild, sets the mission's token points to zero and saves the game, in
/// that order. OnClickClose goes through StageManagerUI.ClosePopUp instead of calling Close itself.
/// </summary>
public class EvmevanDayConvertTokenPopUp : PopUpBase
{
    public tk2dTextMesh m_tokenTxt;
    public tk2dTextMesh m_lightSeedTxt;
    public ButtonBase m_okBtn;
    private EvtEvmevanDayCollectToken collectTokenEvt;

    public override void Init()
    {
        m_okBtn.Init();
        gameObject.SetActive(false);
    }

    public override void Open()
    {
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.ICON_OPEN, 0);
        gameObject.SetActive(true);
        PopulateInfo();
    }

    public override void Focus()
    {
        PopulateInfo();
    }

    public override bool Close()
    {
        AddConvertedLightSeed();
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.ICON_CLOSE, 0);
        gameObject.SetActive(false);
        return true;
    }

    private void PopulateInfo()
    {
        if (ManagerBase<EventMissionManager>.Instance.GetEventMission(EventMissionManager.EVENT_MISSION_TYPE.EvtEvmevanDayCollectToken, out EventMission _eventMission))
        {
            collectTokenEvt = _eventMission as EvtEvmevanDayCollectToken;
            m_tokenTxt.SetText(collectTokenEvt.m_tokenPoints.ToString(), true);
            m_lightSeedTxt.SetText(collectTokenEvt.ConvertedLightSeed.ToString(), true);
        }
    }

    private void AddConvertedLightSeed()
    {
        ManagerBase<GuildManager>.Instance.AddLightSeed(collectTokenEvt.ConvertedLightSeed, true);
        collectTokenEvt.m_tokenPoints = 0;
        SaveSystem.SaveGame(true);
    }

    public void OnClickClose()
    {
        ManagerBase<StageManagerUI>.Instance.ClosePopUp();
    }
}
