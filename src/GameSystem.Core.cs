using UnityEngine;

/// <summary>
/// The core of the scene: the cameras and layers, the world (player, fairies, queens, backgrounds,
/// limbo overlay, tap area, bounds and spawn points), the references that the scene sets between the
/// managers, the world and the UI, and the start of the stage. The world lies between z 100 (the far
/// background) and z -360 (the flyers); the cameras look along +z from z -1000 and the UI sits at z -500.
/// </summary>
public partial class GameSystem
{
    public const int TapLayer = 8, BirdLayer = 9, CoinLayer = 10, PetLayer = 11, LiveOpsLumiLayer = 12;

    static partial void BuildCore()
    {
        LayerMask.SetLayerName(TapLayer, "Tap");
        LayerMask.SetLayerName(BirdLayer, "Bird");
        LayerMask.SetLayerName(CoinLayer, "Coin");
        LayerMask.SetLayerName(PetLayer, "Pet");
        LayerMask.SetLayerName(LiveOpsLumiLayer, "LiveOpsLumi");

        // Cameras: 12.8 units high, 7.2 wide on the 9:16 screen. The guild boss scene lies apart.
        Camera main = Camera.main;
        main.orthographicSize = 6.4f;
        main.transform.position = new Vector3(0f, 0f, -1000f);
        Camera guild = SceneBuilder.Create<Camera>("GuildBoss Camera", null);
        guild.orthographicSize = 6.4f;
        guild.transform.position = new Vector3(100f, 0f, -1000f);
        guild.enabled = false;
        MainCameraSystem.MainCamera = main;
        MainCameraSystem.GuildBossCamera = guild;
        float width = 2f * main.orthographicSize * main.aspect;

        BuildStage(Manager<StageManager>(), width);
        BuildCharacters(Manager<PlayerManager>(), Manager<StageManager>());
        BuildMonsterPoints(Manager<MonsterManager>(), width);
        BuildCoreUI(width);
    }

    static partial void StartCore()
    {
        StageManager.Instance.StartGame();
    }

    static void BuildStage(StageManager stage, float width)
    {
        stage.m_bgLayer1 = BackgroundSet("Background1", 0f);
        stage.m_bgLayer2 = BackgroundSet("Background2", width);
        stage.m_bgSize = 1f;
        stage.m_transitionSpd = 1f;
        Place(stage.m_limboOverlay, "LimboOverlay", 0f, 0f, 50f);
        Place(stage.m_areaTransitionLine.transform, "AreaTransitionLine", width * 0.5f, 0f, 95f);
        Place(stage.m_areaTransitionParticle, "AreaTransitionParticle", width * 0.5f, 0f, 95f);
        stage.m_normalBgCamColor = MainCameraSystem.MainCamera.backgroundColor;
        stage.m_limboBgCamColor = new Color(0.2f, 0.05f, 0.25f, 0f);

        // The tap area covers the stage across the screen, the monster in its middle, up to the bonus
        // bird's flight (y 3.7).
        BoxCollider tapArea = (BoxCollider)stage.m_tapCollider;
        Place(tapArea, "TapArea", 0f, 0f, 0f);
        tapArea.size = new Vector3(width, 9f, 1f);
        tapArea.gameObject.layer = TapLayer;
        stage.m_checkTapRayLayer = 1 << TapLayer;
        stage.m_allTappableObjLayer = (1 << BirdLayer) | (1 << CoinLayer) | (1 << PetLayer) | (1 << LiveOpsLumiLayer);
        stage.m_birdLayer = 1 << BirdLayer;
        stage.m_coinLayer = 1 << CoinLayer;
        stage.m_petLayer = 1 << PetLayer;
        stage.m_liveOpsLumiLayer = 1 << LiveOpsLumiLayer;

        Place(stage.m_minTapBound, "MinTapBound", 0.2f, -2.5f, 0f);
        Place(stage.m_maxTapBound, "MaxTapBound", 2.2f, 0f, 0f);
        Place(stage.m_fairyMinBound, "FairyMinBound", -3.2f, -1.5f, -340f);
        Place(stage.m_fairyMaxBound, "FairyMaxBound", 0.5f, 2.5f, -340f);
        Place(stage.m_goldenLeechPoint, "GoldenLeechPoint", 1.2f, 3f, -300f);
        Place(stage.m_autoCreatureDestinationPivot, "AutoCreatureDestination", 1.2f, -1.5f, -300f);
        stage.m_autoCreatureDestinationRadius = 1.5f;
        stage.m_tapRadius = 0.5f;
        stage.m_randomTapCloseness = 0.5f;
    }

    /// <summary>Four layers, the foreground first; the second set waits one screen to the right.</summary>
    static MeshRenderer[] BackgroundSet(string name, float x)
    {
        Transform set = new GameObject(name).transform;
        set.SetParent(s_world, false);
        MeshRenderer[] layers = new MeshRenderer[4];
        for (int i = 0; i < layers.Length; i++)
        {
            layers[i] = SceneBuilder.Create<MeshRenderer>("Layer" + i, set);
            layers[i].transform.position = new Vector3(x, 0f, 100f + 10f * i);
        }
        return layers;
    }

