// Stand-in for the maker's plugin front (PluginScript, PluginUtils, CommonAnalytics, Cloud): ads, analytics, the store and
// the cloud are not rebuilt; each call is printed and kept in PluginScript.Calls for tests.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PluginScript : MonoBehaviour
{
    public static PluginScript Instance;
    public static List<string> Calls = new List<string>();

    static PluginScript()
    {
        Engine.Resetting += () => { Calls.Clear(); Instance = null; };
    }

    // Prints "[plugin] call: note" (or just the call) and lists the call.
    internal static void Note(string call, string note = null)
    {
        Console.WriteLine("[plugin] " + call + (note != null ? ": " + note : ""));
        Calls.Add(call);
    }

    void Awake() { Instance = this; }

    public void track(string name) { Note("track " + name); }
    public void showPub(int type, int x, int y) { Note("showPub " + type, "no ad here"); }
    public void hidePub(int type) { Note("hidePub " + type); }
    public void showPromo() { Note("showPromo", "no promo here"); }
    public void submitAchievement(string id) { Note("submitAchievement " + id); }
    public bool isSignedIn() { return false; }
}

public class PluginUtils
{
    public static PluginUtils shared = new PluginUtils();

    public void Ask4RateYes() { PluginScript.Note("Ask4RateYes", "the store page is not opened here"); }
    public void Ask4RateNo() { PluginScript.Note("Ask4RateNo"); }
}

public static class CommonAnalytics
{
    public static void ShowAsk4RateHome() { PluginScript.Note("ShowAsk4RateHome"); }
    public static void ShowAsk4RateIngame() { PluginScript.Note("ShowAsk4RateIngame"); }
}

// The host may call Cloud.I.Synchronize() to play a finished cloud sync.
public class Cloud
{
    public static Cloud I = new Cloud();
    public event Action OnSynchronized;

    static Cloud()
    {
        Engine.Resetting += () => { I.OnSynchronized = null; };
    }

    public void Synchronize()
    {
        PluginScript.Note("Synchronize");
        if (OnSynchronized != null) OnSynchronized();
    }
}
