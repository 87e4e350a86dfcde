// The scenes the scripts expect, built in code as the engine would load them from scene files:
// "Preloader", "Menu", "continent_<c>_lvl_<l>" and "multiplayer_<n>s". Each builder makes the
// objects and sets the references that matter; Placeholders gives the rest a blank object. The
// blank art (the character rigs, thrown animals, mission coins) is made once with the Preloader.
using System;
using System.Collections.Generic;
using System.Linq;
using SmoothMoves;
using UnityEngine;

public static class Scenes
{
    // Animals carried and thrown in a race, as PlayerController names them.
    static readonly string[] Throwables = { "Chicken", "Mole", "Monkey", "Pigmey" };
    // The layer of a thrown animal, one the scripts leave free.
    public const int ThrownLayer = 21;
    // Rigs in PlayerCustomizeController's order (its "characters" array).
    static readonly string[] Characters = { "character_pig", "character_sheep", "character_chicken", "character_donkey",
        "character_bear", "character_turtle", "character_boar", "character_tiger", "character_deer", "character_monkey" };
    static readonly List<GameObject> throwPrefabs = new List<GameObject>();
    static readonly GameObject[] missionCoins = new GameObject[3];

    public static void Register()
    {
        Host.RegisterScene("Preloader", Preloader);
        Host.RegisterScene("Menu", Menu);
        Host.RegisterScene(@"continent_\d+_lvl_\d+|multiplayer_\d+s", Race);
        Host.RegisterScene("Inventory", Inventory);
    }

    // ------------------------------------------------------------------ helpers

