// Plain stand-ins for services that are not rebuilt here: the analytics SDK (GameAnalyticsSDK), the
// ad network (ConsoliAds) and the store (GSF_InAppController). They log what they are asked; the
// store always answers unpaid, with nothing to restore.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined, Start, Complete, Fail }

    public static class GameAnalytics
    {
        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01) =>
            Debug.Log($"analytics {progressionStatus}: {progression01}");
    }
}

public class ConsoliAds
{
    public static ConsoliAds Instance { get; } = new ConsoliAds();
    public static event System.Action onRewardedVideoAdCompletedEvent;

    public void ShowInterstitial(int sceneIndex) => Debug.Log("ad: interstitial " + sceneIndex);
    public void ShowBanner(int sceneIndex) => Debug.Log("ad: banner " + sceneIndex);
    public void HideBanner() => Debug.Log("ad: banner hidden");

    /// <summary>The stand-in's video is watched to its end at once.</summary>
    public void ShowRewardedVideo(int sceneIndex)
    {
        Debug.Log("ad: rewarded video " + sceneIndex);
        onRewardedVideoAdCompletedEvent?.Invoke();
    }
}

public class GSF_InAppController
{
    public static GSF_InAppController Instance { get; } = new GSF_InAppController();
    public void BuyInAppProduct(int productIndex) => Debug.Log("store: product " + productIndex + " not paid");
    public void RestorePurchases() => Debug.Log("store: nothing to restore");
}
