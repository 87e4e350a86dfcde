using System.IO;
using UnityEngine;
using Xunit;

public class SavesTests
{
	[Fact]
	public void ProgressIsSavedSignedAndLoadedBackOnTheNextLaunch()
	{
		string file = Path.GetTempFileName();
		try
		{
			TestGame.Start(file);
			SavesController.me.fruitsCount = 321;
			SavesController.me.expCount = 45;
			SavesController.me.animals[2] = 1;
			SavesController.me.SaveSettings();
			PlayerPrefs.Save(); // the engine writes the prefs when the app quits

			TestGame.Start(file);
			Assert.Equal(321, SavesController.me.fruitsCount);
			Assert.Equal(45, SavesController.me.expCount);
			Assert.Equal(1, SavesController.me.animals[2]);

			// One character changed: the signature no longer matches and nothing is loaded.
			string save = PlayerPrefs.GetString("_SavesController");
			PlayerPrefs.SetString("_SavesController", save.Replace("321;45;", "921;45;"));
			PlayerPrefs.Save();
			TestGame.Start(file);
			Assert.NotEqual(921, SavesController.me.fruitsCount);
			Assert.Equal(0, SavesController.me.expCount);
		}
		finally
		{
			File.Delete(file);
		}
	}
}
