using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules the menu jobs rest on: prices and money checks, the battle pass prizes, loot and the safe's steps, hunt points.
public class MenuRulesTests : Play
{
    static CanvasGroup Buy(string name)
    {
        return Menu.characterInformationLayers[0].transform.GetChild(6).GetChild(5).Find(name).GetComponent<CanvasGroup>();
    }

    [Fact]
    public void SkinsCostSilverOrGoldOnlyWhenThereIsEnoughAndSomeAreNotForSale()
    {
        Save(("Soft", 100), ("Hard", 30), ("Char_2_CharSkin_O1", 1));
        Layer(1);
        Run("tap MenuController.ChangeListOnCharacterInformationLayer 2", "tap MenuController.OnSkinButton 4");
        Assert.Equal(new[] { "BuyItem?", "x 150", "x 20" },
            new[] { Text("Question"), Buy("BuySoft").GetComponentInChildren<Text>().text, Buy("BuyHard").GetComponentInChildren<Text>().text });
        Assert.Equal((0.35f, false), (Buy("BuySoft").alpha, Buy("BuySoft").blocksRaycasts));
        Assert.Equal((1f, true), (Buy("BuyHard").alpha, Buy("BuyHard").blocksRaycasts));
        Run("tap MenuController.OnBuyItem true");
        Assert.Equal(new[] { 100, 10, 1, 1 }, new[] { Pref("Soft"), Pref("Hard"), Pref("Char_0_WeaponSkin_O1"), Pref("Char_0_WeaponSkin") });

        Run("tap MenuController.OnSkinButton 2");
        Assert.Equal(new[] { "", "BattlepassOnly" }, new[] { Text("Question"), Text("Status") });
        Assert.False(Buy("BuySoft").gameObject.activeSelf || Buy("BuyHard").gameObject.activeSelf);
        Run("tap MenuController.OnSkinButton 5");
        Assert.Equal("SafeOnly", Text("Status"));

        Run("tap MenuController.OnSkinButton 1", "tap MenuController.OnChangeCharacter 2", "tap MenuController.ChangeListOnCharacterInformationLayer 2", "tap MenuController.OnSkinButton 8");
        Assert.Equal("MoreMoney!", Text("Question"));
        Assert.False(Buy("BuyHard").blocksRaycasts || Buy("BuySoft").gameObject.activeSelf);
        Run("tap MenuController.OnSkinButton 1");
        Assert.Equal("EquipItem?", Text("Question"));
        Run("tap MenuController.OnEquipSkin");
        Assert.Equal(1, Pref("Char_2_CharSkin"));
        Assert.Equal("TitleEquipped", Text("Status"));
        NoErrors();
    }

    [Fact]
    public void UpgradeNeedsTheLevelsExpAndSilverAndMonstersGrowByEightPercent()
    {
        Save(("Soft", 100), ("Char_0Lvl", 2), ("Char_0CExp", 60), ("Char_2CExp", 29), ("Char_4CExp", 30));
        Layer(1);
        Assert.Equal("250", Text("Cost"));
        Assert.False(Find("UpgradeButton").GetComponent<Button>().interactable);
        Run("click UpgradeButton", "click UpgradeButton");
        Assert.Contains("refused: UpgradeButton: its button is not interactable", output.ToString());
        Assert.Equal(new[] { 2, 100 }, new[] { Pref("Char_0Lvl"), Pref("Soft") });
        Run("tap MenuController.OnChangeCharacter 2");
        Assert.Equal(0.5f, Find("UpgradeButton").GetComponent<CanvasGroup>().alpha);
        Run("tap MenuController.OnChangeLayer 2", "wait 1");
        Assert.True(Find("UpgradeButton").GetComponent<Button>().interactable);
        Run("click UpgradeButton");
        Assert.Equal(new[] { "+80", "+8%" }, new[] { Text("HpGain"), Text("DamageGain") });
        Run("click UpgradeButton");
        Assert.Equal(new[] { "1080", "54-75", "0 / 60" }, new[] { Text("HpValue"), Text("DamageValue"), Text("ExpValue") });
        Assert.Equal(new[] { 2, 0, 0 }, new[] { Pref("Char_4Lvl"), Pref("Char_4CExp"), Pref("Soft") });
        Run("tap MenuController.OnStart", "wait 1");
        Assert.Equal(new[] { 1080f, 54f, 75.6f }, new[] { "CurrHP", "MinDamage", "MaxDamage" }.Select(k => (float)System.Math.Round(ObscuredPrefs.GetFloat(k), 1)));
        Assert.Equal(60, Pref("NextLevelStep"));
        NoErrors();
    }

    [Fact]
    public void MonstersGainTheirOwnRatesPastLevelFiveWhoeverIsCurrent()
    {
        Save(("Char_4Lvl", 6));
        Layer(2);
        Assert.Equal(new[] { "1496", "73-102" }, new[] { Text("HpValue"), Text("DamageValue") });
        NoErrors();
    }

