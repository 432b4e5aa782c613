using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using TMPro;
using static SceneKit;

/// <summary>
/// Build indexes 1 to 6: one world scene, as the scene file would hold it. Prefabs are built from
/// blank parts under an inactive "Prefabs" root.
/// </summary>
public static class WorldScene
{
    public static void Build(int worldID)
    {
        GameObject prefabs = Go("Prefabs", null);
        prefabs.SetActive(false);

        GameObject cameraObject = Go("Main Camera", null);
        cameraObject.tag = "MainCamera";
        Camera camera = cameraObject.AddComponent<Camera>();
        camera.orthographic = true;
        cameraObject.AddComponent<PostProcessingBehaviour>().profile = new PostProcessingProfile();
        cameraObject.AddComponent<CameraManager>();

        GameObject canvas = Ui("Canvas", null);
        GameObject testPanel = TestPanel(canvas.transform);

        // Settings exists before the world manager, whose Awake calls it.
        Settings settings = Go("Settings", null, typeof(FPSDisplay)).AddComponent<Settings>();
        settings.testPanel = testPanel;
        settings.rain = Go("Rain", settings.transform);

        Type worldType = worldID == 1 ? typeof(WaterWorldManager) : worldID == 2 ? typeof(ForestWorldManager) : typeof(DesertWorldManager);
        WorldManager world = (WorldManager)Go("WorldManager", null).AddComponent(worldType);
        GameObject ground = Part("Ground", prefabs.transform, Vector3.zero);
        ground.transform.localScale = new Vector3(100, 1, 100);
        world.groundPrefaps = new[] { ground };
        world.groundMaterial = Blank;
        world.environmentObjects = new[] { Part("Rock", prefabs.transform, Vector3.zero, 0.5f) };

        Go("LevelManager", null, typeof(LevelManager));

        BoardManager board = Go("BoardManager", null).AddComponent<BoardManager>();
        board.typePrefaps = TilePrefabs(prefabs.transform);
        board.necessaryPoints = new List<Vector2Int>();

        BlockGroupsManager groups = Go("BlockGroupsManager", null).AddComponent<BlockGroupsManager>();
        groups.blockGroupPrefap = BlockGroupPrefab(prefabs.transform);
        groups.waitBoardPrefap = Part("WaitBoard", prefabs.transform, Vector3.zero);
        groups.waitPoints = new Transform[5];
        for (int i = 0; i < groups.waitPoints.Length; i++)
            groups.waitPoints[i] = Go("WaitPoint" + i, groups.transform).transform;
        groups.hintObjectMaterial = new Material(Blank) { name = "Hint" };
        groups.glowObjectMaterial = new Material(Blank) { name = "Glow" };
        groups.previousBlockGroups = new List<GameObject>();

        Go("HintManager", null, typeof(HintManager));

        GameObject touchGround = Go("TouchGround", null);
        touchGround.tag = "TouchGround";
        Box(touchGround, new Vector3(400, 0.1f, 400)).center = new Vector3(0, -0.3f, 0);

        PlayerManager player = Player(prefabs.transform);

        PlayerCustomizer customizer = Customizer(canvas.transform, player);
        HomePanel(canvas.transform, testPanel, customizer);
        ButtonsPanel(canvas.transform);
        PathProgress(canvas.transform, prefabs.transform);

        GoldManager gold = Ui("Gold", canvas.transform).AddComponent<GoldManager>();
        gold.goldText = Label("GoldText", gold.transform);

        Go("TutorialManager", null).AddComponent<TutorialManager>().hand = Part("Hand", null, Vector3.zero, 0.3f);
        levelPopup popup = Ui("LevelPopup", canvas.transform).AddComponent<levelPopup>();
        popup.Holder = Panel("Holder", popup.transform);
        popup.levelText = Ui("Text", popup.Holder.transform).AddComponent<TextMeshProUGUI>();
    }

    const int SlotCount = 10;

