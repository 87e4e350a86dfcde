/*
 * Exercises the save rules of SavesController, the progress checks of Storage and the array
 * helpers of PlayerPrefsX, each test starting the game or the engine afresh. The save tests write
 * values in memory, feed LoadSettings a stored string and compare what survives. The Storage test
 * swaps in small arrays so each answer can be traced by hand.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class RulesTests
{
	// The saved progress as the example prints it.
	static string Saves()
	{
		// Only the first printed line is kept, so two snapshots compare as one string.
		return TestGame.Type("prefs").Split('\n')[0];
	}

	[Fact]
	public void ASaveWithTooFewFieldsLeavesEveryFieldAsItWas()
	{
		TestGame.Start();
		SavesController s = SavesController.me;
		s.fruitsCount = 50;
		s.animals[3] = 1;
		s.SaveSettings();
		string good = PlayerPrefs.GetString("_SavesController");
		s.fruitsCount = 7;
		s.expCount = 3;
		s.animals[3] = 0;
		s.levels[2] = 1;
		s.currentContinent = 1;
		s.equippedItems[1] = 1;
		string before = Saves();

		// Five fields, signed as a save would be: still too few to load.
		object sig = typeof(SavesController).GetMethod("GenerateSig", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(s, new object[] { "50;3;0;0", 0 });
		PlayerPrefs.SetString("_SavesController", "50;3;0;0;" + sig);
		s.LoadSettings();
		// The snapshot was taken after fruit 7, experience 3 and the other edits, so equality
		// shows the refused load overwrote none of them.
		Assert.Equal(before, Saves());

		PlayerPrefs.SetString("_SavesController", good);
		s.LoadSettings();
		Assert.Equal(50, s.fruitsCount);
		Assert.Equal(1, s.animals[3]);
		// The good save was taken while the continent was still 0, so loading it undoes the 1 set
		// afterwards.
		Assert.Equal(0, s.currentContinent);
	}

	[Fact]
	public void ResetSettingsKeepsArrayLengthsAndTheDefaultOutfitAndSaves()
	{
		TestGame.Start();
		SavesController s = SavesController.me;
		s.fruitsCount = 900;
		s.animals[4] = s.levels[4] = s.purchasedItems[4] = s.equippedItems[4] = 1;
		s.equippedItems[3] = 0;
		PlayerPrefs.SetInt("ShowHelp", 0);
		int levels = s.levels.Length, animals = s.animals.Length, purchased = s.purchasedItems.Length;

		s.ResetSettings();
		Assert.Equal(levels, s.levels.Length);
		Assert.Equal(animals, s.animals.Length);
		Assert.Equal(purchased, s.purchasedItems.Length);
		Assert.Equal(purchased, s.equippedItems.Length);
		// The default outfit is the item at indexes 0, 3 and 6; index 3, unequipped before the
		// reset, is equipped again.
		Assert.Equal(new[] { 1, 0, 0, 1, 0, 0, 1, 0, 0 }, s.purchasedItems);
		Assert.Equal(new[] { 1, 0, 0, 1, 0, 0, 1, 0, 0 }, s.equippedItems);
		Assert.Equal(new[] { 1, 0, 1, 0 }, new[] { s.animals[0], s.animals[4], s.levels[0], s.levels[4] });
		Assert.Equal(1, PlayerPrefs.GetInt("ShowHelp"));
		s.fruitsCount = 5;
		// Fruit set to 5 comes back as 0, so the reset was also written to the store.
		s.LoadSettings();
		Assert.Equal(0, s.fruitsCount);
	}

	// Storage's checks over a small table: continent 0 holds animals 0 to 2 and races 1 to 3.
	[Fact]
	public void StoragePicksTheDeviceByHeightFirstAndChecksProgressOverAContinent()
	{
		Host.Reset();
		Host.SetScreen(1136, 768);
		Game.Start();
		Host.Step(0.1f);
		Assert.Equal(DEVICE.iPAD, Storage.me.curDevice);

		Storage st = Storage.me;
		SavesController s = SavesController.me;
		// Continent 0 spans animals 0 to 2, as x and y of the vector.
		st.ContinentsAnimals = new[] { new Vector2(0, 2) };
		s.animals = new[] { 1, 1, 0, 1, 0 };
		s.levels = new[] { 1, 1, 1, 1, 0 };
		s.expCount = 100;
		Assert.Equal(2, st.CheckForUnbeatAnimals(0));
		Assert.Equal(3, st.CheckForProgress(0));
		Assert.True(st.CheckForPlayedLevels(0));
		// Animal 2 is still 0 in the array, so level 3 is where play goes next.
		Assert.Equal(3, st.CheckForNextLevel()); // animal 2 unbeaten
		s.levels[3] = 0;
		Assert.False(st.CheckForPlayedLevels(0));

		s.animals = new[] { 1, 1, 1, 1, 0 };
		Assert.Equal(-1, st.CheckForUnbeatAnimals(0));
		Assert.Equal(-1, st.CheckForNextLevel()); // the last level needs animal 3 only
		// One short of level 3's experience keeps 3 as the answer even with every animal beaten.
		s.expCount = st.Levels[3].Experience - 1;
		Assert.Equal(3, st.CheckForNextLevel()); // too little experience for level 3
	}

	[Fact]
	public void PlayerPrefsXArraysRoundTripAndDefaultOnlyForAMissingKey()
	{
		Host.Reset();
		Assert.True(PlayerPrefsX.SetIntArray("ints", 3, -1, 40));
		Assert.Equal(new[] { 3, -1, 40 }, PlayerPrefsX.GetIntArray("ints"));
		PlayerPrefsX.SetFloatArray("floats", 1.5f, -2.25f);
		Assert.Equal(new[] { 1.5f, -2.25f }, PlayerPrefsX.GetFloatArray("floats"));
		PlayerPrefsX.SetBoolArray("bools", true, false, true);
		Assert.Equal(new[] { true, false, true }, PlayerPrefsX.GetBoolArray("bools"));
		PlayerPrefsX.SetStringArray("strings", "a b", "", "c");
		Assert.Equal(new[] { "a b", "", "c" }, PlayerPrefsX.GetStringArray("strings"));
		PlayerPrefsX.SetVector3("v", new Vector3(1, 2, 3));
		Assert.Equal(new Vector3(1, 2, 3), PlayerPrefsX.GetVector3("v"));

		// An empty array is refused and the stored value is left untouched.
		Assert.False(PlayerPrefsX.SetIntArray("ints"));
		Assert.False(PlayerPrefsX.SetStringArray("strings"));
		Assert.Equal(new[] { 3, -1, 40 }, PlayerPrefsX.GetIntArray("ints"));
		Assert.Equal(3, PlayerPrefsX.GetStringArray("strings").Length);

		// For a key that exists, the default 7 and length 5 are ignored.
		Assert.Equal(new[] { 3, -1, 40 }, PlayerPrefsX.GetIntArray("ints", 7, 5));
		Assert.Equal(new[] { 7, 7 }, PlayerPrefsX.GetIntArray("none", 7, 2));
		Assert.Equal(new[] { true, true }, PlayerPrefsX.GetBoolArray("none", true, 2));
		Assert.Equal(new[] { "x", "x" }, PlayerPrefsX.GetStringArray("none", "x", 2));
		// With no default given, a missing key yields an empty array.
		Assert.Empty(PlayerPrefsX.GetFloatArray("none"));
		Assert.Equal(Vector3.zero, PlayerPrefsX.GetVector3("none"));
	}
}
