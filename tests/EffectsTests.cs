// Sound, visual helpers, debug tools, the inventory examples and LitJson's ordered enumerator
// (jobs 19 to 23), through the example's menu and race scenes; the scripts no scene holds are put
// on an object of the scene, as a scene would hold them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class EffectsTests
{
	/// <summary>
	/// One frame at 30 frames a second. StepUntil advances by it, and the racer's pitch check
	/// multiplies the speed by it, so that expected pitch holds only for this step size.
	/// </summary>
	const float Frame = 1f / 30f;

	// The menu, then the second level of the first continent raced for a second after the count.
	static PlayerController Race()
	{
		TestGame.Start();
		TestGame.Type("load continent_0_lvl_2", "wait 4");
		// The callers treat the first entry of players as the racer they tap for and check.
		return LevelStartupCounter.me.players[0];
	}

	/// <summary>
	/// The condition is polled before each step, so one that is already true takes no step.
	/// Simulated time grows one Frame per step, and the assert fails once it reaches the limit; the
	/// default 15 seconds allows about 450 steps.
	/// </summary>
	static void StepUntil(Func<bool> done, float seconds = 15f)
	{
		for (float t = 0; !done(); t += Frame)
		{
			Assert.True(t < seconds, "timed out");
			Host.Step(Frame);
		}
	}

	// SoundController's channels, in the order it made them.
	static AudioSource[] Channels()
	{
		// GetComponents gives the sources in the order they sit on the object. The tests read that
		// order as channels: 0 carries the music and 1 to 3 the effects, as the music test
		// asserts.
		return SoundController.me.GetComponents<AudioSource>();
	}

	[Fact]
	public void RacerRunLoopFollowsSpeedAndThePauseSoundToggleMutesRacersAndLevelSounds()
	{
		PlayerController p = Race();
		List<AudioSource> ch = p.playerSound.Channels;
		Assert.Equal(3, ch.Count);
		Assert.Same(p.currPlayerInfo.sound, ch[0].clip);
		Assert.True(ch[0].isPlaying && ch[0].loop);
		// Channel 0 loops the animal's run clip at 0.5 plus 0.3 times speed times one frame, to
		// two decimals. For example, speed 20 gives 0.5 + 20 * 0.3 / 30 = 0.7.
		Assert.Equal(0.5f + p.currSpeed * 0.3f * Frame, ch[0].pitch, 2);

		// The level's own sounds: its ambience, and the icons' alarm and laugh as they show.
		AudioSource ambience = GameObject.Find("Ambience").audio;
		Assert.True(ambience.isPlaying && ambience.clip.name.StartsWith("Amb_"));
		// Showing both icons is what starts their sounds. Hiding the alarm icon below is expected
		// to stop its source.
		GameMenu_Controller.me.iconAlarm.active = GameMenu_Controller.me.iconSniper.active = true;
		AudioSource alarm = GameMenu_Controller.me.iconAlarm.audio, laugh = GameMenu_Controller.me.iconSniper.audio;
		Assert.Same(SoundController.me.alarmSound, alarm.clip);
		Assert.True(alarm.isPlaying);
		Assert.Contains(laugh.clip, SoundController.me.laugthSounds);
		Assert.True(laugh.isPlaying);
		GameMenu_Controller.me.iconAlarm.active = false;
		Assert.False(alarm.isPlaying);

		// Pausing and then switching sound must mute the level's sources and every racer channel,
		// and must store 0 under the Sound preference.
		TestGame.Type("send GameMenu_Controller ShowPause", "send GameMenu_Controller SwitchSound");
		Assert.True(ambience.mute && laugh.mute);
		Assert.True(ch.TrueForAll(a => a.mute));
		Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
	}

	[Fact]
	public void SoundControllerPlaysTheLevelMusicByNameAndMutesOnlyTheEffectsChannels()
	{
		TestGame.Start();
		// The preference is set before the level loads, so the channels come up already muted. The
		// music on channel 0 stays audible, while the three effect channels and all the racers'
		// channels are muted.
		PlayerPrefs.SetInt("Sound", 0);
		TestGame.Type("load continent_0_lvl_2", "wait 0.5");
		AudioSource[] ch = Channels();
		Assert.Equal("Game_C1", ch[0].clip.name);
		Assert.True(ch[0].isPlaying && ch[0].loop);
		Assert.False(ch[0].mute);
		Assert.True(ch[1].mute && ch[2].mute && ch[3].mute);
		Assert.True(LevelStartupCounter.me.players.TrueForAll(p => p.playerSound.Channels.TrueForAll(a => a.mute)));

		// A name it does not hold leaves the channel as it was.
		SoundController.me.audioPlay("Menu_C9", 0);
		Assert.Equal("Game_C1", ch[0].clip.name);
	}

	[Fact]
	public void MenuMusicFadesOutSwitchesThroughPlayFadeAndFadesBackToFull()
	{
		TestGame.Start();
		TestGame.Type("wait 0.5");
		AudioSource music = Channels()[0];
		Assert.Equal("Menu_C1", music.clip.name);
		// Lowered below full so that the fade's in-between values can be told apart from both 0.7
		// and the final 1.
		music.volume = 0.7f;

		// At 0.3 s the first continent's clip is still fading, strictly between 0.01 and 0.69. By
		// 0.55 s the clip has switched to the second continent's and is rising again, and 0.5 s
		// later it is exactly at 1.
		TestGame.Type("send MainMenu_Controller HideMapGarage 1", "wait 0.3");
		Assert.Equal(1, MapController.me.curContinent);
		Assert.Equal("Menu_C1", music.clip.name);
		Assert.InRange(music.volume, 0.01f, 0.69f);
		TestGame.Type("wait 0.25");
		Assert.Equal("Menu_C2", music.clip.name);
		Assert.True(music.isPlaying && music.loop);
		Assert.True(music.volume < 0.5f);
		TestGame.Type("wait 0.5");
		Assert.Equal(1f, music.volume);
	}

	[Fact]
	public void RaceCameraAndBackgroundFollowThePlayerAndAHitShowsTheStrengthBarForASecond()
	{
		PlayerController p = Race();
		Transform cam = GameObject.Find("Camera").transform;
		Transform hills = GameObject.Find("Hills").transform; // half the camera's way
		Vector3 start = cam.position, hillsStart = hills.position;
		CameraJumpController jump = cam.GetComponent<CameraJumpController>();
		Vector3 min = jump.cameraOffset.OffsetMin, max = jump.cameraOffset.OffsetMax;
		// The camera's x is the anchor plus the offset, interpolated by speed over maxSpeed. For
		// example, min.x 2, max.x 6 and speed 10 of 20 give the anchor + 2 + 4 * 0.5 = anchor + 4.
		Assert.Equal(p.currAnchPos.x + min.x + (max.x - min.x) * p.currSpeed / jump.maxSpeed, cam.position.x, 2);
		// A tap jumps: the camera rises with the racer.
		TestGame.Type("touch 480 320");
		// Steps until the racer is more than one unit up. The camera's y must then equal the
		// minimum offset plus the racer's local height.
		StepUntil(() => p.transform.localPosition.y > 1);
		Assert.Equal(min.y + p.transform.localPosition.y, cam.position.y, 2);

		// The fence at 90: one strength of the animal's gone, shown for a second.
		GameObject bar = p.strongProgress.gameObject;
		// The bar turning on marks the hit, so the racer's anchor is expected to be near the
		// fence.
		StepUntil(() => bar.active);
		Assert.InRange(p.currAnchPos.x, 88, 96);
		UISlider slider = bar.GetComponent<UISlider>();
		int strong = p.currPlayerInfo.strong;
		// A slider with strong + 2 steps, set at strong / (strong + 1). For example, strong 3
		// gives 5 steps at 0.75.
		Assert.Equal(strong + 2, slider.numberOfSteps);
		Assert.Equal(strong / (strong + 1f), slider.sliderValue, 2);
		// Steps of 0.9 s and then 1.1 s in total bracket the one-second display.
		Host.Step(0.9f);
		Assert.True(bar.active);
		Host.Step(0.2f);
		Assert.False(bar.active);
		// The layer goes half the camera's way (a frame behind when it updates before the racer).
		Assert.InRange(hills.position.x - hillsStart.x, (cam.position.x - start.x) * 0.5f - 0.3f, (cam.position.x - start.x) * 0.5f);
		// The layer's y follows the camera's rise one to one, to three decimals.
		Assert.Equal(cam.position.y - start.y + hillsStart.y, hills.position.y, 3);

		// The hole at 130 burns the racer: its falling rig fades out, then the lerper goes.
		ColorLerper lerper = null;
		// The assignment inside the lambda keeps the ColorLerper found on the step where it
		// appears, for the lines after the loop.
		StepUntil(() => (lerper = p.customizeController.GetComponent<ColorLerper>()) != null);
		SmoothMoves.BoneAnimation burnt = lerper.anim;
		Host.Step(0.5f);
		// A destroyed UnityEngine object converts to false, so this asserts that the lerper
		// removed itself within the half second.
		Assert.False(lerper);
		Assert.InRange(burnt.meshColor.a, 0f, 0.15f);
	}

	[Fact]
	public void NitroBarAndMiniMapThumbFollowTheirValues()
	{
		PlayerController p = Race();
		GameObject hud = GameObject.Find("UI Root");
		Game_NitroSlice nitro = hud.AddComponent<Game_NitroSlice>();
		GUI_miniMap map = hud.AddComponent<GUI_miniMap>();
		// Fill runs on the HUD before any step, so the two new components' first frame sees
		// whatever it sets up.
		Placeholders.Fill(hud);
		map.lineWidth.localScale = new Vector3(200, 1, 1);
		Host.Step(Frame);
		// SetSlider with 3 is expected to put the nitro slider at exactly half.
		hud.SendMessage("SetSlider", 3f);
		Assert.Equal(0.5f, nitro.mSlider.sliderValue);
		// UpdatePosition is not public, so it is invoked by reflection. With the line scaled to
		// 200 wide, racer 1 at 50 is expected to sit at local x 0.25.
		typeof(GUI_miniMap).GetMethod("UpdatePosition", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(map, new object[] { 1, 50f });
		Assert.Equal(0.25f, map.Thumbs[1].transform.localPosition.x);
	}

	[Fact]
	public void TimeSwitchHidesItsObjectAfterItsTimeAndRestartsWhenShownAgain()
	{
		TestGame.Start();
		GameObject hint = new GameObject("Hint");
		// A fresh object holding only a TimeSwitch with one second to run.
		hint.AddComponent<TimeSwitch>().timeToDisable = 1f;
		Host.Step(0.9f);
		Assert.True(hint.active);
		Host.Step(0.2f);
		Assert.False(hint.active);

		// Shown again, the object runs 0.5 s, then is hidden and shown at once. The count must
		// restart, so the object is still up 0.8 s later (1.3 s after the first show) and is down
		// by 1.1 s.
		hint.active = true;
		Host.Step(0.5f);
		hint.active = false;
		hint.active = true;
		Host.Step(0.8f);
		Assert.True(hint.active);
		Host.Step(0.3f);
		Assert.False(hint.active);
	}

	[Fact]
	public void TutorialHintFingerLoopsOnRealTimeWhileTheGameIsFrozen()
	{
		TestGame.Start();
		TestGame.Type("load continent_0_lvl_1");
		GameHelpController help = Object.FindObjectOfType(typeof(GameHelpController)) as GameHelpController;
		// Waits up to 20 s for the help to be on with time frozen.
		StepUntil(() => help.isHelpEnebled && Time.timeScale == 0, 20);
		AnimationState tap = help.finger.animation["Anim_finger_Tap"];
		float last = tap.time;
		bool wrapped = false;
		// Over 30 frames at timeScale 0, the tap clip's time must drop at least once, which means
		// it wrapped. That can only happen if the clip advances on real time.
		for (int i = 0; i < 30; i++)
		{
			Host.Step(Frame);
			wrapped |= tap.time < last;
			last = tap.time;
		}
		Assert.True(wrapped);
		Assert.True(tap.enabled);
		Assert.Equal(0f, Time.timeScale);

		// The chicken button's hint, as its detector shows it: the tap finger runs on real time too.
		help.ShowPopupOnButtonChicken("great! you can throw it in your enemie!");
		Host.Step(1f);
		last = tap.time;
		Host.Step(Frame);
		Assert.NotEqual(last, tap.time);
		Assert.Equal(0f, Time.timeScale);

		// A clip played once with no callback of its own ends without the callback of one stopped
		// before it.
		AnimationExtras once = help.finger.GetComponent<AnimationExtras>();
		// A PlayOnce with a callback is stopped, and a second PlayOnce without one follows. After
		// 3 s, the first callback must not have run.
		once.isLoop = false;
		int called = 0;
		once.PlayOnce(help.finger.animation["Anim_finger_SwipeUp"], () => called++);
		once.StopAnim();
		once.PlayOnce(help.finger.animation["Anim_finger_SwipeDown"]);
		Host.Step(3f);
		Assert.Equal(0, called);
	}

	[Fact]
	public void RacerSoundKeepsTheAudioSourcesItsObjectAlreadyHeld()
	{
		Race();
		GameObject racer = new GameObject("Racer");
		AudioSource own = racer.AddComponent<AudioSource>();
		PlayerSoundController sound = racer.AddComponent<PlayerSoundController>();
		// The racer's own AudioSource must become channel 0, with two more added to make three.
		// The last check plays the first sound on channel 2.
		Host.Step(Frame);
		Assert.Equal(3, sound.Channels.Count);
		Assert.Same(own, sound.Channels[0]);
		sound.audioPlay(SoundController.me.Sounds[0], 2);
		Assert.True(sound.Channels[2].isPlaying);
	}

	// Ends of a sprite's passes, as a scene's script would take them.
	class AnimationEnds : MonoBehaviour
	{
		public int count;
		void Ended() { count++; }
	}

	[Fact]
	public void SpriteSimpleAnimatorStepsItsFramesAndCallsItsEndMethod()
	{
		TestGame.Start();
		GameObject go = new GameObject("Sprite");
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		AnimationEnds ends = go.AddComponent<AnimationEnds>();
		SpriteSimpleAnimator s = go.AddComponent<SpriteSimpleAnimator>();
		// Three 64-pixel frames side by side in a 256-wide atlas, so frame n's left u is 64n / 256
		// (0, 0.25, 0.5) and its right u is 0.25, 0.5 and 0.75.
		s.frames = s.sourcesFrames = new[] { new Vector4(0, 0, 64, 64), new Vector4(64, 0, 64, 64), new Vector4(128, 0, 64, 64) };
		s.sourcesSize = new[] { new Vector2(64, 64), new Vector2(64, 64), new Vector2(64, 64) };
		s.pixelPerMeter = s.atlasHeigth = 64;
		s.atlasWidth = 256;
		s.Height = s.Width = 1;
		s.animations = new[] {
			new SimpleAnimationInfo { frameIndexes = new[] { 0, 1, 2 }, FPS = 10, OnAnimationEnd = ends, MethodName = "Ended" },
			new SimpleAnimationInfo { frameIndexes = new[] { 2, 1 }, FPS = 10, isCycled = true, OnAnimationEnd = ends, MethodName = "Ended" } };
		s.playAutomatically = true;
		// At 10 FPS a frame lasts 0.1 s, so each 0.1 s step moves one frame: 0 to 1, then 1 to 2.
		Host.Step(0.1f, 0.1f);
		Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(1, s.currFrame);
		Assert.Equal(0.25f, mesh.uv[0].x);
		Host.Step(0.1f, 0.1f);
		Assert.Equal(2, s.currFrame);
		Assert.Equal(0, ends.count);

		// The one-pass clip stays on its last frame and stops.
		Host.Step(0.2f, 0.1f);
		Assert.Equal(2, s.currFrame);
		Assert.Equal(0.75f, mesh.uv[2].x);
		Assert.False(s.enabled);
		Assert.Equal(1, ends.count);

		// A looping clip calls its end method after every pass and keeps going.
		s.activeAnimationIndex = 1;
		s.LoadAnimation();
		Host.Step(0.4f, 0.1f);
		Assert.Equal(3, ends.count);
		Assert.True(s.enabled);
	}

	[Fact]
	public void DebugSlidersAndButtonsChangeTheRacerAndTheSave()
	{
		TestGame.Start();
		// The achievement commands are sent from the menu before the race loads. TryAchi 1 must
		// bring achievement 1 to 100, and the reset must bring it back to 0.
		TestGame.Type("send MainMenu_Controller TryAchi 1");
		Assert.Equal(100, GC_Ahievments.me.AchievmentItems[1].alreadyCollected);
		TestGame.Type("send MainMenu_Controller CompleteAllAchi");
		Assert.True(GC_Ahievments.me.AchievmentItems.TrueForAll(a => a.alreadyCollected >= a.count));
		TestGame.Type("send MainMenu_Controller Reset_Achievments");
		Assert.Equal(0, GC_Ahievments.me.AchievmentItems[1].alreadyCollected);

		PlayerController p = Race();
		GameObject panel = new GameObject("DebugPanel");
		Debug_PlayerSettings debug = panel.AddComponent<Debug_PlayerSettings>();
		Placeholders.Fill(panel);
		Host.Step(Frame);
		float maxSpeed = p.maxSpeed;
		// SetPlayer sent before GetPlayer has filled the sliders must leave the racer's maxSpeed
		// as it was.
		panel.SendMessage("SetPlayer");
		Assert.Equal(maxSpeed, p.maxSpeed);
		panel.SendMessage("GetPlayer", 0);
		// The slider maps maxSpeed from 10 to 60 onto 0 to 1, so 0.5 gives 10 + 0.5 * 50 = 35, the
		// label expected below.
		Assert.Equal((p.currPlayerInfo.maxSpeed - 10) / 50, debug.slider_MaxSpeed.sliderValue, 3);
		debug.slider_MaxSpeed.sliderValue = 0.5f;
		debug.slider_Acc.sliderValue = 0.5f;
		Host.Step(Frame);
		Assert.Equal("35", debug.label_MaxSpeed.text);
		Assert.Equal("8,5", debug.label_Acc.text);
		panel.SendMessage("SetPlayer");
		Assert.Equal(35f, p.maxSpeed);
		Assert.Equal(8.5f, p.acceleration);
		// SetPlayer must write the values both to the racer and to the stored animal of the
		// current choice.
		Assert.Equal(35f, Storage.me.Animals[SavesController.me.currentAnimal].maxSpeed);

		// The pause shows the debug buttons in a debug build.
		GameMenu_Controller.me.isDebug = true;
		TestGame.Type("send GameMenu_Controller ShowPause");
		Assert.True(GameMenu_Controller.me.debugBtns.active);
		int fruits = SavesController.me.fruitsCount, exp = SavesController.me.expCount;
		// The generated fruit and experience are read back from the menu's labels after reloading
		// it: 500 more fruit and one more level.
		TestGame.Type("send GameMenu_Controller GenerateCollect", "send GameMenu_Controller GenerateExp", "load Menu", "wait 1");
		Assert.Equal((fruits + 500).ToString(), MainMenu_Controller.me.mLabel_Collect.text);
		Assert.Equal((exp + 1).ToString(), MainMenu_Controller.me.mLabel_PlayerLevel.text);
	}

	[Fact]
	public void CharCastomizeKeysSwapTexturesAndClips()
	{
		TestGame.Start();
		GameObject go = new GameObject("Customize");
		CharCastomize c = go.AddComponent<CharCastomize>();
		Placeholders.Fill(go);
		SmoothMoves.BoneAnimation rig = c.character;
		// The bones are added by name, so that the key handlers can find them on the rig.
		SmoothMoves.Bone hat = rig.AddBone("C-Hat", "Character", "blank");
		SmoothMoves.Bone body = rig.AddBone("C-Body", "Character", "body");
		rig.AddBone("C-Head", "Character", "head");
		TestGame.Type("key Q");
		Assert.Equal("hat_big", hat.texture);
		TestGame.Type("key A");
		Assert.Equal("hat(suit-1)", hat.texture);
		TestGame.Type("key W");
		Assert.Equal("blank", rig.GetBone("C-Head").texture);
		body.texture = "body_suit";
		TestGame.Type("key S");
		Assert.Equal("body", body.texture);
		TestGame.Type("key O");
		Assert.Equal("Run+Chicken", rig.playing);
		TestGame.Type("key P");
		Assert.Equal("Run", rig.playing);
	}

	static void Items()
	{
		// Two items: id 7 goes on the head with levels 3 to 5, and id 9 goes on the feet.
		// EquipItems asks for 7 and 42, and only 7 exists.
		InvDatabase db = new GameObject("Items").AddComponent<InvDatabase>();
		db.items.Add(new InvBaseItem { id = 7, name = "Straw Hat", slot = InvBaseItem.Slot.Head, minItemLevel = 3, maxItemLevel = 5 });
		db.items.Add(new InvBaseItem { id = 9, name = "Boots", slot = InvBaseItem.Slot.Feet });
	}

	[Fact]
	public void EquipItemsEquipsItsIdsAndTheSlotClickSwapsTheHeldItem()
	{
		TestGame.Start();
		Items();
		GameObject player = new GameObject("Character");
		player.AddComponent<EquipItems>().itemIDs = new[] { 7, 42 };
		Host.Step(Frame);
		InvEquipment eq = player.GetComponent<InvEquipment>();
		InvGameItem hat = eq.GetItem(InvBaseItem.Slot.Head);
		Assert.Equal("Straw Hat", hat.name);
		Assert.InRange(hat.itemLevel, 3, 5);
		// EquipItems is expected to remove itself after its first frame.
		Assert.Null(player.GetComponent<EquipItems>());

		GameObject slotGo = new GameObject("HeadSlot");
		UIEquipmentSlot slot = slotGo.AddComponent<UIEquipmentSlot>();
		slot.equipment = eq;
		slot.slot = InvBaseItem.Slot.Head;
		slot.label = slotGo.AddComponent<UILabel>();
		Host.Step(Frame);
		Assert.Equal("Straw Hat", slot.label.text);
		// The first click lifts the hat into UIItemSlot.held and empties both the slot and its
		// label.
		TestGame.Type("click HeadSlot", "wait 0.04");
		Assert.Same(hat, UIItemSlot.held);
		Assert.Null(eq.GetItem(InvBaseItem.Slot.Head));
		Assert.Equal("", slot.label.text);
		// The next click swaps the held item back in.
		TestGame.Type("click HeadSlot", "wait 0.04");
		Assert.Same(hat, eq.GetItem(InvBaseItem.Slot.Head));
		Assert.Null(UIItemSlot.held);

		// The random button equips one of the database's items.
		GameObject button = new GameObject("RandomItem");
		button.AddComponent<EquipRandomItem>().equipment = eq;
		TestGame.Type("click RandomItem");
		// Either slot may receive the random item, so the check accepts either one.
		Assert.True(eq.GetItem(InvBaseItem.Slot.Head) != null || eq.GetItem(InvBaseItem.Slot.Feet) != null);
	}

	[Fact]
	public void OrderedDictionaryEnumeratorWalksAJsonObjectsPairsInOrder()
	{
		// The keys come out of JsonData in document order, b then a.
		JsonData data = JsonMapper.ToObject("{\"b\":1,\"a\":2}");
		var pairs = new List<KeyValuePair<string, JsonData>>();
		foreach (string key in data.Keys) pairs.Add(new KeyValuePair<string, JsonData>(key, data[key]));
		// The enumerator type is fetched by name through reflection and built over the pairs'
		// enumerator. It must give the pairs back in the same order, both through Key/Value and
		// through Current, and must stop after two.
		Type t = typeof(Storage).Assembly.GetType("LitJson.OrderedDictionaryEnumerator");
		var e = (IDictionaryEnumerator)Activator.CreateInstance(t, pairs.GetEnumerator());
		Assert.True(e.MoveNext());
		Assert.Equal("b", e.Key);
		Assert.Equal(1, (int)(JsonData)e.Value);
		Assert.True(e.MoveNext());
		Assert.Equal("a", ((DictionaryEntry)e.Current).Key);
		Assert.False(e.MoveNext());
	}
}
