using SleekRender;
using taecg.tools.mobileFastShadow;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The "Game" scene (PhotonNetwork.LoadLevel("Game")): the GameController with its three levels, the HUD
// (CanvasController), the loading and result screens; and the prefabs the match instantiates.
static class GameScene
{
    const int AutoAimLayer = 24;

    // Level i is the monster i's (GameController: levelId = CurrCharId - hunters.Length). Its name is typed out at the start.
    static readonly string[] LevelNames = { "Old Farm", "Black Swamp", "Dead Village" };
    static readonly Color[] LevelFog = { new Color(0.45f, 0.4f, 0.35f), new Color(0.2f, 0.3f, 0.25f), new Color(0.35f, 0.35f, 0.4f) };

    // One layout for the three levels: the hunters come in at the south, the monster at the north.
    static readonly Vector3 HuntersSpawn = new Vector3(0f, 0f, -20f);
    static readonly Vector3 MonsterSpawn = new Vector3(0f, 0f, 20f);
    static readonly Vector3[] TotemSpots =
    {
        new Vector3(-12f, 0f, 0f), new Vector3(12f, 0f, 0f), new Vector3(-12f, 0f, 14f),
        new Vector3(12f, 0f, 14f), new Vector3(-6f, 0f, -12f), new Vector3(6f, 0f, -12f)
    };
    static readonly Vector3[] OfferSpots =
    {
        new Vector3(0f, 0f, 8f), new Vector3(-20f, 0f, -6f), new Vector3(20f, 0f, -6f), new Vector3(0f, 0f, -8f)
    };
    static readonly Vector3[] BarrelSpots =
    {
        new Vector3(-4f, 0f, -14f), new Vector3(4f, 0f, -14f), new Vector3(-16f, 0f, 6f), new Vector3(16f, 0f, 6f), new Vector3(0f, 0f, 14f)
    };
    const int TotemCount = 5, OfferCount = 3, BarrelCount = 4;

    static GameObject[] characters;
    static GameObject cagePrefab, worldMessage, offerBuff, offerPoof, explosion;

    public static void RegisterPrefabs()
    {
        characters = Characters.BuildAll();
        foreach (GameObject c in characters)
        {
            Resources.Register(c.name, c);
        }
        cagePrefab = Cage();
        worldMessage = Engine.NewPrefab("TutorialWorldMessage");
        worldMessage.AddComponent<TutorialMessageTextController>();
        global::Build.Text("Text", worldMessage.transform);
        offerBuff = Characters.Fx("OfferBuff", 10f);
        offerPoof = Characters.Fx("OfferPoof", 2f);
        explosion = Characters.Fx("Explosion", 3f);
    }

    public static void Build()
    {
        GameObject root = global::Build.Obj("GameController");
        root.tag = "GameController";
        var gc = root.AddComponent<GameController>();
        root.AddComponent<PhotonView>();
        global::Build.Obj("SceneCamera", root.transform).AddComponent<Camera>();   // child 0: the local player's Start drops it

        gc.hunters = new[] { characters[0], characters[1], characters[2], characters[3] };
        gc.monsters = new[] { characters[4], characters[5], characters[6] };
        gc.cagePrefab = cagePrefab;
        gc.plagueFogColor = new Color(0.3f, 0.4f, 0.15f);
        gc.currFogColor = new Color(0.4f, 0.4f, 0.45f);
        gc.fastShadow = global::Build.Add<MobileFastShadow>("FastShadow");

        GameObject ground = global::Build.Obj("Terrain");
        ground.tag = "Terrain";
        var box = ground.AddComponent<BoxCollider>();
        box.center = new Vector3(0f, -0.5f, 0f);
        box.size = new Vector3(100f, 1f, 100f);

        // A practice dummy: the "Test" target the attacks know, with its health bar.
        GameObject dummy = global::Build.Obj("Dummy");
        dummy.tag = "Test";
        dummy.transform.position = new Vector3(-8f, 0f, -20f);
        var dummyBody = dummy.AddComponent<CapsuleCollider>();
        dummyBody.center = new Vector3(0f, 1f, 0f);
        dummyBody.radius = 0.8f;
        dummy.AddComponent<HpBar>().bar = dummy.AddComponent<MOBAHealthBarPanel>();

        gc.levelBodys = new GameObject[LevelNames.Length];
        for (int i = 0; i < LevelNames.Length; i++)
        {
            gc.levelBodys[i] = Level(i);
        }
        gc.level = gc.levelBodys[0].GetComponent<LevelController>();   // until the match names its level

        Hud(gc);
        LoadingAndResult(gc);

        // Until a player's Start gives it the HUD's, a spawned player's FP_Input points at the scene's inputs
        // (AutoAim.Start of a remote player's camera reads them before that camera is dropped).
        foreach (GameObject c in characters)
        {
            c.GetComponent<FP_Input>().mobileInputs = gc.canvasController.mobileInputs;
        }
    }

