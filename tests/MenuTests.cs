using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The Menu scene's jobs (M1-M13), one short test each, through the host's commands.
public class MenuTests : Play
{
    static bool Shown(string name)
    {
        return Find(name) != null;
    }

    [Fact]
    public void MenuStartShowsTheSavedProgressAndConnects()
    {
        ObscuredPrefs.SetString("Nickname", "Zed");
        Save(("Soft", 500), ("Hard", 30), ("CurrCharId", 2), ("Char_2_CharSkin", 1), ("UseHP", 40), ("HPBox", 2), ("CurrBP", 250));
        Run("wait 1");
        Assert.Equal("Zed", Menu.nicknameField.text);
        Assert.Equal(new[] { "500", "30" }, new[] { Text("SoftMoney"), Text("HardMoney") });
        Assert.True(Shown("RitaMorgan Skin Veteran") && !Shown("RitaMorgan Skin Classic") && !Shown("William"));
        Assert.Equal("40/100", Text("HuntPointsCount"));
        Assert.Equal(0.4f, Find("HuntPointsFill").GetComponent<Image>().fillAmount);
        Assert.Equal("2", Text("SafeCount"));
        Assert.Equal("250/300", Text("MenuBPText"));
        Assert.Equal(0.5f, Find("MenuBPBar").GetComponent<Image>().fillAmount);
        Assert.Equal("region: eu  online: 1", Text("OnlineText"));
        NoErrors();
    }

    [Fact]
    public void SettingsAreSavedAndShownAgainAtTheNextStart()
    {
        Layer(4);
        Run("tap MenuController.OnChangeGraphics 0");
        Assert.False(Shown("FastShadow") || Shown("Dust") || Shown("Grass"));
        Assert.False(Menu.postProcess.enabled);
        Find("VolumeSlider").GetComponent<Slider>().value = 0.4f;
        Find("LanguageDropdown").GetComponent<Dropdown>().value = 1;
        Assert.Equal("40%", Text("VolumeValue"));
        Assert.Equal("ru", I2.Loc.LocalizationManager.CurrentLanguageCode);
        Run("tap MenuController.OnChangeLayer 0");
        Assert.Equal(new[] { 0, 1 }, new[] { Pref("Graph"), Pref("Language") });
        Assert.Equal(0.4f, ObscuredPrefs.GetFloat("Volume"));

        AudioListener.volume = 1f;
        Restart();
        Run("wait 1");
        Assert.Equal(0.4f, AudioListener.volume);
        Assert.Equal(0.4f, Menu.volumeSlider.value);
        Assert.Equal(1, Menu.languageDropdown.value);
        Assert.Equal(Menu.colors[0], Menu.graphicsButtons[0].GetComponent<Image>().color);
        Assert.False(Shown("FastShadow") || Shown("Grass"));
        I2.Loc.LocalizationManager.CurrentLanguageCode = "en";
        NoErrors();
    }

    [Fact]
    public void CharacterScreensShowEachCharactersPages()
    {
        Layer(1);
        Assert.Equal(new[] { "TitleLevel  1", "0 / 30", "100", "20-28" }, new[] { Text("Level"), Text("ExpValue"), Text("HpValue"), Text("DamageValue") });
        Run("tap MenuController.OnChangeCharacter 2");
        Assert.Equal(new[] { "80", "24-36" }, new[] { Text("HpValue"), Text("DamageValue") });
        Assert.True(Shown("RitaMorgan") && !Shown("William"));
        Run("tap MenuController.ChangeListOnCharacterInformationLayer 1");
        Assert.Equal(new[] { "RitaMorgan", "RitaMorgan Bio" }, new[] { Text("CharacterName"), Text("Bio") });
        Assert.False(Shown("StatsPage"));
        Run("tap MenuController.OnChangeCharacter 1");
        Assert.True(Shown("Locked") && !Shown("StartButton"));

        Run("tap MenuController.OnChangeLayer 2", "wait 1", "tap MenuController.ChangeListOnCharacterInformationLayer 3");
        Assert.True(Shown("Butcher") && Shown("MonstersLayer") && !Shown("HuntersLayer"));
        Assert.Equal("Thick Skin", Text("PerkName"));
        Run("tap MenuController.ChangeListOnCharacterInformationLayer 0");
        Assert.Equal(new[] { "1000", "50-70" }, new[] { Text("HpValue"), Text("DamageValue") });
        Assert.Equal(0.5f, Find("Rank 0").GetComponent<CanvasGroup>().alpha);
        NoErrors();
    }

