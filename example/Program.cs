// The start: dotnet run --project example [--prefs PATH] [--seed N], then one command a line.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        string prefs = "playerprefs.txt";
        int seed = 0;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--prefs") prefs = args[i + 1];
            else if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
        }
        var game = new Game(prefs, seed);
        Console.WriteLine(Game.Help);
        string line;
        while (!game.Quit && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            game.Run(line);
        }
        // As Unity does on quit.
        UnityEngine.PlayerPrefs.Save();
    }
}
