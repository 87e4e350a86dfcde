// The example's entry: progress is kept in example.prefs in the working directory, the game starts
// with its first scene, then commands are read from the file given, if any, and from standard input.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Host.PrefsPath = "example.prefs";
        Game.Start();
        if (args.Length > 0)
            foreach (string line in File.ReadAllLines(args[0]))
                if (!Commands.Run(line)) return;
        string typed;
        while ((typed = Console.ReadLine()) != null)
            if (!Commands.Run(typed)) return;
    }
}