    static void BuildCharacters(PlayerManager player, StageManager stage)
    {
        Place(player.m_player, "Player", -1.8f, -2.5f, -310f);
        // The jump's ease curves (the hero's shadow, the queen's leap), as the scene holds them.
        AnimationCurve linear = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        player.m_player.m_shadowAnimCurve = linear;
        player.m_player.m_shadowAnimDuration = 0.5f;
        player.queenContainer.normalQueen.m_tweenCurve = linear;
        player.queenContainer.upgradedQueen.m_tweenCurve = linear;
        Place(stage.m_playerPos, "PlayerPos", -1.8f, -2.5f, -310f);
        Place(stage.m_playerPivot, "PlayerPivot", -1.8f, -2.5f, -310f);

        CREATURE_TYPE[] types = { CREATURE_TYPE.TypeA, CREATURE_TYPE.TypeB, CREATURE_TYPE.TypeC };
        player.m_playerFairyList = new PlayerFairy[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            PlayerFairy fairy = SceneBuilder.Create<PlayerFairy>("Fairy" + types[i], s_world);
            fairy.transform.position = new Vector3(-2.6f + 0.8f * i, 1f, -340f);
            fairy.m_type = types[i];
            fairy.m_speed = 1f;
            fairy.m_minTravelLength = 0.5f;
            fairy.m_maxTravelLength = 1.5f;
            player.m_playerFairyList[i] = fairy;
        }

        // The container picks its current queen on Init; the part made for that field goes.
        QueenContainer queens = player.queenContainer;
        Place(queens, "QueenContainer", -3f, -0.5f, -330f);
        Object.DestroyImmediate(queens.currentQueenHive.gameObject);
        queens.currentQueenHive = null;
    }

    static void BuildMonsterPoints(MonsterManager monsters, float width)
    {
        float outside = width * 0.5f + 1.5f;
        Place(monsters.m_spawnInsidePoint, "SpawnInsidePoint", 1.2f, -1.5f, -300f);
        Place(monsters.m_spawnOutsidePoint, "SpawnOutsidePoint", outside, -1.5f, -300f);
        Place(monsters.m_hangmanPoint, "HangmanPoint", 1.2f, 2f, -300f);
        Place(monsters.m_monsterExplosionPivot, "MonsterExplosionPivot", 1.2f, -1f, -305f);
        Place(monsters.m_monsterDeathParticle, "MonsterDeathParticle", 1.2f, -1f, -305f);
        Place(monsters.m_bossRetreatShowPoint, "BossRetreatShowPoint", 2.6f, 1.5f, -290f);
        Place(monsters.m_bossRetreatHidePoint, "BossRetreatHidePoint", outside, 1.5f, -290f);
        Place(monsters.m_bossShadowSprite, "BossShadow", outside, 1.5f, -290f);
        Place(monsters.m_bossDarkBall.transform, "BossDarkBall", outside, 1.5f, -290f);
    }

    /// <summary>Where the UI's parts sit on the screen (the coins fly to the gold icon), and the
    /// targets of the side buttons.</summary>
    static void BuildCoreUI(float width)
    {
        StageManagerUI ui = s_ui;
        ui.transform.position = new Vector3(0f, 0f, -500f);
        float left = -width * 0.5f + 0.8f;
        ui.m_currencyUI.transform.localPosition = new Vector3(left, 5.8f, 0f);
        ui.m_stageIndicatorUI.transform.localPosition = new Vector3(0f, 5.2f, 0f);
        ui.m_winCountUI.transform.localPosition = new Vector3(-left, 5.2f, 0f);
        ui.m_healthBar.transform.localPosition = new Vector3(0f, 4.4f, 0f);
        ui.m_bossTimerBar.transform.localPosition = new Vector3(0f, 3.9f, 0f);
        ui.m_bossWarningUI.transform.localPosition = new Vector3(0f, 1.5f, 0f);
        ui.m_leftPanel.transform.localPosition = new Vector3(left, 3f, 0f);
        ui.m_menuUI.transform.localPosition = new Vector3(0f, -5.5f, 0f);
        ui.m_menuUI.m_panelTransform.localPosition = new Vector3(0f, 2.5f, 0f);
        ui.m_menuUI.m_gemPanel.transform.localPosition = new Vector3(1f, 0.6f, 0f);
        ui.m_menuUI.m_relicPanel.transform.localPosition = new Vector3(2.4f, 0.6f, 0f);

        SideButtonUI[] sideButtons = { ui.m_returnGoldButtonUI, ui.m_monsterGoldBoostBtnUI, ui.m_dailyMonsterButtonUI,
            ui.m_dailyLootRewardButtonUI, ui.m_questButtonUI, ui.m_achievementButtonUI };
        string[] labels = { "ui_btn_returngold", "ui_btn_goldboost", "ui_btn_dailymonster", "ui_btn_dailyloot", "ui_btn_quest", "ui_btn_achievement" };
        for (int i = 0; i < sideButtons.Length; i++)
        {
            sideButtons[i].transform.localPosition = new Vector3(-left, 2f - 1.2f * i, 0f);
            sideButtons[i].m_label.text = Language.Get(labels[i]);
        }
        ui.m_returnGoldButtonUI.m_tk2dUIItem.sendMessageTarget = ui.gameObject;
        ui.m_returnGoldButtonUI.m_tk2dUIItem.SendMessageOnClickMethodName = "OnClickReturnGold";
    }

    static void Place(Component part, string name, float x, float y, float z)
    {
        part.transform.SetParent(s_world, false);
        part.name = name;
        part.transform.position = new Vector3(x, y, z);
    }
}
