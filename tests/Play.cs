using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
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
    public static void Start(string prefs = null, string eventUrl = null)
    {
        Assembly.Load("Game");
        Prefs = prefs ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Prefs);
        Environment.SetEnvironmentVariable("EVENT_TRACE_URL", eventUrl ?? Collector.Url);
        Simulation.Reset();
        Collector.Clear();
        new GameObject("BDLauncher").AddComponent<BDLauncher>();
        Simulation.Frame();
    }

    /// <summary>A fresh start past the privacy prompt, into the loaded campus.</summary>
    public static void Campus(string eventUrl = null)
    {
        Start(null, eventUrl);
        Click("Pop_PrivacyAndProtocol/panel/btn_on");
        Wait(2);
    }

    public static void Click(string path) => Assert.Null(Simulation.Click(path));

    /// <summary>From the campus through the map into the classroom.</summary>
    public static void GoToClassroom()
    {
        Click("Win_Info/content/SubWin_GameMain/Bottom/btn/btn_map");
        Click("Win_Map/Center/xuetang");
    }

    /// <summary>The campus with desks on the first places of the classroom and hired students, then the classroom.</summary>
    public static void Classroom(int desks, int students)
    {
        Campus();
        DataManager.Inst.SetIsShowGuide(false);
        for (int i = 0; i < desks; i++)
        {
            DataManager.Data.classroomMap[i] = i + 1;
        }
        Hire(students);
        GoToClassroom();
    }

    public static void Wait(float seconds) => Simulation.Step(seconds);

    public static Transform Node(string path) => Simulation.Find(path) ?? throw new Exception("no node " + path);

    public static string Text(string path) => Node(path).GetComponent<Text>().text;

    public static bool Shown(string path) => Simulation.Find(path)?.visible == true;

    public static int Coins => DataManager.Data.JYB;

    /// <summary>The students walking past the gate (a hired one fades out but stays in its row).</summary>
    public static List<Transform> Walkers() => Node("Win_GameMain/Centre/Mans").children
        .SelectMany(row => row.children).Where(w => w.GetComponent<CanvasGroup>().alpha > 0).ToList();

    /// <summary>
    /// The path of a walking student's button that a click reaches (a hired one stays first in its
    /// row, so it waits for a walker to turn into another row).
    /// </summary>
    public static string WalkerButton()
    {
        for (int i = 0; i < 60; i++)
        {
            foreach (Transform walker in Walkers())
            {
                string path = PathOf(walker, "Win_GameMain") + "/btn";
                if (Simulation.Find(path) == walker.Find("btn"))
                {
                    return path;
                }
            }
            Wait(5);
        }
        throw new Exception("no walking student to click");
    }

    /// <summary>Hires walking students as a player does, closing the new-student picture each time.</summary>
    public static void Hire(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Click(WalkerButton());
            Click("Pop_StudentInfo/panel/btn");
            Wait(1);
            Click("Pop_GetStudent/btn_close");
        }
    }

    /// <summary>The path of a node from its window's root, as a player names it.</summary>
    public static string PathOf(Transform node, string window)
    {
        string path = node.name;
        for (Transform t = node.parent; t.name != window; t = t.parent)
        {
            path = t.name + "/" + path;
        }
        return window + "/" + path;
    }

    /// <summary>Every node named so under the node, at any depth.</summary>
    public static List<Transform> All(Transform root, string name)
    {
        List<Transform> found = new List<Transform>();
        foreach (Transform child in root.children)
        {
            if (child.name == name)
            {
                found.Add(child);
            }
            found.AddRange(All(child, name));
        }
        return found;
    }
}

/// <summary>The event-collection listener the tests point the game at, on 127.0.0.1; it keeps each body it receives.</summary>
static class Collector
{
    static HttpListener listener;
    static string url;
    static readonly List<string> bodies = new List<string>();

    public static string Url
    {
        get
        {
            if (listener == null)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                url = "http://127.0.0.1:" + port + "/bury";
                new Thread(Serve) { IsBackground = true }.Start();
            }
            return url;
        }
    }

    static void Serve()
    {
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            lock (bodies)
            {
                bodies.Add(body);
            }
            context.Response.Close();
        }
    }

    public static void Clear()
    {
        lock (bodies)
        {
            bodies.Clear();
        }
    }

    /// <summary>Plays on until a body containing the text has arrived; returns it, or null.</summary>
    public static string Await(string text)
    {
        for (int i = 0; i < 300; i++)
        {
            lock (bodies)
            {
                string found = bodies.Find(b => b.Contains(text));
                if (found != null)
                {
                    bodies.Clear();
                    return found;
                }
            }
            Play.Wait(0.1f);
            Thread.Sleep(10);
        }
        return null;
    }
}