    [Fact]
    public void LevelUpgradeShowsTheGainsThenSpendsExpAndSilver()
    {
        Save(("Soft", 150), ("Char_0CExp", 45));
        Layer(1);
        Assert.True(Find("UpgradeButton").GetComponent<Button>().interactable);
        Run("tap MenuController.OnUpgradeLevelButton");
        Assert.Equal(new[] { "+10", "+5%", "confirm" }, new[] { Text("HpGain"), Text("DamageGain"), Text("Confirm") });
        Assert.Equal(Menu.colors[2], Find("Rank 0").GetComponent<Image>().color);
        Assert.Equal(1, Pref("Char_0Lvl") + 1);
        Run("tap MenuController.OnUpgradeLevelButton", "wait 1");
        Assert.Equal(new[] { 2, 15, 50 }, new[] { Pref("Char_0Lvl"), Pref("Char_0CExp"), Pref("Soft") });
        Assert.Equal(new[] { "TitleLevel  2", "15 / 60", "110", "21-29", "50" },
            new[] { Text("Level"), Text("ExpValue"), Text("HpValue"), Text("DamageValue"), Text("SoftMoney") });
        Assert.Equal(1f, Find("Rank 0").GetComponent<CanvasGroup>().alpha);
        Assert.False(Find("UpgradeButton").GetComponent<Button>().interactable);
        Assert.NotNull(Find("LevelBuff(Clone)"));
        NoErrors();
    }

    [Fact]
    public void TalentsOpenOnesBecomeCurrentLockedOnesSayWhy()
    {
        Save(("Char_0Lvl", 5), ("Char_0T_2", 1));
        Layer(1);
        Run("tap MenuController.SelectTalant 1");
        Assert.Equal("YouCanChance", Text("TalentDescription"));
        Assert.False(Shown("Level"));
        Run("tap MenuController.UnselectTalant 1");
        Assert.Equal(0, Pref("Char_0CurTalant"));
        Assert.True(Shown("Level") && !Shown("TalentInformation"));

        Run("tap MenuController.SelectTalant 2");
        Assert.Equal("William TalantDesc_2", Text("TalentDescription"));
        Run("tap MenuController.UnselectTalant 2");
        Assert.Equal(2, Pref("Char_0CurTalant"));
        Assert.Equal(Menu.colors[1], Find("Talent 0").GetComponent<Image>().color);

        Save(("Char_0Lvl", 1));
        Restart();
        Layer(1);
        Run("tap MenuController.SelectTalant 1");
        Assert.Equal("YouCanUpgrade", Text("TalentDescription"));
        NoErrors();
    }

    [Fact]
    public void SkinIsPreviewedBoughtWithSilverEquippedAndLeft()
    {
        Save(("Soft", 400));
        Layer(1);
        Run("tap MenuController.ChangeListOnCharacterInformationLayer 2", "tap MenuController.OnSkinButton 1");
        Assert.True(Shown("William Skin Veteran") && !Shown("William Skin Classic"));
        Assert.Equal(new[] { "William Skin Veteran", "BuyItem?", "x 300" }, new[] { Text("SkinName"), Text("Question"), Text("Price") });
        Assert.False(Shown("SkinsPage"));
        Run("tap MenuController.OnBuyItem false", "wait 2");
        Assert.Equal(new[] { 100, 1, 1 }, new[] { Pref("Soft"), Pref("Char_0_CharSkin_O1"), Pref("Char_0_CharSkin") });
        Assert.Equal(new[] { "TitleEquipped", "100" }, new[] { Text("Status"), Text("SoftMoney") });
        Assert.False(Shown("BuySoft"));
        Run("tap MenuController.OnBackFromSkinInformationLayer");
        Assert.True(Shown("SkinsPage") && !Shown("SkinInformation") && Shown("William Skin Veteran"));
        NoErrors();
    }

