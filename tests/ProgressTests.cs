/*
 * Checks missions and achievements: how game events add progress, how a finished mission turns
 * into experience and is replaced, and how both come back after a relaunch from PlayerPrefs
 * strings. The end-to-end tests drive a race with TestGame commands and read labels from the show
 * output, which lists them as "label Panel.Name: text". The rule tests call MissionsController and
 * GC_Ahievments directly and set their arrays and the SavesController fields by hand. Tests that
 * relaunch share a temporary file, save PlayerPrefs before each restart and delete it in finally.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ProgressTests
{
	/// <summary>
	/// The getter runs on each use, so after a relaunch it gives the new launch's controller.
	/// </summary>
	static MissionsController Missions { get { return MissionsController.me; } }

	// Whether the child of that name of an object up is active.
	static bool Active(string parent, string child)
	{
		// Only direct children are searched, and GameObject.Find must find the parent active or
		// this throws NullReferenceException.
		foreach (Transform t in GameObject.Find(parent).transform)
			if (t.name == child) return t.gameObject.active;
		// A missing child fails the test instead of reading as inactive.
		throw new System.Exception("no " + parent + "/" + child);
	}

	// A fresh game, then a race on level 2 just begun (its countdown on, nothing earned yet).
	static void InARace()
	{
		TestGame.Start();
		TestGame.Type("load continent_0_lvl_2", "wait 0.5");
	}

	[Fact]
	public void AFinishedMissionTurnsIntoExperienceLevelsUpAndANewMissionIsDrawnAndKept()
	{
		string file = Path.GetTempFileName();
		try
		{
			TestGame.Start(file);
			// Set to one below the next rank, so the one finished mission below is enough to level
			// up.
			SavesController.me.expCount = 4;
			string menu = TestGame.Type("send MainMenu_Controller ShowMissions", "wait 1", "show");
			Assert.Contains("label PanelMissions.mLabels0: jump 5 times", menu);
			Assert.Contains("label PanelMissions.mLabels1: collect 20 fruit", menu);
			Assert.Contains("label PanelMissions.mLabels2: run 500 m", menu);

			// Five jumps in the race, as the racer reports them; the pause screen shows the mission done.
			TestGame.Type("load continent_0_lvl_2", "wait 5");
			// A single event of 5 finishes "jump 5 times" at once.
			Missions.InvokeEvent(MISSION_EVENT_TYPE.JUMP, 5);
			string paused = TestGame.Type("send GameMenu_Controller ShowPause", "wait 0.1", "show");
			Assert.Contains("label PanelPause.mLabels0: jump 5 times", paused);
			Assert.True(Active("PanelPause", "Checkmark0"));
			Assert.False(Active("PanelPause", "Checkmark1"));

			// The race ends: the mission's coin fills the experience bar and the rank goes up.
			string results = TestGame.Type("send GameMenu_Controller HidePause", "wait 30", "show");
			Assert.Contains("label PopupLevelUp.mLabel_LevelUpName: stable hand", results);
			Assert.Equal(5, SavesController.me.expCount);
			// The coins are numbered from 0, so ExpCoin6 on and ExpCoin7 off mark the end of the
			// bar.
			Assert.True(Active("PanelResult", "ExpCoin6")); // the new rank's bar: 7 coins to fill
			Assert.False(Active("PanelResult", "ExpCoin7"));
			string next = TestGame.Type("send GameMenu_Controller HideLevelUpPopup", "wait 5", "show");
			// Slot 0 gets a new mission, while slot 1 keeps its own.
			Assert.Contains("label PanelResult.mLabels0: beat the sheep on the pig", next);
			Assert.Contains("label PanelResult.mLabels1: collect 20 fruit", next);
			int run = Missions.activeMissions[2].alreadyCollected;
			Assert.True(run > 0); // the distance, kept as the run mission is global
			PlayerPrefs.Save();

			TestGame.Start(file);
			Assert.Equal(5, SavesController.me.expCount);
			// The drawn mission is database index 3, and slots 1 and 2 keep indices 1 and 2.
			Assert.Equal(new[] { 3, 1, 2 }, Missions.activeMissionsInd);
			Assert.Equal(run, Missions.activeMissions[2].alreadyCollected);
		}
		finally
		{
			File.Delete(file);
		}
	}

	[Fact]
	public void AchievementProgressIsSavedOnPauseLoadedAtLaunchShownAndResetWithTheProgress()
	{
		string file = Path.GetTempFileName();
		try
		{
			TestGame.Start(file);
			TestGame.Type("load continent_0_lvl_2", "wait 0.5");
			// The same event that feeds missions also feeds achievements; ShowPause then writes
			// their progress as XML text under the Ahievments key.
			Missions.InvokeEvent(MISSION_EVENT_TYPE.CATCH_CHICKEN, 10);
			TestGame.Type("send GameMenu_Controller ShowPause");
			Assert.Contains("<int>10</int>", PlayerPrefs.GetString("Ahievments"));
			PlayerPrefs.Save();

			TestGame.Start(file);
			// Item 3 of the list is the one counting caught chickens.
			AchievmentItem chicken = GC_Ahievments.me.AchievmentItems[3];
			Assert.Equal(10, chicken.alreadyCollected);
			Assert.Contains("UserPressGC", TestGame.Type("send MainMenu_Controller GC_ShowAchievments"));

			// DeleteProgress zeroes the achievements, puts the missions back to 0, 1, 2 and
			// empties the saved string.
			TestGame.Type("send MainMenu_Controller DeleteProgress");
			Assert.Equal(0, chicken.alreadyCollected);
			Assert.Equal(new[] { 0, 1, 2 }, Missions.activeMissionsInd);
			Assert.Equal(string.Empty, PlayerPrefs.GetString("Ahievments"));
		}
		finally
		{
			File.Delete(file);
		}
	}

	// Rules.

	[Fact]
	public void TheNextMissionFollowsExperienceAndContinentAndTheListStartsOverWhenNoneIsLeft()
	{
		TestGame.Start();
		// Kept to check by reference, because the slot holds the database entry itself and not a
		// copy.
		MissionItem fences = Missions.missionsDatabase[4];
		SavesController.me.currentContinent = 1;
		// On continent 1, slot 0 draws that continent's fruit mission and the call returns true.
		Assert.True(Missions.LoadNextMission(0));
		Assert.Equal("collect 50 fruit", Missions.activeMissions[0].description);
		SavesController.me.currentContinent = 0;
		Missions.LoadNextMission(0);
		Missions.LoadNextMission(0);
		// On continent 0, two more draws reach the fence mission.
		Assert.Same(fences, Missions.activeMissions[0]);
		fences.alreadyCollected = 1;
		// Marked as done by hand, so the next draw has to pass over it.
		fences.eventType = MISSION_EVENT_TYPE.DONE;
		Missions.LoadNextMission(0);
		SavesController.me.expCount = 2;
		// Experience 2 opens the chicken mission, which the draw then takes.
		Missions.LoadNextMission(0);
		Assert.Equal("catch a chicken", Missions.activeMissions[0].description);

		// Back to no experience, every first-continent mission open to it is taken: they start over,
		// but for those the other slots hold.
		SavesController.me.expCount = 0;
		// Progress in another slot must survive the start-over.
		Missions.activeMissions[1].alreadyCollected = 7;
		Assert.True(Missions.LoadNextMission(0));
		Assert.Equal(0, Missions.activeMissionsInd[0]);
		Assert.Equal(7, Missions.activeMissions[1].alreadyCollected);
		// Index 2 is still held by another slot, so it stays disabled.
		Assert.True(Missions.missionsDatabase[2].isDisabled);
		Assert.Equal(MISSION_EVENT_TYPE.JUMP_OVER_FENCE, fences.eventType);
		// The start-over puts the fence mission's event type back from DONE and clears its
		// progress.
		Assert.Equal(0, fences.alreadyCollected);
		Assert.False(Missions.missionsDatabase[6].isDisabled);
		Assert.True(Missions.missionsDatabase[11].isDisabled); // the other continent's stays taken
	}

	[Fact]
	public void WinLevelCountsOnlyForItsAnimalsAndRaceResetsDropOnlyWhatTheyShould()
	{
		InARace();
		MissionItem win = Missions.missionsDatabase[3], crash = Missions.missionsDatabase[9];
		// Both arrays are replaced so the slots hold database missions 3, 9 and 2.
		Missions.activeMissionsInd = new[] { 3, 9, 2 };
		Missions.activeMissions = new[] { win, crash, Missions.missionsDatabase[2] };
		SavesController.me.currentAnimal = 0;
		SavesController.me.currentLevel = 2;
		Missions.InvokeEvent(MISSION_EVENT_TYPE.WIN_LEVEL, 1);
		// With level 2 current, the win adds nothing; with level 1 it finishes the mission.
		Assert.Equal(0, win.alreadyCollected);
		SavesController.me.currentLevel = 1;
		Missions.InvokeEvent(MISSION_EVENT_TYPE.WIN_LEVEL, 1);
		Assert.Equal(MISSION_EVENT_TYPE.DONE, win.eventType);

		Missions.InvokeEvent(MISSION_EVENT_TYPE.RUN_WITHOUT_CRASH, 300);
		Missions.InvokeEvent(MISSION_EVENT_TYPE.RUN, 200);
		// ResetRunMission clears the no-crash count but leaves the 200 of the plain run count.
		Missions.ResetRunMission();
		Assert.Equal(0, crash.alreadyCollected);
		Assert.Equal(200, Missions.activeMissions[2].alreadyCollected);

		// A death: the non-global crash mission loses its progress, the global run and the done win keep theirs.
		Missions.InvokeEvent(MISSION_EVENT_TYPE.RUN_WITHOUT_CRASH, 300);
		Missions.ResetNonGlobal();
		Assert.Equal(0, crash.alreadyCollected);
		Assert.Equal(200, Missions.activeMissions[2].alreadyCollected);
		Assert.Equal(1, win.alreadyCollected);
		// Saved as comma-separated values in slot order: indices 3,9,2 and progress 1 for the done
		// win, 0 for the crash and 200 for the run.
		Assert.Equal("3,9,2", PlayerPrefs.GetString("_MissionsController_active"));
		Assert.Equal("1,0,200", PlayerPrefs.GetString("_MissionsController_progr"));
	}

	[Fact, InvariantCulture]
	public void ASavedMissionStateIsRestoredAtLaunchAndAnEmptySlotIsFilled()
	{
		string file = Path.GetTempFileName();
		try
		{
			TestGame.Start(file);
			PlayerPrefs.SetString("_MissionsController_all", "0,5,2");
			// A -1 in the active string and in the progress string marks slot 1 as empty.
			PlayerPrefs.SetString("_MissionsController_active", "5,-1,2");
			PlayerPrefs.SetString("_MissionsController_progr", "1,-1,40");
			PlayerPrefs.Save();

			TestGame.Start(file);
			// The empty slot is filled with index 1, while slots 0 and 2 keep 5 and 2.
			Assert.Equal(new[] { 5, 1, 2 }, Missions.activeMissionsInd);
			Assert.Equal(MISSION_EVENT_TYPE.DONE, Missions.activeMissions[0].eventType);
			// Index 0, listed in the _all string, comes back disabled.
			Assert.True(Missions.missionsDatabase[0].isDisabled);
			string shown = TestGame.Type("send MainMenu_Controller ShowMissions", "wait 1", "show");
			Assert.Contains("label PanelMissions.mLabels0: collect a nitro", shown);
			// 40 of 500 saved leaves 460 to go.
			Assert.Contains("label PanelMissions.mLabels2: run 500 m, / (460 to go)", shown);
			Assert.True(Active("PanelMissions", "Checkmark0"));

			// On the second continent an empty slot draws that continent's mission.
			SavesController.me.currentContinent = 1;
			SavesController.me.SaveSettings();
			PlayerPrefs.SetString("_MissionsController_active", "-1,11,2");
			PlayerPrefs.SetString("_MissionsController_progr", "-1,0,40");
			PlayerPrefs.Save();
			TestGame.Start(file);
			// On continent 1 the empty slot 0 is filled with index 12.
			Assert.Equal(new[] { 12, 11, 2 }, Missions.activeMissionsInd);
		}
		finally
		{
			File.Delete(file);
		}
	}

	[Fact]
	public void OnlyTheFirstUnfinishedAchievementOfATypeGainsAndProgressIsLoadedByPosition()
	{
		TestGame.Start();
		GC_Ahievments gc = GC_Ahievments.me;
		// An extra JUMP achievement is appended after the existing ones, at list index 7.
		var more = new AchievmentItem { eventType = MISSION_EVENT_TYPE.JUMP, Achi_identifier = "achievement.jumper2", count = 200 };
		gc.AchievmentItems.Add(more);
		gc.InvokeAchievment(MISSION_EVENT_TYPE.JUMP, 99);
		gc.InvokeAchievment(MISSION_EVENT_TYPE.JUMP, 5);
		// Both calls, 99 then 5, go to the first unfinished JUMP achievement at index 1, for 104
		// in total.
		Assert.Equal(104, gc.AchievmentItems[1].alreadyCollected);
		Assert.Equal(0, more.alreadyCollected);
		gc.InvokeAchievment(MISSION_EVENT_TYPE.JUMP, 3);
		// The next 3 pass over index 1, now finished, and go to the appended one.
		Assert.Equal(3, more.alreadyCollected);

		gc.SaveAchievmentsProgress();
		string saved = PlayerPrefs.GetString("Ahievments");
		gc.ResetAchievments();
		Assert.All(gc.AchievmentItems, a => Assert.Equal(0, a.alreadyCollected));
		// The string saved before the reset is put back and then loaded.
		PlayerPrefs.SetString("Ahievments", saved);
		gc.LoadAchievmentsProgress();
		// Progress is restored by list position: 104 at index 1 and 3 at the appended index 7, all
		// others 0.
		Assert.Equal(new[] { 0, 104, 0, 0, 0, 0, 0, 3 }, gc.AchievmentItems.Select(a => a.alreadyCollected).ToArray());
	}
}
