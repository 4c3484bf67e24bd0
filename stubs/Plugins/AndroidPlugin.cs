// Stand-in for the maker's AndroidPlugin namespace (EventHandler, Adskit, Core, CollectionEventManager, GameServices):
// there is no game service here, so sign-in fails.
using System;
using UnityEngine;

namespace AndroidPlugin
{
    // The plugin's callbacks; a subclass overrides the ones it wants.
    public abstract class EventHandler : MonoBehaviour
    {
        public virtual void Mmusia_AppOfTheDayReady(string key) { }
        public virtual void GameServices_onSignInFailed() { }
        public virtual void GameServices_onSignInSucceeded() { }
        public virtual void GameServices_onStateConflict(int stateKey, string resolvedVersion, byte[] localData, byte[] serverData) { }
        public virtual void GameServices_onStateLoaded(int statusCode, int stateKey, byte[] data) { }
        public virtual void Inapp_onBillingSupported(string yesNo) { }
    }

    public static class Adskit
    {
        public static bool UseHeader;
        static Adskit() { Engine.Resetting += () => { UseHeader = false; }; }
    }

    public static class Core
    {
        public static bool IsAmazon() { return false; }
    }

    public static class CollectionEventManager
    {
        public static event Action eventGameServices_onSignInSucceeded;
        public static event Action eventGameServices_onSignInCanceled;
        public static event Action eventGameServices_onSignInFailed;

        static CollectionEventManager()
        {
            Engine.Resetting += () =>
            {
                eventGameServices_onSignInSucceeded = null;
                eventGameServices_onSignInCanceled = null;
                eventGameServices_onSignInFailed = null;
            };
        }

        internal static void SignInFailed()
        {
            if (eventGameServices_onSignInFailed != null) eventGameServices_onSignInFailed();
        }
    }

    public static class GameServices
    {
        public static void signIn()
        {
            PluginScript.Note("signIn", "no game service here");
            CollectionEventManager.SignInFailed();
        }

        public static bool isSignedIn() { return false; }
    }
}
