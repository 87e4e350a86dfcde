using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class RaceScratchTests
{
	readonly ITestOutputHelper o;
	public RaceScratchTests(ITestOutputHelper o) { this.o = o; }
	static PlayerController Player { get { return LevelStartupCounter.me.players[0]; } }
	static void RunTo(float x, float limit = 30)
	{
		for (float t = 0; t < limit && Player.currAnchPos.x < x; t += 1f / 30f) Host.Step(1f / 30f);
	}

	[Fact]
	public void Scratch()
	{
		TestGame.Start();
		TestGame.Type("send MainMenu_Controller ShowMap", "wait 1", "click Level_1", "send MainMenu_Controller StartLevel", "wait 4");
		o.WriteLine(TestGame.Type("show"));
		RunTo(-281);
		for (int i = 0; i < 4; i++) o.WriteLine(TestGame.Type("wait 0.2", "show") + Time.timeScale);
		o.WriteLine(TestGame.Type("touch 400 300", "show") + Time.timeScale);
		for (int i = 0; i < 3; i++) o.WriteLine(TestGame.Type("wait 0.5", "show") + Time.timeScale);
		RunTo(-241);
		for (int i = 0; i < 4; i++) o.WriteLine(TestGame.Type("wait 0.2", "show") + Time.timeScale);
		o.WriteLine(TestGame.Type("drag 300 300 500 300", "show") + Time.timeScale);
		for (int i = 0; i < 3; i++) o.WriteLine(TestGame.Type("wait 0.5", "show") + Time.timeScale);
		RunTo(-200);
		o.WriteLine(TestGame.Type("wait 0.5", "show") + Time.timeScale);
		o.WriteLine(string.Join(",", GC_Ahievments.me.AchievmentItems.Select(a => a.Achi_identifier + ":" + a.alreadyCollected)));
	}
}
