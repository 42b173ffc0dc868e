using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Rewarded ads over Unity Ads. It lives on the prefab Prefab/Common/UnityAdsHelper and starts the
/// ads service when created; the rest is static.
/// </summary>
public class UnityAdsHelper : MonoBehaviour {

    //unity广告id
    public string gameId = "YOUR_GAME_ID";

    public static bool isSupported {
        get { return Advertisement.isSupported; }
    }

    public static bool isInitialized {
        get { return Advertisement.isInitialized; }
    }

    public static bool isShowing {
        get { return Advertisement.isShowing; }
    }

    void Awake() {
        if (Advertisement.isSupported && !Advertisement.isInitialized) {
            Advertisement.Initialize(gameId);
        }
    }

    public static bool IsReady(string placementId) {
        return Advertisement.IsReady(placementId);
    }

    /// <summary>
    /// Shows the ad; onFinished runs only when it was watched to the end.
    /// </summary>
    public static void ShowAd(string placementId, Action onFinished) {
        ShowOptions options = new ShowOptions();
        options.resultCallback = (ShowResult result) => {
            Debug.Log("UnityAdsHelper: " + placementId + " " + result);
            if (result == ShowResult.Finished && onFinished != null) {
                onFinished();
            }
        };
        Advertisement.Show(placementId, options);
    }
}
