using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// The start of the game: builds what the scene holds, lets the managers load the save, and starts the
/// game. Also runs coroutines for the classes that are not MonoBehaviours.
/// </summary>
public class GameSystem : MonoBehaviour
{
    static GameSystem s_instance;
    static Transform s_managers;
    static Transform s_world;
    static StageManagerUI s_ui;

    void Awake()
    {
        s_instance = this;
    }

    public static Coroutine RunStaticClassCoroutine(IEnumerator routine)
    {
        return s_instance.StartCoroutine(routine);
    }

    public static void Boot()
    {
        EngineLoop.Reset();
        SaveSystem.LoadSaveFile();

        GameObject system = new GameObject("GameSystem");
        system.AddComponent<GameSystem>();

        Camera camera = SceneBuilder.Create<Camera>("Main Camera", null);
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);

        // The scene's roots are built inactive: every reference is set before any Awake, as a scene's are.
        s_managers = Root("Managers");
        s_world = Root("World");
        s_ui = Root("UI").gameObject.AddComponent<StageManagerUI>();
        SceneBuilder.Fill(s_ui);
        HostCommands.UIRoot = s_ui.transform;
        foreach (Type type in typeof(GameSystem).Assembly.GetTypes().Where(IsManagerType).OrderBy(t => t.Name))
        {
            if (type == typeof(StageManagerUI))
                continue;
            GameObject manager = new GameObject(type.Name);
            manager.transform.SetParent(s_managers, false);
            SceneBuilder.Fill(manager.AddComponent(type));
        }

        BuildCore();
        BuildMonsters();
        BuildPrestige();
        BuildShop();
        BuildGifts();
        BuildEvents();
        BuildGuild();
        BuildAvatar();

        s_managers.gameObject.SetActive(true);
        s_world.gameObject.SetActive(true);
        s_ui.gameObject.SetActive(true);

