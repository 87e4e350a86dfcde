// Starts the example's game afresh for a test: the engine reset, the scenes registered and the
// first scenes loaded, as a launch of the start does.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestGame
{
	// The game launched on an empty store (or on the prefs file given) and run until the menu is up.
	public static void Start(string prefsPath = null)
	{
		Host.Reset();
		if (prefsPath != null) Host.PrefsPath = prefsPath;
		Game.Start();
		Host.Step(2f);
	}

	// What the example prints for these typed lines.
	public static string Type(params string[] lines)
	{
		var output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try
		{
			foreach (string line in lines) Commands.Run(line);
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}
}