    [Fact]
    public void BattlePassOpensTheCurrentPageSwipesAndClaimsSimpleAndGoldPrizes()
    {
        Save(("CurrBP", 650));
        Layer(5);
        Transform content = Menu.contentParent;
        Assert.Equal(new[] { "TitlePage 2", "650", "600 badges" }, new[] { Text("PageText"), Text("TrophiesText"), Text("Label") });
        Assert.Equal(0.1f, Menu.battlepassBar.fillAmount, 3);
        Transform simple = content.GetChild(1).GetChild(0).GetChild(0).GetChild(0);
        Assert.True(simple.GetChild(3).gameObject.activeSelf && simple.GetComponent<Button>().enabled);
        Assert.False(content.GetChild(1).GetChild(0).GetChild(1).GetChild(0).GetComponent<Button>().enabled);
        Assert.Equal(0.5f, content.GetChild(2).GetChild(0).GetComponent<CanvasGroup>().alpha);

        Run("tap MenuController.OnDownSlider");
        content.localPosition = new Vector3(-80f, 0f, 0f);
        Run("wait 0.1");
        Assert.Equal("TitlePage 3", Text("PageText"));
        Run("tap MenuController.OnDownSlider");
        content.localPosition = new Vector3(80f, 0f, 0f);
        Run("wait 0.1");
        Assert.Equal("TitlePage 2", Text("PageText"));

        simple = content.GetChild(1).GetChild(0).GetChild(0).GetChild(0);
        simple.GetComponent<Button>().onClick.Invoke();
        Run("wait 1.5");
        Assert.Equal(new[] { 50, 1 }, new[] { Pref("X2Exp"), Pref("BPgetcontent_Simple_id 5") });
        Assert.True(content.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetChild(4).gameObject.activeSelf);

        Save(("BPSeason1", 1));
        Run("tap MenuController.OpenPage 1");
        Assert.Equal(1f, content.GetChild(2).GetChild(0).GetComponent<CanvasGroup>().alpha);
        content.GetChild(2).GetChild(0).GetChild(0).GetChild(0).GetComponent<Button>().onClick.Invoke();
        Assert.Equal(new[] { 200, 1 }, new[] { Pref("Soft"), Pref("BPgetcontent_Gold_id 5") });
        NoErrors();
    }

    [Fact]
    public void MatchHuntPointsFlyIntoTheBarAndTheTimedPointsRefill()
    {
        Save(("HuntPoints", 30));
        Run("wait 1", "tap HuntPointsTimeReward.GetHP");
        Assert.Equal(new[] { "+30", "70/100" }, new[] { Text("HuntPointsText(Clone)"), Text("TimeHuntPoints") });
        Assert.Equal(new[] { 0, 70 }, new[] { Pref("HuntPoints"), Pref("CurrTimeHP") });
        Assert.Equal(6, Object.FindObjectsOfType<HuntPointsController>().Length);
        Run("wait 4");
        Assert.Equal("30/100", Text("HuntPointsCount"));
        Assert.Equal(0.3f, Find("HuntPointsFill").GetComponent<Image>().fillAmount, 3);
        Assert.Empty(Object.FindObjectsOfType<HuntPointsController>());

        Save(("HuntPoints", 20));
        Run("wait 600", "tap HuntPointsTimeReward.GetHP", "wait 4");
        Assert.Equal(100, Pref("CurrTimeHP"));
        Assert.Equal(new[] { "100/100", "50/100" }, new[] { Text("TimeHuntPoints"), Text("HuntPointsCount") });
        NoErrors();
    }