    static GameObject[] TilePrefabs(Transform prefabs)
    {
        GameObject[] tiles = new GameObject[6];
        for (int type = 0; type < tiles.Length; type++)
        {
            GameObject tile = Go("Tile" + type, prefabs);
            Box(tile, Vector3.one);
            Body(tile);
            BoardBlock block;
            if (type == (int)BoardTypes.start)
            {
                StartObject start = tile.AddComponent<StartObject>();
                start.beginPoint = Go("BeginPoint", tile.transform).transform;
                block = start;
            }
            else if (type == (int)BoardTypes.end)
            {
                EndObject end = tile.AddComponent<EndObject>();
                end.stepPrefap = EndStepPrefab(prefabs);
                end.finishPoint = Go("FinishPoint", tile.transform).transform;
                end.innerPointHole = Part("InnerPointHole", tile.transform, new Vector3(0, 0.5f, 0), 0.3f);
                end.steps = new List<GameObject>();
                block = end;
            }
            else
            {
                block = tile.AddComponent<BoardBlock>();
            }
            block.bottomObject = Part("Bottom", tile.transform, new Vector3(0, -0.5f, 0), 0.9f);
            block.topObject = type == 0 ? null : Part("Top", tile.transform, new Vector3(0, 0.45f, 0), 0.9f);
            if (type == (int)BoardTypes.start || type == (int)BoardTypes.end)
                Lines(tile);
            if (type == (int)BoardTypes.necessary)
                NecessaryObject(tile.transform, prefabs);
            tiles[type] = tile;
        }
        return tiles;
    }

    /// <summary>The inner point, walls and connector lines that LineDrawer animates.</summary>
    static LineDrawer Lines(GameObject cell)
    {
        LineDrawer lines = cell.AddComponent<LineDrawer>();
        lines.innerPoint = Part("InnerPoint", cell.transform, new Vector3(0, 0.5f, 0), 0.1f);
        lines.sideTop = Part("SideTop", cell.transform, new Vector3(0, -0.05f, 0.5f), 0.2f);
        lines.sideRight = Part("SideRight", cell.transform, new Vector3(0.5f, -0.05f, 0), 0.2f);
        lines.innerLineTop = Part("InnerLineTop", cell.transform, new Vector3(0, 0.5f, 0.25f), 0.1f);
        lines.innerLineDown = Part("InnerLineDown", cell.transform, new Vector3(0, 0.5f, -0.25f), 0.1f);
        lines.innerLineLeft = Part("InnerLineLeft", cell.transform, new Vector3(-0.25f, 0.5f, 0), 0.1f);
        lines.innerLineRight = Part("InnerLineRight", cell.transform, new Vector3(0.25f, 0.5f, 0), 0.1f);
        lines.energyPoint = Part("EnergyPoint", cell.transform, new Vector3(0, 0.6f, 0), 0.1f);
        return lines;
    }

    static void NecessaryObject(Transform tile, Transform prefabs)
    {
        GameObject holder = Go("Necessary", tile);
        holder.transform.localPosition = new Vector3(0, 0.6f, 0);
        NecessaryObject necessary = holder.AddComponent<NecessaryObject>();
        Box(holder, new Vector3(0.5f, 1f, 0.5f), true);
        necessary.innerObject = Part("Gem", holder.transform, Vector3.zero, 0.3f);
        necessary.particle = Go("GemParticle", prefabs).AddComponent<ParticleSystem>();
    }

    static GameObject EndStepPrefab(Transform prefabs)
    {
        GameObject step = Go("EndStep", prefabs);
        Body(step);
        EndStep endStep = step.AddComponent<EndStep>();
        endStep.bottomObject = Part("Bottom", step.transform, new Vector3(0, -0.5f, 0), 0.9f);
        endStep.topObject = Part("Top", step.transform, new Vector3(0, 0.45f, 0), 0.9f);
        Lines(step);
        return step;
    }

    static GameObject BlockGroupPrefab(Transform prefabs)
    {
        GameObject root = Go("BlockGroup", prefabs);
        GameObject holder = Go("Holder", root.transform);
        Box(holder, Vector3.one, true);
        Box(root, new Vector3(0.1f, 0.1f, 0.1f), true).enabled = false;
        Body(root);
        BlockGroup group = root.AddComponent<BlockGroup>();
        group.holder = holder.transform;

        GameObject[] blocks = new GameObject[2];
        for (int type = 0; type < blocks.Length; type++)
        {
            GameObject cell = Go("Block" + type, prefabs);
            Box(cell, Config.blockColliderOnAirSize, true);
            Block block = cell.AddComponent<Block>();
            if (type == 1)
            {
                block.topObject = Part("Top", cell.transform, new Vector3(0, 0.45f, 0), 0.9f);
                Lines(cell);
            }
            blocks[type] = cell;
        }
        Set(group, "typePrefaps", blocks);
        return root;
    }