    static GameObject Level(int id)
    {
        GameObject go = global::Build.Obj(LevelNames[id]);
        var level = go.AddComponent<LevelController>();
        go.AddComponent<AudioSource>().clip = global::Build.Clip(LevelNames[id] + " ambience");
        level.monsterSpawn = Spot("MonsterSpawn", go.transform, MonsterSpawn);
        level.huntersSpawn = Spot("HuntersSpawn", go.transform, HuntersSpawn);
        level.dot = Spot("MapDot", go.transform, Vector3.zero);
        level.mapIcon = global::Build.Sprite(LevelNames[id] + " map");
        level.maxXOnTerra = 50f;
        level.maxZOnTerra = 50f;
        level.maxXOnMap = 200f;
        level.maxZOnMap = 200f;
        level.totemCount = TotemCount;
        level.offeringCount = OfferCount;
        level.barrelCount = BarrelCount;

        var settings = ScriptableObject.CreateInstance<SleekRenderSettings>();
        settings.name = LevelNames[id] + " camera";
        settings.colorizeEnabled = true;
        settings.colorize = LevelFog[id];
        settings.vignetteBeginRadius = 0.7f;
        settings.vignetteExpandRadius = 1.34f;
        level.levelCameraSettings = settings;

        // Totems, offerings and barrels wait inactive until the level's pool turns them on.
        level.totems = new GameObject[TotemSpots.Length];
        for (int i = 0; i < TotemSpots.Length; i++)
        {
            GameObject totem = Target("Totem" + i, "Totem", go.transform, TotemSpots[i]);
            var shape = totem.AddComponent<BoxCollider>();
            shape.center = new Vector3(0f, 1.5f, 0f);
            shape.size = new Vector3(1.6f, 3f, 1.6f);
            totem.AddComponent<TotemController>();
            level.totems[i] = totem;
        }

        level.offerings = new GameObject[OfferSpots.Length];
        for (int i = 0; i < OfferSpots.Length; i++)
        {
            GameObject offer = Target("Offer" + i, "Offer", go.transform, OfferSpots[i]);
            var area = offer.AddComponent<SphereCollider>();
            area.isTrigger = true;   // the monster walks into it for its buff
            area.center = new Vector3(0f, 1f, 0f);
            area.radius = 1.5f;
            var controller = offer.AddComponent<OfferController>();
            controller.aimSphere = AimSphere(offer.transform, 2f);
            controller.fires = new[] { global::Build.Add<ParticleSystem>("Fire", offer.transform) };
            controller.fires[0].Play();   // burns from the start, as a fire in the scene does
            controller.buff = offerBuff;
            controller.poof = offerPoof;
            level.offerings[i] = offer;
        }

        level.barrels = new GameObject[BarrelSpots.Length];
        for (int i = 0; i < BarrelSpots.Length; i++)
        {
            GameObject barrel = Target("Barrel" + i, "Barrel", go.transform, BarrelSpots[i]);
            var shape = barrel.AddComponent<BoxCollider>();
            shape.center = new Vector3(0f, 1f, 0f);
            shape.size = new Vector3(1f, 2f, 1f);
            var controller = barrel.AddComponent<BarrelController>();
            controller.aimSphere = AimSphere(barrel.transform, 1.5f);
            controller.explosion = explosion;
            controller.duration = 0.5f;
            controller.amount = 0.3f;
            level.barrels[i] = barrel;
        }
        return go;
    }