    [Fact]
    public void SafeOpensInFourTapsAndItsLootIsAppliedAndShown()
    {
        Save(("HPBox", 2));
        Run("wait 1", "tap MenuController.GetCaseEnvironment false");
        Assert.Equal(0.3f, Time.timeScale);
        Assert.NotNull(Find("SimpleSafe(Clone)"));
        Transform loot = Menu.lootView.transform;
        for (int i = 0; i < 2; i++)
        {
            Run("tap MenuController.OnOpenSimpleCaseButton", "wait 0.3");
            Assert.False(loot.GetChild(0).gameObject.activeSelf);
        }
        Run("tap MenuController.OnOpenSimpleCaseButton", "wait 1.5");
        string[] shown = Enumerable.Range(0, 3).Select(i => loot.GetChild(i).GetChild(0).GetComponent<Text>().text + " " + loot.GetChild(i).GetChild(2).GetComponent<Text>().text).ToArray();
        Assert.Equal(new[] { "Silver +66", "William Power +14", "Silver +258" }, shown);
        Assert.Equal(new[] { 324, 14, 2 }, new[] { Pref("Soft"), Pref("Char_0CExp"), Pref("HPBox") });
        Assert.True(Menu.simpleCaseOpenButton.activeSelf);
        Run("tap MenuController.OnOpenSimpleCaseButton", "wait 3");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1, Pref("HPBox"));
        Assert.Null(Find("SimpleSafe(Clone)"));
        Assert.False(loot.GetChild(0).gameObject.activeSelf);
        Assert.Equal("324", Text("SoftMoney"));
        NoErrors();
    }

    [Fact]
    public void WatchingTheRewardedAdGivesAnotherSafe()
    {
        Save(("HPBox", 1));
        Run("wait 1", "tap MenuController.GetCaseEnvironment false", "tap MenuController.OnOpenSimpleCaseButton", "wait 0.3",
            "tap MenuController.OnOpenSimpleCaseButton", "wait 0.3", "seed 0", "tap MenuController.OnOpenSimpleCaseButton", "wait 1.5");
        Assert.True(Menu.adButton.activeSelf);
        Run("tap MenuController.AdShow", "wait 3");
        Assert.Contains("[ad] rewardedVideo finished", output.ToString());
        Assert.Equal(1, Pref("HPBox"));
        Assert.True(Shown("SafeButton"));
        Assert.Null(Find("SimpleSafe(Clone)"));
        NoErrors();
    }

    [Fact]
    public void PlaySearchesJoinsCancelsAndAMonstersFullRoomLoadsTheMatch()
    {
        Run("click StartButton", "wait 0.3", "click CancelButton", "wait 2");
        Assert.DoesNotContain("OnPhotonRandomJoinFailed", output.ToString());
        Run("wait 1", "tap MenuController.OnStart", "wait 1");
        Assert.Equal("room search...", Text("WaitingText"));
        Assert.True(Shown("CancelButton"));
        Run("remote room Mon 5", "wait 0.5");
        Assert.Equal("players: 2/5", Text("WaitingText"));
        Run("remote join Bob");
        Assert.Equal("players: 3/5", Text("WaitingText"));
        Run("tap MenuController.OnCancelStart", "wait 1");
        Assert.False(PhotonNetwork.inRoom);
        Assert.Equal(0f, Menu.waitingCanvas.alpha);
        Assert.Equal("region: eu  online: 3", Text("OnlineText"));

        Run("tap MenuController.OnChangeCharacter 4", "tap MenuController.OnStart", "wait 2");
        Assert.Equal("players: 1/5", Text("WaitingText"));
        Run("remote join A", "remote join B", "remote join C");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Run("remote join D");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        NoErrors();
    }

    [Fact]
    public void FeedbackMailAndCommunityPageOpenTheirAddresses()
    {
        Run("wait 1", "tap MenuController.SendEmail", "tap MenuController.OpenVKPage");
        Assert.Contains("[open-url] mailto:feedback@studio.example?subject=Talrotia%20Hunt%20Feedback%20v%3A1.0%20from%20Device%20_%20Model&body=", output.ToString());
        Assert.Contains("[open-url] https://community.example/gamepage", output.ToString());
        NoErrors();
    }

    [Fact]
    public void MenuAmbienceMovesTheCameraCharacterFanAndLight()
    {
        Assert.True(Find("Ambience").GetComponent<AudioSource>().isPlaying);
        RenderSettings.fog = true;
        Run("wait 0.1");
        Transform camera = Find("Main Camera").transform, fan = Find("Ceiling Fan").transform, william = Find("William").transform;
        Light lamp = Find("Lamp").GetComponent<Light>();
        float light = lamp.intensity, turn = fan.eulerAngles.y;
        Run("tilt 0.5,0.25,0", "axis X 2", "wait 1", "axis X 0");
        Assert.InRange(camera.eulerAngles.x, 0.6f, 0.8f);
        Assert.InRange(camera.eulerAngles.y, 1.8f, 2.1f);
        Assert.Equal(120f, william.eulerAngles.y, 1);
        Assert.Equal(turn + 90f, fan.eulerAngles.y, 1);
        Assert.NotEqual(light, lamp.intensity);
        Assert.InRange(lamp.intensity, 0f, 6f);
        Assert.True(RenderSettings.fog);
        RenderSettings.fog = false;
        NoErrors();
    }
}
