// Stand-in for the Unity Ads service (UnityEngine.Advertisements): no ad is fetched or shown. After
// Initialize an ad is ready, and Show reports it as watched to the end; before it, Show fails.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId)
        {
            isInitialized = !string.IsNullOrEmpty(gameId);
        }

        public static bool IsReady()
        {
            return isInitialized;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log(isInitialized ? "Ad shown" : "Ad service not initialised");
            if (options != null && options.resultCallback != null)
                options.resultCallback(isInitialized ? ShowResult.Finished : ShowResult.Failed);
        }

        /// <summary>Host: back to a service that was never initialised (a fresh start of the program).</summary>
        public static void Reset()
        {
            isInitialized = false;
        }
    }
}