    static Transform Spot(string name, Transform parent, Vector3 position)
    {
        Transform t = global::Build.Obj(name, parent).transform;
        t.localPosition = position;
        return t;
    }

    static GameObject Target(string name, string tag, Transform parent, Vector3 position)
    {
        GameObject go = Spot(name, parent, position).gameObject;
        go.tag = tag;
        go.SetActive(false);
        return go;
    }

    // What a hunter's AutoAim turns to (the master drops it); the shots pass through its layer.
    static GameObject AimSphere(Transform parent, float radius)
    {
        GameObject go = global::Build.Obj("AimSphere", parent);
        go.tag = "AutoAim";
        go.layer = AutoAimLayer;
        var sphere = go.AddComponent<SphereCollider>();
        sphere.center = new Vector3(0f, 1f, 0f);
        sphere.radius = radius;
        return go;
    }

    // The cage a knocked hunter sits in: child 0 its model, 1 what hunters see, 2 the kill's blast, 3 the kill's look.
    static GameObject Cage()
    {
        GameObject go = Engine.NewPrefab("Cage");
        go.tag = "Cage";
        var shape = go.AddComponent<CapsuleCollider>();
        shape.center = new Vector3(0f, 2f, 0f);   // CreateCage puts it a metre down
        shape.radius = 1f;
        shape.height = 4f;
        shape.enabled = false;   // on once the cage has formed
        var cage = go.AddComponent<CageController>();
        go.AddComponent<AudioSource>();
        GameObject model = global::Build.Obj("Model", go.transform);
        model.AddComponent<MeshRenderer>().sharedMaterial = global::Build.Material("Cage");
        cage.anim = model.AddComponent<Animator>();
        global::Build.Obj("HunterView", go.transform).SetActive(false);
        GameObject blast = global::Build.Add<ParticleSystem>("KillBlast", go.transform).gameObject;
        var blastEnd = blast.AddComponent<destroyMe>();
        blastEnd.deathtimer = 3f;
        blastEnd.enabled = false;
        global::Build.Obj("KillView", go.transform).SetActive(false);
        cage.hunterIndicator = global::Build.Obj("HunterIndicator", go.transform);
        cage.hunterIndicator.SetActive(false);
        cage.speed = 1f;
        cage.currHp = 100f;
        return go;
    }

