// Stand-in for Unity Ads (UnityEngine.Advertisements): Show prints [ad] and, on a later frame,
// calls back ShowResult.Finished.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Finished,
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        private static bool initialized;

        public static void Initialize(string appId)
        {
            initialized = true;
        }

        // Ready once initialized.
        public static bool isReady()
        {
            return initialized;
        }

        public static void Show(string zoneId, ShowOptions options)
        {
            Player.Print("ad", "video " + zoneId);
            Player.Schedule(0f, () =>
            {
                if (options != null && options.resultCallback != null)
                {
                    options.resultCallback(ShowResult.Finished);
                }
            });
        }
    }
}
