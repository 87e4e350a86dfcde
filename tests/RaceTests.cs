// The race scenes "continent_<c>_lvl_<l>": countdown and standings, controls, the race's rules,
// the results, pause and the first level's tutorial, each started from the menu as the player does.
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class RaceTests
{
	readonly ITestOutputHelper o;
	public RaceTests(ITestOutputHelper o) { this.o = o; }

	// The menu's map, a level's button and its start: the race scene is up and counting down.
	static void Race(int level, bool tutorial = false)
	{
		TestGame.Start();
		if (!tutorial) PlayerPrefs.SetInt("ShowGameHelp", 0);
		TestGame.Type("send MainMenu_Controller ShowMap", "wait 1", "click Level_" + level, "send MainMenu_Controller StartLevel", "wait 1");
	}

	static PlayerController Player { get { return LevelStartupCounter.me.players[0]; } }
	static PlayerController Rival { get { return LevelStartupCounter.me.players[1]; } }

	static string Label(string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }

	// Frames until the player's anchor passes x (or the time is up).
	static void RunTo(float x, float limit = 30)
	{
		for (float t = 0; t < limit && Player.currAnchPos.x < x; t += 1f / 30f) Host.Step(1f / 30f);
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
	}

	// Frames until the player is back on the ground.
	static void Land()
	{
		for (int i = 0; i < 90 && Player.currAirState != AIR_STATE.GROUNDED; i++) Host.Step(1f / 30f);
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
		Assert.True(GameObject.Find("btn_Nitro") != null);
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
}