    // The HUD (canvases[0]) with its CanvasController, and the on-screen controls (canvases[1]).
    static void Hud(GameController gc)
    {
        GameObject hud = global::Build.Ui("HUD");
        hud.AddComponent<Canvas>();
        var hudGroup = hud.AddComponent<CanvasGroup>();
        var cc = hud.AddComponent<CanvasController>();
        hud.AddComponent<AudioSource>();
        gc.canvasController = cc;
        Transform t = hud.transform;
        cc.audioClips = new[] { global::Build.Clip("message") };
        cc.colors = new[] { Color.red, Color.green };

        cc.myPlayerHpBar = Bar("HpBar", t);
        cc.myPlayerAbilityBar = Bar("AbilityBar", t);
        cc.myPlayerAbilityBar.color = new Color(1f, 0.8f, 0.2f);
        cc.cageTimerBar = Bar("CageTimer", t);
        cc.cageTimerBar.fillAmount = 0f;
        cc.battaryStatus = global::Build.Text("Battery", t);
        cc.battaryBar = Bar("BatteryBar", t);
        cc.connectStatus = global::Build.Text("Ping", t);
        cc.messageText = global::Build.Text("Message", t);
        cc.messageText.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
        cc.messageText.gameObject.AddComponent<SimpleAnim>();
        gc.debugText = global::Build.Text("DebugText", t);
        gc.countOfHunters = 4;   // the menu's room of five: the monster and four hunters
        gc.countOfHuntersText = global::Build.Text("HuntersLeft", t, "Hunters left: 4");
        gc.countOfHuntersText.gameObject.SetActive(false);
        // The level's name typed out and the waiting line (the match's start turns their components off).
        // They stand on a canvas of their own, seen while the HUD is still faded out.
        Transform start = global::Build.Ui("StartCanvas").transform;
        start.gameObject.AddComponent<Canvas>();
        cc.startMessageText = global::Build.Text("LevelName", start);
        cc.startMessageText.gameObject.AddComponent<SimpleAnim>();
        cc.waitingStartPlayersText = global::Build.Text("WaitingPlayers", start, "waiting for players").gameObject.AddComponent<CanvasGroup>();
        cc.waitingStartPlayersText.alpha = 0f;

        // Damage and totem arrows: templates the HUD copies under the arrow parent.
        cc.arrowParent = global::Build.Ui("Arrows", t).transform;
        cc.damageArrow = Arrow("DamageArrow", cc.arrowParent, gc);
        cc.stepArrow = Arrow("TotemArrow", cc.arrowParent, gc);
        gc.stepArrow = global::Build.Ui("MonsterArrow", t);
        gc.stepArrow.AddComponent<CanvasGroup>().alpha = 0f;

        // The monster's perks, shown as its totems fall.
        GameObject perks = global::Build.Ui("Perks", t);
        perks.AddComponent<HorizontalLayoutGroup>();
        cc.perkViews = new PerkView[4];
        for (int i = 0; i < cc.perkViews.Length; i++)
        {
            cc.perkViews[i] = Perk(i, perks.transform, cc);
        }

        // The other hunters.
        GameObject party = global::Build.Ui("Party", t);
        cc.partyViews = new PartyPlayer[3];
        for (int i = 0; i < cc.partyViews.Length; i++)
        {
            cc.partyViews[i] = Party(i, party.transform);
        }

        // The minimap: the level's map slides under the player's icon.
        GameObject map = global::Build.Ui("Map", t);
        gc.map = map.AddComponent<MapController>();
        gc.map.mapIcon = (RectTransform)global::Build.Image("MapImage", map.transform).transform;
        gc.map.playerIcon = (RectTransform)global::Build.Image("PlayerIcon", map.transform).transform;

        // The match menu: sensitivity, auto or manual shot, quit.
        global::Build.Click(global::Build.Ui("MenuButton", t), cc.OnMainMenuButton);
        cc.menuLayer = global::Build.Ui("MenuLayer", t);
        Transform menu = cc.menuLayer.transform;
        cc.sensetivityText = global::Build.Text("Sensitivity", menu);
        cc.sensetivitySlider = global::Build.Add<Slider>("SensitivitySlider", menu);
        cc.sensetivitySlider.minValue = 0.1f;
        cc.sensetivitySlider.maxValue = 2f;
        cc.autoShotButton = global::Build.Image("AutoShot", menu);
        global::Build.Click(cc.autoShotButton.gameObject, () => cc.OnChangeAttackType(true));
        cc.nonAutoShotButton = global::Build.Image("ManualShot", menu);
        global::Build.Click(cc.nonAutoShotButton.gameObject, () => cc.OnChangeAttackType(false));
        global::Build.Click(global::Build.Ui("Quit", menu), cc.OnQuit);
        global::Build.Click(global::Build.Ui("Back", menu), cc.OnCancelQuit);
        cc.menuLayer.SetActive(false);

        // First-match hints: one on the interface, and a template for those over the world.
        cc.tutorialInterfaceMessage = global::Build.Ui("TutorialMessage", t);
        cc.tutorialInterfaceMessage.AddComponent<TutorialMessageTextController>();
        global::Build.Text("Text", cc.tutorialInterfaceMessage.transform);
        cc.tutorialInterfaceMessage.SetActive(false);
        cc.tutorialWorldMessage = worldMessage;

        // The controls.
        GameObject controls = global::Build.Ui("Controls");
        controls.AddComponent<Canvas>();
        var controlsGroup = controls.AddComponent<CanvasGroup>();
        Transform c = controls.transform;
        cc.mobileInputs = controls.AddComponent<Inputs>();
        cc.mobileInputs.lookPad = global::Build.Add<FP_Lookpad>("LookPad", c);
        cc.mobileInputs.crouchButton = global::Build.Add<Button>("Crouch", c);
        // The fire button (manual shot): the player aims, and so shoots, while a finger is on it.
        cc.shotButton = global::Build.Ui("Shot", c);
        cc.shotButton.AddComponent<Image>();
        global::Build.Trigger(cc.shotButton, EventTriggerType.PointerDown, () => gc.myPlayer.GetComponent<FP_Controller>().aim = true);
        global::Build.Trigger(cc.shotButton, EventTriggerType.PointerUp, () => gc.myPlayer.GetComponent<FP_Controller>().aim = false);
        // Pressable once the ability bar is full (UpdateAbilityProgress).
        cc.abilityButton = global::Build.Ui("AbilityButton", c);
        cc.abilityButton.AddComponent<Image>();
        var abilityGroup = cc.abilityButton.AddComponent<CanvasGroup>();
        abilityGroup.alpha = 0.5f;
        abilityGroup.blocksRaycasts = false;
        global::Build.Trigger(cc.abilityButton, EventTriggerType.PointerDown, cc.OnUseAbility);
        cc.jamesNetButtons = global::Build.Ui("TurretButtons", c);
        global::Build.Click(global::Build.Ui("PutTurret", cc.jamesNetButtons.transform), () => cc.JamesNetUseTurrel(true));
        global::Build.Click(global::Build.Ui("CancelTurret", cc.jamesNetButtons.transform), () => cc.JamesNetUseTurrel(false));
        cc.jamesNetButtons.SetActive(false);

        // Both appear, and take presses, when the match starts.
        hudGroup.alpha = 0f;
        hudGroup.blocksRaycasts = false;
        controlsGroup.alpha = 0f;
        controlsGroup.blocksRaycasts = false;
        gc.canvases = new[] { hudGroup, controlsGroup };
    }

