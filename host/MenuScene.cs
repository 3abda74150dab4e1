using System.Collections.Generic;
using NiobiumStudios;
using SleekRender;
using taecg.tools.mobileFastShadow;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The "Menu" scene as Unity's editor would hold it: the objects the menu's scripts look up or bind,
// with every reference filled in and every button bound to the method the scene calls. Game data in MenuData.
static class MenuScene
{
    public static void Build()
    {
        // ---- the world: camera, characters, the safe's spot, lights and sound ----
        var cameraObj = Obj("Main Camera");
        cameraObj.tag = "MainCamera";
        cameraObj.AddComponent<Camera>();
        cameraObj.AddComponent<CameraMenu>().rotAngle = new Vector2(4, 3);
        cameraObj.AddComponent<CameraFogger>();
        var cameraSettings = ScriptableObject.CreateInstance<SleekRenderSettings>();
        var postProcess = cameraObj.AddComponent<SleekRenderPostProcess>();
        postProcess.settings = cameraSettings;
        // The loot's shine particles sit under the camera (MenuController places them from screen points).
        var lootShine = new GameObject[3];
        for (int i = 0; i < lootShine.Length; i++)
        {
            lootShine[i] = Particles("LootShine " + i, cameraObj.transform, 0, false);
        }

        var fastShadows = Add<MobileFastShadow>("FastShadow");
        var lamp = Add<Light>("Lamp");
        lamp.gameObject.AddComponent<FlickeringLight>().flickeringLight = lamp;
        Add<MC_AutoRotate>("Ceiling Fan").rotation = new Vector3(0, 90, 0);
        var ambience = Add<AudioSource>("Ambience");
        ambience.gameObject.AddComponent<MyAudioController>().clips = new[] { Clip("ambience wind"), Clip("ambience crows") };
        // Graphics: level 1 and 2 show the low settings' objects, only level 2 the medium ones.
        var lowGraph = new[] { Particles("Dust", null, 0, true) };
        var mediumGraph = new[] { Obj("Grass"), Obj("Extra Props") };

        var characters = new GameObject[MenuData.Names.Length];
        var charactersRoot = Obj("Characters").transform;
        for (int i = 0; i < characters.Length; i++)
        {
            characters[i] = Obj(MenuData.Names[i], charactersRoot);
            characters[i].SetActive(false);
        }

        var safeSpot = Obj("SafeSpot").transform;
        var boxShine = Particles("BoxShine", safeSpot, 1, false);
        var boxOpen = Particles("BoxOpen", safeSpot, 1, false);
        var interfaceSource = Add<AudioSource>("InterfaceAudio");
        var caseSource = Add<AudioSource>("CaseAudio");

        // ---- the menu's canvas (MenuController; the battle pass content finds it by its tag) ----
        var canvas = Ui("MenuCanvas");
        canvas.tag = "GameController";
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasGroup>();
        var menu = canvas.AddComponent<MenuController>();
        var ct = canvas.transform;

        menu.charactersSettings = MenuData.Characters(characters);
        menu.expCap = MenuData.ExpCap;
        menu.levelCosts = MenuData.LevelCosts;
        menu.battlepassContent = MenuData.Battlepass();
        menu.lootContainer = MenuData.SafeLoot();
        menu.colors = new[] { new Color(1f, 0.6f, 0.1f), Color.white, new Color(0.3f, 0.9f, 0.3f) };
        menu.skinQualityColors = new[] { Color.gray, new Color(0.2f, 0.5f, 1f), new Color(0.6f, 0.2f, 0.9f), new Color(1f, 0.8f, 0.1f) };
        menu.version = "1.0";
        menu.countOfPlayers = 5;
        menu.characters = characters;
        menu.cameraSettings = cameraSettings;
        menu.postProcess = postProcess;
        menu.fastShadows = fastShadows;
        menu.lowGraphSettings = lowGraph;
        menu.mediumGraphSettings = mediumGraph;
        menu.lootShineParticles = lootShine;
        menu.boxShineParticle = boxShine;
        menu.boxOpenParticle = boxOpen;
        menu.simpleCaseParent = safeSpot;
        menu.caseMaterial = global::Build.Material("safe");
        menu.interfaceSource = interfaceSource;
        menu.interfaceAudioClips = new[] { Clip("click"), Clip("coins") };
        menu.caseSource = caseSource;
        menu.caseClips = new[] { Clip("safe open"), Clip("safe knock 1"), Clip("safe knock 2") };
        menu.levelBuff = Prefab("LevelBuff");
        menu.levelBuff.AddComponent<ParticleSystem>();
        menu.levelBuff.AddComponent<destroyMe>().deathtimer = 2;
        menu.simpleCasePrefab = SafePrefab("SimpleSafe");
        menu.bigCasePrefab = SafePrefab("BigSafe");

        menu.nicknameField = Ui("Nickname", ct).AddComponent<InputField>();
        menu.softMoney = Text("SoftMoney", ct);
        menu.hardMoney = Text("HardMoney", ct);
        menu.onlineText = Text("OnlineText", ct, "connecting...");

        // layers: 0 main, 1 hunters, 2 monsters, 3 store, 4 settings, 5 battle pass; only the main one shows at start.
        string[] layerNames = { "MainLayer", "HuntersLayer", "MonstersLayer", "StoreLayer", "SettingsLayer", "BattlepassLayer" };
        menu.layers = new CanvasGroup[layerNames.Length];
        for (int i = 0; i < layerNames.Length; i++)
        {
            menu.layers[i] = Add<CanvasGroup>(layerNames[i], ct);
            if (i > 0)
            {
                menu.layers[i].alpha = 0;
                menu.layers[i].gameObject.SetActive(false);
            }
        }

        // the tabs that open layers 0, 1, 2 and 4
        var tabs = Ui("Tabs", ct).transform;
        Click(Image("MainTab", tabs).gameObject, () => menu.OnChangeLayer(0));
        Click(Image("HuntersTab", tabs).gameObject, () => menu.OnChangeLayer(1));
        Click(Image("MonstersTab", tabs).gameObject, () => menu.OnChangeLayer(2));
        Click(Image("SettingsTab", tabs).gameObject, () => menu.OnChangeLayer(4));

        // main layer: the battle pass button with its bar and next prize
        var bpButton = Image("BattlepassButton", menu.layers[0].transform);
        Click(bpButton.gameObject, () => menu.OnChangeLayer(5));
        menu.menuBPBar = Image("MenuBPBar", bpButton.transform);
        menu.menuBPText = Text("MenuBPText", bpButton.transform);
        menu.menuBPnextContent = Image("MenuBPNext", bpButton.transform);
        Text("NextLevel", menu.menuBPnextContent.transform);
        menu.newContentMessage = Text("NewContent", bpButton.transform, "new!").gameObject;

        // the start button (shown on the main and character layers), the hunt points of the next match on it
        menu.startButton = Add<CanvasGroup>("StartButton", ct);
        Click(menu.startButton.gameObject, menu.OnStart);
        menu.hunterPointsOnStartButtonIcon = (RectTransform)Ui("HuntPointsIcon", menu.startButton.transform).transform;
        menu.timeHuntPointsText = Text("TimeHuntPoints", menu.startButton.transform);
        menu.timeHuntPointsText.gameObject.AddComponent<SimpleAnim>();

        // character layers: the characters' buttons and their information layer
        menu.charactersButtons = new GameObject[characters.Length];
        menu.characterInformationLayers = new GameObject[2];
        for (int layer = 0; layer < 2; layer++)
        {
            Transform lt = menu.layers[layer + 1].transform;
            var buttons = Ui(layer == 0 ? "HunterButtons" : "MonsterButtons", lt).transform;
            for (int id = layer * 4; id < (layer == 0 ? 4 : characters.Length); id++)
            {
                int charId = id;
                menu.charactersButtons[id] = Image(MenuData.Names[id] + " Button", buttons).gameObject;
                Click(menu.charactersButtons[id], () => menu.OnChangeCharacter(charId));
            }
            menu.characterInformationLayers[layer] = InformationLayer(layer == 0 ? "HunterInformation" : "MonsterInformation", lt, menu);
        }

        // settings layer
        Transform settings = menu.layers[4].transform;
        string[] graphics = { "Low", "Medium", "High" };
        menu.graphicsButtons = new GameObject[graphics.Length];
        for (int i = 0; i < graphics.Length; i++)
        {
            int level = i;
            menu.graphicsButtons[i] = Image("Graphics " + graphics[i], settings).gameObject;
            Click(menu.graphicsButtons[i], () => menu.OnChangeGraphics(level));
        }
        menu.languageDropdown = Ui("LanguageDropdown", settings).AddComponent<Dropdown>();
        menu.languageDropdown.AddOptions(new List<string>
            { "English", "Русский", "Español", "Français", "Tiếng Việt", "Deutsch", "한국어", "Indonesia", "ไทย", "Türkçe", "繁體中文", "简体中文" });
        menu.languageDropdown.onValueChanged.AddListener(i => menu.OnChangeLanguage());
        menu.volumeSlider = Ui("VolumeSlider", settings).AddComponent<Slider>();
        menu.volumeSlider.minValue = 0;
        menu.volumeSlider.maxValue = 1;
        menu.volumeSlider.onValueChanged.AddListener(v => menu.OnChangeVolume());
        menu.volumeValueText = Text("VolumeValue", settings);
        Click(Image("MailButton", settings).gameObject, menu.SendEmail);
        Click(Image("CommunityButton", settings).gameObject, menu.OpenVKPage);

        // battle pass layer: page title and dots, badges bar, the page's three rows of five slots
        Transform bp = menu.layers[5].transform;
        menu.pageText = Text("PageText", bp);
        var dots = Ui("PageDots", bp).transform;
        menu.pageDots = new GameObject[10];
        for (int i = 0; i < menu.pageDots.Length; i++)
        {
            int page = i;
            menu.pageDots[i] = Image("Dot " + i, dots).gameObject;
            menu.pageDots[i].AddComponent<CanvasGroup>();
            Click(menu.pageDots[i], () => menu.OpenPage(page));
        }
        menu.battlepassBar = Image("BattlepassBar", bp);
        menu.trophiesBattlepassText = Text("TrophiesText", bp);
        var pages = Ui("Pages", bp);
        pages.AddComponent<ScrollRect>().horizontal = false;
        // a finger down on the pages lets them slide; a slide past 70 turns the page
        Trigger(pages, EventTriggerType.PointerDown, menu.OnDownSlider);
        Trigger(pages, EventTriggerType.PointerUp, menu.OnUpSlider);
        menu.contentParent = Ui("Content", pages.transform).transform;
        string[] rows = { "Costs", "Simple", "Gold" };
        foreach (string r in rows)
        {
            var row = Ui("Row", Ui(r, menu.contentParent).transform);
            for (int i = 0; i < 5; i++)
            {
                var slot = Ui(r + " " + i, row.transform);
                if (r == "Costs")
                {
                    Text("Label", slot.transform).gameObject.AddComponent<CanvasGroup>().alpha = 0.5f;   // dim until reached (OpenPage)
                }
            }
            if (r == "Gold")
            {
                // locked until the gold pass (BPSeason1) is bought
                var locked = row.AddComponent<CanvasGroup>();
                locked.alpha = 0.5f;
                locked.blocksRaycasts = false;
            }
        }
        menu.simpleContentPrefab = ContentPrefab("SimpleContent");
        menu.goldContentPrefab = ContentPrefab("GoldContent");

        // the safes' layer: shown over the main layer; child 0 (hunt points bar and safe button) hides while a prize shows
        menu.boxCanvasGroup = Add<CanvasGroup>("BoxLayer", ct);
        menu.boxCanvasGroup.ignoreParentGroups = true;
        Transform box = menu.boxCanvasGroup.transform;
        var mainBox = Ui("MainBox", box).transform;

        var hp = Ui("HuntPointsBar", mainBox).transform;
        Image("HuntPointsFill", Ui("Bar", hp).transform).fillAmount = 0;
        Image("Icon", hp);
        Text("HuntPointsCount", hp, "0/100");
        Ui("Target", hp);
        menu.hunterPointsParent = hp;
        menu.hunterPointsPrefab = Prefab("HuntPoint", true);
        menu.hunterPointsPrefab.AddComponent<Image>();
        menu.hunterPointsPrefab.AddComponent<SimpleAnim>();
        menu.hunterPointsPrefab.AddComponent<HuntPointsController>();
        menu.hunterPointsText = Prefab("HuntPointsText", true);
        menu.hunterPointsText.AddComponent<Text>();
        menu.hunterPointsText.AddComponent<destroyMe>().deathtimer = 2;

        var safeButton = Image("SafeButton", mainBox);
        Click(safeButton.gameObject, () => menu.GetCaseEnvironment(false));
        Image("Icon", safeButton.transform).gameObject.AddComponent<SimpleAnim>();
        Text("SafeCount", Ui("Counter", safeButton.transform).transform);
        menu.simpleCaseButton = safeButton.gameObject;

        // the timed hunt points: 100 to spend, back to 100 when the timed reward is claimed
        var timer = Ui("HuntPointsTimer", mainBox);
        var timed = timer.AddComponent<TimedRewards>();
        timed.waitSeconds = 600; // ten minutes between two refills
        var rewardInterface = timer.AddComponent<TimedRewardsInterface>();
        rewardInterface.timedRewards = timed;
        var hpReward = timer.AddComponent<HuntPointsTimeReward>();
        hpReward.timerText = Text("Timer", timer.transform);
        hpReward.timedReward = timed;
        hpReward.rewardInterface = rewardInterface;
        hpReward.menuController = menu;
        timed.onClaimPrize.AddListener(hpReward.AddHuntPoints);
        menu.hpReward = hpReward;
        // a tap on the bar brings in the hunt points earned in matches
        Click(hp.gameObject, hpReward.GetHP);

        menu.simpleCaseOpenButton = Image("OpenSafeButton", box).gameObject;
        Click(menu.simpleCaseOpenButton, menu.OnOpenSimpleCaseButton);
        menu.simpleCaseOpenButton.SetActive(false);
        var lootView = Ui("LootView", box);
        for (int i = 0; i < 3; i++)
        {
            var loot = Ui("Loot " + i, lootView.transform);
            loot.AddComponent<SimpleAnim>().startDelay = 0.4f * i;
            Text("LootTitle", loot.transform);
            Image("Icon", Ui("Frame", loot.transform).transform);
            Text("LootValue", loot.transform);
            Text("LevelUp", loot.transform, "level up!").gameObject.SetActive(false);
            loot.transform.localScale = new Vector3(0, 1, 1);
            loot.SetActive(false);
        }
        menu.lootView = lootView;
        menu.adButton = Image("AdButton", box).gameObject;
        Click(menu.adButton, menu.AdShow);
        menu.adButton.AddComponent<SimpleAnim>();
        menu.adButton.SetActive(false);

        // ---- waiting for a match, and the loading view ----
        var waiting = Ui("WaitingCanvas");
        waiting.AddComponent<Canvas>();
        menu.waitingCanvas = waiting.AddComponent<CanvasGroup>();
        menu.waitingCanvas.alpha = 0;
        menu.waitingCanvas.blocksRaycasts = false;
        menu.waitingText = Text("WaitingText", waiting.transform, "room search...");
        menu.cancelStartButton = Image("CancelButton", waiting.transform).gameObject;
        Click(menu.cancelStartButton, menu.OnCancelStart);
        menu.cancelStartButton.SetActive(false);
        var loading = Ui("LoadingView");
        loading.AddComponent<Canvas>();
        menu.loadingView = loading.AddComponent<CanvasGroup>();
        menu.loadingView.alpha = 0;
    }