        // The first frame runs every Start (StartManager), then the game starts.
        EngineLoop.RunFrame();
        StartCore();
    }


    static Transform Root(string name)
    {
        GameObject root = new GameObject(name);
        root.SetActive(false);
        return root.transform;
    }

    static bool IsManagerType(Type type)
    {
        if (type.IsAbstract || type.IsGenericType)
            return false;
        for (Type t = type.BaseType; t != null; t = t.BaseType)
        {
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(ManagerBase<>))
                return true;
        }
        return false;
    }

    /// <summary>A manager of the scene, before its Awake has set its Instance.</summary>
    protected static T Manager<T>() where T : Component
    {
        return typeof(T) == typeof(StageManagerUI) ? s_ui as T : s_managers.GetComponentInChildren<T>(true);
    }

    /// <summary>The avatar pop-up's stat rows (as many as a dress has stats) and the avatar button's click target.</summary>
    static void BuildAvatar()
    {
        AvatarPopUp popUp = s_ui.m_avatarPopUp;
        popUp.m_statItems = new AvatarDetailStatItemUI[AvatarSettings.Instance.m_dressList.Max(d => d.m_statList.Count)];
        for (int i = 0; i < popUp.m_statItems.Length; i++)
        {
            popUp.m_statItems[i] = SceneBuilder.Create<AvatarDetailStatItemUI>("m_statItem" + i, popUp.transform);
            NestStatRow(popUp.m_statItems[i]);
        }
        NestStatRow(s_ui.m_avatarRewardUI.m_statItem);

        Wire(s_ui.m_avatarButtonUI, s_ui.m_avatarButtonUI, "OnClick");
    }

    /// <summary>A stat row's lock text is in its locked group, its icon and description in its unlocked group.</summary>
    static void NestStatRow(AvatarDetailStatItemUI row)
    {
        row.m_lockTxt.transform.SetParent(row.m_lockedGroup.transform, false);
        row.m_statIconSprite.transform.SetParent(row.m_unlockGroup.transform, false);
        row.m_statIconTxt.transform.SetParent(row.m_unlockGroup.transform, false);
    }

    // The core of the scene: the cameras and layers, the world (player, fairies, queens, backgrounds,
    // limbo overlay, tap area, bounds and spawn points), the references that the scene sets between the
    // managers, the world and the UI, and the start of the stage. The world lies between z 100 (the far
    // background) and z -360 (the flyers); the cameras look along +z from z -1000 and the UI sits at z -500.
    public const int TapLayer = 8, BirdLayer = 9, CoinLayer = 10, PetLayer = 11, LiveOpsLumiLayer = 12;

    static void BuildCore()
    {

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

    static void StartCore()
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
        UnityEngine.Object.DestroyImmediate(queens.currentQueenHive.gameObject);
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
        Wire(ui.m_monsterGoldBoostBtnUI, Manager<MonsterManager>(), "StartMonsterGoldBoost");
        Wire(ui.m_dailyMonsterButtonUI, Manager<DailyMonsterManager>(), "SummonDailyMonster");
        Wire(ui.m_dailyLootRewardButtonUI, Manager<DailyLootManager>(), "Reveal");
    }

    static void Place(Component part, string name, float x, float y, float z)
    {
        part.transform.SetParent(s_world, false);
        part.name = name;
        part.transform.position = new Vector3(x, y, z);
    }

    // The flying bonuses' and events' part of the start: the bonus bird, the diamond angel, the token
    // hunt's mini-game with Lumi's points and walls, the prefabs of Lumi, the bean and the event birds and
    // pickups, and the clicks of the events' buttons.

    // The depth of the flying bonuses, as BirdScript flies.
    const float FLYER_Z = -360f;

    static void BuildEvents()
    {
        Resources.RegisterPrefab("Objects/RioCarnivalBird", () => Flyer<RioCarnivalBird>("RioCarnivalBird", null, BirdLayer).gameObject);
        Resources.RegisterPrefab("Objects/ThanksGivingBird", () => Flyer<ThanksGivingBird>("ThanksGivingBird", null, BirdLayer).gameObject);
        Resources.RegisterPrefab("Objects/RioCarnivalFeather", () => SceneBuilder.Create<RioCarnivalFeather>("RioCarnivalFeather", null).gameObject);
        Resources.RegisterPrefab("Objects/ThanksGivingPointObj", () => SceneBuilder.Create<ThanksGivingPointObj>("ThanksGivingPointObj", null).gameObject);
        Resources.RegisterPrefab("Objects/RioFirework", () => SceneBuilder.Create<RioFireworkParticle>("RioFirework", null).gameObject);
        Resources.RegisterPrefab("Objects/RainbowLumi", () =>
        {
            GameObject go = new GameObject("RainbowLumi");
            go.layer = LiveOpsLumiLayer;
            RainbowLumi lumi = go.AddComponent<RainbowLumi>();
            go.AddComponent<FlyerScreenPoint>();
            Set(lumi, "m_collider", go.AddComponent<BoxCollider>(), "m_rotateDegree", 15f);
            SceneBuilder.Fill(lumi);
            return go;
        });
        Resources.RegisterPrefab("Objects/Bean", () =>
        {
            Bean bean = SceneBuilder.Create<Bean>("Bean", null);
            Set(bean, "m_moveEase", Ease.OutQuad, "m_floatMinHeight", 0.1f, "m_floatMaxHeight", 0.2f, "m_floatDuration", 0.8f,
                "m_minXPos", -0.8f, "m_maxXpos", 0.8f, "m_minYPos", -0.6f, "m_maxYpos", -0.2f,
                "m_minJumpPower", 0.4f, "m_maxJumpPower", 0.8f, "m_minJumpDuration", 0.4f, "m_maxJumpDuration", 0.6f, "m_rotateDuration", 0.5f);
            return bean.gameObject;
        });

        // The bonus bird waits hidden until BirdManager sends it.
        Manager<BirdManager>().m_bird = Flyer<BirdScript>("BonusBird", s_world, BirdLayer);
        Manager<BirdManager>().m_bird.gameObject.SetActive(false);

        // The diamond angel crosses the top of the screen from right to left; the diamond rides its
        // bone and bursts at the middle of the screen.
        DiamondAngel angel = Manager<DailyGemManager>().m_diamondAngel;
        angel.transform.SetParent(s_world, false);
        angel.transform.position = new Vector3(0f, 0f, FLYER_Z);
        angel.diamondBone.SetParent(angel.diamondAngelSkeleton.transform, false);
        Set(angel, "_yStartPos", 2.5f, "_yEndPos", 3.5f, "_diamondFallSpeed", 0.5f, "_diamondExplodeYPos", 0f, "_flightEase", Ease.Linear);
        angel.flyAnimation = "fly";
        angel.dropDiamondAnimation = "drop";
        angel.gameObject.SetActive(false);

        // Lumi comes in from the right, flies between the walls of the play area and leaves to the left.
        LiveOpsMiniGameSettings settings = LiveOpsMiniGameSettings.Instance;
        LiveOpsMiniGame miniGame = SceneBuilder.Create<LiveOpsMiniGame>("LiveOpsMiniGame", s_world);
        miniGame.transform.position = new Vector3(0f, 0f, FLYER_Z);
        Set(miniGame, "m_gameSetting", settings, "m_lumiStartPos", new[]
        {
            Point(miniGame.transform, "LumiStartPos0", -1.5f, 1.5f),
            Point(miniGame.transform, "LumiStartPos1", 1.5f, 2f),
            Point(miniGame.transform, "LumiStartPos2", 0f, 3f)
        });
        Point(miniGame.transform, "m_lumiSpawnPos", 6f, 2f);
        Point(miniGame.transform, "m_lumiLeavePos", -6f, 3f);
        int wallLayer = LayerOf(settings.m_wallLayerMask);
        // The walls keep her inside the tap area (up to y 4.5).
        Wall(miniGame.transform, wallLayer, new Vector3(-3.5f, 1.5f), new Vector3(0.5f, 6.5f, 2f));
        Wall(miniGame.transform, wallLayer, new Vector3(3.5f, 1.5f), new Vector3(0.5f, 6.5f, 2f));
        Wall(miniGame.transform, wallLayer, new Vector3(0f, 4.75f), new Vector3(7.5f, 0.5f, 2f));
        Wall(miniGame.transform, wallLayer, new Vector3(0f, -1.5f), new Vector3(7.5f, 0.5f, 2f));
        Manager<LiveOpsTokenHunt>().m_miniGame = miniGame;

        // The live-ops and event buttons emerge in the left column of buttons.
        ButtonBase[] leftButtons = { s_ui.m_liveOpsButtonUI, s_ui.m_rioCarnivalButtonUI, s_ui.m_thanksGivingButtonUI, s_ui.m_evmevanDayButtonUI };
        foreach (ButtonBase button in leftButtons)
            button.transform.SetParent(s_ui.m_leftPanel.transform, false);
        Wire(s_ui.m_liveOpsButtonUI, s_ui.m_liveOpsButtonUI, "OnClick");
        Wire(s_ui.m_liveOpsBonusPopUp.m_okBtn, s_ui.m_liveOpsBonusPopUp, "OnClickOk");
        Wire(s_ui.m_rioCarnivalButtonUI, s_ui.m_rioCarnivalButtonUI, "OnClick");
        Wire(s_ui.m_thanksGivingButtonUI, s_ui.m_thanksGivingButtonUI, "OnClick");
        Wire(s_ui.m_evmevanDayButtonUI, s_ui.m_evmevanDayButtonUI, "OnClick");
        Wire(s_ui.m_evmevanDayConvertTokenPopUp.m_okBtn, s_ui.m_evmevanDayConvertTokenPopUp, "OnClickClose");
        Wire(s_ui.m_rioCarnivalMainPopUp.m_closeBtn, s_ui.m_rioCarnivalMainPopUp, "OnClickClose");
        Wire(s_ui.m_rioCarnivalDetailPopUp.m_closeBtn, s_ui.m_rioCarnivalDetailPopUp, "OnClickClose");
        Wire(s_ui.m_rioCarnivalDetailPopUp.m_redeemButton, s_ui.m_rioCarnivalDetailPopUp, "OnClickRedeem");
        RioCarnivalItemUI rioRow = s_ui.m_rioCarnivalMainPopUp.m_itemTemplate;
        rioRow.m_panelList = new[] { RioPanel(rioRow, "BodyPanel", "OnClickDressPanel"), RioPanel(rioRow, "HeadPanel", "OnClickHeadDressPanel") };
        OwnedLabel(s_ui.m_rioCarnivalDetailPopUp.m_ownedTxt.transform);
    }

    /// <summary>The "owned" label that shows in place of a price.</summary>
    static GameObject OwnedLabel(Transform label)
    {
        label.gameObject.AddComponent<tk2dTextMesh>().text = Language.Get("event_owned", "Events");
        return label.gameObject;
    }

    /// <summary>A tappable flyer: its collider on its own object, in the layer StageManager.CheckTap looks at.</summary>
    static T Flyer<T>(string name, Transform parent, int layer) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.position = new Vector3(0f, 0f, FLYER_Z);
        go.layer = layer;
        BoxCollider collider = go.AddComponent<BoxCollider>();
        T flyer = go.AddComponent<T>();
        go.AddComponent<FlyerScreenPoint>();
        if (flyer is BirdScript bird)
            bird.m_collider = collider;
        SceneBuilder.Fill(flyer);
        return flyer;
    }

    static RioCarnivalItemUI.ChildPanelUI RioPanel(RioCarnivalItemUI row, string name, string method)
    {
        Transform panel = new GameObject(name).transform;
        panel.SetParent(row.transform, false);
        Transform pricePanel = Point(panel, "m_pricePanel", 0f, 0f);
        RioCarnivalItemUI.ChildPanelUI panelUI = new RioCarnivalItemUI.ChildPanelUI
        {
            m_spineAnim = SceneBuilder.Create<SkeletonAnimation>("m_spineAnim", panel),
            m_panelButton = SceneBuilder.Create<ButtonBase>("m_panelButton", panel),
            m_featherIconTxt = SceneBuilder.Create<IconText>("m_featherIconTxt", pricePanel),
            m_favCountIconTxt = SceneBuilder.Create<IconText>("m_favCountIconTxt", panel),
            m_pricePanel = pricePanel.gameObject,
            m_ownedPanel = OwnedLabel(Point(panel, "m_ownedPanel", 0f, 0f))
        };
        Wire(panelUI.m_panelButton, row, method);
        return panelUI;
    }

    /// <summary>The button's click sends the method to the target, as the scene sets its UI item.</summary>
    static void Wire(ButtonBase button, Component target, string method)
    {
        button.m_tk2dUIItem.sendMessageTarget = target.gameObject;
        button.m_tk2dUIItem.SendMessageOnClickMethodName = method;
    }

    /// <summary>The child of that name (made if missing) at that local position.</summary>
    static Transform Point(Transform parent, string name, float x, float y)
    {
        Transform point = parent.Find(name);
        if (point == null)
        {
            point = new GameObject(name).transform;
            point.SetParent(parent, false);
        }
        point.localPosition = new Vector3(x, y, 0f);
        return point;
    }

    static void Wall(Transform parent, int layer, Vector3 position, Vector3 size)
    {
        GameObject wall = new GameObject("Wall");
        wall.layer = layer;
        wall.transform.SetParent(parent, false);
        wall.transform.localPosition = position;
        wall.AddComponent<BoxCollider>().size = size;
    }

    static int LayerOf(LayerMask mask)
    {
        int layer = 0;
        while (layer < 31 && (mask.value & (1 << layer)) == 0)
            layer++;
        return layer;
    }

    /// <summary>Sets the named fields (public or serialized private) of a component, as its prefab holds them.</summary>
    static void Set(Component component, params object[] namesAndValues)
    {
        for (int i = 0; i < namesAndValues.Length; i += 2)
        {
            FieldInfo field = component.GetType().GetField((string)namesAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            field.SetValue(component, namesAndValues[i + 1]);
        }
    }

    // The start's part for gifts and the Insta Dress event: the prefabs of the camera bird and its cam points,
    // and the Insta Dress button and pop-ups' buttons.
    static void BuildGifts()
    {
        Resources.RegisterPrefab("Objects/CamBird", () =>
        {
            CamBird camBird = SceneBuilder.Create<CamBird>("CamBird", null);
            camBird.gameObject.AddComponent<BoxCollider>();
            camBird.gameObject.AddComponent<FlyerScreenPoint>();
            // A tap finds flying bonuses on the bird layer (StageManager.m_birdLayer, the mask of that one layer).
            for (int mask = ManagerBase<StageManager>.Instance.m_birdLayer; mask > 1; mask >>= 1)
                camBird.gameObject.layer++;
            return camBird.gameObject;
        });
        Resources.RegisterPrefab("Objects/CamPointObj", () => SceneBuilder.Create<CamPointObject>("CamPointObj", null).gameObject);

        // The pop-ups' buttons send their clicks to their pop-up; the upgrade button holds the pop-up's button text
        // and the cost; the outfit's buy buttons are in its button group.
        InstaDressAdsUI ads = s_ui.m_instaDressAdsUI;
        InstaDressCamUpgradePopUp upgrade = s_ui.m_instaDressCamUpgradePopUp;
        InstaDressDetailUI detail = s_ui.m_instaDressDetailUI;
        Wire(s_ui.m_instaDressButtonUI, s_ui.m_instaDressButtonUI, "OnClick");
        Wire(ads.m_okBtn, ads, "OnClickOk");
        Wire(ads.m_watchAdBtn, ads, "OnClickWatchAds");
        Wire(ads.m_okAfterAdBtn, ads, "OnClickOk");
        Wire(upgrade.m_upgradeButton, upgrade, "OnClickUpgrade");
        Wire(s_ui.m_instaDressUI.m_upgradeCamBirdBtn, s_ui.m_instaDressUI, "OnClickUpgradeCamBird");
        Wire(detail.m_redeemButton, detail, "OnClickRedeem");
        Wire(detail.m_bigRedeemButton, detail, "OnClickRedeem");
        Wire(detail.m_buyNowButton, detail, "OnClickBuyNow");
        UnityEngine.Object.Destroy(upgrade.m_buttonTxt.gameObject);
        upgrade.m_buttonTxt = upgrade.m_upgradeButton.m_text;
        upgrade.m_costIconTxt.transform.SetParent(upgrade.m_upgradeButton.transform, false);
        foreach (Component part in new Component[] { detail.m_redeemButton, detail.m_bigRedeemButton, detail.m_buyNowButton, detail.m_buyNowGemIconTxt })
            part.transform.SetParent(detail.m_buttonGroup.transform, false);
    }

    // The guild's part of the scene: the player's pet, the guild boss stage, the guild button's click, the
    // tree's slots and the edit page's emblem choices.
    static void BuildGuild()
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

        Wire(s_ui.m_guildButtonUI, s_ui.m_guildButtonUI, "OnClick");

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

    // The monsters' part of the start: the prefabs that MonsterManager and AreaSettings load from
    // Resources (the monsters of the pools, the tutorial visitors, the dark ball, the fey and the relic).
    static void BuildMonsters()
    {
        foreach (string name in new[] { "Monster", "SpecialMonster", "DailyMonster", "GoldenMonster" })
        {
            string prefabName = name;
            Resources.RegisterPrefab("Monsters/Prefabs/" + name, () => MonsterPrefab(prefabName));
        }

        RegisterMonsterPrefab<LightDoll>("Monsters/Prefabs/LightDoll");
        RegisterMonsterPrefab<MonsterBall>("Monsters/Prefabs/MonsterBall");
        RegisterMonsterPrefab<FeyScript>("Monsters/Prefabs/FeyPrefab");
        RegisterMonsterPrefab<CorruptedLumi>("Monsters/Prefabs/CorruptedLumiLantern");
        RegisterMonsterPrefab<CottageObject>("Monsters/Prefabs/CottageObject");
        RegisterMonsterPrefab<MerchantFey>("Monsters/Prefabs/MerchantFey");
        RegisterMonsterPrefab<TurtieObject>("Monsters/Prefabs/TurtieObject");
        RegisterMonsterPrefab<ErebusTurtie>("Monsters/Prefabs/ErebusTurtie");
        RegisterMonsterPrefab<TowerOfLightObject>("Monsters/Prefabs/TowerOfLightObject");
        Resources.RegisterPrefab("Objects/RelicPrefab", () => new GameObject("RelicPrefab"));
    }

    static void RegisterMonsterPrefab<T>(string path) where T : Component
    {
        string name = path.Substring(path.LastIndexOf('/') + 1);
        Resources.RegisterPrefab(path, () => SceneBuilder.Create<T>(name, null).gameObject);
    }

    /// <summary>A monster with its skeleton, the damage text above it, and a spot for a fey.</summary>
    static GameObject MonsterPrefab(string name)
    {
        Monster monster = SceneBuilder.Create<Monster>(name, null);
        monster.m_monsterDamageTextPivot.localPosition = new Vector3(0f, 2f, 0f);
        monster.m_monsterBallPivot.localPosition = new Vector3(0f, 1f, 0f);
        Transform feySpot = new GameObject("FeySpawnPos").transform;
        feySpot.SetParent(monster.transform, false);
        monster.m_feySpawnPosList = new[] { feySpot };
        return monster.gameObject;
    }

    // The prestige part of the start: the manager's settings, the preview (hidden, its bar sprites in
    // progress and complete, the milestone's parts in its panels; the menu's relic panel opens it), a
    // button on each unlock and reroll object of the overlay's panels with their parts (the overlay starts
    // hidden), the auto-creature tab's scroll area over its rows, the targets of the buttons, the queens'
    // lantern particles and the fairies' heads.
    static void BuildPrestige()
    {
        Manager<PrestigeManager>().prestigeSettings = PrestigeSettings.Instance;
        PrestigeDetailUI detail = s_ui.m_prestigeDetailUI;
        detail.m_progressBarSprites = new[]
        {
            new tk2dSpriteData { SpriteName = "prestige_bar_progress" },
            new tk2dSpriteData { SpriteName = "prestige_bar_complete" }
        };
        detail.m_lockedMissionTxt.transform.SetParent(detail.m_lockedMissionPanel.transform, false);
        foreach (Component part in new Component[] { detail.m_prestigeRewardRelicTxt, detail.m_prestigeRewardStageTxt, detail.m_prestigeRewardProgressBar })
            part.transform.SetParent(detail.m_missionInfoPanel.transform, false);
        detail.gameObject.SetActive(false);
        SetTarget(detail.m_prestigeButton, detail, "OnClickPrestige");
        CurrencyPanelUI relicPanel = s_ui.m_menuUI.m_relicPanel;
        relicPanel.gameObject.AddComponent<BoxCollider>();
        SetTarget(relicPanel.gameObject.AddComponent<tk2dUIItem>(), s_ui, "OnClickPrestigeButton");

        PrestigeOverlayUI overlay = s_ui.m_prestigeOverlay;
        foreach (PrestigeBonusPanelUI panel in new[] { overlay.m_extraPanel, overlay.m_basePanel, overlay.m_secondPanel, overlay.m_thirdPanel })
        {
            ButtonBase unlock = panel.unlockButtonObj.AddComponent<ButtonBase>();
            ButtonBase reroll = panel.rerollButtonObj.AddComponent<ButtonBase>();
            SceneBuilder.Fill(unlock);
            SceneBuilder.Fill(reroll);
            SetTarget(unlock, panel, "OnClickUnlock");
            SetTarget(reroll, panel, "OnClickReroll");
            foreach (Component part in new Component[] { panel.unlockButtonSprite, panel.unlockCostText, panel.unlockText, panel.unlockCostIcon })
                part.transform.SetParent(unlock.transform, false);
            foreach (Component part in new Component[] { panel.rerollButtonSprite, panel.rerollText, panel.rerollCostIcon, panel.rerollCostText })
                part.transform.SetParent(reroll.transform, false);
        }
        SetTarget(overlay.m_continueButton, overlay, "OnClickContinue");
        overlay.gameObject.SetActive(false);

        AutoCreatureUI tab = s_ui.m_menuUI.m_autoCreatureUI;
        tab.m_scrollableArea.contentContainer = tab.m_contentContainer.gameObject;
        tab.m_autoCreatureItemUISample.transform.SetParent(tab.m_contentContainer, false);
        SetTarget(tab.m_autoCreatureItemUISample.m_upgradeButtonUI.m_mainBtn, tab.m_autoCreatureItemUISample, "OnClickUpgrade");
        SetTarget(tab.m_upgradeLanternButton, tab, "OnClickUpgradeLanternButton");
        SetTarget(s_ui.m_lumiLanternPremiumPopUp.m_buyButton, s_ui.m_lumiLanternPremiumPopUp, "OnClickBuy");

        QueenContainer queens = Manager<PlayerManager>().queenContainer;
        foreach (QueenHive queen in new[] { queens.normalQueen, queens.upgradedQueen })
            queen.m_originalParticle.AddComponent<ParticleSystem>();

        foreach (PlayerFairy fairy in Manager<PlayerManager>().m_playerFairyList)
        {
            fairy.m_headSpineAttachment = "head";
            fairy.m_normalHeadAttachment = "head";
            fairy.m_upgradedHeadAttachment = "head_evolved";
            fairy.m_fairyEvolvedSprite = new tk2dSpriteData { SpriteName = "fairy_evolved_" + fairy.m_type };
        }
    }

    static void SetTarget(ButtonBase button, Component target, string method)
    {
        SetTarget(button.m_tk2dUIItem, target, method);
    }

    static void SetTarget(tk2dUIItem item, Component target, string method)
    {
        item.sendMessageTarget = target.gameObject;
        item.SendMessageOnClickMethodName = method;
    }

    // The shop's part of the start: the shop's sprites, the keys of the limited-offer buttons, the clicks of
    // the shop, offer and pre-register buttons, and the ancient fey promo prefab.
    static void BuildShop()
    {
        ShopManager shop = Manager<ShopManager>();
        shop.m_premiumItemSpriteDatas = ShopSprites("shop_premium", 5);
        shop.m_chestSpriteDatas = ShopSprites("shop_chest", 5);
        shop.m_gemIconSprite = ShopSprites("shop_gems", 6);
        shop.m_dailyGemIconSprite = new tk2dSpriteData() { SpriteName = "shop_dailygem" };

        s_ui.m_starterPack1ButtonUI.m_itemKey = "STARTER_PACK1_2019";
        s_ui.m_stardustStormButtonUI.m_itemKey = "STARDUST_STORM_2019";
        s_ui.m_guildPack1ButtonUI.m_itemKey = "GUILD_PACK1_2019";
        s_ui.m_ancientFeyOfferButtonUI.m_itemKey = "ANCIENT_FEY_PROMO";
        foreach (ButtonBase button in new ButtonBase[] { s_ui.m_shopButtonUI, s_ui.m_starterPack1ButtonUI, s_ui.m_stardustStormButtonUI, s_ui.m_guildPack1ButtonUI, s_ui.m_ancientFeyOfferButtonUI })
            Wire(button, button, "OnClick");
        Wire(s_ui.m_preRegisterGiftButtonUI, s_ui.m_preRegisterGiftButtonUI, "OnClickGift");
        Wire(s_ui.m_preRegisterPopUp.m_claimButton, s_ui.m_preRegisterPopUp, "OnClickClaim");

        Resources.RegisterPrefab("Objects/AncientFeyPromo", () => new GameObject("AncientFeyPromo"));
    }

    static tk2dSpriteData[] ShopSprites(string name, int count)
    {
        tk2dSpriteData[] sprites = new tk2dSpriteData[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = new tk2dSpriteData() { SpriteName = name + (i + 1) };
        }
        return sprites;
    }
}