    static Image Bar(string name, Transform parent)
    {
        Image bar = global::Build.Image(name, parent);
        bar.type = Image.Type.Filled;
        return bar;
    }

    static GameObject Arrow(string name, Transform parent, GameController gc)
    {
        GameObject go = global::Build.Ui(name, parent);
        go.AddComponent<CanvasGroup>().alpha = 0f;
        var arrow = go.AddComponent<ArrowController>();
        arrow.gameController = gc;
        arrow.speed = 2f;
        return go;
    }

    static PerkView Perk(int id, Transform parent, CanvasController cc)
    {
        GameObject go = global::Build.Ui("Perk" + id, parent);
        var view = new PerkView
        {
            parent = go,
            avatar = global::Build.Image("Icon", go.transform),
            timer = global::Build.Text("Timer", go.transform),
            discriptionPopup = global::Build.Ui("Popup", go.transform),
            openEffect = global::Build.Add<ParticleSystem>("OpenFx", go.transform),
        };
        view.description = global::Build.Text("Description", view.discriptionPopup.transform);
        view.discriptionPopup.SetActive(false);
        view.animations = new[] { view.avatar.gameObject.AddComponent<SimpleAnim>() };
        view.animations[0].animType = SimpleAnim.Type.pulse;
        global::Build.Trigger(go, EventTriggerType.PointerDown, () => cc.OnPerkDown(id));
        global::Build.Trigger(go, EventTriggerType.PointerUp, () => cc.OnPerkUp(id));
        go.SetActive(false);
        return view;
    }

    static PartyPlayer Party(int id, Transform parent)
    {
        GameObject go = global::Build.Ui("PartyPlayer" + id, parent);
        var view = new PartyPlayer
        {
            playerView = go,
            avatar = global::Build.Image("Avatar", go.transform),
            nicknameField = global::Build.Text("Nickname", go.transform),
            hpBar = Bar("Hp", go.transform),
            deadFx = global::Build.Add<ParticleSystem>("DeadFx", go.transform).gameObject,
            deadIcon = global::Build.Ui("DeadIcon", go.transform),
        };
        view.deadIcon.AddComponent<CanvasGroup>().alpha = 0f;
        view.deadIcon.AddComponent<SimpleAnim>();
        go.SetActive(false);
        return view;
    }

