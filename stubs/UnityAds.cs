// Stand-in for Unity Ads (UnityEngine.Advertisements): supported, ready once initialised; Show
// prints that an ad is showing and answers Finished at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isSupported => true;
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode) { isInitialized = true; }

        public static bool IsReady() => isInitialized;

        public static void Show(ShowOptions options)
        {
            Host.Print("[ad] showing ad");
            options.resultCallback?.Invoke(ShowResult.Finished);
        }

        /// <summary>Host hook: back to not initialised.</summary>
        public static void ResetStandIn() { isInitialized = false; }
    }
}
