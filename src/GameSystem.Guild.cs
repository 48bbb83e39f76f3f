using UnityEngine;

/// <summary>
/// The guild's part of the scene: the player's pet, the guild boss stage, the tree's slots and the edit
/// page's emblem choices.
/// </summary>
public partial class GameSystem
{
    static partial void BuildGuild()
    {
        GuildSettings settings = GuildSettings.Instance;

        // The player's pet walks in the world with the player.
        Manager<PetManager>().m_playerPet.transform.SetParent(s_world, false);

        // The boss stage, where the guild boss camera looks: a point on the boss for the rays, a spawn point
        // per member, ray colours by pet type.
        GuildBossManager bossManager = Manager<GuildBossManager>();
        bossManager.transform.position = MainCameraSystem.GuildBossCamera.transform.position + new Vector3(0f, 0f, 1000f);
        Transform hitPosition = new GameObject("HitPosition").transform;
        hitPosition.SetParent(bossManager.m_battleGuildBoss.transform, false);
        bossManager.m_battleGuildBoss.m_bossHitPositions = new Transform[] { hitPosition };
        bossManager.m_spawnPoints = new BattleSpawnPoint[settings.m_maxMembers];
        for (int i = 0; i < settings.m_maxMembers; i++)
        {
            BattleSpawnPoint spawnPoint = SceneBuilder.Create<BattleSpawnPoint>("SpawnPoint" + i, bossManager.transform);
            spawnPoint.transform.localPosition = new Vector3(-3f + i % 5 * 1.5f, -3f - i / 5 * 1.5f, 0f);
            bossManager.m_spawnPoints[i] = spawnPoint;
        }
        bossManager.m_turtiePrefab.m_lineColorList = new Color[] { Color.red, Color.green, Color.blue };

        // The tree: a slot per place in the guild; its pet comes from the pool when shown.
        GuildTreePage treePage = s_ui.m_guildMainUI.m_treePage;
        for (int i = 0; i < settings.m_maxMembers; i++)
        {
            GuildTurtleObj slot = SceneBuilder.Create<GuildTurtleObj>("TurtieSlot" + i, treePage.transform);
            slot.transform.localPosition = new Vector3(-3f + i % 5 * 1.5f, i / 5 * 2f, 0f);
            treePage.m_turtieSlotList.Add(slot);
        }

        // The seed flies from the middle of the guild screen to its counter at the top.
        s_ui.m_guildMainUI.m_lightSeedTxt.transform.localPosition = new Vector3(0f, 5f, 0f);

        // The edit page's two states: the guild's details, and the emblem with its choices.
        GuildEditPage editPage = s_ui.m_guildMainUI.m_editPage;
        foreach (Component part in new Component[] { editPage.m_guildNameField, editPage.m_guildDescField, editPage.m_okButton, editPage.m_editButton, editPage.m_isNameValidTxt, editPage.m_invitationTypeTxt })
        {
            part.transform.SetParent(editPage.m_detailGroup.transform, false);
        }
        foreach (Transform part in new Transform[] { editPage.m_iconGroup, editPage.m_frameGroup, editPage.m_iconSelection, editPage.m_iconColorSelection, editPage.m_frameSelection, editPage.m_frameColorSelection, editPage.m_shuffleButton.transform, editPage.m_okEmblemButton.transform })
        {
            part.SetParent(editPage.m_emblemGroup.transform, false);
        }

        // The samples of the emblem choices, which the edit page copies once per choice.
        SceneBuilder.Fill(editPage.m_iconItemUISample.AddComponent<EmblemSpriteItemUI>());
        SceneBuilder.Fill(editPage.m_iconColorItemUISample.AddComponent<EmblemColorItemUI>());
        EmblemSpriteItemUI frameItem = editPage.m_frameItemUISample.AddComponent<EmblemSpriteItemUI>();
        frameItem.m_isFrame = true;
        SceneBuilder.Fill(frameItem);
        EmblemColorItemUI frameColorItem = editPage.m_frameColorItemUISample.AddComponent<EmblemColorItemUI>();
        frameColorItem.m_isFrame = true;
        SceneBuilder.Fill(frameColorItem);
    }
}
