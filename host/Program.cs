// The start: plays Unity's part and no more. It loads the game's scripts, creates the object the
// first scene holds (BDFramework's launcher), runs frames in simulated time and reads a player's
// commands from standard input:
//   click PATH     press the Button (or Toggle) at PATH, e.g. Win_Main/btns/btn_login
//   toggle PATH    press the Toggle at PATH
//   wait SECONDS   let simulated time pass
//   show [WINDOW]  print what is on screen (or one window)
//   pause, resume  send the app to the background and back
//   quit           end the app
using System;
using System.Globalization;
using System.Reflection;
using BDFramework;
using UnityEngine;

static class Program
{
    static int Main()
    {
        Assembly.Load("Game");
        Simulation.Echo = true;
        Simulation.Reset();
        new GameObject("BDLauncher").AddComponent<BDLauncher>();
        Simulation.Frame();
        string line;
        while (!Simulation.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string argument = words.Length > 1 ? words[1].Trim() : null;
            switch (words.Length > 0 ? words[0] : "")
            {
                case "":
                    break;
                case "click":
                    Report(Simulation.Click(argument ?? ""));
                    break;
                case "toggle":
                    Report(Simulation.Toggle(argument ?? ""));
                    break;
                case "wait":
                    if (float.TryParse(argument ?? "1", NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                    {
                        Simulation.Step(seconds);
                    }
                    else
                    {
                        Console.WriteLine("wait takes a number of seconds");
                    }
                    break;
                case "show":
                    Console.Write(Simulation.Screen(argument));
                    break;
                case "pause":
                    Simulation.Pause();
                    break;
                case "resume":
                    Simulation.Resume();
                    break;
                case "quit":
                    Simulation.Quit();
                    break;
                default:
                    Console.WriteLine("commands: click PATH, toggle PATH, wait SECONDS, show [WINDOW], pause, resume, quit");
                    break;
            }
        }
        Simulation.Quit();
        return 0;
    }

    static void Report(string refused)
    {
        if (refused != null)
        {
            Console.WriteLine("refused: " + refused);
        }
    }
}