    // The loading screen and, on it, the match result.
    static void LoadingAndResult(GameController gc)
    {
        GameObject screen = global::Build.Ui("LoadingCanvas");
        gc.loadingCanvas = screen.AddComponent<Canvas>();
        screen.AddComponent<CanvasGroup>();
        Transform t = screen.transform;
        gc.loading = global::Build.Ui("Loading", t).AddComponent<CanvasGroup>();
        CanvasController cc = gc.canvasController;

        gc.pointLayer = global::Build.Ui("Result", t);
        Transform r = gc.pointLayer.transform;
        gc.endMessage = global::Build.Text("EndMessage", r).gameObject;
        gc.endMessage.SetActive(false);
        gc.resultLine = Animated(global::Build.Ui("ResultLine", r));
        gc.matchResultTitle = Animated(global::Build.Text("ResultTitle", r, "match result").gameObject);
        gc.matchResultTitle.SetActive(false);

        // The exp lines: win, the three deeds, the total, the double-exp stock (child 2).
        gc.pointSpaceLayer = Animated(global::Build.Ui("Points", r));
        Transform points = gc.pointSpaceLayer.transform;
        for (int i = 0; i < 4; i++)
        {
            Animated(global::Build.Text("Value", global::Build.Text("Line" + i, points).transform).gameObject);
        }
        Animated(global::Build.Text("Total", points).gameObject);
        Stock("X2Exp", points);

        // The character's exp bar (child 1's child 0), icon (3's 0), name (4) and exp (5).
        gc.characterPointsLayer = Animated(global::Build.Ui("CharacterPoints", r));
        Transform character = gc.characterPointsLayer.transform;
        global::Build.Text("Title", character, "experience");
        Bar("Fill", global::Build.Ui("ExpBar", character).transform);
        global::Build.Text("ExpLabel", character, "exp");
        global::Build.Image("Avatar", global::Build.Ui("Frame", character).transform);
        global::Build.Text("CharacterName", character);
        global::Build.Text("Exp", character);

        // The hunt points (child 2) with the double-points stock (child 4), and the battle pass badges (child 1).
        gc.hunterPointsLayer = Animated(global::Build.Ui("HuntPoints", r));
        Transform hunt = gc.hunterPointsLayer.transform;
        global::Build.Text("Title", hunt, "hunt points");
        global::Build.Image("Icon", hunt);
        Animated(global::Build.Text("Value", hunt).gameObject);
        global::Build.Text("Plus", hunt, "+");
        Stock("X2Hp", hunt);
        gc.battlepassPointsLayer = Animated(global::Build.Ui("BattlepassPoints", r));
        global::Build.Text("Title", gc.battlepassPointsLayer.transform, "badges");
        Animated(global::Build.Text("Value", gc.battlepassPointsLayer.transform).gameObject);

        gc.exitButtonLayer = global::Build.Ui("Exit", r);
        var exitGroup = gc.exitButtonLayer.AddComponent<CanvasGroup>();
        exitGroup.alpha = 0f;
        exitGroup.blocksRaycasts = false;
        global::Build.Click(global::Build.Ui("ExitButton", gc.exitButtonLayer.transform), cc.OnQuit);
        gc.pointLayer.SetActive(false);
    }

    // A booster's stock: an icon, a label, and its count (child 2).
    static void Stock(string name, Transform parent)
    {
        Transform stock = global::Build.Ui(name, parent).transform;
        global::Build.Image("Icon", stock);
        global::Build.Text("Label", stock, "x2");
        Animated(global::Build.Text("Count", stock).gameObject);
    }

    static GameObject Animated(GameObject go)
    {
        go.AddComponent<SimpleAnim>();
        return go;
    }
}
