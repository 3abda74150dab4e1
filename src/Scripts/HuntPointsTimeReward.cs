/*
 * Keeps a stored hunt-point counter that is shown as out of 100 and mirrors it in the menu text.
 * Awake seeds the counter to 100 on first run, ActivateReward spends points, and AddHuntPoints
 * refills them.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using NiobiumStudios;
using UnityEngine;
using UnityEngine.UI;

public class HuntPointsTimeReward : MonoBehaviour
{
    public Text timerText;
    public TimedRewards timedReward;
    public TimedRewardsInterface rewardInterface;

    public MenuController menuController;


    public int currCountHuntPoints;

    public float oneStepTime;

    private void Awake()
    {
        // The F key marks that the counter was seeded, so later launches keep the saved value.
        if(ObscuredPrefs.GetInt("F") < 1)
        {
            ObscuredPrefs.SetInt("CurrTimeHP", 100);
            ObscuredPrefs.SetInt("F", 1);
        }

        currCountHuntPoints = ObscuredPrefs.GetInt("CurrTimeHP");

        menuController.timeHuntPointsText.text = currCountHuntPoints + "/100";
    }

    public void GetHP()
    {
        menuController.GetActiveHuntPoints();
    }

    public void ActivateReward(int count)
    {
        currCountHuntPoints -= count;
       
        // Clamps at zero: 30 points with a count of 50 stores 0, not -20.
        if (currCountHuntPoints < 0)
        {
            currCountHuntPoints = 0;
        }

        ObscuredPrefs.SetInt("CurrTimeHP", currCountHuntPoints);
        print(ObscuredPrefs.GetInt("CurrTimeHP"));

        menuController.timeHuntPointsText.text = currCountHuntPoints + "/100";

        // Also claims reward 0 when the timed reward is ready.
        if (timedReward.canClaim)
        {
            rewardInterface.ClaimReward(0);
        }
    }

    public void AddHuntPoints()
    {
        currCountHuntPoints = 100;
        ObscuredPrefs.SetInt("CurrTimeHP", 100);
        menuController.timeHuntPointsText.GetComponent<SimpleAnim>().OnStart();
        menuController.timeHuntPointsText.text = currCountHuntPoints + "/100";
    }
}
