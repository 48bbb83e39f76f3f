/*
 * Keeps the player's guild in memory as a copy of server rows. LoadGuild finds the player's member
 * row by user id and creates a guild when there is none. It then fills the Guild, the boss values,
 * the member list and the time-ordered chat from queries on the guild id. Edits, boss damage and
 * chat posts write back through Parse saves, and AddGuildBossDamage reloads first so the damage
 * lands on the latest hp. Light seeds have two counts: the real total, and a shown total that
 * catches up when the flying-seed effect arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Parse;
using UnityEngine;

/// <summary>
/// The player's guild. The server keeps the guild (Parse class "Guild": name, greeting, inviteType, emblem,
/// bossLevel, bossHp, and the shop's material bundles as shopBundles), its members ("GuildMember":
/// guildId, userId, name, position, petSkinId, petDamage) and its chat ("GuildChat"). A player who is in no
/// guild yet gets a guild of its own, as its leader. The save keeps the player's light seeds and materials.
/// </summary>
public class GuildManager : ManagerBase<GuildManager>, ISaveGameDataHandler
{
    public enum CHAT_TYPE
    {
        Normal,
        JoinGuild,
        LeaveGuild,
        KickMember,
        FightGuildBoss,
        PassLeader,
        InterimLeaderPromoted,
        GuildTrophyGained,
        WarnMissingLeader
    }

    /// <summary>
    /// The JSON stored under GUILD_KEY. Only the real light seed total is kept, and loading sets
    /// the shown total equal to it.
    /// </summary>
    class GuildManagerSaveData
    {
        public int m_lightSeed;
        public Dictionary<int, int> m_materials = new Dictionary<int, int>();
    }

    public GuildTurtiePoolable m_turtiePrefab;
    public List<GuildShopMaterialBundleIAP> m_guildShopMaterialBundleIAPList = new List<GuildShopMaterialBundleIAP>();
    public List<GuildMember> m_memberList = new List<GuildMember>();
    public List<ChatObj> m_chatList = new List<ChatObj>();
    public int m_bossLevel;
    public long m_bossHp;

    /// <summary>
    /// Pet figures are reused; an entry is free to hand out while its m_isPool flag is set.
    /// </summary>
    private List<GuildTurtiePoolable> m_turtiePool = new List<GuildTurtiePoolable>();
    private ParseObject m_guildObject;
    /// <summary>
    /// m_guild mirrors m_guildObject. Edits change m_guild first, and EditGuild then copies them
    /// onto the server object.
    /// </summary>
    private Guild m_guild;
    private GuildMember m_myMember;
    private int m_lightSeed;
    /// <summary>
    /// Lags behind m_lightSeed while a seed effect is in flight; AddDisplayLightSeed closes the
    /// gap.
    /// </summary>
    private int m_displayLightSeed;
    private Dictionary<int, int> m_materials = new Dictionary<int, int>();

    public Guild MyGuild
    {
        get { return m_guild; }
    }

    public GuildMember MyMember
    {
        get { return m_myMember; }
    }

    public string GuildName
    {
        get { return m_guild.m_guildName; }
    }

    public string GuildGreeting
    {
        get { return m_guild.m_greeting; }
        set { m_guild.m_greeting = value; }
    }

    public int[] EmblemData
    {
        get { return m_guild.m_emblemData; }
    }

    public long BossMaxHp
    {
        // Grows linearly with the level: with a base hp of 1000, level 4 gives 4000.
        get { return GuildSettings.Instance.m_bossBaseHp * m_bossLevel; }
    }

    public int DisplayLightSeed
    {
        get { return m_displayLightSeed; }
    }

    public int GetMaterial(int id)
    {
        int amount;
        // An unknown id reads as 0, because TryGetValue leaves the out value at its default.
        m_materials.TryGetValue(id, out amount);
        return amount;
    }

    protected override void InitManager()
    {
        m_turtiePrefab.gameObject.SetActive(false);
        // The key ties the save methods at the end of this class to the save system.
        SaveSystem.RegisterSaveKey("GUILD_KEY", this);
    }

    protected override void StartManager()
    {
        // The result is ignored here; without a connection the guild fields keep their previous
        // values.
        LoadGuild();
    }

    public void OnAppResume()
    {
        // Reloading on resume picks up changes that other members made while the app was paused.
        LoadGuild();
    }

    #region Server
    /// <summary>Reads the player's guild, its members and chat from the server; false without a connection.</summary>
    public bool LoadGuild()
    {
        string userId = MonoSingleton<CloudSaveManager>.Instance.UserId;
        List<ParseObject> found = Find("GuildMember", "userId", userId);
        // Null only when the query faulted. An empty list means the player has no guild yet, and
        // it leads to CreateOwnGuild.
        if (found == null)
        {
            return false;
        }

        // If the user has several member rows, the first one is used.
        ParseObject myMemberObject = found.Count > 0 ? found[0] : CreateOwnGuild(userId);
        // Others see the pet the player has now.
        myMemberObject["petSkinId"] = ManagerBase<PetManager>.Instance.EquippedSkinId;
        myMemberObject["petDamage"] = ManagerBase<PetManager>.Instance.TotalPetDamage;
        // This save also stores a member row just built by CreateOwnGuild, which that method does
        // not save itself.
        myMemberObject.SaveAsync();

        string guildId = myMemberObject.Get<string>("guildId");
        // Takes the first result, so a guild row must exist for the member's guild id.
        m_guildObject = Find("Guild", "objectId", guildId)[0];
        m_guild = new Guild();
        m_guild.m_guildId = guildId;
        m_guild.m_guildName = m_guildObject.Get<string>("name");
        m_guild.m_greeting = m_guildObject.Get<string>("greeting");
        m_guild.m_inviteType = (Guild.INVITE_TYPE)m_guildObject.Get<int>("inviteType");
        m_guild.m_emblemData = m_guildObject.Get<int[]>("emblem");
        m_bossLevel = m_guildObject.Get<int>("bossLevel");
        m_bossHp = m_guildObject.Get<long>("bossHp");
        // Bundles are replaced only when the row has them; otherwise the list keeps its earlier
        // value.
        if (m_guildObject["shopBundles"] != null)
        {
            m_guildShopMaterialBundleIAPList = m_guildObject.Get<List<GuildShopMaterialBundleIAP>>("shopBundles");
        }

        m_memberList.Clear();
        // Cleared so that MyMember is left null, not stale, when no row matches the user.
        m_myMember = null;
        foreach (ParseObject memberObject in Find("GuildMember", "guildId", guildId))
        {
            GuildMember member = new GuildMember();
            member.m_memberId = memberObject.Get<string>("userId");
            member.m_memberName = memberObject.Get<string>("name");
            member.m_positionType = (GuildMember.POSITION_TYPE)memberObject.Get<int>("position");
            member.m_petSkinId = memberObject.Get<int>("petSkinId");
            member.m_petDamage = memberObject.Get<long>("petDamage");
            m_memberList.Add(member);
            if (member.m_memberId == userId)
            {
                m_myMember = member;
            }
        }

        m_chatList.Clear();
        foreach (ParseObject chatObject in Find("GuildChat", "guildId", guildId))
        {
            ChatObj chat = new ChatObj();
            chat.m_chatType = (CHAT_TYPE)chatObject.Get<int>("type");
            chat.m_memberId = chatObject.Get<string>("userId");
            chat.m_memberName = chatObject.Get<string>("name");
            chat.m_positionType = chatObject.Get<int>("position");
            chat.m_text = chatObject.Get<string>("text");
            chat.m_notificationArray = chatObject.Get<string[]>("notification");
            chat.m_time = chatObject.Get<DateTime>("time");
            m_chatList.Add(chat);
        }
        // Query order is not relied on; sorting by time gives the oldest-first order the chat page
        // lists.
        m_chatList = m_chatList.OrderBy(c => c.m_time).ToList();
        return true;
    }

    private ParseObject CreateOwnGuild(string userId)
    {
        ParseObject guild = new ParseObject("Guild");
        // Default names come from the start of the user id: for "a1b2c3d4" they are "Guild a1b2c3"
        // and "Player a1b2".
        guild["name"] = "Guild " + userId.Substring(0, 6);
        guild["greeting"] = string.Empty;
        guild["inviteType"] = (int)Guild.INVITE_TYPE.Automatic;
        guild["emblem"] = new int[] { 1, 1, 1, 1 };
        guild["bossLevel"] = 1;
        // The boss starts with full hp, which equals BossMaxHp at level 1.
        guild["bossHp"] = GuildSettings.Instance.m_bossBaseHp;
        guild.SaveAsync();

        ParseObject member = new ParseObject("GuildMember");
        member["guildId"] = guild.ObjectId;
        member["userId"] = userId;
        member["name"] = "Player " + userId.Substring(0, 4);
        // The player who creates the guild is its leader.
        member["position"] = (int)GuildMember.POSITION_TYPE.Leader;
        return member;
    }

    /// <summary>The objects of the class whose key has the value; null without a connection.</summary>
    private static List<ParseObject> Find(string className, string key, object value)
    {
        Task<IEnumerable<ParseObject>> task = ParseObject.GetQuery(className).WhereEqualTo(key, value).FindAsync();
        // Reading Result waits for the query to finish.
        return task.IsFaulted ? null : task.Result.ToList();
    }

    /// <summary>Answers whether another guild has the name already (letter case aside).</summary>
    public void CheckGuildNameExist(string name, Callback<bool> callback)
    {
        // All guilds are fetched and the names are compared on the client.
        Task<IEnumerable<ParseObject>> task = ParseObject.GetQuery("Guild").FindAsync();
        if (task.IsFaulted)
        {
            Debug.LogWarning("CheckGuildNameExist: " + task.Exception.InnerException.Message);
            return;
        }
        // The player's own guild is left out, so keeping its current name does not count as taken.
        // "My Guild" and "my guild" match. The callback is not called when the query faults.
        callback(task.Result.Any(g => g.ObjectId != m_guild.m_guildId && string.Equals((string)g["name"], name, StringComparison.OrdinalIgnoreCase)));
    }

    /// <summary>Saves the guild's name, greeting, invite mode and emblem to the server.</summary>
    public void EditGuild(Callback callback)
    {
        m_guildObject["name"] = m_guild.m_guildName;
        m_guildObject["greeting"] = m_guild.m_greeting;
        m_guildObject["inviteType"] = (int)m_guild.m_inviteType;
        m_guildObject["emblem"] = m_guild.m_emblemData;
        Task task = m_guildObject.SaveAsync();
        if (task.IsFaulted)
        {
            Debug.LogWarning("EditGuild: " + task.Exception.InnerException.Message);
            return;
        }
        // The callback runs only when the save reports no fault.
        callback();
    }

    /// <summary>Reads the guild boss (and the rest of the guild) from the server again.</summary>
    public void GetGuildBossData(Callback callback)
    {
        LoadGuild();
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>The damage of a fight goes to the guild's boss; a boss brought down gives the guild a
    /// trophy and comes back one level up.</summary>
    public void AddGuildBossDamage(long damage)
    {
        // Reloading first counts damage that other members dealt since the last load.
        LoadGuild();
        m_bossHp -= damage;
        // Damage beyond zero is dropped and the next level starts at full hp. For example, with a
        // base hp of 1000, at level 2 with 300 hp, 500 damage gives level 3 with 3000 hp.
        if (m_bossHp <= 0)
        {
            m_bossLevel++;
            m_bossHp = BossMaxHp;
            PostChat(CHAT_TYPE.GuildTrophyGained, string.Empty);
        }
        m_guildObject["bossLevel"] = m_bossLevel;
        m_guildObject["bossHp"] = m_bossHp;
        m_guildObject.SaveAsync();
    }

    /// <summary>A line from the player in the guild chat: a message (Normal) or a notice.</summary>
    public void PostChat(CHAT_TYPE type, string text)
    {
        ChatObj chat = new ChatObj();
        chat.m_chatType = type;
        // Needs m_myMember, which is set only when a LoadGuild found the player among the members.
        chat.m_memberId = m_myMember.m_memberId;
        chat.m_memberName = m_myMember.m_memberName;
        chat.m_positionType = (int)m_myMember.m_positionType;
        chat.m_text = text;
        chat.m_notificationArray = new string[0];
        // Server time is used so that this line sorts correctly among the other members' lines.
        chat.m_time = MonoSingleton<TimeManager>.Instance.ServerUtcTime;

        ParseObject chatObject = new ParseObject("GuildChat");
        chatObject["guildId"] = m_guild.m_guildId;
        chatObject["type"] = (int)type;
        chatObject["userId"] = chat.m_memberId;
        chatObject["name"] = chat.m_memberName;
        chatObject["position"] = chat.m_positionType;
        chatObject["text"] = text;
        chatObject["notification"] = chat.m_notificationArray;
        chatObject["time"] = chat.m_time;
        // The line is added locally only when the save reports no fault, so the list holds only
        // lines stored on the server.
        if (!chatObject.SaveAsync().IsFaulted)
        {
            m_chatList.Add(chat);
        }
    }
    #endregion

    #region Edit
    /// <summary>Letters, digits and spaces may be typed into the guild's name and greeting.</summary>
    public bool CheckNameValidation(char c)
    {
        // IsLetterOrDigit accepts letters and digits of any script; punctuation and symbols are
        // refused.
        return char.IsLetterOrDigit(c) || c == ' ';
    }

    public void SetRandomEmblemDesign()
    {
        GuildSettings settings = GuildSettings.Instance;
        // Random.Range on ints excludes its maximum, so adding 1 gives ids 1 to Length. With 8
        // icons this is 1 to 8, which GuildEmblemIcon turns back into indexes 0 to 7.
        m_guild.ChangeEmblemIcon(UnityEngine.Random.Range(1, settings.m_emblemIconSpriteList.Length + 1));
        m_guild.ChangeEmblemFrame(UnityEngine.Random.Range(1, settings.m_emblemFrameSpriteList.Length + 1));
        m_guild.ChangeEmblemIconColor(UnityEngine.Random.Range(1, settings.m_iconColors.Length + 1));
        m_guild.ChangeEmblemFrameColor(UnityEngine.Random.Range(1, settings.m_frameColors.Length + 1));
    }
    #endregion

    /// <summary>A pet figure from the pool, under the parent.</summary>
    public GuildTurtiePoolable GetTurtie(Transform parent)
    {
        GuildTurtiePoolable turtie = m_turtiePool.Find(t => t.m_isPool);
        if (turtie == null)
        {
            // A new figure is made only when every pooled one is in use.
            turtie = Instantiate(m_turtiePrefab, transform);
            turtie.InitPool(transform);
            m_turtiePool.Add(turtie);
        }
        // Passing false keeps the figure's local position, so it sits at its local offset under
        // the new parent.
        turtie.transform.SetParent(parent, false);
        turtie.GetObj();
        return turtie;
    }

    #region Light seeds and materials
    /// <summary>Adds to the player's light seeds; with the effect, the shown count follows when the flying
    /// seed reaches it.</summary>
    public void AddLightSeed(int amount, bool showEffect)
    {
        m_lightSeed += amount;
        if (showEffect)
        {
            // PlayLightSeed adds to the shown count at once when the guild screen is hidden.
            ManagerBase<StageManagerUI>.Instance.m_guildMainUI.PlayLightSeed(amount);
        }
        else
        {
            AddDisplayLightSeed(amount);
        }
    }

    public void AddDisplayLightSeed(int amount)
    {
        m_displayLightSeed += amount;
        // Refreshes the guild screen's counter at once.
        ManagerBase<StageManagerUI>.Instance.m_guildMainUI.UpdateLightSeed();
    }

    public void AddMaterial(int id, int amount)
    {
        // An id not yet held starts from 0.
        m_materials[id] = GetMaterial(id) + amount;
    }
    #endregion

    public void LoadDefaultData()
    {
        // Both counts are reset together, so no effect is left pending.
        m_lightSeed = m_displayLightSeed = 0;
        m_materials = new Dictionary<int, int>();
    }

    public string GetSaveGameData()
    {
        GuildManagerSaveData saveData = new GuildManagerSaveData();
        saveData.m_lightSeed = m_lightSeed;
        saveData.m_materials = m_materials;
        // The material dictionary is written to the JSON with the light seed total.
        return JsonConvert.SerializeObject(saveData);
    }

    public void LoadSaveGameData(int version, string data)
    {
        GuildManagerSaveData saveData = JsonConvert.DeserializeObject<GuildManagerSaveData>(data);
        // The shown count starts equal to the real one, so a loaded save has no effect in flight.
        m_lightSeed = m_displayLightSeed = saveData.m_lightSeed;
        m_materials = saveData.m_materials;
    }
}
