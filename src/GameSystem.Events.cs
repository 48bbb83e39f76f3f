using System.Reflection;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// The flying bonuses' and events' part of the start: the bonus bird, the diamond angel, the token
/// hunt's mini-game with Lumi's points and walls, the prefabs of Lumi, the bean and the event birds and
/// pickups, and the clicks of the events' buttons.
/// </summary>
public partial class GameSystem
{
    // The depth of the flying bonuses, as BirdScript flies.
    const float FLYER_Z = -360f;

    static partial void BuildEvents()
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

        Manager<BirdManager>().m_bird = Flyer<BirdScript>("BonusBird", s_world, BirdLayer);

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
}
