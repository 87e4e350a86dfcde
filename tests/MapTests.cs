/*
 * Drives the menu's map through typed commands, then checks panel positions and scales, the
 * visibility of children, printed labels and saved state. Save values such as continents, animals,
 * experience and the current level are set on SavesController before the map opens. Those values
 * decide which continents, garages and level buttons appear open, won or locked. Active reads a
 * child's active flag by walking the direct children of the named object and throws when none
 * matches. MapWithTwoContinents marks the second continent in the save and shows the map.
 */
using UnityEngine;
using Xunit;

public class MapTests
{
	// Whether the child of that name of an object up is active.
	static bool Active(string parent, string child)
	{
		// Enumerating a Transform yields only its direct children, so deeper descendants with that
		// name are not found.
		foreach (Transform t in GameObject.Find(parent).transform)
			if (t.name == child) return t.gameObject.active;
		throw new System.Exception("no " + parent + "/" + child);
	}

	/// <summary>
	/// Looked up again on each read, so it gives whichever PanelMP object exists at that moment.
	/// </summary>
	static Transform Map { get { return GameObject.Find("PanelMP").transform; } }

	// The menu up with the second continent open and the map shown.
	static void MapWithTwoContinents()
	{
		TestGame.Start();
		// Set before the map opens, so the map shows continent 1 as unlocked and continent 2 as
		// locked.
		SavesController.me.continents[1] = 1;
		TestGame.Type("send MainMenu_Controller ShowMap", "wait 1.1");
	}