    public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        return go;
    }

    public static Component Add(GameObject go, Type t)
    {
        return (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(t).Invoke(go, null);
    }

    static T UI<T>(string name, GameObject parent) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
    {
        BoxCollider b = go.AddComponent<BoxCollider>();
        b.center = center;
        b.size = size;
        b.isTrigger = trigger;
        return b;
    }

    static void Body(GameObject go)
    {
        Rigidbody r = go.AddComponent<Rigidbody>();
        r.isKinematic = true;
        r.useGravity = false;
    }

    static Animation Anim(GameObject go, params string[] clips)
    {
        Animation a = go.AddComponent<Animation>();
        foreach (string c in clips) a.AddClip(c, 0.5f);
        return a;
    }

    // A panel that slides in from (x, y) to where it is made; the game plays its tween.
    static TweenPosition Slide(GameObject go, float x, float y)
    {
        TweenPosition tw = go.AddComponent<TweenPosition>();
        tw.to = go.transform.localPosition;
        tw.from = tw.to + new Vector3(x, y, 0);
        go.transform.localPosition = tw.from;
        return tw;
    }

    // Hidden until the game shows it, with everything under it.
    static GameObject Hidden(GameObject go)
    {
        go.SetActiveRecursively(false);
        return go;
    }

    // A sprite of `count` blank frames with two one-frame animations (0 rest, 1 active).
    public static SpriteSimpleAnimator Sprite(GameObject go, int count = 1)
    {
        go.AddComponent<MeshFilter>();
        go.AddComponent<MeshRenderer>();
        SpriteSimpleAnimator s = go.AddComponent<SpriteSimpleAnimator>();
        s.frames = s.sourcesFrames = new Vector4[count];
        s.sourcesSize = new Vector2[count];
        for (int i = 0; i < count; i++)
        {
            s.frames[i] = new Vector4(64 * i, 0, 64, 64);
            s.sourcesSize[i] = new Vector2(64, 64);
        }
        s.animations = new[] { new SimpleAnimationInfo { frameIndexes = new[] { 0 } }, new SimpleAnimationInfo { frameIndexes = new[] { 0 }, isCycled = true } };
        s.pixelPerMeter = s.atlasHeigth = s.atlasWidth = 64;
        s.Height = s.Width = 1;
        return s;
    }

    // A blank rig with every clip the scripts play and the bones they dress and read.
    public static BoneAnimation Rig(GameObject go)
    {
        go.AddComponent<SkinnedMeshRenderer>();
        BoneAnimation ba = go.AddComponent<BoneAnimation>();
        foreach (string c in new[] { "Stand", "Run", "Nitro", "SitOn" }) ba.AddClip(c, 24, 12, true);
        foreach (string c in new[] { "Jump", "Boost", "Throw", "Fall", "Fall+P0", "Fall+P1", "Burn", "Catch-" }) ba.AddClip(c, 24, 12, false, 6);
        foreach (string t in Throwables)
        {
            ba.AddClip("Run+" + t, 24, 12, true);
            ba.AddClip("Catch+" + t, 24, 12, false);
        }
        foreach (string b in new[] { "Head", "Hair", "Body", "Hand_r_up", "Hand_r_low", "Hand_l_up", "Hand_l_low", "Leg_r_up", "Leg_r_low", "Leg_l_up", "Leg_l_low" })
            ba.AddBone(b, "Character", b.ToLower().Replace("_r_", "_").Replace("_l_", "_") + "_0");
        ba.AddBone("AnimalHead", "Animal", "head");
        Obj("Dust", go).AddComponent<ParticleSystem>();
        return ba;
    }

    // ------------------------------------------------------------------ Preloader

    static void Preloader(string level)
    {
        // Kept across loads (Storage and SavesController call DontDestroyOnLoad); named for the
        // match service, which reaches MultiplayerController by this name.
        GameObject game = Obj("MultiplayerController");
        GameData.FillStorage(game.AddComponent<Storage>());
        GameData.FillSaves(game.AddComponent<SavesController>());
        GameData.FillMissions(game.AddComponent<MissionsController>());
        game.AddComponent<GC_Ahievments>().AchievmentItems = GameData.Achievements();
        game.AddComponent<MultiplayerController>();
        GameData.FillSounds(game.AddComponent<SoundController>());
        // The listener sits on an object of its own: MuteAllSFX mutes the listener object's audio,
        // which on this object would be SoundController's music channel.
        Obj("AudioListener", game).AddComponent<AudioListener>();
        game.AddComponent<MarketController>();
        Placeholders.Fill(game);

        Camera cam = UI<Camera>("Camera", null);
        PreloaderSizer sizer = UI<PreloaderSizer>("Splash", null);
        sizer.cam = cam;
        sizer.trans = sizer.transform;
        sizer.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = "Splash" };
        sizer.splashes = new Texture[] { new Texture { name = "splash_iphone" }, new Texture { name = "splash_ipad" }, new Texture { name = "splash_iphone5" } };
        sizer.progress = UI<UISlider>("LoadBar", sizer.gameObject);
        sizer.progrTrans = sizer.progress.transform;
        sizer.progrBackground = Obj("LoadBarBackground", sizer.gameObject).transform;
        Placeholders.Fill(sizer.gameObject);
        UI<scene_loader>("scene_loader", null);

        // The art the scripts load or instantiate, made once: it stays an asset across loads.
        for (int i = 0; i < Characters.Length; i++)
        {
            BoneAnimation rig = Rig(Obj(Characters[i]));
            // The debug harness rides along: its keys dress the rig's C- bones and switch its run.
            CharCastomize debugLook = rig.gameObject.AddComponent<CharCastomize>();
            debugLook.character = rig;
            debugLook.tt = new TextureAtlas { name = "Character" };
            rig.AddBone("C-Hat", "Character", "blank");
            foreach (string b in new[] { "C-Head", "C-Body", "C-Hand-r-up", "C-Hand-r-middle", "C-Hand-l-up", "C-Hand-l-middle" })
                rig.AddBone(b, "Character", b.Substring(2).ToLower());
            Host.RegisterResource(Characters[i], rig.gameObject);
        }
        throwPrefabs.Clear();
        foreach (string t in Throwables)
        {
            GameObject anchor = Obj(t);
            GameObject item = Obj(t, anchor);
            item.layer = ThrownLayer;
            item.AddComponent<MeshRenderer>();
            // As tall as a racer's body, so a low-flying animal still meets it.
            Box(item, new Vector3(0, 2, 0), new Vector3(1, 4, 1), true);
            ItemLaunchController ilc = item.AddComponent<ItemLaunchController>();
            ilc.achour = anchor.transform;
            ilc.prticls = item.AddComponent<ParticleSystem>();
            Host.RegisterResource("Prefabs/" + t, anchor);
            throwPrefabs.Add(anchor);
        }
        // A finished mission's coins: one per experience point.
        for (int i = 0; i < 3; i++)
        {
            missionCoins[i] = Obj("MissionCoins" + (i + 1));
            for (int c = 0; c <= i; c++) Obj("Coin", missionCoins[i], c * 30);
            Host.RegisterResource("Prefabs/MissionCoins" + (i + 1), missionCoins[i]);
        }
    }

    // ------------------------------------------------------------------ Menu

    static void Menu(string level)
    {
        UIRoot root = UI<UIRoot>("UI Root", null);
        Camera cam = UI<Camera>("Camera", null);
        cam.orthographicSize = 320;
        cam.transform.position = new Vector3(0, 0, -10);

        // Panels first: their scripts wake before MainMenu_Controller, as in the scene.
        GameObject panelMarket = Market(root.gameObject, true);
        GameObject panelMissions = Obj("PanelMissions", root.gameObject);
        Slide(panelMissions, -700, 0);
        Missions(panelMissions, false);
        GameObject missionsBtn = Obj("PanelMissionsBtn", root.gameObject);
        Slide(missionsBtn, -560, -200);

        Messages(root.gameObject);
        Loading(root.gameObject);

        // The map: PanelMap holds PanelMP (the map itself, MapController) and its level buttons.
        // It slides in from the right (x 0 open), pushing the bottom menu out to the left.
        GameObject panelMap = Obj("PanelMap", root.gameObject);
        Obj("BottomMenu", panelMap, -1200);
        GameObject panelMP = Obj("PanelMP", panelMap);
        panelMP.AddComponent<TweenPosition>();
        panelMP.AddComponent<TweenScale>();
        MapController map = panelMP.AddComponent<MapController>();
        map.tw_PanelMap = Slide(panelMap, 1200, 0);
        map.PanelMP = panelMP;
        map.cam = cam;
        map.ContinentDir = new MapController.SwipeDir[5];
        for (int i = 0; i < 5; i++) map.ContinentDir[i] = new MapController.SwipeDir { Left = i, Up = i, Right = i, Down = i };
        map.ContinentDir[0].Right = 1;
        map.ContinentDir[1].Left = 0;
        // Where the map rests to show each continent, the same on every screen here.
        map.ContinentsTargetsiPhone = new Transform[5];
        for (int i = 0; i < 5; i++) map.ContinentsTargetsiPhone[i] = Obj("ContinentTarget" + i, panelMap, -600 * i).transform;
        map.ContinentsTargetsiPhone5 = map.ContinentsTargetsiPad = map.ContinentsTargetsiPhone;
        map.GarageBtns = new GameObject[5];
        map.OpenedContinents = new GameObject[5];
        map.UnlockedContinents = new GameObject[5];
        map.LockedContinents = new GameObject[5];
        GameObject texture = Obj("Texture_map", panelMP);
        texture.layer = 9;
        Box(texture, Vector3.zero, new Vector3(4000, 4000, 1), false);
        for (int l = 1; l <= 12; l++)
        {
            MenuMapButtonLevels b = UI<MenuMapButtonLevels>("Level_" + l, panelMP);
            b.LevelID = l;
            b.ContinentID = l <= 6 ? 0 : 1;
            b.transform.localPosition = new Vector3(l * 60 - 400, 0, 0);
        }
        // The older drag-and-snap map, shown by its own ShowMap message: it snaps to a continent.
        GUI_Map dragMap = UI<GUI_Map>("PanelMapDrag", root.gameObject);
        dragMap.Continents = new[] { Vector3.zero, new Vector3(-600, 0, 0) };
        dragMap.corners = new Rect(-700, -100, 100, 100);

        // Popups open beside what was clicked; their parent is the popups panel.
        GameObject popups = Obj("AllPopups", root.gameObject);
        MenuPopupAnimals animalPopup = UI<MenuPopupAnimals>("AnimalPopup", popups);
        GameObject pa = Obj("PopupAnimal", animalPopup.gameObject);
        animalPopup.AnimTarget = Anim(pa, "Anim_Popup");
        animalPopup.mLabel_AnimalName = UI<UILabel>("mLabel_AnimalName", pa);
        animalPopup.mLabel_AnimalSpeed = UI<UILabel>("mLabel_AnimalSpeed", pa);
        animalPopup.mLabel_AnimalPower = UI<UILabel>("mLabel_AnimalPower", pa);
        animalPopup.Unlocked = Obj("Unlocked", pa);
        animalPopup.Locked = Obj("Locked", pa);
        animalPopup.corners = new MonoBehaviour[4];
        Hidden(pa);
        MenuPopupMapLevels levelPopup = UI<MenuPopupMapLevels>("LevelPopup", popups);
        GameObject pl = Obj("PopupLevel", levelPopup.gameObject);
        levelPopup.AnimTarget = Anim(pl, "Anim_Popup");
        levelPopup.mLabel_LevelName = UI<UILabel>("mLabel_LevelName", pl);
        levelPopup.mLabel_LevelDescription = UI<UILabel>("mLabel_LevelDescription", pl);
        levelPopup.mLabel_LevelFruits = UI<UILabel>("mLabel_LevelFruits", pl);
        levelPopup.mLabel_LevelExperience = UI<UILabel>("mLabel_LevelExperience", pl);
        levelPopup.Unlocked = Obj("Unlocked", pl);
        levelPopup.Locked = Obj("Locked", pl);
        levelPopup.corners = new MonoBehaviour[4];
        Hidden(pl);

        GameObject help = Obj("PanelHelp", root.gameObject);
        MenuHelp menuHelp = help.AddComponent<MenuHelp>();
        menuHelp.PanelMP = panelMP;
        // The last step points at the first level's button.
        menuHelp.PanelToLevel = Obj("PanelToLevel", help);
        Obj("LevelPointer", menuHelp.PanelToLevel).AddComponent<MenuHelp_MapLevelPosition>().target = GameObject.Find("Level_1").transform;
        Hidden(menuHelp.PanelToLevel);

        MainMenu_Controller menu = UI<MainMenu_Controller>("MainMenu_Controller", root.gameObject);
        menu.rootUI = root;
        menu.scriptAnimalPopup = animalPopup;
        menu.scriptMapPopup = levelPopup;
        menu.PanelMP = panelMP;
        menu.PanelMap = panelMap;
        menu.PanelMissions = panelMissions;
        menu.PanelMissionsBtn = missionsBtn;
        menu.PanelMarket = panelMarket;
        menu.PanelHelp = help;
        menu.MapArrow = Obj("MapArrow", panelMP).transform;
        // The continents' animals: a click opens the animal's popup.
        menu.Continents = new GameObject[5];
        for (int c = 0; c < 5; c++) menu.Continents[c] = Obj("Continent_" + c, root.gameObject);
        menu.ShadowAnnimals = new UISprite[GameData.AnimalNames.Length];
        menu.CharacterMenuPositions = new Transform[GameData.AnimalNames.Length];
        for (int i = 0; i < menu.ShadowAnnimals.Length; i++)
        {
            // Six a continent, as Storage.ContinentsAnimals says; the last rival is the third's.
            GameObject a = Obj("Animal_" + i, menu.Continents[i / 6], i * 80 - 400);
            // The rider sits on the animal's back.
            menu.CharacterMenuPositions[i] = Obj("Seat", a, 0, 40).transform;
            menu.ShadowAnnimals[i] = a.AddComponent<UISprite>();
            menu.ShadowAnnimals[i].spriteName = "animal_" + GameData.AnimalNames[i];
            MenuAnimalButton button = a.AddComponent<MenuAnimalButton>();
            button.AnimalID = i;
            button.BodyParts = new GameObject[1];
        }
        GameObject rider = Obj("CharacterMenu", root.gameObject);
        menu.CharacterMenu = Rig(rider);
        rider.AddComponent<PlayerMagazine>();
        GameObject multi = Obj("MultiName", root.gameObject);
        menu.label_MultiName = UI<UILabel>("label_MultiName", multi);
        UI<GUI_Btn_PostToFacebook>("BtnPostToFacebook", root.gameObject).facebook_message = 1;
        menu.Popup_Error = Obj("PopupError", popups);
        menu.Error_label_Main = UI<UILabel>("Error_label_Main", menu.Popup_Error);
        menu.Error_label = UI<UILabel>("Error_label", menu.Popup_Error);
        Hidden(menu.Popup_Error);
        // The backdrop and the load time report.
        UI<bgResizer>("Background", null);
        UI<scene_loader>("scene_loader", null);

        Placeholders.Fill(root.gameObject);
        // The fruit count's backdrop widens with the count.
        UI<CollectBG_resizer>("CollectBG", menu.mLabel_Collect.transform.parent.gameObject).label_collect = menu.mLabel_Collect;
    }

    // The market panel with its four tabs: outfits, coin packs, animals and experience, upgrades.
    static GameObject Market(GameObject parent, bool inMenu)
    {
        GameObject panel = Obj("PanelMarket", parent);
        Slide(panel, 0, -800);
        GameObject m = Obj("Market", panel);
        MenuMarket market = m.AddComponent<MenuMarket>();
        market.isMenuMarket = inMenu;
        market.Tabs = new GameObject[4];
        market.Tables = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            market.Tabs[i] = Obj("Tab" + i, m);
            market.Tables[i] = Obj("Table" + i, market.Tabs[i]).transform;
        }
        for (int id = 0; id < 9; id++)
        {
            MenuMarket_Item item = UI<MenuMarket_Item>("Item_Outfit_" + id, market.Tables[0].gameObject);
            item.ItemId = id;
            item.MainPanel = m;
        }
        for (int id = 0; id < 2; id++)
        {
            UI<MenuMarket_ItemCoins>("Item_Coins_" + id, market.Tables[1].gameObject).ItemId = id;
            MenuMarket_ItemAnimals animal = UI<MenuMarket_ItemAnimals>("Item_Animal_" + (id + 2), market.Tables[2].gameObject);
            animal.ItemId = id;
            animal.AnimalIndex = id + 2;
            animal.MainPanel = m;
            UI<MenuMarket_ItemExp>("Item_Exp_" + id, market.Tables[2].gameObject).ItemId = id;
        }
        for (int b = 0; b < 4; b++)
        {
            MenuMarket_ItemUpgrades up = UI<MenuMarket_ItemUpgrades>("Item_Upgrade_" + b, market.Tables[3].gameObject);
            up.ItemId = b;
            up.curBonus = b;
            up.Items = new[] { b * 3, b * 3 + 1, b * 3 + 2 };
            up.MainPanel = m;
        }
        // The items move right on the wider screen.
        foreach (Transform table in market.Tables)
            foreach (Transform item in table) item.gameObject.AddComponent<Market_ItemsPositionOffset>().offset = new Vector3(50, 0, 0);
        return panel;
    }

    // The three mission slots with their coins and the experience bar (MenuMissions, or
    // MenuMissionsPause on the pause screen).
    static void Missions(GameObject go, bool pause)
    {
        var labels = new UILabel[3];
        var checks = new GameObject[3];
        var positions = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            labels[i] = UI<UILabel>("mLabels" + i, go);
            Anim(labels[i].gameObject, "Anim_NewMission");
            checks[i] = Hidden(Obj("Checkmark" + i, go));
            positions[i] = Obj("MissionCoinPosition" + i, go, 200, -60 * i).transform;
        }
        var coins = new MenuMissions_GetCoin[20];
        for (int i = 0; i < coins.Length; i++)
        {
            coins[i] = UI<MenuMissions_GetCoin>("ExpCoin" + i, go);
            coins[i].checkSprite = coins[i].gameObject.AddComponent<UISprite>();
            coins[i].checkSprite.spriteName = "exp_coin";
            coins[i].checkSprite.enabled = false;
        }
        if (pause)
        {
            MenuMissionsPause m = go.AddComponent<MenuMissionsPause>();
            m.pParent = go.transform;
            m.mLabels = labels;
            m.CompletedMissionsCheckmarks = checks;
            m.MissionCoinPositions = positions;
            m.mExpCoins = coins;
            m.MissionCoins = missionCoins;
        }
        else
        {
            MenuMissions m = go.AddComponent<MenuMissions>();
            m.pParent = go.transform;
            m.mLabels = labels;
            m.CompletedMissionsCheckmarks = checks;
            m.MissionCoinPositions = positions;
            m.mExpCoins = coins;
            m.MissionCoins = missionCoins;
        }
    }

    // The message popups (MessageController) and the match's level vote (VoteController).
    static void Messages(GameObject root)
    {
        MessageController messages = UI<MessageController>("MessageController", root);
        messages.Popups = new GameObject[4];
        string[] texts = { "no internet connection", "not enough fruit", "the match was lost", "choose a name to play with others" };
        for (int i = 0; i < 4; i++)
        {
            messages.Popups[i] = Obj("PopupMessage" + i, messages.gameObject);
            UI<UILabel>("mLabel_Message", messages.Popups[i]).text = texts[i];
        }
        messages.PopupMessage = Obj("PopupMessage", messages.gameObject);
        messages.mLabel_Title = UI<UILabel>("mLabel_Title", messages.PopupMessage);
        messages.mLabel_Text = UI<UILabel>("mLabel_Text", messages.PopupMessage);
        messages.PopupCredits = Obj("PopupCredits", messages.gameObject);
        messages.PopupMultiplayerInvite = Obj("PopupMultiplayerInvite", messages.gameObject);
        foreach (Transform t in messages.transform) Hidden(t.gameObject);

        VoteController vote = UI<VoteController>("VoteController", root);
        vote.PopupVote = Obj("PopupVote", vote.gameObject);
        vote.label_votes = new[] { UI<UILabel>("label_votes0", vote.PopupVote), UI<UILabel>("label_votes1", vote.PopupVote) };
        Hidden(vote.PopupVote);
    }

    // The loading overlay: it hides itself once set up and comes back with a hint.
    static void Loading(GameObject parent)
    {
        MenuLoading loading = UI<MenuLoading>("MenuLoading", parent);
        loading.tw = loading.gameObject.AddComponent<TweenPosition>();
        loading.solid = Obj("LoadingSolid", loading.gameObject);
        loading.loading = Obj("LoadingLabel", loading.gameObject);
        loading.HintsContinent1 = new GameObject[3];
        loading.HintsContinent2 = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            loading.HintsContinent1[i] = Obj("Hint_C1_" + i, loading.gameObject);
            UI<UILabel>("HintText", loading.HintsContinent1[i]).text = new[] { "tap to jump", "swipe right to smash the hay", "swipe down to catch a chicken" }[i];
            loading.HintsContinent2[i] = Obj("Hint_C2_" + i, loading.gameObject);
            UI<UILabel>("HintText", loading.HintsContinent2[i]).text = new[] { "nitro makes you fly", "a shield stops thrown animals", "mind the holes" }[i];
        }
        foreach (GameObject h in loading.HintsContinent1) Hidden(h);
        foreach (GameObject h in loading.HintsContinent2) Hidden(h);
    }

    // ------------------------------------------------------------------ Race

    // x positions along the track (the race runs along +x from the start at 0).
    const float Finish = 200;

    static void Race(string level)
    {
        bool multi = level.StartsWith("multiplayer");
        int levelId = multi ? 1 : int.Parse(level.Substring(level.LastIndexOf('_') + 1));
        // The first level holds the tutorial; GameHelpController removes it once it has been done.
        bool help = !multi && levelId == 1;

        UIRoot root = UI<UIRoot>("UI Root", null);
        Camera cam = UI<Camera>("Camera", null);
        cam.transform.position = new Vector3(8, 4, -20);
        UI<bgLevel>("Background", cam.gameObject); // the sky behind the race, fitted to the screen
        CameraJumpController jumpCam = cam.gameObject.AddComponent<CameraJumpController>();
        jumpCam.cameraOffset = new CameraOffset { OffsetMin = new Vector3(8, 4, -20), OffsetMax = new Vector3(12, 4, -26) };
        ControlsSwipe swipe = cam.gameObject.AddComponent<ControlsSwipe>();
        swipe.cam = cam;
        ControlsSwipeHelp swipeHelp = cam.gameObject.AddComponent<ControlsSwipeHelp>();
        swipeHelp.cam = cam;
        // The hills behind the race go half the camera's way.
        cam.gameObject.AddComponent<BackgroundParallaxController>().layers = new[] {
            new BackgroundParallaxController.LayerParallaxInfo { layerTransform = Obj("Hills", null, 0, -2, 30).transform, horizontalSlideCoeff = 0.5f } };

        LevelStartupCounter counter = UI<LevelStartupCounter>("LevelStartupCounter", null);
        counter.StartNumbers = UI<UILabel>("StartNumbers", root.gameObject);
        Anim(counter.StartNumbers.gameObject, "Anim_StartNumbers");
        counter.start = Obj("Start", null).transform;
        counter.end = Obj("End", null, Finish).transform;

        // HUD, pause, results and popups; the panels come first so their scripts wake before
        // GameMenu_Controller hides them.
        GameObject panelResult = Obj("PanelResult", root.gameObject);
        Slide(panelResult, 0, multi ? 0 : -800); // a match shows its results in place, untweened
        Missions(panelResult, false);
        GameObject panelPause = Obj("PanelPause", root.gameObject);
        TweenPosition pauseSlide = Slide(panelPause, 0, 800);
        Missions(panelPause, true);
        GameObject panelMarket = Market(root.gameObject, false);
        GameObject panelPopups = Obj("HudPopups", root.gameObject);
        Loading(root.gameObject);
        Messages(root.gameObject);

        GameMenu_Controller menu = UI<GameMenu_Controller>("GameMenu_Controller", root.gameObject);
        menu.isMultiplayer = multi;
        menu.rootUI = root;
        menu.PanelResult = panelResult;
        menu.PanelPause = panelPause;
        pauseSlide.eventReceiver = menu.gameObject;
        pauseSlide.callWhenFinished = "HidePauseMenu";
        menu.PanelMarket = panelMarket;
        menu.PanelPopups = panelPopups;
        menu.BtnPause = Obj("BtnPause", root.gameObject);
        Box(menu.BtnPause, Vector3.zero, Vector3.one, false);
        menu.PanelInGameMission = Obj("PanelInGameMission", root.gameObject);
        menu.twInGameMission = Slide(menu.PanelInGameMission, 0, 200);
        menu.mLabel_InGameMission = UI<UILabel>("mLabel_InGameMission", menu.PanelInGameMission);
        menu.mLabel_Collect = UI<UILabel>("mLabel_Collect", root.gameObject);
        menu.sprite_Collect = UI<UISprite>("sprite_Collect", root.gameObject);
        menu.ReadyGo = UI<UILabel>("ReadyGo", root.gameObject);
        Anim(menu.ReadyGo.gameObject, "Anim_ReadyGo");
        menu.ReadyGo.gameObject.AddComponent<AnimationExtras>().isLoop = false;
        foreach (string t in Throwables)
        {
            GameObject b = Obj("Button_" + t, root.gameObject);
            Box(b, Vector3.zero, Vector3.one, false);
            menu.btn_Chiken.Add(b);
        }
        // Results.
        menu.mLabel_You = UI<UILabel>("mLabel_You", panelResult);
        menu.mLabel_result_Collect = UI<UILabel>("mLabel_result_Collect", panelResult);
        menu.mLabel_TotalCollect = UI<UILabel>("mLabel_TotalCollect", panelResult);
        menu.mLabel_TotalExp = UI<UILabel>("mLabel_TotalExp", panelResult);
        menu.sprite_Race_Collect = UI<UISprite>("sprite_Race_Collect", panelResult);
        menu.AllDone = UI<UILabel>("AllDone", panelResult);
        menu.ToNext = Obj("ToNext", panelResult);
        menu.mLabel_ToNext_Experience = UI<UILabel>("mLabel_ToNext_Experience", menu.ToNext);
        menu.mLabel_ToNext_BeatAnimal = UI<UILabel>("mLabel_ToNext_BeatAnimal", menu.ToNext);
        menu.ToNext_Exp_Done = Obj("ToNext_Exp_Done", menu.ToNext);
        menu.ToNext_BeatAnimalDone = Obj("ToNext_BeatAnimalDone", menu.ToNext);
        menu.btn_Buy_Collect = Obj("btn_Buy_Collect", menu.ToNext);
        menu.btn_Buy_Animal = Obj("btn_Buy_Animal", menu.ToNext);
        menu.btnNextRace = Obj("btnNextRace", panelResult);
        menu.btnHome = Obj("btnHome", panelResult);
        menu.btnRestart = Obj("btnRestart", panelResult);
        // Popups of the results.
        menu.PopupUnlockAnimal = Obj("PopupUnlockAnimal", panelPopups);
        menu.mLabel_UnlockedAnimalName = UI<UILabel>("mLabel_UnlockedAnimalName", menu.PopupUnlockAnimal);
        menu.mLavel_UnlockedAnimalParameters = UI<UILabel>("mLavel_UnlockedAnimalParameters", menu.PopupUnlockAnimal);
        menu.PopupLevelUp = Obj("PopupLevelUp", panelPopups);
        menu.mLabel_LevelUpName = UI<UILabel>("mLabel_LevelUpName", menu.PopupLevelUp);
        menu.PopupNewLevel = Obj("PopupNewLevel", panelPopups);
        menu.mLabel_UnlockedLevel = UI<UILabel>("mLabel_UnlockedLevel", menu.PopupNewLevel);
        menu.PopupNewContinent = Obj("PopupNewContinent", panelPopups);
        menu.mLabel_UnlockedContinent = UI<UILabel>("mLabel_UnlockedContinent", menu.PopupNewContinent);
        menu.PopupUnbeatAnimal = Obj("PopupUnbeatAnimal", panelPopups);
        menu.PopupGameOver = Obj("PopupGameOver", panelPopups);
        menu.PopupRateMyApp = Obj("PopupRateMyApp", panelPopups);
        menu.UnlockedAnimals = new GameObject[GameData.AnimalNames.Length];
        menu.UnbeatedAnimals = new GameObject[GameData.AnimalNames.Length];
        for (int i = 0; i < menu.UnlockedAnimals.Length; i++)
        {
            menu.UnlockedAnimals[i] = Obj("UnlockedAnimal_" + i, menu.PopupUnlockAnimal);
            menu.UnbeatedAnimals[i] = Obj("UnbeatedAnimal_" + i, menu.PopupUnbeatAnimal);
        }
        menu.BonusIcons = new UIFilledSprite[3];
        for (int i = 0; i < 3; i++) menu.BonusIcons[i] = UI<UIFilledSprite>("BonusIcon" + i, Obj("Bonus" + i, root.gameObject));
        menu.miniMapThumbs = new GameObject[4];
        menu.multiplayers = new MultiplayersInfo[4];
        for (int i = 0; i < 4; i++)
        {
            menu.miniMapThumbs[i] = Obj("Thumb" + i, root.gameObject);
            GameObject row = Obj("Standing" + i, panelResult);
            menu.multiplayers[i] = new MultiplayersInfo { nameDark = UI<UILabel>("nameDark", row), nameLight = UI<UILabel>("nameLight", row), receTime = UI<UILabel>("receTime", row) };
        }

        // The thrown animals' icons: the alarm sounds while it shows; the sniper's hit laughs and
        // goes after its time. With the level's ambience they are the level's own sounds.
        LevelSoundsManager levelSounds = UI<LevelSoundsManager>("LevelSounds", null);
        GameObject ambience = Obj("Ambience", levelSounds.gameObject);
        levelSounds.srces.Add(ambience.AddComponent<AudioSource>());
        levelSounds.srces[0].loop = true;
        ambience.AddComponent<SoundArrayObject>().SoundClips = new[] { new AudioClip("Amb_Meadow", 20), new AudioClip("Amb_Birds", 20) };
        menu.iconAlarm = Icon("iconAlarm", root.gameObject, levelSounds);
        menu.iconAlarm.AddComponent<SoundOnEnable>();
        menu.iconSniper = Icon("iconSniper", root.gameObject, levelSounds);
        menu.iconSniper.AddComponent<SoundOnEnable_random>();
        menu.iconSniper.AddComponent<TimeSwitch>();
        // A debug build: the pause screen shows the debug buttons, the racer's speed sliders too.
        menu.isDebug = true;
        menu.debugBtns = Obj("DebugButtons", panelPause);
        menu.debugBtns.AddComponent<Debug_PlayerSettings>();

        // The racers: the player and one rival, each a ground anchor with its body above it.
        PlayerController player = Racer("Player", CHARACTER_TYPE.PLAYER, 0, jumpCam, levelId);
        // A match races the peers' clones instead of a rival.
        if (!multi) Racer("Rival", CHARACTER_TYPE.NPC, 2, jumpCam, levelId).groundAnchour.position = new Vector3(-7, 0, 2);
        swipe._player = player;

        Track(help ? -320 : -20, level.StartsWith("continent_1"));
        if (help) Help(player, swipeHelp, root);
        UI<scene_loader>("scene_loader", null);

        foreach (GameObject go in new[] { root.gameObject, cam.gameObject, counter.gameObject })
            Placeholders.Fill(go);
    }

    // A HUD icon with a sound of its own, one of the level's sounds.
    static GameObject Icon(string name, GameObject parent, LevelSoundsManager levelSounds)
    {
        GameObject icon = Obj(name, parent);
        icon.AddComponent<UISprite>().spriteName = name;
        levelSounds.srces.Add(icon.AddComponent<AudioSource>());
        return icon;
    }

    static PlayerController Racer(string name, CHARACTER_TYPE type, float z, CameraJumpController cam, int levelId)
    {
        GameObject anchor = Obj(name + "Anchor", null, 0, 0, z);
        anchor.layer = GameObjectLayers.DetectAction;
        Box(anchor, new Vector3(0, 0.5f, 0), Vector3.one, false);
        Body(anchor);
        PlayerGroundController ground = anchor.AddComponent<PlayerGroundController>();

        GameObject body = Obj(name, anchor);
        body.layer = GameObjectLayers.Player;
        if (type == CHARACTER_TYPE.PLAYER) body.tag = "Player";
        Box(body, new Vector3(0, 2, 0), new Vector3(1, 4, 1), false);
        Body(body);
        PlayerSoundController sound = body.AddComponent<PlayerSoundController>();
        GameObject strong = Obj("StrongBar", body, 0, 5);
        strong.AddComponent<UISlider>();
        StrongPBAnimator bar = strong.AddComponent<StrongPBAnimator>();
        GameObject look = Obj("Customize", body);
        PlayerCustomizeController customize = look.AddComponent<PlayerCustomizeController>();
        customize.onStartFallSounds = new[] { new AudioClip("Sfx_FallStart", 0.5f) };
        customize.onFinishFallSounds = new[] { new AudioClip("Sfx_FallEnd", 0.5f) };

        PlayerController pc = body.AddComponent<PlayerController>();
        pc.playerType = type;
        pc.cameraController = cam;
        pc.customizeController = customize;
        pc.playerSound = sound;
        pc.groundAnchour = anchor.transform;
        pc.groundController = ground;
        pc.strongProgress = bar;
        pc.throwObjPrefs = new List<GameObject>(throwPrefabs);
        pc.shield = Hidden(Obj("Shield", body));
        pc.trail = Obj("Trail", body).AddComponent<TrailRenderer>();
        pc.playerNameLbl = UI<UILabel>("playerNameLbl", Obj("Name", body, 0, 6));
        ground.playerController = pc;
        if (type == CHARACTER_TYPE.NPC)
        {
            // The rival of level l is animal l, its rig already in the scene.
            pc.animalIndexNPC = Mathf.Clamp(levelId, 0, GameData.AnimalNames.Length - 1);
            customize.anim = Rig(Obj("character_" + GameData.AnimalNames[pc.animalIndexNPC], look));
        }
        return pc;
    }

    static GameObject Item(string name, float x, float y, Vector3 size, int layer, string tag = "Untagged", GameObject parent = null)
    {
        GameObject go = Obj(name, parent, x, y);
        go.layer = layer;
        go.tag = tag;
        Box(go, Vector3.zero, size, true);
        return go;
    }

    // A trigger across the track at x (a start, a hint, a detector, a mini-game's line, the finish).
    static GameObject Line(string name, float x, GameObject parent = null, int layer = 0, string tag = "Untagged")
    {
        return Item(name, x, 5, new Vector3(1, 10, 20), layer, tag, parent);
    }

    // A mini-game's line: crossing it starts the mini-game.
    static MinigameEventController EventLine(string name, float x, GameObject parent)
    {
        return Line(name, x, parent, 14, "MGRoot").AddComponent<MinigameEventController>();
    }

    // The chicken mini-game: crossing its line sets the chicken running beside the racer to endX.
    static void Chicken(GameObject game, float lineX, float chickenX, float endX)
    {
        MinigameEventController line = EventLine("ChickenLine", lineX, game);
        GameObject chicken = Item("Chicken", chickenX, 1, new Vector3(6, 4, 20), 0, "Untagged", game);
        ItemChikenController cc = chicken.AddComponent<ItemChikenController>();
        cc.eventer = line;
        cc.endAnchour = new Vector3(endX, 0, 0);
        cc.animator = Sprite(chicken);
    }

    static BarriersController Barrier(string name, float x, float height, int layer, string tag = "Untagged")
    {
        GameObject go = Item(name, x, height / 2, new Vector3(1.5f, height, 20), layer, tag);
        BarriersController b = go.AddComponent<BarriersController>();
        b.spriteAnimator = Sprite(Obj("Sprite", go));
        b.SFXclips = new[] { new AudioClip("Sfx_Hit", 0.5f), new AudioClip("Sfx_Smash", 0.5f) };
        return b;
    }

    // The track: ground, the controls' start line, fruit, one bonus of each kind, a fence, a hay
    // stack to boost through, a hole, a hill, the chicken mini-game with three fences (as many as
    // the weakest animal can take) and the finish.
    static void Track(float from, bool wilds = false)
    {
        GameObject ground = Obj("Ground", null, (from + Finish + 60) / 2, -1.5f);
        ground.layer = 13;
        Box(ground, Vector3.zero, new Vector3(Finish + 60 - from, 1, 20), false);
        Line("StartSwipeControll", 5).AddComponent<GameHelp_StartSwipeControll>();
        for (int i = 0; i < 6; i++) Item("Fruit", 15 + 4 * i, 0.5f, new Vector3(1, 1, 20), 18);
        string[] bonus = { "Untagged", "DBL", "CHP", "AMJ" };
        for (int i = 0; i < 4; i++) Item("Bonus_" + bonus[i], 45 + 10 * i, 0.5f, new Vector3(1, 1, 20), 12, bonus[i]).AddComponent<MeshRenderer>();
        // Two more fruit past the double-fruit bonus, where each counts two.
        for (int i = 0; i < 2; i++) Item("Fruit", 80 + 4 * i, 0.5f, new Vector3(1, 1, 20), 18);
        Barrier("Fence", 90, 1.5f, 17, "Fence");
        Barrier("Hay", 110, 2, 11);
        Item("Hole", 130, 0.5f, new Vector3(2, 1, 20), 24).AddComponent<HoleMiniController>();
        // Gentle enough for the racers, who sample the ground ahead every 0.4 s, to follow it.
        Slope(132, -1, 144, -0.16f);
        Slope(144, -0.16f, 150, -0.16f);
        Slope(150, -0.16f, 162, -1);
        // The second continent has its wilds where the first has the chicken.
        GameObject game = wilds ? Wilds() : Obj("Minigame_Chicken", null, 150);
        if (!wilds)
        {
            Chicken(game, -5, 5, Finish - 10);
            foreach (float x in new[] { 160f, 170, 180 }) Barrier("Fence", x, 1.5f, 17, "Fence");
        }
        Line("Finish", Finish, null, 20);
        foreach (GameObject go in new[] { ground, game })
            Placeholders.Fill(go);
    }

    // A piece of the ground's top, tilted, from (x0, y0) to (x1, y1).
    static void Slope(float x0, float y0, float x1, float y1)
    {
        Vector3 along = new Vector3(x1 - x0, y1 - y0, 0);
        GameObject slope = Obj("Slope", null, (x0 + x1) / 2, (y0 + y1) / 2);
        slope.layer = 13;
        slope.transform.localRotation = Quaternion.FromToRotation(Vector3.right, along);
        Box(slope, new Vector3(0, -0.5f, 0), new Vector3(along.magnitude, 1, 20), false);
    }

    // The wilds: a mole to catch (its line shows one), a bird flying at whoever crosses its line, a
    // car that drives at the player who crosses its own and a crocodile that eats a racer on the
    // ground between its lines.
    static GameObject Wilds()
    {
        GameObject wild = Obj("Wilds");
        ItemMoleController moles = Obj("Moles", wild, 140).AddComponent<ItemMoleController>();
        moles.eventer = EventLine("MoleLine", 140, wild);
        GameObject mole = Item("Mole", 148, 1, new Vector3(6, 4, 20), 0, "Untagged", wild);
        MoleMiniController mm = mole.AddComponent<MoleMiniController>();
        // It pops up through its frames and hides again (AnimEnds); frameSampleTo is its look when caught.
        moles.animations = new[] { mm.animator = Sprite(mole, mm.frameSampleTo + 1) };
        mm.animator.animations[0] = new SimpleAnimationInfo { frameIndexes = Enumerable.Range(0, mm.frameSampleTo).ToArray(), FPS = 10, OnAnimationEnd = mm, MethodName = "AnimEnds" };
        GameObject bird = Item("Bird", 175, 2.5f, new Vector3(1, 1, 20), 0, "Untagged", wild);
        bird.AddComponent<MeshRenderer>();
        ItemBirdController bc = bird.AddComponent<ItemBirdController>();
        bc.eventer = EventLine("BirdLine", 150, wild);
        bc.currSpeed = 20;
        // The pond's mouth is above the racers' ground colliders: only a body on the ground meets it.
        CrocodileMiniController croc = Item("Pond", 191, 3, new Vector3(2, 2, 20), 0, "Untagged", wild).AddComponent<CrocodileMiniController>();
        croc.enterController = EventLine("PondIn", 186, wild);
        croc.exitController = EventLine("PondOut", 196, wild);
        croc.crocodile = Obj("Crocodile", croc.gameObject).transform;
        BarriersController car = Barrier("Car", 182, 1.5f, 17, "Car");
        car.transform.parent = wild.transform;
        ItemCarController ic = car.gameObject.AddComponent<ItemCarController>();
        ic.eventer = EventLine("CarLine", 165, wild);
        ic.currSpeed = 5;
        ic.wheels = new[] { Obj("Wheel", car.gameObject).transform, Obj("Wheel", car.gameObject).transform };
        return wild;
    }

    // The first level's tutorial: the player starts 300 back and meets a hint before a fence,
    // before a hay stack, at a chicken, at the throw button and for a mega jump, then completes
    // the tutorial and lets the rival go. The hints lie far enough apart for each well-done text
    // to stay up its time.
    static void Help(PlayerController player, ControlsSwipeHelp swipeHelp, UIRoot root)
    {
        GameHelpController help = UI<GameHelpController>("GameHelpController", root.gameObject);
        help.scriptSwipeHelp = swipeHelp;
        help._player = player;
        help.rootUI = root.transform;
        help.GroundAnchorPlayer = player.groundAnchour;
        help.Popup = Obj("PopupHelp", root.gameObject);
        help.mLabel_popupText = UI<UILabel>("mLabel_popupText", help.Popup);
        GameObject fingerRoot = Obj("FingerRoot", help.Popup);
        help.finger = Obj("Finger", fingerRoot);
        Anim(help.finger, "Anim_finger_Tap", "Anim_finger_SwipeUp", "Anim_finger_SwipeDown", "Anim_finger_SwipeLeft", "Anim_finger_SwipeRight");
        help.finger.AddComponent<AnimationExtras>();
        Hidden(help.Popup);
        help.Popup_WellDone = Obj("PopupWellDone", root.gameObject);
        help.mLabel_WellDone = UI<UILabel>("mLabel_WellDone", help.Popup_WellDone);
        Hidden(help.Popup_WellDone);

        help.trigers = Obj("HelpTriggers");
        GameHelp_Trigger jump = Line("Help_Jump", -280, help.trigers).AddComponent<GameHelp_Trigger>();
        jump.Action = SWIPE.Tap;
        jump.helpText = "tap to jump over the fence";
        Barrier("Fence", -274, 1.5f, 17, "Fence").transform.parent = help.trigers.transform;
        GameHelp_Trigger boost = Line("Help_Boost", -240, help.trigers).AddComponent<GameHelp_Trigger>();
        boost.Action = SWIPE.SwipeRight;
        boost.helpText = "swipe right to smash the hay";
        Barrier("Hay", -235, 2, 11).transform.parent = help.trigers.transform;
        // A chicken that runs beside the player from its line: a swipe down catches it; the
        // detector after it points at the throw button.
        Chicken(Obj("Minigame_Chicken", help.trigers, -200), 0, 2, -150);
        GameHelp_Trigger catchHint = Line("Help_Catch", -199, help.trigers).AddComponent<GameHelp_Trigger>();
        catchHint.Action = SWIPE.SwipeDown;
        catchHint.helpText = "swipe down to catch the chicken";
        catchHint.isChicken = true;
        Line("Help_Throw", -165, help.trigers).AddComponent<GameHelp_Detector_Chicken>();
        // A jump bonus, then a tap for a mega jump that the detector after it checks.
        Item("Bonus_AMJ", -150, 0.5f, new Vector3(1, 1, 20), 12, "AMJ", help.trigers).AddComponent<MeshRenderer>();
        GameHelp_Trigger megaJump = Line("Help_MegaJump", -140, help.trigers).AddComponent<GameHelp_Trigger>();
        megaJump.Action = SWIPE.Tap;
        megaJump.helpText = "tap for a mega jump";
        Line("Help_MegaJumpDone", -135, help.trigers).AddComponent<GameHelp_Detector_MegaJump>();
        Line("Help_Complete", -120, help.trigers).AddComponent<GameHelp_Trigger_CompleteTutorial>();
        Line("Help_End", -115, help.trigers).AddComponent<GameHelp_Trigger>().endTutorial = true;
        Placeholders.Fill(help.trigers);
    }

    // ------------------------------------------------------------------ Inventory

    // The UI toolkit's inventory example: a database of items, a character that equips some by ID
    // (one unknown), a button that equips a random one and a slot of each kind showing its item.
    static void Inventory(string level)
    {
        InvDatabase db = UI<InvDatabase>("ItemDatabase", null);
        db.items.Add(new InvBaseItem { id = 1, name = "straw hat", slot = InvBaseItem.Slot.Head, maxItemLevel = 5 });
        db.items.Add(new InvBaseItem { id = 2, name = "crown", slot = InvBaseItem.Slot.Head, minItemLevel = 10 });
        db.items.Add(new InvBaseItem { id = 3, name = "boots", slot = InvBaseItem.Slot.Feet });
        GameObject character = Obj("Character");
        character.AddComponent<EquipItems>().itemIDs = new[] { 1, 3, 9 };
        InvEquipment equipment = character.AddComponent<InvEquipment>();
        UI<EquipRandomItem>("RandomItem", null).equipment = equipment;
        foreach (InvBaseItem.Slot slot in new[] { InvBaseItem.Slot.Head, InvBaseItem.Slot.Feet })
        {
            UIEquipmentSlot s = UI<UIEquipmentSlot>(slot + "Slot", null);
            s.equipment = equipment;
            s.slot = slot;
            s.label = UI<UILabel>("mLabel_Item", s.gameObject);
        }
    }
}
