using System.Linq;
using SleekRender;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules the match jobs rest on: the start, damage and the totem count, the perks, the cage timer and
// rescue, the result's tally and what it saves.
public class MatchRulesTests : Play
{
    [Fact]
    public void MatchStartsAfterTwentySecondsWhenNotEveryoneIsReady()
    {
        MonsterMatch(4, ready: 1);
        Run("wait 10");
        Assert.False(Game.gameStart);
        Run("wait 4");
        Assert.True(Game.gameStart && Me.GetComponent<FP_Controller>().enabled);
        NoErrors();
    }

    [Fact]
    public void HunterShotsHurtTheMonsterATenthWhileTotemsStand()
    {
        HunterMatch(0);
        var monster = Player(1001);
        Run("walk Butcher(Clone)", "face Butcher(Clone)", "wait 1", "event OnAttack");
        float hp = monster.currHp;
        Assert.InRange(1000.5f - hp, 2f, 2.8f);
        for (int i = 0; i < 5; i++)
        {
            Run("remote rpc 1 GetTotemDamage " + i + " 1000 3");
        }
        Run("face Butcher(Clone)", "wait 1", "event OnAttack");
        Assert.InRange(hp - monster.currHp, 20f, 28f);
        NoErrors();
    }

    [Fact]
    public void EachOfJamesNetsPelletsHurtsTheMonsterAlike()
    {
        HunterMatch(1);
        Run("walk Butcher(Clone)", "face Butcher(Clone)", "wait 1", "event OnAttack");
        Assert.InRange(1000.5f - Player(1001).currHp, 5 * 1.6f, 5 * 2.4f);
        NoErrors();
    }

    [Fact]
    public void FirstMatchHintsCountTheirSecondsFromTheStart()
    {
        MonsterMatch(4, ready: 1);
        Run("wait 14");
        Assert.True(Game.gameStart && Game.canvasController.tutorialInterfaceMessage.activeSelf);
        Run("wait 4.5");
        Assert.False(Game.canvasController.tutorialInterfaceMessage.activeSelf);
        NoErrors();
    }

    [Fact]
    public void AutoAimedPelletsHitABarrelAndAHitsMarkerGoes()
    {
        HunterMatch(1);
        Run("walk Barrel0", "face Barrel0", "wait 1", "event OnAttack");
        Assert.Equal(5, output.ToString().Split("[rpc] 1 GetBarrelDamage(0, ").Length - 1);
        Run("remote rpc 1001 GetDamage 5 3");
        Assert.NotNull(Find("Phantom(Clone)"));
        Run("wait 2.1");
        Assert.Null(Find("Phantom(Clone)"));
        NoErrors();
    }

    [Fact]
    public void FallingTotemsOpenTheButcherPerksInOrder()
    {
        MonsterMatch(4);
        int[] totems = Game.level.totems.Where(t => t.activeSelf).Select(t => t.GetComponent<TotemController>().totemId).ToArray();
        PerkView[] perks = Game.canvasController.perkViews;
        Run("remote rpc 1 GetTotemDamage " + totems[0] + " 1000 2");
        Assert.NotNull(Find("TotemArrow(Clone)"));
        Assert.Equal("Butcher perk 0 locked", perks[0].avatar.sprite.name);
        Run("remote rpc 1 GetTotemDamage " + totems[1] + " 1000 2");
        Assert.Equal("Butcher perk 0", perks[0].avatar.sprite.name);
        Assert.Equal("Butcher perk 1 locked", perks[1].avatar.sprite.name);
        Run("tap CanvasController.OnPerkDown 0");
        Assert.Equal("Butcher Perk0 Desc", perks[0].description.text);
        Assert.True(perks[0].discriptionPopup.activeSelf);

        Run("remote rpc 1 GetTotemDamage " + totems[2] + " 1000 2");
        Assert.Equal("Butcher perk 1", perks[1].avatar.sprite.name);
        Assert.Equal("20 sec", perks[1].timer.text);
        Run("wait 5.1");
        Assert.Equal(new[] { 2001, 3001, 4001, 5001 }.Select(v => Player(v).transform.position),
            Object.FindObjectsOfType<PhantomController>().Select(p => p.transform.position));
        Run("wait 5");
        Assert.NotNull(Find("PhantomPoof(Clone)"));

        Run("remote rpc 1 GetTotemDamage " + totems[3] + " 1000 2", "remote rpc 1 GetTotemDamage " + totems[4] + " 1000 2");
        Assert.Equal("Butcher perk 3", perks[3].avatar.sprite.name);
        Assert.Equal("30 sec", perks[3].timer.text);
        Assert.Equal(Color.red, Me.mainCamera.GetComponent<SleekRenderPostProcess>().settings.bloomTint);
        Run("wait 30");
        Assert.Equal("", perks[3].timer.text);
        NoErrors();
    }

