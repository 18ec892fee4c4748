// The start: the host's part and no more. Registers the scenes, loads the boot scene, runs the
// frames for the given number of seconds (default 5) and prints the game's Debug.Log lines.
// Further arguments are the player's taps, one a second: names of the objects tapped
// (e.g. `dotnet run --project example -- 20 Play` starts a game from the menu).
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 5f;
        Scenes.Register();
        EngineHost.LoadScene(Scenes.Boot);
        int scene = -1, tap = 1;
        for (float t = 0f; t < seconds; t += 0.02f)
        {
            EngineHost.Step(0.02f);
            if (scene != EngineHost.ActiveSceneIndex)
            {
                scene = EngineHost.ActiveSceneIndex;
                Console.WriteLine("[host] scene " + scene + " (" + EngineHost.ActiveSceneName + ")");
            }
            if (tap < args.Length && t >= tap)
            {
                GameObject target = GameObject.Find(args[tap++]);
                Console.WriteLine("[host] tap " + args[tap - 1] + (target == null ? ": not found" : ""));
                if (target != null)
                    EngineHost.Click(target);
            }
        }
        EngineHost.Quit();
        Console.WriteLine("[host] stopped after " + seconds + " s");
    }
}
