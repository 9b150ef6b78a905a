using System;
using System.IO;
using System.Reflection;
using BDFramework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does (the launcher in a fresh scene, a PlayerPrefs file of its own,
/// the event address on this machine) and plays it through the engine stand-in's Simulation.
/// </summary>
static class Play
{
    public static string Prefs { get; private set; }

    /// <summary>A new start; with a PlayerPrefs file from an earlier start it goes on from that save.</summary>
    public static void Start(string prefs = null, string eventUrl = "http://127.0.0.1:9/bury")
    {
        Assembly.Load("Game");
        Prefs = prefs ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Prefs);
        Environment.SetEnvironmentVariable("EVENT_TRACE_URL", eventUrl);
        Simulation.Reset();
        new GameObject("BDLauncher").AddComponent<BDLauncher>();
        Simulation.Frame();
    }

    /// <summary>A fresh start past the privacy prompt, into the loaded campus.</summary>
    public static void Campus(string eventUrl = "http://127.0.0.1:9/bury")
    {
        Start(null, eventUrl);
        Click("Pop_PrivacyAndProtocol/panel/btn_on");
        Wait(2);
    }

    public static void Click(string path) => Assert.Null(Simulation.Click(path));

    public static void Wait(float seconds) => Simulation.Step(seconds);

    public static Transform Node(string path) => Simulation.Find(path) ?? throw new Exception("no node " + path);

    public static string Text(string path) => Node(path).GetComponent<Text>().text;

    public static bool Shown(string path) => Simulation.Find(path)?.visible == true;

    public static int Coins => DataManager.Data.JYB;
}
