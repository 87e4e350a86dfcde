/*
 * Drives the game end to end and checks the preloader, the main menu, the animal popup, the menu
 * tutorial and the small popups against saved state and the logged output. Most tests start a game
 * with TestGame.Start and send it typed commands such as wait, click, send and load, then read
 * scene objects through their static me instances or GameObject.Find. Tests that check what
 * survives a launch start the game more than once on the same temporary file, call
 * PlayerPrefs.Save before each restart, and delete the file in finally.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
	// Job 1: on a wide phone the preloader fits the splash and bar, the bar follows the load of
	// the menu, and the menu's and the race's screen fitters act on that screen.
	[Fact]
	public void PreloaderFitsTheWideScreenAndLoadsTheMenuWithTheBarFollowing()
	{
		Host.Reset();
		// The screen size is set before Game.Start, so the first step already sees the wide 1136
		// by 640 phone.
		Host.SetScreen(1136, 640);
		Game.Start();
		Host.Step(1f / 30f);
		// That size has to be detected as the iPHONE5 device, which picks the splash texture
		// checked below.
		Assert.Equal(DEVICE.iPHONE5, Storage.me.curDevice);
		PreloaderSizer sizer = (PreloaderSizer)Object.FindObjectOfType(typeof(PreloaderSizer));
		string log = TestGame.Type("wait 0.03");
		Assert.Equal("splash_iphone5", sizer.renderer.sharedMaterial.mainTexture.name);
		// The splash fills the screen in pixels, and the bar starts at x -568, half of 1136, which
		// is the left edge with the origin at the centre; its y of -310 is 10 above the bottom
		// edge at -320.
		Assert.Equal(new Vector3(1136, 640, 1), sizer.trans.localScale);
		Assert.Equal(1136, sizer.progress.fullSize.x);
		Assert.Equal(new Vector3(-568, -310, 0), sizer.progrTrans.position);
		var bar = new List<float>();
		// Takes at most 30 samples and stops once the level is no longer Preloader, so only
		// loading frames are recorded.
		for (int f = 0; f < 30 && Application.loadedLevelName == "Preloader"; f++)
		{
			bar.Add(sizer.progress.sliderValue);
			log += TestGame.Type("wait 0.03");
		}
		Assert.True(bar.Count >= 3);
		// Each sample must be strictly above the one before, so the bar has to move during every
		// 0.03 s wait.
		for (int i = 1; i < bar.Count; i++) Assert.True(bar[i] > bar[i - 1]);

		log += TestGame.Type("wait 0.5");
		Assert.Equal("Menu", Application.loadedLevelName);
		// The log is gathered over every wait, so the timing line is found whichever step printed
		// it.
		Assert.Contains("SceneLoading Time: ", log);
		// The menu background is expected at 1136 by 768, not at the screen's 640 height.
		Assert.Equal(new Vector3(1136, 768, 1), GameObject.Find("Background").transform.localScale);
		foreach (Transform item in MenuMarket.me.Tables[0]) Assert.Equal(50, item.localPosition.x);
		TestGame.Type("load continent_0_lvl_2");
		// After a race level loads, the race's own fitter sets the background x scale to 4.
		Assert.Equal(4f, GameObject.Find("Background").transform.localScale.x);
	}

	// Job 3: the menu shows the saved fruit, experience, owned animals and name; the sound toggle
	// is kept for the next launch.
	[Fact]
	public void MainMenuShowsTheSavedProgressAndKeepsTheSoundToggle()
	{
		// One temporary file holds the saves for all three launches below.
		string file = Path.GetTempFileName();
		try
		{
			TestGame.Start(file);
			// GameObject.Find returns only active objects, so with no saved name the name label
			// must be absent or hidden.
			Assert.Null(GameObject.Find("label_MultiName"));
			SavesController.me.fruitsCount = 12345;
			SavesController.me.expCount = 7;
			SavesController.me.animals[1] = 1;
			// SaveSettings writes the progress set just above; the name is written straight to the
			// key the menu reads.
			SavesController.me.SaveSettings();
			PlayerPrefs.SetString("MultiplayerName", "Rider");
			PlayerPrefs.Save();

			TestGame.Start(file);
			MainMenu_Controller menu = MainMenu_Controller.me;
			Assert.Equal("12345", menu.mLabel_Collect.text);
			// With the five digits of 12345 shown, the counter's background is expected at an x
			// scale of 226.
			Assert.Equal(226f, GameObject.Find("CollectBG").transform.localScale.x);
			Assert.Equal("7", menu.mLabel_PlayerLevel.text);
			Assert.Equal(1f, menu.ShadowAnnimals[1].color.a);
			// An owned animal's shadow is fully opaque and an animal not owned is at half alpha.
			Assert.Equal(0.5f, menu.ShadowAnnimals[2].color.a);
			Assert.Equal("Rider", GameObject.Find("label_MultiName").GetComponent<UILabel>().text);

			// A single SwitchSound call covers music and sound alike: after the relaunch both
			// checkboxes are checked and both audio sources are muted.
			TestGame.Type("send MainMenu_Controller SwitchSound");
			Assert.True(SoundController.me.GetComponents<AudioSource>()[0].mute);
			PlayerPrefs.Save();
			TestGame.Start(file);
			Assert.True(MainMenu_Controller.me.mCheckBoxMusic.isChecked);
			Assert.True(MainMenu_Controller.me.mCheckBoxSound.isChecked);
			Assert.True(SoundController.me.GetComponents<AudioSource>()[0].mute);
			Assert.True(SoundController.me.GetComponents<AudioSource>()[1].mute);
		}
		finally
		{
			File.Delete(file);
		}
	}

	// Job 4: a click on an animal opens its popup; SwitchAnimal seats the rider and saves it.
	[Fact]
	public void ClickingAnAnimalOpensItsPopupAndSwitchAnimalSeatsAndSavesIt()
	{
		string file = Path.GetTempFileName();
		try
		{
			TestGame.Start(file);
			TestGame.Type("click Animal_0");
			Assert.Null(GameObject.Find("PopupAnimal")); // the animal ridden opens nothing
			// The half-second wait gives the popup time to open before its labels are read.
			TestGame.Type("click Animal_1", "wait 0.5");
			MenuPopupAnimals popup = MainMenu_Controller.me.scriptAnimalPopup;
			Assert.NotNull(GameObject.Find("PopupAnimal"));
			Assert.Equal("sheep", popup.mLabel_AnimalName.text);
			// Speed and power are shown as the ToString text of the Storage entry for animal 1.
			Assert.Equal(Storage.me.Animals[1].maxSpeed.ToString(), popup.mLabel_AnimalSpeed.text);
			Assert.Equal(Storage.me.Animals[1].strong.ToString(), popup.mLabel_AnimalPower.text);
			Assert.True(popup.Locked.active);
			Assert.False(popup.Unlocked.active);

			// SwitchAnimal closes the popup, logs the change and moves the menu character to seat
			// 1.
			string log = TestGame.Type("send MainMenu_Controller SwitchAnimal", "wait 1");
			Assert.Null(GameObject.Find("PopupAnimal"));
			Assert.Contains("Flurry would log UserChangeAnimal {animal name=sheep}", log);
			Assert.Equal(SeatOf(1), MainMenu_Controller.me.CharacterMenu.transform.position);
			PlayerPrefs.Save();

			TestGame.Start(file);
			// After the relaunch the saved current animal is 1 and the character is again placed
			// at its seat.
			Assert.Equal(1, SavesController.me.currentAnimal);
			Assert.Equal(SeatOf(1), MainMenu_Controller.me.CharacterMenu.transform.position);
		}
		finally
		{
			File.Delete(file);
		}
	}

	/// <summary>
	/// Reads the seat transform through MainMenu_Controller.me, so call it only while the menu is
	/// up.
	/// </summary>
	static Vector3 SeatOf(int animal)
	{
		return MainMenu_Controller.me.CharacterMenuPositions[animal].position;
	}

	// Job 10: the menu tutorial runs its steps to the end and is saved done; skipped, it asks for
	// the ad popup.
	[Fact]
	public void MenuTutorialRunsItsStepsAndOnceDoneAsksForTheAdInstead()
	{
		// On a fresh save the tutorial starts with its welcome panel, and the map arrow stays
		// hidden until it ends.
		TestGame.Start();
		MenuHelp help = (MenuHelp)Object.FindObjectOfType(typeof(MenuHelp));
		Assert.True(help.PanelWelcome.active);
		Assert.False(MainMenu_Controller.me.MapArrow.gameObject.active);

		// Each send is followed by a wait long enough for the next panel to come up: 0.6, 0.8 and
		// then 1.6 s.
		TestGame.Type("send PanelHelp HideWelcome", "wait 0.6");
		Assert.False(help.PanelWelcome.active);
		Assert.True(help.PanelHelpToMap.active);
		TestGame.Type("send PanelHelp ToMap", "wait 0.8");
		Assert.False(help.PanelHelpToMap.active);
		Assert.True(help.PanelWelcomeMap.active);
		TestGame.Type("send PanelHelp HideWelcomeMap", "wait 1.6");
		Assert.False(help.PanelWelcomeMap.active);
		Assert.True(help.PanelToLevel.active);
		// While this panel shows, the map is zoomed in and its controller is disabled; HideToLevel
		// turns the controller back on.
		Assert.True(MapController.me.isZoomed);
		Assert.False(MapController.me.enabled);
		TestGame.Type("send PanelHelp HideToLevel");
		// ShowHelp set to 0 is the saved mark that the tutorial is done.
		Assert.Equal(0, PlayerPrefs.GetInt("ShowHelp"));
		Assert.True(MapController.me.enabled);
		Assert.True(MainMenu_Controller.me.MapArrow.gameObject.active);
		Assert.Null(GameObject.Find("PanelHelp"));

		// Reloading the menu with that mark set skips the tutorial and logs an ad popup request
		// instead.
		string log = TestGame.Type("load Menu", "wait 0.5");
		Assert.Contains("Chartboost would show an ad popup", log);
		Assert.Null(GameObject.Find("PanelHelp"));
	}

	// Job 11: credits, the error popup and messages 0 to 3 open and close.
	[Fact]
	public void CreditsErrorAndMessagePopupsOpenAndClose()
	{
		TestGame.Start();
		TestGame.Type("send MainMenu_Controller ShowCredits");
		Assert.NotNull(GameObject.Find("PopupCredits"));
		TestGame.Type("send MainMenu_Controller HidePopup");
		Assert.Null(GameObject.Find("PopupCredits"));

		MainMenu_Controller menu = MainMenu_Controller.me;
		// Called directly, not by a send, so both label texts come from the arguments.
		menu.ShowErrorPopup("Purchase failed", "no connection");
		Assert.Equal("Purchase failed", menu.Error_label_Main.text);
		Assert.Equal("no connection", menu.Error_label.text);
		Assert.True(menu.Error_label_Main.gameObject.active && menu.Error_label.gameObject.active);
		TestGame.Type("send MainMenu_Controller HideErrorPopup");
		Assert.False(menu.Popup_Error.active);
		// Hiding turns off the popup and both labels alike.
		Assert.False(menu.Error_label_Main.gameObject.active || menu.Error_label.gameObject.active);

		TestGame.Type("send MainMenu_Controller OpenMultiplayer"); // no name yet: message 3
		Assert.NotNull(GameObject.Find("PopupMessage3"));
		for (int i = 0; i < 4; i++)
		{
			TestGame.Type("send MessageController ShowMessage " + i);
			// Each ShowMessage leaves exactly the requested popup of the four on screen, so
			// showing one closes the one before.
			for (int j = 0; j < 4; j++) Assert.Equal(i == j, GameObject.Find("PopupMessage" + j) != null);
		}
		// Message 3 was the last one the loop showed.
		TestGame.Type("send MessageController HideMessage");
		Assert.Null(GameObject.Find("PopupMessage3"));
	}

	// Job 11: the maker's site, the two Facebook posts and the analytics events logged.
	[Fact]
	public void SiteAndFacebookButtonsReachTheirServicesAndLogEvents()
	{
		TestGame.Start();
		// The four commands run in one Type call, whose return holds their combined log.
		string log = TestGame.Type("send MainMenu_Controller OpenPelritroSite", "send MainMenu_Controller PostToFacebook",
			"click BtnPostToFacebook", "send MainMenu_Controller ShowMap");
		Assert.Contains("OpenURL http://", log);
		Assert.Contains("Facebook would post message 3", log);
		Assert.Contains("Facebook would post message 1", log);
		// The clicked post button is removed once its post is made.
		Assert.Null(GameObject.Find("BtnPostToFacebook"));
		Assert.Contains("Flurry would log UserPressPostFB", log);
		Assert.Contains("Flurry would log UserGoToMap", log);
	}
}
