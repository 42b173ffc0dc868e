// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): logs Initialize and Show; ready once initialized, a shown ad finishes at the start of the next frame.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isSupported
        {
            get { return true; }
        }

        public static bool isInitialized { get; private set; }

        public static bool isShowing { get; private set; }

        public static void Initialize(string gameId, bool testMode = false)
        {
            Debug.Log("[Ads] Initialize " + gameId + " testMode=" + testMode);
            isInitialized = true;
        }

        // A query the game polls every frame, so it is not logged.
        public static bool IsReady(string placementId = null)
        {
            return isInitialized && !isShowing;
        }

        // Plays the ad; options.resultCallback gets Finished on the next frame (Failed if not ready).
        public static void Show(string placementId = null, ShowOptions options = null)
        {
            Action<ShowResult> callback = options == null ? null : options.resultCallback;
            if (!isInitialized || isShowing)
            {
                Debug.Log("[Ads] Show " + placementId + " -> Failed (not ready)");
                if (callback != null) callback(ShowResult.Failed);
                return;
            }
            Debug.Log("[Ads] Show " + placementId);
            isShowing = true;
            MainThread.Post(() =>
            {
                isShowing = false;
                Debug.Log("[Ads] " + placementId + " -> Finished");
                if (callback != null) callback(ShowResult.Finished);
            });
        }
    }
}