    static PlayerManager Player(Transform prefabs)
    {
        GameObject go = Go("Player", null);
        go.tag = "Player";
        Box(go, new Vector3(0.4f, 1.5f, 0.4f));
        PlayerManager player = go.AddComponent<PlayerManager>();
        player.animator = go.AddComponent<Animator>();

        GameObject body = Go("Body", go.transform);
        Customizer customizer = body.AddComponent<Customizer>();
        customizer.clothesTypes = new ClothesTypes[SlotCount];
        for (int slot = 0; slot < SlotCount; slot++)
        {
            // Item 0 of each slot is "nothing worn"; items 1 and 2 are blank clothes.
            GameObject[] clothes = new GameObject[3];
            for (int id = 1; id < clothes.Length; id++)
            {
                clothes[id] = Part("Cloth" + slot + "_" + id, body.transform, Vector3.zero, 0.5f);
                Mc_Attachment attachment = clothes[id].AddComponent<Mc_Attachment>();
                attachment.type = (Customizer.Type)slot;
                attachment.sprite = Sprite.Create("Cloth" + slot + "_" + id);
            }
            customizer.clothesTypes[slot] = new ClothesTypes { name = ((Customizer.Type)slot).ToString(), defaultID = 1, clothes = clothes };
        }
        player.customizer = customizer;
        return player;
    }

    static void HomePanel(Transform canvas, GameObject testPanel, PlayerCustomizer customizer)
    {
        GameObject root = Ui("HomePanel", canvas, typeof(CanvasGroup));
        HomePanel home = root.AddComponent<HomePanel>();
        home.BackgroundPanel = Panel("BackgroundPanel", root.transform);
        home.backgroundImage = Ui("BackgroundImage", root.transform, typeof(Image));
        home.logoPopup = Panel("Logo", root.transform).AddComponent<LogoPopup>();
        Button("TestActivation", home.logoPopup.transform, home, "TestActivation");
        Button("TestPanelActivation", home.BackgroundPanel.transform, home, "TestPanelActivation");

        home.buttons = Panel("Buttons", home.BackgroundPanel.transform);
        home.subButtons = Ui("SubButtons", home.buttons.transform);
        GameObject sound = Button("SoundButton", home.subButtons.transform, home, "SoundToggle");
        Ui("Off", sound.transform, typeof(Image));
        Ui("On", sound.transform, typeof(Image));
        Button("NoAds", home.subButtons.transform, home, "NoAdsClick");
        Button("Customizer", home.subButtons.transform, customizer, "OpenPanel");

        home.homeSceneButtons = Ui("HomeSceneButtons", home.buttons.transform);
        GameObject play = Button("Play", home.homeSceneButtons.transform, home, "LoadLastLevel");
        home.PlayButtonText = Label("Text", play.transform, "PLAY");
        home.gameSceneButtons = Ui("GameSceneButtons", home.buttons.transform);
        Button("Continue", home.gameSceneButtons.transform, home, "ContinueButton");
        Button("Home", home.gameSceneButtons.transform, home, "GotoHomeScene");
        home.lockSceneButtons = Ui("LockSceneButtons", home.buttons.transform);
        Button("Locked", home.lockSceneButtons.transform, home, "OpenLockedPopup");
        home.comingSoonButtons = Ui("ComingSoonButtons", home.buttons.transform);
        Label("ComingSoon", home.comingSoonButtons.transform, "COMING SOON");

        home.worldChangeButtons = Ui("WorldChangeButtons", home.buttons.transform, typeof(CanvasGroup));
        Button("Previous", home.worldChangeButtons.transform, home, "LoadPreviousScene");
        Button("Next", home.worldChangeButtons.transform, home, "LoadNextScene");

        home.lockedPopup = Panel("LockedPopup", root.transform);
        home.lockedPopup.AddComponent<lockedPopup>().unlockText = Ui("Text", home.lockedPopup.transform).AddComponent<TextMeshProUGUI>();
        Button("Close", home.lockedPopup.transform, home, "CloseLockedPopup");

        // The tester panel's buttons call the home panel's tester handlers.
        home.inputField = Ui("LevelID", testPanel.transform, typeof(Image)).AddComponent<InputField>();
        Button("GotoLevel", testPanel.transform, home, "GotoLevel");
        Button("NextLevel", testPanel.transform, home, "GotoNextLevel");
        Button("PreviousLevel", testPanel.transform, home, "GotoPreviousLevel");
        string[] toggles = { "PostProccesingOnOff", "AmbientOcculisionOnOff", "ColorGradientOnOff", "VignetteOnOff", "BloomOnOff", "RainOnOff", "VsycOnOff", "ShadowOnOff", "ChangeTimeSpeed", "FpsCounterOnOff", "TestModeOnOff" };
        foreach (string toggle in toggles)
            Button(toggle, testPanel.transform, home, toggle);
        foreach (int fps in new[] { 30, 60 })
            Button("FPS" + fps, testPanel.transform, home, "SetTargetFPS", fps);
    }

