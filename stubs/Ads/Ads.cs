// Stand-in for the Heyzap ads plug-in (Vallatra.Ad): no ad network is reached; an interstitial only prints that it
// was shown, and a rewarded-video button prints that its video played, then gives the reward set on it.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Vallatra.Ad
{
    public class HeyzapAd
    {
        public static HeyzapAd Instance { get; } = new HeyzapAd();

        public void ShowInterstitial() => Host.Out.WriteLine("ad: interstitial shown");
    }

    public class RewardVideoButton : MonoBehaviour
    {
        Action reward;

        public void SetReward(Action reward) => this.reward = reward;

        void Awake() => GetComponent<Button>().onClick.AddListener(() =>
        {
            Host.Out.WriteLine("ad: rewarded video played");
            reward?.Invoke();
        });
    }
}
