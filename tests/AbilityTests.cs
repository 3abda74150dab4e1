using System.Linq;
using SleekRender;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The abilities (G8-G14): each character's, with its talent, as the ability button and the animation events start them.
public class AbilityTests : Play
{
    static float[] Hp(params int[] views)
    {
        return views.Select(v => Player(v).currHp).ToArray();
    }

    [Fact]
    public void WilliamDrawsASecondPistolThatShootsThenHolstersIt()
    {
        HunterMatch(0);
        Transform pistol = Me.abilityWeapon[0].body.transform;
        Run("tap CanvasController.OnUseAbility");
        Assert.Equal("LeftHand", pistol.parent.name);
        Assert.InRange(Me.currAbility, 0f, 0.1f);
        Run("face Totem1", "event OnLeftAttack");
        Assert.InRange(Find("Totem1").GetComponent<TotemController>().hp, 972f, 980f);
        Assert.Equal("William Special0", Find("MuzzleFlash(Clone)").transform.parent.parent.name);
        Assert.Same(pistol.gameObject, Me.abilityWeapon[0].body);
        Run("wait 8");
        Assert.Equal("Back", pistol.parent.name);
        NoErrors();
    }

    [Fact]
    public void WilliamsChargedShotAddsDamageForFiveSeconds()
    {
        Save(("Char_0CurTalant", 1));
        HunterMatch(0);
        Run("tap CanvasController.OnUseAbility");
        Assert.Equal(new[] { 26f, 34f }, new[] { Me.minDamage, Me.maxDamage });
        Run("wait 5.1");
        Assert.Equal(new[] { 20f, 28f }, new[] { Me.minDamage, Me.maxDamage });
        NoErrors();
    }

    [Fact]
    public void JamesNetPutsATurretThatShootsTheMonster()
    {
        HunterMatch(1);
        Run("walk Totem2", "face Butcher(Clone)", "event GetTurrel", "wait 0.2", "event ShowEnginerButtons");
        Assert.True(Find("TurretMarker") != null && Find("AbilityButton") == null && Find("Shot") == null);
        Assert.True(Find("PutTurret").GetComponent<UnityEngine.UI.Button>().interactable);
        Run("tap CanvasController.JamesNetUseTurrel true");
        var turret = Get<TurrelController>();
        Assert.True(turret.main && Game.turrels.Contains(turret));
        Assert.Equal(Me.minDamage * 0.3f, turret.minDamage);
        Assert.True(Find("TurretButtons") == null && Find("TurretMarker") == null);
        Assert.InRange(Me.currAbility, 0f, 0.1f);

        Run("send Head Open", "wait 0.5", "send Head Attack");
        Assert.InRange(1000.5f - Player(1001).currHp, turret.minDamage / 10f, turret.maxDamage / 10f);
        Vector3 toMonster = Player(1001).transform.position - turret.transform.position;
        Assert.InRange(Vector3.Angle(turret.transform.forward, new Vector3(toMonster.x, 0f, toMonster.z)), 0f, 1f);
        NoErrors();
    }

    [Fact]
    public void TalentTwoTurretShootsWithItsOwnDamage()
    {
        Save(("Char_1CurTalant", 2));
        HunterMatch(1);
        Run("walk Totem2", "face Butcher(Clone)", "event GetTurrel", "wait 0.2", "event ShowEnginerButtons",
            "tap CanvasController.JamesNetUseTurrel true", "send Head Open", "wait 0.5", "send Head Attack");
        Assert.InRange(1000.5f - Player(1001).currHp, 1.6f, 2.4f);
        NoErrors();
    }

    [Fact]
    public void MonsterBlowsBreakAJamesNetTurret()
    {
        MonsterMatch(4);
        Run("remote rpc 3001 PutTurrel 1,0,-15 turA", "walk Turret(Clone)", "face Turret(Clone)");
        var turret = Get<TurrelController>();
        Assert.False(turret.main);
        for (int blow = 0; blow < 12 && turret != null; blow++)
        {
            Run("state enter", "event OnAttack");
        }
        Assert.True(turret == null);
        Assert.Contains("[rpc] 1 GetTurrelDamage(\"turA\", ", output.ToString());
        NoErrors();
    }

    [Fact]
    public void RitaMorganTurnsInvisibleHealsAndComesBack()
    {
        HunterMatch(2);
        var post = Me.mainCamera.GetComponent<SleekRenderPostProcess>();
        SleekRenderSettings normal = post.settings;
        Run("remote rpc 2001 GetDamage 50 1", "tap CanvasController.OnUseAbility", "event UseRitaMorgan");
        Assert.True(Me.abilityUsed);
        Assert.NotSame(normal, post.settings);
        Assert.Equal("RitaMorgan Special0 special 0", Me.mainSkins[0].sharedMaterial.name);
        Assert.NotNull(Find("InvisibilitySmoke(Clone)"));
        Run("wait 9.5");
        Assert.Equal(30f * Mathf.Pow(1.05f, 9), Me.currHp, 2);
        Assert.Equal(4f, Me.GetComponent<FP_Controller>().walkSpeed);
        Assert.Same(normal, post.settings);
        Assert.Equal("RitaMorgan Special0 special 1", Me.mainSkins[0].sharedMaterial.name);
        Assert.False(Me.abilityUsed);
        NoErrors();
    }