    static GameObject TestPanel(Transform canvas)
    {
        return Panel("TestPanel", canvas);
    }

    static void ButtonsPanel(Transform canvas)
    {
        GameObject root = Panel("ButtonsPanel", canvas);
        ButtonsPanel panel = root.AddComponent<ButtonsPanel>();
        panel.buttonGroup1 = Ui("Group1", root.transform);
        panel.buttonGroup2 = Ui("Group2", root.transform);
        panel.homeButton = Button("Home", panel.buttonGroup1.transform, panel, "ShowHomePanel");
        panel.restartButton = Button("Restart", panel.buttonGroup1.transform, panel, "Restart");
        panel.hintButton = Button("Hint", panel.buttonGroup2.transform, panel, "HintButtonClick");
        Ui("Icon", panel.hintButton.transform, typeof(Image));
        panel.buttonBlock = Ui("ButtonBlock", panel.buttonGroup1.transform, typeof(Image));
        panel.TutorialBackground = Ui("TutorialBackground", root.transform, typeof(Image));
        panel.TutorialHand = Ui("TutorialHand", panel.buttonGroup2.transform, typeof(Image));
        panel.testButtons = Ui("TestButtons", root.transform);
        panel.speedUpButton = Button("SpeedUp", panel.testButtons.transform, panel, "SpeedUp");
        panel.testOnOffButton = Button("TestOnOff", panel.testButtons.transform, panel, "TestModeOnOff");
    }

