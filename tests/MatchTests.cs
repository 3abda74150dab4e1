using System.Linq;
using System.Text.RegularExpressions;
using SleekRender;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The Game scene's jobs (G1-G7, G15-G19), one short test each, through the host's commands.
public class MatchTests : Play
{
    [Fact]
    public void MonsterMatchBuildsTheLevelSendsItsPoolAndStartsWhenAllAreReady()
    {
        MonsterMatch(4, ready: 3);
        Assert.Equal(PlayerController.Character.Butcher, Me.characterType);
        Assert.True(Me.photonView.isMine && Vector3.Distance(Me.transform.position, new Vector3(0f, 0f, 20f)) < 6f);
        var pool = Regex.Match(output.ToString(), @"GetLevelPool\(0, \[([\d, ]+)\], \[[\d, ]+\], \[[\d, ]+\]\) -> Others");
        int[] totems = pool.Groups[1].Value.Split(", ").Select(int.Parse).ToArray();
        Assert.Equal(5, totems.Distinct().Count());
        Assert.All(totems, id => Assert.True(Game.level.totems[id].activeSelf));
        Assert.Equal(new[] { 5, 3, 4 }, new[] { Count<TotemController>(), Count<OfferController>(), Count<BarrelController>() });
        Assert.Equal("Old Farm", Text("LevelName"));
        Assert.Equal("Old Farm map", Find("MapImage").GetComponent<Image>().sprite.name);
        Assert.False(Game.gameStart);
        Assert.Equal(0f, Game.canvases[0].alpha);

        Run("remote rpc 1 PlayerReady", "wait 1.5");
        Assert.True(Game.gameStart && Me.GetComponent<FP_Controller>().enabled);
        Assert.Equal(1f, Game.canvases[0].alpha);
        Assert.False(Game.loadingCanvas.gameObject.activeSelf);
        NoErrors();
    }

    [Fact]
    public void HunterMatchBuildsTheLevelFromTheReceivedPool()
    {
        HunterMatch(0);
        Assert.Equal(PlayerController.Character.William, Me.characterType);
        Assert.True(Vector3.Distance(Me.transform.position, new Vector3(0f, 0f, -20f)) < 6f);
        Assert.True(Enumerable.Range(0, 5).All(i => Find("Totem" + i) != null) && Find("Totem5") == null);
        Assert.True(Find("Offer2") != null && Find("Offer3") == null && Find("Barrel3") != null && Find("Barrel4") == null);
        Assert.Equal("totems left: 5", Text("DebugText"));
        Assert.Equal("Old Farm map", Find("MapImage").GetComponent<Image>().sprite.name);
        Assert.Null(Player(1001).GetComponentInChildren<Camera>());
        Assert.True(Game.gameStart && Me.GetComponent<FP_Controller>().enabled);
        NoErrors();
    }

    [Fact]
    public void HunterShotHitsATotemWithTraceCloudAndAbilityPoints()
    {
        HunterMatch(0);
        var totem = Find("Totem1").GetComponent<TotemController>();
        float ability = Me.currAbility;
        Run("face Totem1", "event OnAttack");
        float damage = 1000f - totem.hp;
        Assert.InRange(damage, 20f, 28f);
        Assert.Equal(((int)damage).ToString(), Text("Number"));
        Assert.Contains("[rpc] 2001 GetTrace(", output.ToString());
        Assert.NotNull(Find("DirtImpact(Clone)"));
        Assert.InRange(Me.currAbility - ability, 0.2f, 0.3f);
        Transform trace = Find("BulletTrace(Clone)").transform;
        Assert.InRange(Vector3.Distance(trace.position, totem.transform.position), 1f, 18f);
        Run("wait 0.5");
        Assert.True(trace == null);
        NoErrors();
    }

    [Fact]
    public void DestroyedTotemsCountDownAndPointTheHuntersToTheMonster()
    {
        HunterMatch(0);
        Run("remote rpc 1 GetTotemDamage 0 1000 3");
        Assert.Equal("totems left: 4", Text("DebugText"));
        Assert.Equal("TotemDestroyed", Text("Message"));
        Assert.Equal(0, Game.countForTotem);
        Run("remote rpc 1 GetTotemDamage 1 1000 2", "remote rpc 1 GetTotemDamage 1 1000 2");
        Assert.Equal(1, Game.countForTotem);
        Assert.Equal(3, Game.countOfTotems);
        Run("remote rpc 1 GetTotemDamage 2 1000 3", "remote rpc 1 GetTotemDamage 3 1000 3", "remote rpc 1 GetTotemDamage 4 1000 3", "wait 0.5");
        Assert.Equal("AllTotemsDestroyed", Text("Message"));
        Assert.Null(Find("Totem4"));
        Assert.Equal(1f, Find("MonsterArrow").GetComponent<CanvasGroup>().alpha);
        NoErrors();
    }

