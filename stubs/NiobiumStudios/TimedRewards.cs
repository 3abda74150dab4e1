// Stand-in for Niobium Studios Daily Rewards: TimedRewards, a reward that can be claimed again once its wait is over.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;

namespace NiobiumStudios
{
    public class TimedRewards : MonoBehaviour
    {
        // The wait between two claims, in seconds (the host may set it).
        public float waitSeconds = 3600f;
        // Raised on each claim (the scene wires the prize to it).
        public UnityEvent onClaimPrize = new UnityEvent();

        const string LastClaimKey = "TimedRewardsLastClaim";
        static readonly DateTime launch = DateTime.UtcNow;

        // The clock: the wall clock at launch plus the game's real time since (so waits pass in a run and between runs).
        static DateTime Now
        {
            get { return launch.AddSeconds(Time.realtimeSinceStartup); }
        }

        void Awake()
        {
            LastClaim();
        }

        // The first time, the wait starts now.
        DateTime LastClaim()
        {
            long ticks;
            if (!long.TryParse(PlayerPrefs.GetString(LastClaimKey, ""), NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks))
            {
                ticks = Now.Ticks;
                PlayerPrefs.SetString(LastClaimKey, ticks.ToString(CultureInfo.InvariantCulture));
            }
            return new DateTime(ticks, DateTimeKind.Utc);
        }

        public bool canClaim
        {
            get { return (Now - LastClaim()).TotalSeconds >= waitSeconds; }
        }

        public void ClaimPrize()
        {
            if (!canClaim)
                return;
            PlayerPrefs.SetString(LastClaimKey, Now.Ticks.ToString(CultureInfo.InvariantCulture));
            onClaimPrize.Invoke();
        }
    }

    public class TimedRewardsInterface : MonoBehaviour
    {
        public TimedRewards timedRewards;

        // Claims the reward when it can be claimed (its event gives the prize).
        public void ClaimReward(int rewardIndex)
        {
            TimedRewards rewards = timedRewards ? timedRewards : GetComponent<TimedRewards>();
            if (rewards)
                rewards.ClaimPrize();
        }
    }
}