    // A character's information layer, children at the indexes MenuController reads:
    // 0 stats page, 1 bio page, 2 skins page, 3-5 their tabs, 6 skin information, 7 perks tab, 8 perks page, 9 locked.
    static GameObject InformationLayer(string name, Transform parent, MenuController menu)
    {
        var layer = Ui(name, parent);
        Transform t = layer.transform;

        // 0 stats: 0 level, 1 exp bar, 2 hp, 3 damage, 4 ultimate ranks, 5-7 talents, 8 upgrade button, 9 talent information
        Transform stats = Ui("StatsPage", t).transform;
        Text("Level", stats);
        Transform exp = Ui("Exp", stats).transform;
        Image("ExpFill", exp);
        Text("ExpValue", exp);
        Stat("Hp", stats);
        Stat("Damage", stats);
        Transform ranks = Ui("UltimateRanks", stats).transform;
        for (int i = 0; i < 5; i++)
        {
            var rank = Image("Rank " + i, ranks).gameObject;
            rank.AddComponent<CanvasGroup>();
            rank.AddComponent<SimpleAnim>();
        }
        for (int i = 0; i < 3; i++)
        {
            // held: the talent's information; let go: an open one becomes current
            int id = i;
            var talent = Image("Talent " + i, stats).gameObject;
            Trigger(talent, EventTriggerType.PointerDown, () => menu.SelectTalant(id));
            Trigger(talent, EventTriggerType.PointerUp, () => menu.UnselectTalant(id));
            talent.AddComponent<CanvasGroup>();
            Image("Icon", Ui("Frame", talent.transform).transform);
        }
        var upgrade = Image("UpgradeButton", stats).gameObject;
        Click(upgrade, menu.OnUpgradeLevelButton);
        upgrade.AddComponent<CanvasGroup>();
        Text("Label", upgrade.transform, "upgrade");
        Text("Cost", upgrade.transform);
        Image("SilverIcon", upgrade.transform);
        Text("Confirm", upgrade.transform, "confirm").gameObject.SetActive(false);
        var talentInfo = Ui("TalentInformation", stats);
        Text("TalentName", talentInfo.transform);
        Text("TalentDescription", talentInfo.transform);
        talentInfo.SetActive(false);

        // 1 bio: 0 avatar, 1 name, 2 scroll view with the biography
        var bio = Ui("BioPage", t);
        Image("Avatar", bio.transform);
        Text("CharacterName", bio.transform);
        Text("Bio", Ui("Content", Ui("Viewport", Ui("Scroll", bio.transform).transform).transform).transform);
        bio.SetActive(false);

        // 2 skins: character, weapon and special groups, each 0 title, 1 three skin buttons (1 frame, 0 icon)
        var skins = Ui("SkinsPage", t);
        Transform groups = Ui("Groups", skins.transform).transform;
        string[] kinds = { "CharacterSkins", "WeaponSkins", "SpecialSkins" };
        for (int k = 0; k < kinds.Length; k++)
        {
            Transform group = Ui(kinds[k], groups).transform;
            Text("Title", group, kinds[k]);
            Transform buttons = Ui("Buttons", group).transform;
            for (int i = 0; i < 3; i++)
            {
                int buttonId = k * 3 + i;
                var skin = Image("Skin " + i, buttons).gameObject;
                Click(skin, () => menu.OnSkinButton(buttonId));
                Ui("Back", skin.transform);
                Image("Icon", Ui("Frame", skin.transform).transform);
            }
        }
        skins.SetActive(false);

        // 3-5 the tabs of pages 0-2
        string[] pageTabs = { "StatsTab", "BioTab", "SkinsTab" };
        for (int i = 0; i < pageTabs.Length; i++)
        {
            int page = i;
            Click(Image(pageTabs[i], t).gameObject, () => menu.ChangeListOnCharacterInformationLayer(page));
        }

        // 6 skin information: 0 name, 1 quality frame with the icon, 2 effect, 3 question, 4 back, 5 actions
        var skinInfo = Ui("SkinInformation", t);
        Transform si = skinInfo.transform;
        Text("SkinName", si);
        Image("Icon", Ui("Frame", Image("Quality", si).transform).transform);
        Text("SkinEffect", si);
        Text("Question", si);
        Click(Image("BackButton", si).gameObject, menu.OnBackFromSkinInformationLayer);
        Transform actions = Ui("Actions", si).transform;
        foreach (string buy in new[] { "BuySoft", "BuyHard" })
        {
            bool hard = buy == "BuyHard";
            var b = Image(buy, actions).gameObject;
            Click(b, () => menu.OnBuyItem(hard));
            b.AddComponent<CanvasGroup>();
            Text("Price", b.transform);
            b.SetActive(false);
        }
        Text("Status", actions).gameObject.SetActive(false);
        var equip = Image("EquipButton", actions).gameObject;
        Click(equip, menu.OnEquipSkin);
        equip.SetActive(false);
        skinInfo.SetActive(false);

        // 7 perks tab, 8 perks page: 0 title, 1 four perks (0 frame with the icon, 1 description, 2 name)
        Click(Image("PerksTab", t).gameObject, () => menu.ChangeListOnCharacterInformationLayer(3));
        var perks = Ui("PerksPage", t);
        Text("Title", perks.transform, "perks");
        Transform list = Ui("Perks", perks.transform).transform;
        for (int i = 0; i < 4; i++)
        {
            Transform perk = Ui("Perk " + i, list).transform;
            Image("Icon", Ui("Back", Ui("Frame", perk).transform).transform);
            Text("PerkDescription", perk);
            Text("PerkName", perk);
        }
        perks.SetActive(false);

        // 9 shown instead of the pages while the character is locked
        Text("Locked", t, "unlock it in the battle pass").gameObject.SetActive(false);
        return layer;
    }

