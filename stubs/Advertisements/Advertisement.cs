// Stand-in for Unity Ads (UnityEngine.Advertisements: Advertisement, ShowOptions, ShowResult): no video is played;
// Show answers through the options' callback at once.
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
        static bool initialized;
        // What Show answers (tests may set Skipped or Failed); back to Finished on reset.
        public static ShowResult NextResult = ShowResult.Finished;

        static Advertisement()
        {
            Engine.Resetting += () => { initialized = false; NextResult = ShowResult.Finished; };
        }

        public static bool isSupported { get { return true; } }

        public static void Initialize(string gameId, bool testMode)
        {
            Console.WriteLine("[ads] initialized " + gameId + (testMode ? " (test mode)" : ""));
            initialized = true;
        }

        public static bool IsReady() { return initialized; }

        public static void Show(string zoneId, ShowOptions options)
        {
            Console.WriteLine("[ads] video shown (no video here): " + NextResult);
            if (options != null && options.resultCallback != null) options.resultCallback(NextResult);
        }
    }
}