    [Fact]
    public void ShotBarrelExplodesShakesTheCameraAndStunsTheMonsterNearby()
    {
        MonsterMatch(4);
        var barrel = Game.level.barrels.First(b => b.activeSelf);
        Run("walk " + barrel.name, "remote rpc 1 GetBarrelDamage " + barrel.GetComponent<BarrelController>().barrelId + " 5");
        Assert.True(barrel == null);
        Assert.NotNull(Find("Explosion(Clone)"));
        Assert.True(Me.GetComponentInChildren<CameraShake>().enabled);
        Assert.False(Me.GetComponent<FP_Controller>().canControl);
        Assert.NotNull(Find("BodyFire(Clone)"));
        Run("wait 3.1");
        Assert.True(Me.GetComponent<FP_Controller>().canControl);
        NoErrors();
    }

    [Fact]
    public void MonsterTakesAnOfferingHuntersShootOneAndBothComeBack()
    {
        MonsterMatch(4);
        var offers = Game.level.offerings.Where(o => o.activeSelf).OrderBy(o => Vector3.Distance(o.transform.position, Me.transform.position))
            .Select(o => o.GetComponent<OfferController>()).ToArray();
        Run("walk " + offers[0].name, "wait 0.1");
        Assert.False(offers[0].can);
        Assert.Equal(1, Game.countForOffering);
        Assert.NotNull(Me.transform.Find("OfferBuff(Clone)"));
        Assert.False(offers[0].fires[0].isPlaying);

        Run("remote rpc 1 GetOfferingDamage " + offers[2].offerId + " 400 2", "remote rpc 1 GetOfferingDamage " + offers[2].offerId + " 400 2");
        Assert.False(offers[2].can);
        Assert.Equal(1, Game.countForOffering);
        Run("wait 180");
        Assert.True(offers[0].can && offers[2].can && offers[0].fires[0].isPlaying);
        Assert.Equal(650f, offers[2].hp);
        NoErrors();
    }

    [Fact]
    public void MonsterBlowsKnockAHunterDownAndTheCageKillsHim()
    {
        MonsterMatch(4);
        var bob = Player(2001);
        Run("walk William(Clone)", "face William(Clone)", "event OnAttack");
        Assert.InRange(100.5f - bob.currHp, 50f, 70f);
        Assert.False(bob.knocked);
        Run("state enter", "event OnAttack");
        Assert.True(bob.knocked);
        Assert.Equal(1, Game.countForCage);
        Run("remote rpc 1 CreateCage -4,0,-20 bobcage 2", "wait 3", "remote rpc 1 CageKill 2 bobcage");
        Assert.True(bob.die);
        Assert.Equal("Hunters left: 3", Text("HuntersLeft"));
        Assert.Equal(1, Game.countForKill);
        Run("wait 4");
        Assert.True(bob == null);
        Assert.Empty(Game.cages);
        NoErrors();
    }

    [Fact]
    public void HudShowsHpAbilityBatteryPingArrowsPartyAndMap()
    {
        HunterMatch(0, party: true);
        SystemInfo.batteryLevel = 0.1f;
        Run("remote rpc 2001 GetDamage 30 1", "remote rpc 3001 GetDamage 50 1");
        SystemInfo.batteryLevel = 1f;
        Assert.Equal(0.7f, Find("HpBar").GetComponent<Image>().fillAmount, 3);
        Assert.NotNull(Find("DamageArrow(Clone)"));
        Assert.Equal("10 %", Text("Battery"));
        Assert.Equal(Color.red, Find("BatteryBar").GetComponent<Image>().color);
        Assert.Equal("50 ms", Text("Ping"));
        Assert.Equal("Bob", Text("Nickname"));
        Assert.Equal(0.5f, Game.canvasController.partyViews[0].hpBar.fillAmount, 2);

        for (int i = 0; i < 10; i++)
        {
            Run("remote rpc 2001 GetDamage 0.1 1");
        }
        Assert.Equal(1f, Find("AbilityBar").GetComponent<Image>().fillAmount);
        Assert.Equal(1f, Find("AbilityButton").GetComponent<CanvasGroup>().alpha);

        Run("walk Totem4", "wait 0.1");
        Vector3 at = Me.transform.position;
        Assert.Equal(new Vector2(at.x * 4f, at.z * 4f).ToString(), ((RectTransform)Find("MapImage").transform).anchoredPosition.ToString());
        NoErrors();
    }

