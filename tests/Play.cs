using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game keeps static singletons, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's game, as `dotnet run --project example` does, and plays it with typed commands.
/// </summary>
public static class Play
{
    /// <summary>A fresh start on the given PlayerPrefs file (a new, empty one by default).</summary>
    public static Game Start(string prefs = null, int seed = 1)
    {
        EngineHost.output = null;
        return new Game(prefs ?? NewPrefs(), seed);
    }

    public static string NewPrefs() => Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

    public static void Do(this Game game, params string[] commands)
    {
        foreach (string command in commands) game.Run(command);
    }

    /// <summary>Runs frames until the condition holds; fails after max seconds.</summary>
    public static void Until(this Game game, Func<bool> condition, float max = 60)
    {
        for (float t = 0; !condition(); t += Game.Step)
        {
            Assert.True(t < max, "timed out");
            EngineHost.Frame(Game.Step);
        }
    }

    /// <summary>From the title to a running night 1 of a new profile: intro, tutorial, dusk.</summary>
    public static Game FirstNight(string prefs = null)
    {
        Game game = Start(prefs);
        game.Do("press skip", "press play", "press intro", "press close");
        game.Until(() => MainScript.instance.state == MainScript.State.running);
        return game;
    }

    /// <summary>The zombies on the floor: shown by the pool and active.</summary>
    public static List<Zombie> Zombies()
    {
        PoolManager pool = PoolManager.instance;
        return pool.shownObjects[pool.prefabs.IndexOf(MainScript.instance.zombiePrefab)].list
            .Select(t => t.GetComponent<Zombie>()).Where(z => z.isActive).ToList();
    }

    /// <summary>The zombies a tap can pick now.</summary>
    public static List<Zombie> Tappable() => Zombies().Where(z => z.isClickable && z.fadeInAlpha == 1
        && (z.state == Zombie.State.idle || z.state == Zombie.State.attacking)).ToList();

    /// <summary>Waits for the first full row to stand, faded in.</summary>
    public static List<Zombie> FrontRow(this Game game)
    {
        game.Until(() => Tappable().Count >= MainScript.instance.level.zombieWidth);
        return Tappable();
    }

    public static void Tap(this Game game, Zombie z) => game.Run($"tap {z.currentPos.x} {z.currentPos.y + 100}");

    public static void Hold(this Game game, Zombie z, float seconds = 0.5f) => game.Run($"hold {z.currentPos.x} {z.currentPos.y + 100} {seconds}");

    /// <summary>No exception was logged in the game's code.</summary>
    public static void Clean() => Assert.True(EngineHost.errors == 0, string.Join("\n", EngineHost.log.Where(l => l.StartsWith("[exception]") || l.StartsWith("[error]"))));

    public static bool Logged(string line) => EngineHost.log.Contains(line);
}
