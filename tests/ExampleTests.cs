/*
 * Runs the whole program on typed input. A save with 57 fruit and 12 experience goes to a
 * preferences file in a temporary folder. After Host.Reset, Main reads commands from a replaced
 * standard input, and its printed output must show the menu scene and both labels. The finally
 * block restores the console and working folder and deletes the folder.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ExampleTests
{
	[Fact]
	public void TheStartBringsUpTheMainMenuWithTheSavedFruitAndExperience()
	{
		string dir = Directory.CreateTempSubdirectory().FullName;
		string cwd = Environment.CurrentDirectory;
		TextReader stdin = Console.In;
		TextWriter stdout = Console.Out;
		try
		{
			Environment.CurrentDirectory = dir;
			TestGame.Start(Path.Combine(dir, "example.prefs"));
			SavesController.me.fruitsCount = 57;
			SavesController.me.expCount = 12;
			SavesController.me.SaveSettings();
			PlayerPrefs.Save();

			Host.Reset();
			var output = new StringWriter();
			Console.SetIn(new StringReader("wait 2\nshow\nquit\n"));
			Console.SetOut(output);
			Program.Main(new string[0]);
			Console.SetOut(stdout);

			string shown = output.ToString();
			Assert.Contains("scene Menu", shown);
			Assert.Contains("mLabel_Collect: 57", shown);
			Assert.Contains("mLabel_PlayerLevel: 12", shown);
		}
		finally
		{
			Console.SetIn(stdin);
			Console.SetOut(stdout);
			Environment.CurrentDirectory = cwd;
			Directory.Delete(dir, true);
		}
	}
}