    [Fact]
    public void MatchMenuSetsShotModeAndSensitivityAndQuitsToTheMenu()
    {
        HunterMatch(0);
        Run("face Totem1", "wait 1");
        Assert.True(Me.GetComponent<FP_Controller>().aim);
        Run("click MenuButton", "click ManualShot");
        Assert.True(Find("MenuLayer") != null && Find("Shot") != null);
        Assert.False(Me.autoShot);
        Assert.Equal(0, PlayerPrefs.GetInt("AutoShot", 1));
        Game.canvasController.sensetivitySlider.value = 1.5f;
        Run("click Back");
        Assert.Null(Find("MenuLayer"));
        Assert.False(Me.GetComponent<FP_Controller>().aim);
        Run("press Shot");
        Assert.True(Me.GetComponent<FP_Controller>().aim);
        Run("release Shot");
        Assert.False(Me.GetComponent<FP_Controller>().aim);
        Assert.Equal(1.5f, PlayerPrefs.GetFloat("Sens"));
        Assert.Equal(1.5f, Me.GetComponent<FP_CameraLook>().mySensSetting);
        Assert.Equal("150", Game.canvasController.sensetivityText.text);
        Run("tap CanvasController.OnQuit", "wait 3");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        NoErrors();
    }

    [Fact]
    public void MonsterWinTalliesExpSavesPointsAndGoesBackToTheMenu()
    {
        MonsterMatch(4);
        for (int i = 0; i < 4; i++)
        {
            Run("remote rpc 1 CreateCage " + (i * 3 - 4) + ",0,-20 c" + i + " " + (i + 2));
        }
        Run("wait 3");
        for (int i = 0; i < 4; i++)
        {
            Run("remote rpc 1 CageKill " + (i + 2) + " c" + i);
        }
        Run("wait 25");
        Assert.Equal("you win", Text("EndMessage"));
        Assert.Equal(new[] { "win", "activate offerings", "hunter in cage", "kill hunter" },
            Enumerable.Range(0, 4).Select(i => Game.pointSpaceLayer.transform.GetChild(i).GetComponent<Text>().text));
        Assert.Equal("40", Game.pointSpaceLayer.transform.GetChild(3).GetChild(0).GetComponent<Text>().text);
        Assert.Equal("65", Text("Total"));
        Assert.Equal("Butcher", Text("CharacterName"));
        Assert.Equal("65 / 30", Text("Exp"));
        Assert.Equal(65, Pref("Char_4CExp"));
        Assert.InRange(Pref("HuntPoints"), 27, 35);
        Assert.InRange(Pref("CurrBP"), 5, 10);
        Assert.Equal(1f, Find("Exit").GetComponent<CanvasGroup>().alpha);
        Run("tap CanvasController.OnQuit", "wait 3");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        NoErrors();
    }

    [Fact]
    public void FirstMatchHintsAtTheStartNearbyThingsAndLateGame()
    {
        HunterMatch(0);
        Assert.True(Game.tutorial);
        Assert.Equal("TutorialStartHunter", Game.canvasController.tutorialInterfaceMessage.GetComponentInChildren<Text>().text);
        var hints = Object.FindObjectsOfType<TutorialMessageTextController>().Select(t => t.GetComponentInChildren<Text>().text).ToArray();
        Assert.Contains("TutorialBarrelHunter", hints);
        for (int i = 0; i < 5; i++)
        {
            Run("remote rpc 1 GetTotemDamage " + i + " 1000 3");
        }
        Run("wait 1");
        Assert.Equal("TutorialLateGameHunter", Game.canvasController.tutorialInterfaceMessage.GetComponentInChildren<Text>().text);
        Assert.Equal(1, Pref("TutorialHunter"));
        NoErrors();
    }

    [Fact]
    public void SmallPartsPhantomHpBarMeleeEventsAndAutoAim()
    {
        HunterMatch(0, party: true);
        Run("remote rpc 1001 GetDamage 5 3");
        var phantom = Find("Phantom(Clone)");
        Assert.Equal(Player(1001).transform.position, phantom.transform.position);

        Run("send Dummy Calculated");
        Assert.InRange(Find("Dummy").GetComponent<MOBAHealthBarPanel>().HealthBar.Value, 900f, 925f);

        Me.canAttack = false;
        Run("state enter");
        Assert.True(Me.canAttack && Me.GetComponent<FP_Controller>().attack);
        Run("state exit");
        Assert.False(Me.GetComponent<FP_Controller>().attack);

        Run("face Barrel0", "wait 1");
        Transform barrel = Find("Barrel0").transform, me = Me.transform;
        Vector3 aim = barrel.position - me.position - me.right * 0.7f;
        Assert.InRange(Vector3.Angle(me.forward, new Vector3(aim.x, 0f, aim.z)), 0f, 1f);
        Assert.InRange(Vector3.Angle(me.forward, barrel.position - me.position), 2f, 20f);
        NoErrors();
    }
}
