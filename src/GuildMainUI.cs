using UnityEngine;

/// <summary>
/// The guild screen: the player's light seeds above its pages (main, edit, tree of members' pets, chat),
/// and the way to the guild boss fight.
/// </summary>
public class GuildMainUI : PopUpBase
{
    public enum PAGE_TYPE
    {
        MainPage,
        EditPage,
        TreePage,
        ChatPage
    }

    public tk2dTextMesh m_lightSeedTxt;
    public LightSeedObj m_lightSeedObj;

    public GuildMainPage m_mainPage;
    public GuildEditPage m_editPage;
    public GuildTreePage m_treePage;
    public GuildChatPage m_chatPage;

    // In the order of PAGE_TYPE.
    private IGuildUI[] Pages
    {
        get { return new IGuildUI[] { m_mainPage, m_editPage, m_treePage, m_chatPage }; }
    }

    public override void Init()
    {
        m_editPage.m_mainUI = this;
        m_lightSeedObj.gameObject.SetActive(false);
        foreach (IGuildUI page in Pages)
        {
            page.Init();
        }
        base.Init();
    }

    public override void Open()
    {
        base.Open();
        UpdateLightSeed();
        OpenPage(PAGE_TYPE.MainPage);
    }

    public void OpenPage(PAGE_TYPE pageType)
    {
        IGuildUI[] pages = Pages;
        for (int i = 0; i < pages.Length; i++)
        {
            if ((int)pageType == i)
            {
                pages[i].Open();
            }
            else
            {
                pages[i].Close();
            }
        }
    }

    public void UpdateLightSeed()
    {
        m_lightSeedTxt.text = ManagerBase<GuildManager>.Instance.DisplayLightSeed.ToString();
    }

    /// <summary>A light seed flies from the middle to the counter, which counts it on arrival; at once when the
    /// screen is shut.</summary>
    public void PlayLightSeed(int amount)
    {
        if (gameObject.activeInHierarchy)
        {
            m_lightSeedObj.m_explosion.transform.localPosition = Vector3.zero;
            m_lightSeedObj.Play(amount, m_lightSeedTxt.transform);
        }
        else
        {
            ManagerBase<GuildManager>.Instance.AddDisplayLightSeed(amount);
        }
    }

    public void OnClickEdit()
    {
        OpenPage(PAGE_TYPE.EditPage);
    }

    public void OnClickTree()
    {
        OpenPage(PAGE_TYPE.TreePage);
    }

    public void OnClickChat()
    {
        OpenPage(PAGE_TYPE.ChatPage);
    }

    public void OnClickBack()
    {
        OpenPage(PAGE_TYPE.MainPage);
    }

    public void OnClickFight()
    {
        ManagerBase<StageManagerUI>.Instance.CloseAllPopUp();
        ManagerBase<StageManager>.Instance.SetupToGuildBossMode();
    }

    public void OnClickClose()
    {
        ManagerBase<StageManagerUI>.Instance.ClosePopUp();
    }
}