    static void PathProgress(Transform canvas, Transform prefabs)
    {
        GameObject root = Ui("PathProgress", canvas, typeof(CanvasGroup));
        PathProgress progress = root.AddComponent<PathProgress>();
        progress.levelText = Label("LevelText", root.transform);
        progress.pointPrefap = Ui("Point", prefabs, typeof(Image));
        progress.linePrefap = Ui("Line", prefabs, typeof(Image));
        progress.pathProgressHolder = Ui("Holder", root.transform);
        progress.pathProgressHolder.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 20);
        progress.topShadow = Ui("TopShadow", progress.pathProgressHolder.transform, typeof(Image));
        progress.innerHolder = Ui("InnerHolder", progress.pathProgressHolder.transform);
        progress.mask = Ui("Mask", progress.pathProgressHolder.transform, typeof(Image));
        progress.startPoint = Ui("StartPoint", progress.pathProgressHolder.transform);
        progress.endPoint = Ui("EndPoint", progress.pathProgressHolder.transform);
        progress.startPointBorder = Ui("Border", progress.startPoint.transform).AddComponent<Image>();
        progress.startPointInner = Ui("Inner", progress.startPoint.transform).AddComponent<Image>();
        progress.endPointBackgroundBorder = Ui("BackgroundBorder", progress.endPoint.transform).AddComponent<Image>();
        progress.endPointBackgroundInner = Ui("BackgroundInner", progress.endPoint.transform).AddComponent<Image>();
        progress.endPointMask = Ui("EndMask", progress.endPoint.transform).AddComponent<Image>();
        progress.endBorderImage = Ui("Border", progress.endPointMask.transform).AddComponent<Image>();
        progress.endInnerImage = Ui("Inner", progress.endPointMask.transform).AddComponent<Image>();
        progress.backgroundPoints = new GameObject[0];
        progress.maskPoints = new GameObject[0];
        progress.backgroundLines = new GameObject[0];
        progress.maskLines = new GameObject[0];
    }

    static PlayerCustomizer Customizer(Transform canvas, PlayerManager player)
    {
        GameObject root = Ui("PlayerCustomizer", canvas);
        PlayerCustomizer customizer = root.AddComponent<PlayerCustomizer>();
        customizer.backgroundImage = Ui("Background", root.transform, typeof(Image));
        customizer.OpenButton = Button("OpenButton", root.transform, customizer, "OpenPanel");
        customizer.CustomizerPanel = Panel("CustomizerPanel", root.transform);
        Button("Close", customizer.CustomizerPanel.transform, customizer, "ClosePanel", 1);
        customizer.activeTabColor = Color.white;
        customizer.passiveTabColor = Color.gray;
        customizer.tutorialHand = Ui("TutorialHand", customizer.CustomizerPanel.transform, typeof(Image));

        // Dragging on this area turns the character.
        GameObject turnArea = Ui("TurnArea", customizer.CustomizerPanel.transform, typeof(Image));
        EventTrigger trigger = turnArea.AddComponent<EventTrigger>();
        trigger.AddPersistentListener(EventTriggerType.BeginDrag, customizer, "BeginDrag");
        trigger.AddPersistentListener(EventTriggerType.Drag, customizer, "Drag");

        // Three tabs; each lists the items of a few clothes slots with every price type.
        int tabs = 3;
        customizer.tabButtons = new GameObject[tabs];
        customizer.panels = new GameObject[tabs];
        for (int tab = 0; tab < tabs; tab++)
        {
            customizer.tabButtons[tab] = Button("Tab" + tab, customizer.CustomizerPanel.transform, customizer, "OpenTab", tab);
            GameObject panel = Ui("Panel" + tab, customizer.CustomizerPanel.transform, typeof(Image));
            customizer.panels[tab] = panel;
            ScrollRect scroll = Ui("Scroll", panel.transform).AddComponent<ScrollRect>();
            GameObject content = Ui("Content", scroll.transform, typeof(GridLayoutGroup));
            scroll.content = content.GetComponent<RectTransform>();
            for (int slot = tab; slot < SlotCount; slot += tabs)
                for (int id = 0; id < 3; id++)
                    Item(content.transform, (Customizer.Type)slot, id, player);
        }
        return customizer;
    }

    static readonly CustomizerItem.PriceType[] priceTypes = { CustomizerItem.PriceType.Free, CustomizerItem.PriceType.Gold, CustomizerItem.PriceType.Rewarded, CustomizerItem.PriceType.Level };

    static void Item(Transform content, Customizer.Type slot, int id, PlayerManager player)
    {
        GameObject go = Ui("Item" + (int)slot + "_" + id, content, typeof(Image));
        go.GetComponent<RectTransform>().anchoredPosition = new Vector2(id * 200, -(int)slot * 200);
        CustomizerItem item = go.AddComponent<CustomizerItem>();
        go.AddComponent<Button>().onClick.AddPersistentListener(item, "ChangeItem");
        item.itemID = id;
        item.customizerType = slot;
        item.isNullItem = id == 0;
        // Item 1 is free and worn by default; item 2 costs gold, one rewarded video or a level by slot.
        item.priceType = id < 2 ? CustomizerItem.PriceType.Free : priceTypes[1 + (int)slot % 3];
        item.priceCount = item.priceType == CustomizerItem.PriceType.Gold ? 3 : item.priceType == CustomizerItem.PriceType.Level ? 2 : item.priceType == CustomizerItem.PriceType.Rewarded ? 1 : 0;
        item.BuyButton = Button("Buy", go.transform, item, "BuyItem");
        item.priceTypeImage = Ui("PriceType", item.BuyButton.transform).AddComponent<Image>();
        item.priceText = Label("Price", item.BuyButton.transform);
        item.ClothImage = Ui("Cloth", go.transform).AddComponent<Image>();
        item.border = Ui("Border", go.transform).AddComponent<Image>();
        item.background = go.GetComponent<Image>();
        item.info = Ui("Info", go.transform).AddComponent<Image>();
        item.lockIcon = Sprite.Create("lock");
        item.tickIcon = Sprite.Create("tick");
        item.GoldSprite = Sprite.Create("gold");
        item.RewardedSprite = Sprite.Create("rewarded");
        item.LevelSprite = Sprite.Create("level");
    }
}
