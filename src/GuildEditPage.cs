/*
 * Lets the player edit the guild's name, greeting, invitation type and emblem on one page with a
 * detail group and an emblem group, which SetState switches between. Init must run once first: it
 * adds character filtering to both input fields and clones the sample items into the four emblem
 * pickers. Emblem picks and invitation changes are written straight into GuildManager.MyGuild. The
 * pickers and preview read the design back from GuildManager.EmblemData. Name and greeting are
 * written only after OnClickOk passes its length checks and the name-exists callback reports the
 * name as free.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GuildEditPage : MonoBehaviour, IGuildUI {

	public GuildMainUI m_mainUI;

	public InputField m_guildNameField;
	public InputField m_guildDescField;
	public GuildEmblemIcon m_guildEmblemIcon;

	public CommonButton m_okButton;
    public ButtonBase m_editButton;

    private bool m_invalidGuildName;
	/// <summary>
	/// The setter also shows or hides m_isNameValidTxt, so assigning this property is how the error
	/// text is made visible.
	/// </summary>
	public bool InvalidGuildName 
    { 
        get 
        {
            return m_invalidGuildName;
        }

        set
        {
            m_invalidGuildName = value;
            m_isNameValidTxt.gameObject.SetActive(m_invalidGuildName);
        }
    }
    public tk2dTextMesh m_isNameValidTxt;
    public tk2dTextMesh m_invitationTypeTxt;

    public enum PAGE_STATE 
    {
        Detail, 
        Emblem, 

    }

    public GameObject m_detailGroup;
    public GameObject m_emblemGroup;

    [Header("Guild emblem")]
    public List<EmblemSpriteItemUI> m_iconItemUIList = new List<EmblemSpriteItemUI>();
    public List<EmblemSpriteItemUI> m_frameItemUIList = new List<EmblemSpriteItemUI>();
    public List<EmblemColorItemUI> m_iconColorItemUIList = new List<EmblemColorItemUI>();
    public List<EmblemColorItemUI> m_frameColorItemUIList = new List<EmblemColorItemUI>();
    public GameObject m_iconItemUISample;
    public GameObject m_iconColorItemUISample;
    public GameObject m_frameItemUISample;
    public GameObject m_frameColorItemUISample;
    public Transform m_iconGroup;
    public Transform m_frameGroup;
    public Transform m_iconSelection;
    public Transform m_iconColorSelection;
    public Transform m_frameSelection;
    public Transform m_frameColorSelection;

    public ButtonBase m_shuffleButton;
    public ButtonBase m_okEmblemButton;

    public void Init()
    {
        m_okButton.Init();
        m_editButton.Init();
        m_shuffleButton.Init();
        m_okEmblemButton.Init();

        // InputField calls this for each typed character. Returning '\0' makes it drop the
        // character, so both fields accept only what GuildManager allows.
        m_guildNameField.onValidateInput += OnValidateInput;
        m_guildDescField.onValidateInput += OnValidateInput;

        // The picker items are created here and not in Open, so they are built once. A second Init
        // call would clone and append another full set.
        PopulateEmblemSelections();

        gameObject.SetActive(false);
    }

    public char OnValidateInput(string text, int charIndex, char addedChar)
    {
        // A rejected character is replaced with '\0', and an accepted one is returned unchanged.
        if(!ManagerBase<GuildManager>.Instance.CheckNameValidation(addedChar))
        {
            addedChar = '\0';
        }

        return addedChar;
    }

    public void Open()
    {
        gameObject.SetActive(true);
        // Each opening starts on the detail group, and PopulateInfo then overwrites any
        // unconfirmed field text from an earlier visit.
        SetState(PAGE_STATE.Detail);

        PopulateInfo();
        UpdateEmblem();

        m_isNameValidTxt.gameObject.SetActive(false);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void SetState(GuildEditPage.PAGE_STATE state)
    {
        switch (state)
        {
            case PAGE_STATE.Detail:
                m_detailGroup.SetActive(true);
                m_emblemGroup.SetActive(false);
                break;
            case PAGE_STATE.Emblem:
                m_detailGroup.SetActive(false);
                m_emblemGroup.SetActive(true);
                // Only the emblem state refreshes the selection markers, so they match the current
                // design each time the group is shown.
                UpdateEmblemSelection();
                break;
        }
    }

    private void PopulateInfo()
    {
        m_guildNameField.text = ManagerBase<GuildManager>.Instance.GuildName;
        m_guildDescField.text = ManagerBase<GuildManager>.Instance.GuildGreeting;
        // Invitation text comes from MyGuild, which OnClickChangeInvitation changes directly.
        m_invitationTypeTxt.text = ManagerBase<GuildManager>.Instance.MyGuild.InvitationTypeTxt;
    }

    #region Edit
    public void OnClickOk()
    {
        InvalidGuildName = false;
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.ICON_OPEN, 0);

        // Checks run in order: empty, fewer than four characters, then name taken. Each failure
        // sets the flag, shows a localized message and stops. For example, "Abc" has length 3 and
        // fails the second check, while "Abcd" goes on to the existence check.
        if (m_guildNameField.text == string.Empty)
        {
            InvalidGuildName = true;
            m_isNameValidTxt.text = Language.Get("ui_edit_err_emptyname", "Guild");
            return;
        }

        if (m_guildNameField.text.Length < 4)
        {
            InvalidGuildName = true;
            m_isNameValidTxt.text = Language.Get("ui_popup_notify_minletters", "Guild");
            return;
        }

        // The callback assigns exist to InvalidGuildName, which hides or shows the error text.
        // Only a free name leads to writing the name and greeting and calling EditGuild, whose
        // completion returns to the main page.
        ManagerBase<GuildManager>.Instance.CheckGuildNameExist(m_guildNameField.text, (bool exist) =>
        {
            InvalidGuildName = exist;
            if (!InvalidGuildName)
            {
                ManagerBase<GuildManager>.Instance.MyGuild.m_guildName = m_guildNameField.text;
                ManagerBase<GuildManager>.Instance.GuildGreeting = m_guildDescField.text;
                ManagerBase<GuildManager>.Instance.EditGuild(() => OnEditComplete());
            }
            else
            {
                m_isNameValidTxt.text = Language.Get("ui_edit_err_nametaken", "Guild");
            }
        });
    }

    public void OnClickEdit()
    {
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.ICON_OPEN, 0);
        SetState(PAGE_STATE.Emblem);
    }

    public void OnClickChangeInvitation()
    {
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.ICON_OPEN, 0);

        // Toggles between Automatic and LeaderApproval and refreshes the label. Any other invite
        // type is left as it is. The new value goes into MyGuild at once, without waiting for OK.
        if (ManagerBase<GuildManager>.Instance.MyGuild.m_inviteType == Guild.INVITE_TYPE.Automatic)
        {
            ManagerBase<GuildManager>.Instance.MyGuild.m_inviteType = Guild.INVITE_TYPE.LeaderApproval;
            m_invitationTypeTxt.text = ManagerBase<GuildManager>.Instance.MyGuild.InvitationTypeTxt;
        }
        else if (ManagerBase<GuildManager>.Instance.MyGuild.m_inviteType == Guild.INVITE_TYPE.LeaderApproval)
        {
            ManagerBase<GuildManager>.Instance.MyGuild.m_inviteType = Guild.INVITE_TYPE.Automatic;
            m_invitationTypeTxt.text = ManagerBase<GuildManager>.Instance.MyGuild.InvitationTypeTxt;
        }
    }

    private void OnEditComplete()
    {
        m_mainUI.OpenPage(GuildMainUI.PAGE_TYPE.MainPage);
    }
    #endregion

    #region Emblem
    public void OnClickShuffle()
    {
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.ICON_OPEN, 0);
        // GuildManager picks the random design. The markers and preview are then refreshed from
        // EmblemData so they show it.
        ManagerBase<GuildManager>.Instance.SetRandomEmblemDesign();
        UpdateEmblemSelection();
        UpdateEmblem();
    }

    private void PopulateEmblemSelections()
    {
        GuildSettings settings = GuildSettings.Instance;

        // Each clone is parented, then placed in world space at the sample's position plus a fixed
        // step per index. The step is 1 for icons, 0.435 for both color rows and 1.21 for frames.
        // For example, the frame at i = 2 sits 2.42 units right of its sample.
        for (int i = 0; i < settings.m_emblemIconSpriteList.Length; i++)
        {
            GameObject item = Instantiate(m_iconItemUISample);
            item.transform.parent = m_iconGroup;
            item.transform.position = m_iconItemUISample.transform.position + Vector3.right * 1f * i;
            EmblemSpriteItemUI itemUI = item.GetComponent<EmblemSpriteItemUI>();
            itemUI.Init(this, i + 1);
            m_iconItemUIList.Add(itemUI);
        }

        // Icon colors are parented under m_iconGroup alongside the icons, so they show and hide
        // with that group.
        for (int i = 0; i < settings.m_iconColors.Length; i++)
        {
            GameObject item = Instantiate(m_iconColorItemUISample);
            item.transform.parent = m_iconGroup;
            item.transform.position = m_iconColorItemUISample.transform.position + Vector3.right * 0.435f * i;
            EmblemColorItemUI itemUI = item.GetComponent<EmblemColorItemUI>();
            itemUI.Init(this, i + 1);
            m_iconColorItemUIList.Add(itemUI);
        }

        for (int i = 0; i < settings.m_emblemFrameSpriteList.Length; i++)
        {
            GameObject item = Instantiate(m_frameItemUISample);
            item.transform.parent = m_frameGroup;
            item.transform.position = m_frameItemUISample.transform.position + Vector3.right * 1.21f * i;
            EmblemSpriteItemUI itemUI = item.GetComponent<EmblemSpriteItemUI>();
            itemUI.Init(this, i + 1);
            m_frameItemUIList.Add(itemUI);
        }

        for (int i = 0; i < settings.m_frameColors.Length; i++)
        {
            GameObject item = Instantiate(m_frameColorItemUISample);
            item.transform.parent = m_frameGroup;
            item.transform.position = m_frameColorItemUISample.transform.position + Vector3.right * 0.435f * i;
            EmblemColorItemUI itemUI = item.GetComponent<EmblemColorItemUI>();
            itemUI.Init(this, i + 1);
            m_frameColorItemUIList.Add(itemUI);
        }

        // The samples are hidden once cloned, so only the generated items stay visible.
        m_iconItemUISample.SetActive(false);
        m_iconColorItemUISample.SetActive(false);
        m_frameItemUISample.SetActive(false);
        m_frameColorItemUISample.SetActive(false);
    }

    /// <summary>
    /// Finds the first item whose id matches, slides the marker to its x position and writes the
    /// choice into MyGuild. An id with no matching item changes nothing.
    /// </summary>
    public void SelectIcon(int id)
    {
        for (int i = 0; i < m_iconItemUIList.Count; i++)
        {
            if (id == m_iconItemUIList[i].m_id)
            {
                m_iconSelection.SetPositionX(m_iconItemUIList[i].transform.position.x);
                ManagerBase<GuildManager>.Instance.MyGuild.ChangeEmblemIcon(id);
                break;
            }
        }
    }

    public void SelectIconColor(int id)
    {
        for (int i = 0; i < m_iconColorItemUIList.Count; i++)
        {
            if (id == m_iconColorItemUIList[i].m_id)
            {
                m_iconColorSelection.SetPositionX(m_iconColorItemUIList[i].transform.position.x);
                ManagerBase<GuildManager>.Instance.MyGuild.ChangeEmblemIconColor(id);
                break;
            }
        }

        // Every icon item is tinted with the chosen color so the picker previews it. This runs
        // whether or not the loop above found a match.
        for (int i = 0; i < m_iconItemUIList.Count; i++)
        {
            m_iconItemUIList[i].m_colorSprite.color = GuildSettings.Instance.GetIconColor(id);
        }
    }

    public void SelectFrame(int id)
    {
        for (int i = 0; i < m_frameItemUIList.Count; i++)
        {
            if (id == m_frameItemUIList[i].m_id)
            {
                m_frameSelection.SetPositionX(m_frameItemUIList[i].transform.position.x);
                ManagerBase<GuildManager>.Instance.MyGuild.ChangeEmblemFrame(id);
                break;
            }
        }
    }

    public void SelectFrameColor(int id)
    {
        for (int i = 0; i < m_frameColorItemUIList.Count; i++)
        {
            if (id == m_frameColorItemUIList[i].m_id)
            {
                m_frameColorSelection.SetPositionX(m_frameColorItemUIList[i].transform.position.x);
                ManagerBase<GuildManager>.Instance.MyGuild.ChangeEmblemFrameColor(id);
                break;
            }
        }

        // Every frame item is tinted with the chosen frame color so the picker previews it, even
        // when no item matched.
        for (int i = 0; i < m_frameItemUIList.Count; i++)
        {
            m_frameItemUIList[i].m_colorSprite.color = GuildSettings.Instance.GetFrameColor(id);
        }
    }

    private void UpdateEmblemSelection()
    {
        // EmblemData holds icon, frame, icon color and frame color in slots 0 to 3. The Select
        // calls also write these same values back into MyGuild.
        int[] emblemData = ManagerBase<GuildManager>.Instance.EmblemData;
        SelectIcon(emblemData[0]);
        SelectFrame(emblemData[1]);
        SelectIconColor(emblemData[2]);
        SelectFrameColor(emblemData[3]);
    }

    public void UpdateEmblem()
    {
        int[] emblemData = ManagerBase<GuildManager>.Instance.EmblemData;
        // Passes the four EmblemData slots in the same order that UpdateEmblemSelection uses.
        m_guildEmblemIcon.Init(emblemData[0], emblemData[1], emblemData[2], emblemData[3]);
    }

    public void OnClickEmblemConfirm()
    {
        ManagerBase<AudioManager>.Instance.PlaySFX(AudioDefination.ICON_OPEN, 0);
        // Nothing is sent from here, because the picks are already in MyGuild. It only returns to
        // the detail group and redraws the preview.
        SetState(PAGE_STATE.Detail);
        UpdateEmblem();
    }
    #endregion
}
