// Stand-in for AdsManager, the ads and in-app purchase service: it prints the ads it would show, shows
// none once RemoveAds is "true", answers every purchase unpaid (only a test's own call may set
// answerPaid) and finishes every rewarded video.
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: InternalsVisibleTo("Tests")]

public enum RewardType { Cash }

public enum RewardVideoResults { Finished }

public class AdsManager : MonoBehaviour {
    public static AdsManager Instance;
    internal static bool answerPaid;

    public event Action<bool, string> OnItemPurchased;
    public event Action<RewardVideoResults, RewardType, int> OnRewardedVideoCallBack;

    void Awake() {
        Instance = this;
    }

    public void ShowUnityMenuBanner() {
        ShowAd("menu banner");
    }

    public void ShowInterstitial() {
        ShowAd("interstitial");
    }

    void ShowAd(string ad) {
        if (PlayerPrefs.GetString("RemoveAds") != "true") {
            print("Ad: " + ad + " shows");
        }
    }

    public void PurchaseProduct(string productID) {
        print("Purchase " + productID + ": " + (answerPaid ? "paid" : "unpaid"));
        OnItemPurchased?.Invoke(answerPaid, productID);
    }

    public void ShowRewardedVideo(RewardType rewardType, int valueOfReward) {
        print("Ad: rewarded video finished");
        OnRewardedVideoCallBack?.Invoke(RewardVideoResults.Finished, rewardType, valueOfReward);
    }
}