    [Fact]
    public void BattlePassClaimsApplyEachRewardTypeOfBothRows()
    {
        Save(("CurrBP", 5000), ("BPSeason1", 1), ("HPBox", 2));
        Layer(5);
        // Entries 0-8 hold every type in both rows; the safes (simple 2 and 7, gold 2 and 6) open below.
        foreach (int id in new[] { 0, 1, 3, 4, 5, 6, 8 })
        {
            Run("tap MenuController.GetBPContent false " + id, "wait 1.5");
            Assert.Equal(1, Pref("BPgetcontent_Simple_id " + id));
        }
        foreach (int id in new[] { 0, 1, 3, 4, 5, 7, 8 })
        {
            Run("tap MenuController.GetBPContent true " + id, "wait 1.5");
            Assert.Equal(1, Pref("BPgetcontent_Gold_id " + id));
        }
        Assert.Equal(new[] { 400, 20, 6, 100 }, new[] { Pref("Soft"), Pref("Hard"), Pref("X2Hp"), Pref("X2Exp") });
        Assert.Equal(40, Enumerable.Range(0, 7).Sum(c => Pref("Char_" + c + "CExp")));
        Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { Pref("Char_6_CharSkin_O2"), Pref("Char_1_CharSkin_O2"), Pref("Char_5Open"), Pref("Char_3Open") });

        Run("tap MenuController.GetBPContent false 2");
        Assert.NotNull(Find("SimpleSafe(Clone)"));
        Run("tap MenuController.GetBPContent true 2");
        Assert.NotNull(Find("BigSafe(Clone)"));
        Assert.Equal(1, Pref("BPgetcontent_Gold_id 2"));
        // opened to the end, the safe from the pass leaves the menu's own safes shown
        OpenShownSafe();
        Run("click MainTab", "wait 1");
        Assert.Equal("2", Text("SafeCount"));
        NoErrors();
    }

    [Fact]
    public void SafesGiveSilverFirstCapPowerAtTheMaxLevelMultiplyBigOnesAndCountDown()
    {
        Save(("HPBox", 2), ("Char_0Lvl", 9), ("Char_0CExp", 548), ("Char_2Lvl", 9), ("Char_2CExp", 548), ("Char_4Lvl", 9), ("Char_4CExp", 548));
        Run("wait 1");
        Assert.Equal("2", Text("SafeCount"));
        string[] small = OpenSafe(false);
        Assert.StartsWith("Silver +", small[0]);
        Assert.Equal(3, small.Distinct().Count());
        Assert.Contains(small, l => l.Contains(" Power +"));
        Assert.All(small.Where(l => l.Contains(" Power +")), l => Assert.EndsWith("+2", l));
        Assert.Equal(3 * 548 + 2 * small.Count(l => l.Contains(" Power +")), Pref("Char_0CExp") + Pref("Char_2CExp") + Pref("Char_4CExp"));
        Assert.Equal(small.Where(l => l.StartsWith("Silver")).Sum(l => int.Parse(l.Split('+')[1])), Pref("Soft"));
        Assert.Equal(1, Pref("HPBox"));
        Assert.Null(Find("Counter"));

        int soft = Pref("Soft");
        string[] big = OpenSafe(true);
        int silver = int.Parse(big[0].Split('+')[1]);
        Assert.True(silver % 5 == 0 && silver >= 250 && silver < 750);
        Assert.Equal(soft + big.Where(l => l.StartsWith("Silver")).Sum(l => int.Parse(l.Split('+')[1])), Pref("Soft"));
        Assert.Equal(0, Pref("HPBox"));
        Assert.Null(Find("SafeButton"));
        Assert.Contains("HPDoubler +5", big);
        Assert.Equal(5, Pref("X2Hp"));
        NoErrors();
    }

    string[] OpenSafe(bool big)
    {
        Run("tap MenuController.GetCaseEnvironment " + big.ToString().ToLower());
        return OpenShownSafe();
    }

    // The safe on screen opened step by step to its end; the loot it showed.
    string[] OpenShownSafe()
    {
        for (int i = 0; i < 3; i++)
        {
            Run("tap MenuController.OnOpenSimpleCaseButton", "wait 0.3");
        }
        Transform loot = Menu.lootView.transform;
        string[] lines = Enumerable.Range(0, 3).Select(i => loot.GetChild(i).GetChild(0).GetComponent<Text>().text + " " + loot.GetChild(i).GetChild(2).GetComponent<Text>().text).ToArray();
        Run("wait 1.5", "tap MenuController.OnOpenSimpleCaseButton", "wait 3");
        return lines;
    }

    [Fact]
    public void EveryHundredHuntPointsGiveASafeAndTheTimedPointsStopAtZero()
    {
        Save(("HuntPoints", 230), ("UseHP", 90));
        Run("wait 1", "tap HuntPointsTimeReward.GetHP", "wait 10");
        Assert.Equal(new[] { 0, 20, 3 }, new[] { Pref("CurrTimeHP"), Pref("UseHP"), Pref("HPBox") });
        Assert.Equal(new[] { "0/100", "20/100", "3" }, new[] { Text("TimeHuntPoints"), Text("HuntPointsCount"), Text("SafeCount") });
        Assert.Equal(0.2f, Find("HuntPointsFill").GetComponent<Image>().fillAmount, 3);
        NoErrors();
    }
}
