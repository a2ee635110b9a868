// Stand-in for the engine's ad service (UnityEngine.Advertisements): no ad network is reached; an ad
// is ready once the service is initialized, and showing one logs it and reports it finished.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Finished, Skipped, Failed }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool initialized;

        public static void Initialize(string gameId, bool testMode) => initialized = true;

        public static bool IsReady() => initialized;

        public static bool IsReady(string placementId) => initialized;

        public static void Show() => Debug.Log("Unity ad shown");

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Unity ad shown: " + placementId);
            options.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