	[Fact]
	public void TheMapZoomsOutToTheOpenGaragesAndASwipeMovesToTheNextContinent()
	{
		MapWithTwoContinents();
		Assert.True(MapController.me.enabled);
		Assert.Equal(Vector3.zero, GameObject.Find("PanelMap").transform.localPosition);
		Assert.Equal(Vector3.zero, Map.localPosition);
		Assert.True(Active("PanelMP", "OpenedContinents0"));
		Assert.True(Active("PanelMP", "UnlockedContinents1"));
		Assert.True(Active("PanelMP", "LockedContinents2"));

		// A double tap zooms out on the whole map: the open continents' garages show.
		TestGame.Type("touch 480 320", "touch 480 320", "wait 1.1");
		Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), Map.localScale);
		Assert.True(Active("PanelMP", "GarageBtns0"));
		Assert.True(Active("PanelMP", "GarageBtns1"));
		Assert.False(Active("PanelMP", "GarageBtns2"));
		TestGame.Type("drag 300 300 600 300", "wait 1.1");
		Assert.Equal(Vector3.zero, Map.localPosition); // no swipes while zoomed out
		TestGame.Type("wait 0.5", "touch 480 320", "touch 480 320", "wait 1.1");
		// A second double tap returns the map to full scale.
		Assert.Equal(Vector3.one, Map.localScale);

		// Swipes follow ContinentDir: right leads on to continent 1, up leads nowhere, left comes back.
		TestGame.Type("wait 0.5", "drag 300 300 600 300", "wait 1.1");
		// A 300-pixel right drag moves the panel by −600 on x, onto continent 1. Continent 1 then
		// shows as opened, and continent 0 falls back to unlocked.
		Assert.Equal(new Vector3(-600, 0, 0), Map.localPosition);
		Assert.True(Active("PanelMP", "OpenedContinents1"));
		Assert.False(Active("PanelMP", "OpenedContinents0"));
		Assert.True(Active("PanelMP", "UnlockedContinents0"));
		TestGame.Type("wait 0.5", "drag 480 200 480 500", "wait 1.1");
		// An upward drag has no continent to go to, so the position stays.
		Assert.Equal(new Vector3(-600, 0, 0), Map.localPosition);
		TestGame.Type("wait 0.5", "drag 600 300 300 300", "wait 1.1");
		Assert.Equal(Vector3.zero, Map.localPosition);
		// Dragging back also makes continent 0 the current one in the save.
		Assert.Equal(0, SavesController.me.currentContinent);
	}

	[Fact]
	public void LevelButtonsShowTheirStateTheArrowMarksTheCurrentOneAndAClickOpensItsPopup()
	{
		TestGame.Start();
		SavesController.me.animals[1] = 1; // the sheep beaten on level 1
		// With two experience and current level 2, level 1 must show as won, level 2 as active and
		// level 3 as inactive. The arrow's x must equal level 2's.
		SavesController.me.expCount = 2;
		SavesController.me.currentLevel = 2;
		string shown = TestGame.Type("send MainMenu_Controller ShowMap", "wait 1.1", "show");
		Assert.Contains("sprite Level_1.BtnSprite: map_icon(winnedLevel)", shown);
		Assert.Contains("sprite Level_2.BtnSprite: map_icon(active)", shown);
		Assert.Contains("sprite Level_3.BtnSprite: map_icon(inactive)", shown);
		Assert.Equal(GameObject.Find("Level_2").transform.position.x, MainMenu_Controller.me.MapArrow.position.x);

		// A click opens the level's popup with its name and fruit. Level 3 shows the Locked child
		// instead of Unlocked.
		shown = TestGame.Type("click Level_2", "wait 0.6", "show");
		Assert.Contains("label PopupLevel.mLabel_LevelName: level 2", shown);
		Assert.Contains("label PopupLevel.mLabel_LevelFruits: 40", shown);
		Assert.True(Active("PopupLevel", "Unlocked"));
		shown = TestGame.Type("click Level_3", "wait 0.6", "show");
		Assert.Contains("label PopupLevel.mLabel_LevelName: level 3", shown);
		Assert.True(Active("PopupLevel", "Locked"));
		Assert.False(Active("PopupLevel", "Unlocked"));
	}

	[Fact]
	public void ClosingTheMapAfterALevelOnTheOtherContinentSwitchesMusicAnimalsAndMissions()
	{
		MapWithTwoContinents();
		// Drag to continent 1, click Level_7 and close the map. The expected results are continent
		// 1 and animal 6, the turtle in colour and the boar as a shadow, no animal of continent 0,
		// the second continent's menu music and three new missions.
		string shown = TestGame.Type("drag 300 300 600 300", "wait 1.1", "click Level_7", "send MainMenu_Controller HideMap", "wait 1.5", "show");
		Assert.False(MapController.me.enabled);
		Assert.Equal(1, SavesController.me.currentContinent);
		Assert.Equal(6, SavesController.me.currentAnimal);
		// Line endings are normalised, so the newline proves that the sprite name ends right after
		// "turtle".
		Assert.Contains("sprite Animal_6: animal_big turtle\n", shown.Replace("\r", ""));
		Assert.Contains("sprite Animal_7: animal_boar (shadow)", shown);
		Assert.DoesNotContain("Animal_0", shown);
		Assert.Equal("Menu_C2", GameObject.Find("MultiplayerController").GetComponent<AudioSource>().clip.name);
		Assert.Equal("collect 50 fruit", MissionsController.me.activeMissions[0].description);
		Assert.Equal("jump 10 times", MissionsController.me.activeMissions[1].description);
		Assert.Equal("run 500 m", MissionsController.me.activeMissions[2].description);
		Assert.StartsWith("0;0;0;0;", PlayerPrefs.GetString("_SavesController"));
		Assert.Contains(";6;1;1;", PlayerPrefs.GetString("_SavesController")); // animal 6, level 1, continent 1
	}

	[Fact]
	public void StartLevelShowsTheLoadingHintAndLoadsTheClickedLevel()
	{
		TestGame.Start();
		SavesController.me.animals[1] = 1;
		SavesController.me.expCount = 2;
		string shown = TestGame.Type("send MainMenu_Controller ShowMap", "wait 1.1", "click Level_2",
			"send MainMenu_Controller StartLevel", "wait 0.1", "show");
		// The hint is one of three texts, so the pattern accepts any of them.
		Assert.Matches("label HintText: (tap to jump|swipe right to smash the hay|swipe down to catch a chicken)", shown);
		Assert.Equal(2, SavesController.me.currentLevel);
		TestGame.Type("wait 0.5");
		// The clicked level must be the loaded scene 0.5 s after the hint appears.
		Assert.Equal("continent_0_lvl_2", Application.loadedLevelName);
	}

	[Fact]
	public void TheDragMapSnapsToTheNearestContinentAndTheHelpPointerSitsOnTheFirstLevel()
	{
		TestGame.Start();
		Transform drag = GameObject.Find("PanelMapDrag").transform;
		TestGame.Type("drag 480 320 200 320", "wait 0.6");
		Assert.Equal(Vector3.zero, drag.localPosition); // hidden, it takes no drags
		TestGame.Type("send PanelMapDrag ShowMap", "wait 0.5", "drag 480 320 450 320", "wait 0.6");
		// Once shown, a 30-pixel drag is too short and snaps back to 0, while a 180-pixel drag
		// snaps on to the next continent at −600.
		Assert.Equal(Vector3.zero, drag.localPosition);
		TestGame.Type("wait 0.5", "drag 480 320 300 320", "wait 0.6");
		Assert.Equal(new Vector3(-600, 0, 0), drag.localPosition);
		TestGame.Type("wait 0.5", "touch 480 320", "touch 480 320", "wait 0.6");
		// A double tap returns to the first continent and halves the scale.
		Assert.Equal(Vector3.zero, drag.localPosition);
		Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), drag.localScale);

		// The tutorial's last step points at the first level once the map has zoomed in on it.
		TestGame.Type("send PanelHelp HideWelcome", "wait 1", "send PanelHelp ToMap", "wait 1", "send PanelHelp HideWelcomeMap", "wait 2");
		Transform pointer = GameObject.Find("LevelPointer").transform, level = GameObject.Find("Level_1").transform;
		// Compared to one decimal place.
		Assert.Equal(level.position.x, pointer.position.x, 1);
		Assert.Equal(level.position.y, pointer.position.y, 1);
	}
}
