/*
 * Fills the main page from GuildManager's current values each time it opens, so it shows whatever
 * the last LoadGuild read.
 */
using UnityEngine;

/// <summary>
/// The guild screen's main page: the guild's name, greeting, emblem and boss.
/// </summary>
public class GuildMainPage : MonoBehaviour, IGuildUI
{
    public tk2dTextMesh m_guildNameTxt;
    public tk2dTextMesh m_greetingTxt;
    public tk2dTextMesh m_bossTxt;
    public GuildEmblemIcon m_emblemIcon;

    public void Init()
    {
        gameObject.SetActive(false);
    }

    public void Open()
    {
        gameObject.SetActive(true);
        GuildManager guildManager = ManagerBase<GuildManager>.Instance;
        m_guildNameTxt.text = guildManager.GuildName;
        m_greetingTxt.text = guildManager.GuildGreeting;
        // Reads as level, then hp left over max hp, where max hp is the base hp times the level:
        // with a base of 1000, "3 1200/3000".
        m_bossTxt.text = string.Format("{0} {1}/{2}", guildManager.m_bossLevel, guildManager.m_bossHp, guildManager.BossMaxHp);
        int[] emblemData = guildManager.EmblemData;
        m_emblemIcon.Init(emblemData[0], emblemData[1], emblemData[2], emblemData[3]);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
