// The race scenes "continent_<c>_lvl_<l>": countdown and standings, controls, the race's rules,
// the results, pause and the first level's tutorial, each started from the menu as the player does.
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
	// The game up in the menu, the rider on its animal (owned), the tutorial done or not.
	static void Menu(int animal = 0, bool tutorial = false)
	{
		TestGame.Start();
		if (!tutorial) PlayerPrefs.SetInt("ShowGameHelp", 0);
		SavesController.me.animals[animal] = 1;
		SavesController.me.currentAnimal = animal;
	}

	// The map, a level's button and its start: the race scene is up and counting down.
	static void StartLevel(int level)
	{
		TestGame.Type("send MainMenu_Controller ShowMap", "wait 1", "click Level_" + level, "send MainMenu_Controller StartLevel", "wait 1");
	}

	static void Race(int level, int animal = 0, bool tutorial = false)
	{
		Menu(animal, tutorial);
		StartLevel(level);
	}

	static PlayerController Player { get { return LevelStartupCounter.me.players[0]; } }
	static PlayerController Rival { get { return LevelStartupCounter.me.players[1]; } }

	static string Label(string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }

	// Frames until the player's anchor passes x (or the time is up).
	static void RunTo(float x, float limit = 30)
	{
		for (float t = 0; t < limit && Player.currAnchPos.x < x; t += 1f / 30f) Host.Step(1f / 30f);
	}

	// Frames until the player is back on the ground.
	static void Land()
	{
		for (int i = 0; i < 90 && Player.currAirState != AIR_STATE.GROUNDED; i++) Host.Step(1f / 30f);
	}

	[Fact]
	public void CountdownStartsTheRaceAndTheStandingsFollowIt()
	{
		Race(2);
		Assert.Equal("continent_0_lvl_2", Application.loadedLevelName);
		Assert.Equal("3", Label("StartNumbers"));
		Assert.False(Player.enabled);
		TestGame.Type("wait 1");
		Assert.Equal("2", Label("StartNumbers"));
		TestGame.Type("wait 1");
		Assert.Equal("1", Label("StartNumbers"));
		Assert.True(Player.currAnchPos.x < 0.1f);
		TestGame.Type("wait 1");
		Assert.Equal("go", Label("StartNumbers"));
		Assert.True(Player.enabled && Rival.enabled);

		TestGame.Type("wait 2");
		Assert.True(Player.currAnchPos.x > 5);
		Assert.True(Player.isLider && !Rival.isLider);
		Assert.Equal(800 * Player.currAnchPos.x / 200, GameObject.Find("Thumb0").transform.localPosition.x, 10.0);
		// The rival started 7 behind and is faster: it takes the lead; a hundred run is a RUN step.
		RunTo(105);
		TestGame.Type("wait 0.2");
		Assert.True(Rival.isLider && !Player.isLider);
		Assert.True(GameObject.Find("Thumb1").transform.localPosition.x > GameObject.Find("Thumb0").transform.localPosition.x);
		Assert.Equal(100, SavesController.me.milesCount);
		Assert.Equal(100, MissionsController.me.activeMissions.First(m => m.eventType == MISSION_EVENT_TYPE.RUN).alreadyCollected);
		// The pig runs at its top speed less 3, which it keeps.
		Assert.InRange(Player.speed, Storage.me.Animals[0].maxSpeed - 3, Storage.me.Animals[0].maxSpeed - 2.9f);
	}

	[Fact]
	public void FingersAndButtonsDriveThePlayer()
	{
		Race(2);
		TestGame.Type("wait 3");
		RunTo(8);
		// A tap jumps; so does a press held still, before it is let go.
		TestGame.Type("touch 400 300");
		Assert.Equal(AIR_STATE.JUMPING, Player.currAirState);
		Land();
		Host.SetMouse(400, 300);
		Host.SetMouseButton(true);
		Host.Step(0.1f);
		Assert.Equal(AIR_STATE.JUMPING, Player.currAirState);
		Host.SetMouseButton(false);
		Host.Step(1f / 30f);
		Land();
		// A swipe right boosts only with a hay stack ahead; a swipe up jumps.
		TestGame.Type("drag 300 300 500 300");
		Assert.Equal(ENGINE_STATE.DEFAULT, Player.currEngineState);
		TestGame.Type("drag 300 300 300 500");
		Assert.Equal(AIR_STATE.JUMPING, Player.currAirState);
		RunTo(96);
		Land();
		float speed = Player.speed;
		TestGame.Type("drag 300 300 500 300");
		Assert.Equal(ENGINE_STATE.BOOST, Player.currEngineState);
		Assert.True(Player.speed > speed * 1.5f);
		// The nitro picked up on the way is fired with its button.
		TestGame.Type("wait 0.3");
		Assert.NotNull(GameObject.Find("btn_Nitro"));
		TestGame.Type("send GameMenu_Controller StartNitro");
		Assert.Equal(ENGINE_STATE.NITRO, Player.currEngineState);
		// A swipe down catches the chicken running beside the player; its button throws it.
		RunTo(146);
		for (int i = 0; i < 60 && GameObject.Find("Button_Chicken") == null; i++) TestGame.Type("drag 300 500 300 300");
		Assert.NotNull(GameObject.Find("Button_Chicken"));
		TestGame.Type("send GameMenu_Controller ThrowChicken", "wait 0.2");
		Assert.Null(GameObject.Find("Button_Chicken"));
		Assert.NotNull(GameObject.Find("Chicken(Clone)"));
	}

	[Fact]
	public void APressOnAHudButtonNeitherJumpsNorSwipes()
	{
		Race(2);
		TestGame.Type("wait 3");
		RunTo(8);
		TestGame.Type("drag 480 320 480 520");
		Land();
		// The pause button, on the UI layer, under the finger where the swipe began.
		Transform pause = GameObject.Find("BtnPause").transform;
		pause.gameObject.layer = 9;
		pause.parent = ControlsSwipe.me.cam.transform;
		pause.localPosition = new Vector3(0, 0, 10);
		TestGame.Type("touch 480 320", "hold 480 320 0.2", "drag 480 320 480 520");
		Assert.Equal(AIR_STATE.GROUNDED, Player.currAirState);
		TestGame.Type("touch 400 200");
		Assert.Equal(AIR_STATE.JUMPING, Player.currAirState);
	}

	[Fact]
	public void AWonRaceBanksTheFruitUnlocksTheRivalAndTurnsMissionsIntoExperience()
	{
		// On the deer, one jump short of "jump 5 times" and one experience short of a rank.
		Menu(9);
		SavesController.me.expCount = 4;
		MissionsController.me.activeMissions[0].alreadyCollected = 4;
		StartLevel(1);
		TestGame.Type("wait 3");
		RunTo(10);
		TestGame.Type("touch 400 300");
		RunTo(120);
		TestGame.Type("send GameMenu_Controller StartNitro");
		RunTo(200);
		int fruit = GameMenu_Controller.me.collected;
		Assert.True(fruit > 0);
		TestGame.Type("wait 2");
		Assert.Equal("victory!", Label("mLabel_You"));
		Assert.Equal(fruit, SavesController.me.fruitsCount);
		Assert.Equal(fruit.ToString(), Label("mLabel_result_Collect"));
		Assert.Equal("0", Label("mLabel_TotalCollect"));
		// The beaten sheep is offered to ride; then the fruit counts down into the bank.
		TestGame.Type("wait 1.5");
		Assert.Equal("sheep", Label("mLabel_UnlockedAnimalName"));
		TestGame.Type("send GameMenu_Controller RideOn", "wait 1");
		Assert.Equal(1, SavesController.me.currentAnimal);
		Assert.Equal("0", Label("mLabel_result_Collect"));
		Assert.Equal(fruit.ToString(), Label("mLabel_TotalCollect"));
		// The finished mission's coin flies into experience: a new rank.
		TestGame.Type("wait 2");
		Assert.Equal(5, SavesController.me.expCount);
		Assert.Equal("stable hand", Label("mLabel_LevelUpName"));
		TestGame.Type("send GameMenu_Controller HideLevelUpPopup", "wait 3");
		Assert.Equal("level 2", Label("mLabel_UnlockedLevel"));
		Assert.NotEqual("jump 5 times", Label("mLabels0"));
		TestGame.Type("send GameMenu_Controller HideUnlockNewLevelPopup", "send GameMenu_Controller StartNextLevel", "wait 1");
		Assert.Equal("continent_0_lvl_2", Application.loadedLevelName);
		Assert.Equal(2, SavesController.me.currentLevel);
	}

	[Fact]
	public void PauseFreezesTheRaceAndResumeCountsReadyGoOnRealTime()
	{
		Race(2);
		TestGame.Type("wait 4", "send GameMenu_Controller ShowPause");
		Assert.NotNull(GameObject.Find("PanelPause"));
		float x = Player.currAnchPos.x;
		TestGame.Type("wait 2");
		Assert.Equal(x, Player.currAnchPos.x);
		// The sound toggle mutes music and effects, and keeps it.
		TestGame.Type("send GameMenu_Controller SwitchSound");
		Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
		Assert.Equal(0, PlayerPrefs.GetInt("Music"));
		Assert.True(SoundController.me.GetComponents<AudioSource>().All(a => a.mute));
		TestGame.Type("send GameMenu_Controller HidePause", "wait 0.1");
		Assert.Equal("ready", Label("ReadyGo"));
		Assert.Equal(0, Time.timeScale);
		TestGame.Type("wait 0.5");
		Assert.Equal("go", Label("ReadyGo"));
		TestGame.Type("wait 0.5");
		Assert.Null(GameObject.Find("ReadyGo"));
		TestGame.Type("wait 0.5");
		Assert.True(Player.currAnchPos.x > x);
		Assert.Null(GameObject.Find("PanelPause"));
		// Back from the background, the race waits for ready-go again.
		Host.ApplicationPause(true);
		Host.ApplicationPause(false);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("ready", Label("ReadyGo"));
	}

	[Fact]
	public void TheTutorialStopsTimeAtEachHintUntilTheMatchingSwipe()
	{
		Race(1, 0, true);
		Assert.True(Player.currAnchPos.x < -290);
		RunTo(-281);
		TestGame.Type("wait 0.8");
		Assert.Equal("tap to jump over the fence", Label("mLabel_popupText"));
		Assert.Equal(0, Time.timeScale);
		float x = Player.currAnchPos.x;
		// A swipe the hint does not ask for changes nothing; the tap jumps over the fence.
		TestGame.Type("drag 300 300 500 300", "wait 0.5");
		Assert.Equal(x, Player.currAnchPos.x);
		TestGame.Type("touch 400 300");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(AIR_STATE.JUMPING, Player.currAirState);
		Assert.Null(GameObject.Find("PopupHelp"));
		TestGame.Type("wait 0.5");
		Assert.Equal("well done!", Label("mLabel_WellDone"));
		// The hay: a swipe right smashes through it.
		RunTo(-241);
		TestGame.Type("wait 0.8");
		Assert.Equal("swipe right to smash the hay", Label("mLabel_popupText"));
		TestGame.Type("drag 300 300 500 300");
		Assert.Equal(ENGINE_STATE.BOOST, Player.currEngineState);
		TestGame.Type("wait 0.5");
		Assert.Equal("brilliant!", Label("mLabel_WellDone"));
		// The chicken: a swipe down catches it; then its button throws it.
		RunTo(-201);
		TestGame.Type("wait 0.8");
		Assert.Equal("swipe down to catch the chicken", Label("mLabel_popupText"));
		TestGame.Type("drag 300 500 300 300");
		Assert.Equal("nice catch!", GameHelpController.me.mLabel_WellDone.text);
		RunTo(-166);
		TestGame.Type("wait 0.8");
		Assert.Equal("great! you can throw it in your enemie!", Label("mLabel_popupText"));
		Assert.Equal(0, Time.timeScale);
		TestGame.Type("send GameMenu_Controller ThrowChicken", "wait 0.2");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal("good throw :)", GameHelpController.me.mLabel_WellDone.text);
		Assert.NotNull(GameObject.Find("Chicken(Clone)"));
		TestGame.Type("wait 1.2"); // the catch's text was gone before: it stays up its time
		Assert.Equal("good throw :)", Label("mLabel_WellDone"));
		// With the jump bonus taken, the tap is a mega jump, seen by the detector after the hint.
		RunTo(-141);
		TestGame.Type("wait 0.8", "touch 400 300", "wait 0.3");
		Assert.Equal("good job!", GameHelpController.me.mLabel_WellDone.text);
		// Past the last trigger the tutorial is complete and the rival sets off.
		Assert.Equal(0, GC_Ahievments.me.AchievmentItems[0].alreadyCollected);
		RunTo(-115);
		Assert.Equal(1, GC_Ahievments.me.AchievmentItems[0].alreadyCollected);
		TestGame.Type("wait 0.5");
		Assert.True(Rival.enabled && Rival.currSpeed > 0);
	}

	[Fact]
	public void WithTheTutorialDoneAChickenThrownOnTheFirstLevelGetsNoTutorialText()
	{
		Race(1);
		TestGame.Type("wait 5");
		Player.GiveAnimalItem("Chicken");
		TestGame.Type("send GameMenu_Controller ThrowChicken", "wait 0.2");
		Assert.NotNull(GameObject.Find("Chicken(Clone)"));
		Assert.Null(GameObject.Find("PopupWellDone"));
	}

	// ------------------------------------------------------------------ rules

	[Fact]
	public void AFenceCostsStrengthAndOneWithNoneLeftCrashesThenBlinksBack()
	{
		Race(2);
		TestGame.Type("wait 3");
		RunTo(91.5f);
		Assert.Equal(HEALTH_STATE.NORMAL, Player.currHealthState);
		Assert.Equal(2f / 3, GameObject.Find("StrongBar").GetComponent<UISlider>().sliderValue, 3);
		Assert.Equal(1, GC_Ahievments.me.AchievmentItems[5].alreadyCollected);
		// A pig with no strength to spare, the race restarted: the same fence throws it.
		Storage.me.Animals[0].strong = 0;
		TestGame.Type("send GameMenu_Controller RestartLevel", "wait 1.5");
		Assert.True(Player.currAnchPos.x < 1);
		TestGame.Type("wait 3");
		RunTo(91.5f);
		Assert.Equal(HEALTH_STATE.CRASH, Player.currHealthState);
		TestGame.Type("wait 1");
		Assert.True(Player.currSpeed < 1);
		// Back up after 2.5 s, blinking and untouchable for 2 s more.
		TestGame.Type("wait 1.7");
		Assert.Equal(HEALTH_STATE.INVISIBLE, Player.currHealthState);
		SkinnedMeshRenderer look = Player.customizeController.anim.GetComponent<SkinnedMeshRenderer>();
		bool hidden = false, shown = false;
		for (int i = 0; i < 8; i++)
		{
			TestGame.Type("wait 0.1");
			hidden |= !look.enabled;
			shown |= look.enabled;
		}
		Assert.True(hidden && shown);
		TestGame.Type("wait 1.5");
		Assert.Equal(HEALTH_STATE.NORMAL, Player.currHealthState);
		Assert.True(look.enabled);
	}

	[Fact]
	public void BonusesLightTheirIconsDoubleTheFruitAndRunOut()
	{
		// On the deer, ahead of the rival: every fruit is the player's.
		Race(2, 9);
		TestGame.Type("wait 3");
		RunTo(44);
		Assert.Equal(6, GameMenu_Controller.me.collected);
		Assert.Null(GameObject.Find("btn_Nitro"));
		RunTo(47);
		Assert.NotNull(GameObject.Find("btn_Nitro"));
		RunTo(57);
		Assert.NotNull(GameObject.Find("Bonus0"));
		RunTo(67);
		Assert.NotNull(GameObject.Find("Bonus1"));
		Assert.True(Player.shield.active);
		RunTo(77);
		Assert.NotNull(GameObject.Find("Bonus2"));
		float fill = GameObject.Find("BonusIcon0").GetComponent<UIFilledSprite>().fillAmount;
		Assert.True(fill > 0 && fill < 1);
		// Two fruit while the double-fruit bonus lasts count four.
		RunTo(86);
		Assert.Equal(10, GameMenu_Controller.me.collected);
		// With the jump bonus a tap is a mega jump: twice as high.
		TestGame.Type("touch 400 300", "wait 0.45");
		Assert.True(Player.transform.localPosition.y > 5);
		TestGame.Type("wait 10");
		Assert.Null(GameObject.Find("Bonus0"));
		Assert.Null(GameObject.Find("Bonus1"));
		Assert.Null(GameObject.Find("Bonus2"));
		Assert.False(Player.shield.active);
	}

	[Fact]
	public void BoostAndNitroWaitForTheirConditions()
	{
		Race(2);
		TestGame.Type("wait 3");
		// No nitro picked up: its button does nothing.
		TestGame.Type("send GameMenu_Controller StartNitro");
		Assert.Equal(ENGINE_STATE.DEFAULT, Player.currEngineState);
		RunTo(50);
		// Thrown off (a chicken hits it): neither boost nor nitro while down.
		TestGame.Type("key R");
		Assert.Equal(HEALTH_STATE.CRASH, Player.currHealthState);
		Assert.Null(GameObject.Find("btn_Nitro"));
		TestGame.Type("send GameMenu_Controller StartNitro", "key Z");
		Assert.Equal(ENGINE_STATE.DEFAULT, Player.currEngineState);
		// Up again, the nitro kept comes back with its button, and works.
		TestGame.Type("wait 5");
		Assert.Equal(HEALTH_STATE.NORMAL, Player.currHealthState);
		TestGame.Type("send GameMenu_Controller StartNitro");
		Assert.Equal(ENGINE_STATE.NITRO, Player.currEngineState);
		Assert.True(Player.speed > Player.maxSpeed * 1.5f);
		// It runs out after its time and the speed is back to the animal's top.
		TestGame.Type("wait 3.1");
		Assert.Equal(ENGINE_STATE.DEFAULT, Player.currEngineState);
		Assert.Equal(Player.maxSpeed, Player.speed);
	}

	[Fact]
	public void AThrownAnimalCrashesARivalWithoutAShieldOnly()
	{
		Race(2);
		TestGame.Type("wait 3");
		RunTo(50);
		Assert.True(Rival.currAnchPos.x > Player.currAnchPos.x && !Rival.shield.active);
		TestGame.Type("key T", "wait 0.5");
		Assert.Equal(HEALTH_STATE.CRASH, Rival.currHealthState);
		Assert.NotNull(GameObject.Find("iconSniper"));
		// Back in the race, the rival has picked up the shield: the next one bounces off.
		for (int i = 0; i < 300 && !(Rival.currHealthState == HEALTH_STATE.NORMAL && Rival.shield.active); i++) Host.Step(1f / 30f);
		Assert.True(Rival.shield.active && Rival.currAnchPos.x > Player.currAnchPos.x);
		// A mole flies low, under the rival's detector, into its body.
		Player.GiveAnimalItem("Mole");
		Player.TryThrow();
		TestGame.Type("wait 1");
		Assert.Equal(HEALTH_STATE.NORMAL, Rival.currHealthState);
		Assert.DoesNotContain(Object.FindSceneObjectsOfType(typeof(ItemLaunchController)), c => ((ItemLaunchController)c).enabled);
	}

	[Fact]
	public void ThePlayersKeysJumpBoostFireThrowAndCrash()
	{
		Race(2);
		TestGame.Type("wait 3");
		RunTo(8);
		Host.SetButton("Jump", true);
		Host.Step(1f / 30f);
		Host.SetButton("Jump", false);
		Assert.Equal(AIR_STATE.JUMPING, Player.currAirState);
		Land();
		// T throws a chicken; Y has every racer throw one: the rival's, from behind, sets off the alarm.
		TestGame.Type("key T", "wait 0.1");
		Assert.Single(Object.FindSceneObjectsOfType(typeof(ItemLaunchController)));
		TestGame.Type("key Y");
		for (int i = 0; i < 10 && Object.FindSceneObjectsOfType(typeof(ItemLaunchController)).Length < 3; i++) Host.Step(1f / 30f);
		Host.Step(1f / 30f);
		Assert.NotNull(GameObject.Find("iconAlarm"));
		TestGame.Type("wait 5");
		TestGame.Type("key M", "wait 0.4");
		Assert.True(Player.transform.localPosition.y > 5);
		Land();
		// R: hit by a chicken, the player is thrown off.
		TestGame.Type("key R");
		Assert.Equal(HEALTH_STATE.CRASH, Player.currHealthState);
		TestGame.Type("wait 5");
		RunTo(96);
		TestGame.Type("key Z");
		Assert.Equal(ENGINE_STATE.BOOST, Player.currEngineState);
		TestGame.Type("wait 0.2", "key S");
		Assert.Equal(ENGINE_STATE.NITRO, Player.currEngineState);
		// O sets time going again.
		Time.timeScale = 0.5f;
		TestGame.Type("key O");
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void ALostRaceOffersTheMarketAndTheWayBackToTheMenu()
	{
		Race(2);
		TestGame.Type("wait 3");
		RunTo(200, 40);
		TestGame.Type("wait 2");
		Assert.Equal("loser!", Label("mLabel_You"));
		TestGame.Type("wait 2");
		Assert.Null(GameObject.Find("PopupUnlockAnimal"));
		Assert.Equal(0, SavesController.me.animals[2]);
		// After the second level the game asks for a rating once.
		TestGame.Type("wait 2");
		Assert.NotNull(GameObject.Find("PopupRateMyApp"));
		TestGame.Type("send GameMenu_Controller HideRateMyApp", "wait 0.5");
		Assert.NotNull(GameObject.Find("btnHome"));
		TestGame.Type("send GameMenu_Controller ShowMarket", "wait 0.5");
		Assert.NotNull(GameObject.Find("Market"));
		TestGame.Type("send GameMenu_Controller HideMarket", "wait 0.5");
		Assert.Null(GameObject.Find("Market"));
		Assert.Matches(@"SceneLoading Time: 0[.,]\d\d", TestGame.Type("send GameMenu_Controller StartMainMenu", "wait 1"));
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void PauseInAMatchLeavesTheRaceRunning()
	{
		Menu();
		TestGame.Type("load multiplayer_0s", "wait 4", "send GameMenu_Controller ShowPause");
		Assert.NotNull(GameObject.Find("PanelPause"));
		float x = Player.currAnchPos.x;
		TestGame.Type("wait 0.5");
		Assert.Equal(1, Time.timeScale);
		Assert.True(Player.currAnchPos.x > x + 3);
	}

	[Fact]
	public void AHoleBurnsARacerOnTheGroundButNotOneOnNitro()
	{
		Race(2);
		TestGame.Type("wait 3");
		// The rival, ahead, runs into the hole; the player fires nitro over it.
		RunTo(112);
		TestGame.Type("key S");
		for (int i = 0; i < 90 && Rival.currHealthState == HEALTH_STATE.NORMAL; i++) Host.Step(1f / 30f);
		Assert.Equal(HEALTH_STATE.CRASH, Rival.currHealthState);
		Assert.InRange(Rival.currAnchPos.x, 128, 133);
		Assert.False(Rival.customizeController.anim.GetComponent<SkinnedMeshRenderer>().enabled);
		RunTo(140);
		Assert.Equal(HEALTH_STATE.NORMAL, Player.currHealthState);
		Assert.True(Player.currAnchPos.x > Rival.currAnchPos.x);
		// A second after it fell the rival is back, blinking.
		TestGame.Type("wait 0.5");
		Assert.Equal(HEALTH_STATE.INVISIBLE, Rival.currHealthState);
	}

	[Fact]
	public void AfterAHoleTheRacerLandsUnburntAndTakesItsSpeedAsBefore()
	{
		Race(2);
		TestGame.Type("wait 3");
		RunTo(131);
		Assert.Equal(HEALTH_STATE.CRASH, Player.currHealthState);
		// Back up after the fall, a jump lands on the hill, not in the fire again.
		TestGame.Type("wait 3.2", "touch 400 300");
		Land();
		TestGame.Type("wait 0.1");
		Assert.Equal(HEALTH_STATE.NORMAL, Player.currHealthState);
		// The nitro kept: the speed follows it as quickly as before the fall.
		TestGame.Type("send GameMenu_Controller StartNitro", "wait 0.2");
		Assert.True(Player.currSpeed > Player.speed * 0.9f);
	}

	[Fact]
	public void OnTheHillTheRacerTiltsUpClimbsAndComesBackDownLevel()
	{
		Race(2);
		TestGame.Type("wait 3");
		RunTo(126);
		TestGame.Type("touch 400 300"); // a jump at the hole
		RunTo(140);
		Assert.True(Player.groundAnchour.up.x < -0.03f && Player.currAnchPos.y > 0.3f);
		RunTo(170);
		Assert.Equal(0, Player.currAnchPos.y, 1);
		Assert.Equal(0, Player.groundAnchour.up.x, 2);
	}

	[Fact]
	public void ARivalFarBehindAlwaysActsAndFiresItsNitro()
	{
		// The deer leaves the rival behind; the rival picks up the nitro and, far back, fires it.
		Race(2, 9);
		TestGame.Type("wait 3");
		for (int i = 0; i < 300 && Rival.currEngineState != ENGINE_STATE.NITRO; i++) Host.Step(1f / 30f);
		Assert.Equal(ENGINE_STATE.NITRO, Rival.currEngineState);
		Assert.True(Rival.currAnchPos.x > 45 && Player.currAnchPos.x - Rival.currAnchPos.x > 15);
	}

	[Fact]
	public void TheWildsKnockBackCatchEatAndDriveAtThePlayer()
	{
		Menu();
		SavesController.me.continents[1] = 1;
		StartLevel(7);
		TestGame.Type("wait 3");
		// The bird flies at the first racer across its line and knocks it back to its slowest.
		Collider bird = GameObject.Find("Bird").collider;
		for (int i = 0; i < 450 && bird.enabled; i++) Host.Step(1f / 30f);
		Assert.False(bird.enabled);
		Assert.Contains(LevelStartupCounter.me.players, p => p.speed < p.minSpeed + 0.5f);
		// A swipe down in the mole's hole takes the mole.
		RunTo(145);
		for (int i = 0; i < 20 && GameObject.Find("Button_Mole") == null; i++) TestGame.Type("drag 300 500 300 300");
		Assert.NotNull(GameObject.Find("Button_Mole"));
		TestGame.Type("wait 1"); // its frames played, the mole is back to be caught
		Assert.True(GameObject.Find("Mole").collider.enabled);
		// The car sets off as the player crosses its line, and hitting it costs strength.
		RunTo(166);
		Transform car = GameObject.Find("Car").transform;
		TestGame.Type("wait 0.3");
		Assert.True(car.position.x < 182);
		RunTo(car.position.x);
		Assert.Equal(HEALTH_STATE.NORMAL, Player.currHealthState);
		Assert.True(Player.strongProgress.gameObject.active);
		// The crocodile opens as the player comes and eats it on the ground, mole and all.
		RunTo(187);
		Assert.Equal(310, GameObject.Find("Crocodile").transform.localEulerAngles.z, 1);
		RunTo(192);
		Assert.Equal(HEALTH_STATE.CRASH, Player.currHealthState);
		Assert.False(Player.customizeController.anim.GetComponent<SkinnedMeshRenderer>().enabled);
		Assert.Null(GameObject.Find("Button_Mole"));
	}
}
