// The example's entry: progress is kept in example.prefs in the working directory, the game starts
// with its first scene, then commands are read from the file given, if any, and from standard input;
// on leaving, the preferences are written, as the engine does when the app quits.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Host.PrefsPath = "example.prefs";
        Game.Start();
        Session(args.Length > 0 ? File.ReadAllLines(args[0]) : new string[0]);
        PlayerPrefs.Save();
    }

    static void Session(string[] script)
    {
        foreach (string line in script)
            if (!Commands.Run(line)) return;
        string typed;
        while ((typed = Console.ReadLine()) != null)
            if (!Commands.Run(typed)) return;
    }
}
