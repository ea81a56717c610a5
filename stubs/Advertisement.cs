// Stand-in for the game engine's ad service: always supported unless a test says otherwise; a shown
// ad waits for the host's answer (the player's finish, skip or the ad's failure).
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isSupported { get; set; } = true;
        public static bool isInitialized { get; private set; }
        public static bool NeverReady;
        private static Action<ShowResult> _showing;

        public static bool Showing
        {
            get { return _showing != null; }
        }

        public static void Initialize(string gameId)
        {
            isInitialized = true;
        }

        public static bool IsReady()
        {
            return isInitialized && !NeverReady;
        }

        public static void Show(ShowOptions options)
        {
            _showing = options.resultCallback;
        }

        /// <summary>
        /// The player's answer to the ad on screen; false when none is showing.
        /// </summary>
        public static bool Answer(ShowResult result)
        {
            var callback = _showing;
            _showing = null;
            callback?.Invoke(result);
            return callback != null;
        }

        internal static void Reset()
        {
            isSupported = true;
            isInitialized = NeverReady = false;
            _showing = null;
        }
    }
}