    [Fact]
    public void TrevorMarshBlessesHisHandsForSevenSeconds()
    {
        HunterMatch(3);
        float min = Me.minDamage, max = Me.maxDamage;
        Run("tap CanvasController.OnUseAbility");
        Assert.False(Me.GetComponent<FP_Controller>().canControl);
        Run("event ActivateHands");
        Assert.Equal(min + (max + min) / 2f * 0.5f, Me.minDamage);
        Assert.Equal(0.5f, Me.getDmgMultiplicator);
        Assert.Equal(5.6f, Me.GetComponent<FP_Controller>().walkSpeed, 3);
        Assert.True(Me.mainWeapon[0].impact.GetComponent<ParticleSystem>().isPlaying);
        Run("wait 7.1");
        Assert.Equal(new[] { min, max, 1f }, new[] { Me.minDamage, Me.maxDamage, Me.getDmgMultiplicator });
        Assert.Equal(4f, Me.GetComponent<FP_Controller>().walkSpeed, 3);
        Assert.False(Me.mainWeapon[0].impact.GetComponent<ParticleSystem>().isPlaying);
        NoErrors();
    }

    [Fact]
    public void ButcherRunsWithTheChainsawThroughAHunter()
    {
        MonsterMatch(4);
        Player(3001).transform.position = Player(2001).transform.position + Vector3.right * 0.9f;
        Run("walk William(Clone)", "face William(Clone)", "tap CanvasController.OnUseAbility");
        Assert.False(Me.GetComponent<FP_Controller>().canControl);
        Run("event ShowSaw");
        Assert.True(Find("SawFx").GetComponent<ParticleSystem>().isPlaying);
        Assert.False(Me.GetComponentInChildren<AutoAim>().enabled || Me.mainWeapon[0].body.activeSelf);
        Run("event StartMove", "wait 0.5");
        Assert.InRange(100.5f - Player(2001).currHp, 150f, 210f);
        Run("wait 4", "event HideSaw", "wait 1.1");
        Assert.Equal(new[] { 1, 1 }, new[] { 2001, 3001 }.Select(v => output.ToString().Split("[rpc] " + v + " GetDamage(").Length - 1));
        Assert.True(Me.GetComponent<FP_Controller>().canControl && Me.GetComponentInChildren<AutoAim>().enabled);
        Assert.True(Me.mainWeapon[0].body.activeSelf);
        NoErrors();
    }

    [Fact]
    public void ButcherThrowsTheChainsawAcrossTheHunters()
    {
        MonsterMatch(4, 1);
        Assert.Equal(EventTriggerType.PointerUp, Find("AbilityButton").GetComponent<EventTrigger>().triggers[0].eventID);
        Run("walk William(Clone)", "face JamesNet(Clone)", "tap CanvasController.OnUseAbility");
        Assert.Equal(5f, Me.GetComponentInChildren<AutoAim>().range);
        Run("event GetChainsawForThrow", "event ThrowChainsaw");
        Assert.NotNull(Get<ThrowChainsawController>());
        Assert.True(Me.GetComponent<FP_Controller>().canControl);
        Run("wait 1");
        float[] hp = Hp(2001, 3001);
        Assert.Equal(100.5f, hp[0]);
        Assert.InRange(100.5f - hp[1], 100f, 140f);
        Run("wait 0.6");
        Assert.Null(Get<ThrowChainsawController>());
        NoErrors();
    }

    [Fact]
    public void HagCursesTheLeastCursedHunterWithHerDoll()
    {
        MonsterMatch(5);
        Run("tap CanvasController.OnUseAbility", "event HagDamageDoll");
        var cursed = new[] { 2001, 3001, 4001, 5001 }.Select(Player).Where(p => p.curseLevel == 1).ToArray();
        Assert.Single(cursed);
        Assert.Equal(new[] { 1.2f, 0.75f }, new[] { cursed[0].getDmgMultiplicator, cursed[0].attackMultiplicator });
        Assert.NotNull(cursed[0].transform.Find("CurseMark(Clone)"));
        Run("event HagDamageDoll");
        Assert.Equal(2, new[] { 2001, 3001, 4001, 5001 }.Count(v => Player(v).curseLevel == 1));
        Assert.Equal(1, cursed[0].curseLevel);
        Run("event HagEndCast");
        Assert.True(Me.GetComponent<FP_Controller>().canControl);
        NoErrors();
    }

    [Fact]
    public void PlagueHidesThenStrikesTwiceAsHardAndShowsAgain()
    {
        MonsterMatch(6);
        Run("tap CanvasController.OnUseAbility", "event PlagueAbility");
        Assert.True(Me.abilityUsed);
        Assert.Equal("Plague Special0 special 0", Me.mainSkins[0].materials[0].name);
        Assert.True(Me.mainCamera.GetComponent<SleekRenderPostProcess>().settings.colorizeEnabled);
        Run("walk William(Clone)", "face William(Clone)", "event OnAttack");
        Assert.InRange(100.5f - Player(2001).currHp, 100f, 140f);
        Assert.False(Me.abilityUsed);
        Assert.StartsWith("Plague Skin0", Me.mainSkins[0].materials[0].name);
        NoErrors();
    }
}