    [Fact]
    public void HagHealsDamagedTotemsOnceHerFirstPerkOpens()
    {
        MonsterMatch(5);
        TotemController[] totems = Game.level.totems.Where(t => t.activeSelf).Select(t => t.GetComponent<TotemController>()).ToArray();
        Run("remote rpc 1 GetTotemDamage " + totems[0].totemId + " 400 2", "remote rpc 1 GetTotemDamage " + totems[1].totemId + " 1000 2", "wait 3");
        Assert.Equal(600f, totems[0].hp);
        Run("remote rpc 1 GetTotemDamage " + totems[2].totemId + " 1000 2", "wait 1.1");
        Assert.Equal(630f, totems[0].hp);
        Assert.Equal(1000f, totems[3].hp);
        Run("wait 20");
        Assert.Equal(1000f, totems[0].hp);
        NoErrors();
    }

    [Fact]
    public void KnockedHunterDiesWhenTheCageTimerRunsOutAndGetsTheLosersExp()
    {
        HunterMatch(0);
        Run("remote rpc 2001 GetDamage 200 1");
        Assert.True(Me.knocked);
        Assert.False(Me.GetComponent<FP_Controller>().canControl);
        Assert.Contains("[rpc] 1 CreateCage(", output.ToString());
        Assert.Single(Game.cages);
        Run("wait 6");
        Assert.Equal(26f / 30f, Game.canvasController.cageTimerBar.fillAmount, 2);
        Assert.DoesNotContain("CageKill", output.ToString());
        Run("wait 26.5");
        Assert.Contains("[rpc] 1 CageKill(2, \"" + Game.cages[0].cageCode + "\") -> All", output.ToString());
        Run("wait 15");
        Assert.Equal("you die", Text("EndMessage"));
        Assert.Equal("5", Text("Total"));
        Assert.Equal(5, Pref("Char_0CExp"));
        NoErrors();
    }

    [Fact]
    public void ShotCageFreesItsHunterAndARescuedHuntersNextTimerIsHalved()
    {
        HunterMatch(0, party: true);
        var bob = Player(3001);
        Run("remote rpc 3001 GetDamage 200 1", "remote rpc 1 CreateCage 0,0,-25 bobcage 3", "wait 3.5");
        Assert.True(bob.knocked);
        for (int i = 0; i < 5; i++)
        {
            Run("face Cage(Clone)", "event OnAttack");
        }
        Assert.False(bob.knocked);
        Assert.Equal(100.5f / 4f, bob.currHp);
        Assert.Equal(1, Game.countForCage);
        Assert.Empty(Game.cages);

        Run("remote rpc 2001 GetDamage 200 1");
        Run("remote rpc 1 GetCageDamage 100 " + Me.cageCodeForMyPlayer + " 3");
        Assert.False(Me.knocked);
        Assert.True(Me.GetComponent<FP_Controller>().canControl);
        Assert.Equal(25f, Me.currHp);
        Assert.Equal(1, Game.countForCage);
        Run("remote rpc 2001 GetDamage 200 1", "wait 9.5");
        Assert.Equal(0.5f, Game.canvasController.cageTimerBar.fillAmount, 1);
        NoErrors();
    }

    [Fact]
    public void HunterWinTalliesDeedsDoublesFromStocksAndCapsPoints()
    {
        Save(("X2Exp", 10), ("X2Hp", 100), ("CurrTimeHP", 20), ("CurrBP", 4998));
        HunterMatch(0);
        Run("remote rpc 1 GetTotemDamage 0 1000 2", "remote rpc 1 GetTotemDamage 1 1000 2", "remote rpc 1 GetTotemDamage 2 1000 3",
            "remote rpc 1 GetOfferingDamage 0 650 2", "remote rpc 1 GetOfferingDamage 1 650 3", "remote rpc 1001 GetDamage 5000 2", "wait 30");
        Assert.Equal("you win", Text("EndMessage"));
        Transform lines = Game.pointSpaceLayer.transform;
        Assert.Equal(new[] { "25", "20", "5", "" }, Enumerable.Range(0, 4).Select(i => lines.GetChild(i).GetChild(0).GetComponent<Text>().text));
        Assert.Equal("destroy totems", lines.GetChild(1).GetComponent<Text>().text);
        Assert.Equal("60", Text("Total"));
        Assert.Equal(60, Pref("Char_0CExp"));
        Assert.Equal(0, Pref("X2Exp"));
        Assert.Equal(40, Pref("HuntPoints"));
        Assert.Equal(80, Pref("X2Hp"));
        Assert.Equal(5000, Pref("CurrBP"));
        Assert.Equal("2", Game.battlepassPointsLayer.transform.GetChild(1).GetComponent<Text>().text);
        NoErrors();
    }
}