    // A stat line: 0 its value, 1 the gain the next level brings (shown by the first upgrade tap).
    static void Stat(string name, Transform parent)
    {
        Transform stat = Ui(name, parent).transform;
        Text(name + "Value", stat).gameObject.AddComponent<SimpleAnim>();
        var gain = Text(name + "Gain", stat).gameObject;
        gain.AddComponent<SimpleAnim>();
        gain.transform.localScale = Vector3.zero;
        gain.SetActive(false);
    }

    // A battle pass prize: 0 icon, 1 name, 2 info, 3 "claim" mark, 4 "claimed" mark; its button is enabled when claimable.
    static GameObject ContentPrefab(string name)
    {
        var content = Prefab(name, true);
        content.AddComponent<Image>();
        content.AddComponent<Button>().enabled = false;
        content.AddComponent<SimpleAnim>();
        content.AddComponent<BattlepassContentContainer>();
        Image("Icon", content.transform);
        Text("PrizeName", content.transform);
        Text("PrizeInfo", content.transform);
        Ui("Claim", content.transform).SetActive(false);
        Ui("Claimed", content.transform).SetActive(false);
        return content;
    }

    // A safe: its animator steps through the opening; it pops (SimpleAnim scale) at each tap.
    static GameObject SafePrefab(string name)
    {
        var safe = Prefab(name);
        safe.AddComponent<Animator>();
        safe.AddComponent<SimpleAnim>().animType = SimpleAnim.Type.scale;
        return safe;
    }

    // A particle effect with `children` particle systems under it.
    static GameObject Particles(string name, Transform parent, int children, bool active)
    {
        var go = Obj(name, parent);
        go.AddComponent<ParticleSystem>();
        for (int i = 0; i < children; i++)
        {
            Obj(name + " sparks", go.transform).AddComponent<ParticleSystem>();
        }
        go.SetActive(active);
        return go;
    }

    // A prefab (kept out of the scene); a UI prefab is a RectTransform object held under it.
    static GameObject Prefab(string name, bool ui = false)
    {
        var holder = Engine.NewPrefab(name);
        return ui ? Ui(name, holder.transform) : holder;
    }

    static void Click(GameObject go, UnityEngine.Events.UnityAction onClick)
    {
        global::Build.Click(go, onClick);
    }

    static void Trigger(GameObject go, EventTriggerType type, UnityEngine.Events.UnityAction call)
    {
        global::Build.Trigger(go, type, call);
    }

    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        return global::Build.Add<T>(name, parent);
    }

    static GameObject Obj(string name, Transform parent = null)
    {
        return global::Build.Obj(name, parent);
    }

    static GameObject Ui(string name, Transform parent = null)
    {
        return global::Build.Ui(name, parent);
    }

    static Text Text(string name, Transform parent, string text = "")
    {
        return global::Build.Text(name, parent, text);
    }

    static Image Image(string name, Transform parent)
    {
        return global::Build.Image(name, parent);
    }

    static AudioClip Clip(string name)
    {
        return global::Build.Clip(name);
    }
}
