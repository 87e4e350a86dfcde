// Job 12, multiplayer: the name, the match service stand-in's match, the level vote, the race of
// the peers' clones and the finish table, driven as the example drives it (`match`, `peer`).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class MultiplayerTests
{
	static readonly string[] Names = { "Rider", "Ann", "Bob", "Cid" };

	static MultiplayerController Mc { get { return MultiplayerController.instance; } }

	// A peer's vote message: type 0, level, animal, then id, name and three outfit strings, each a
	// 4-byte length and its UTF-8 bytes. badNameLength gives the name a length past the message.
	static string Vote(int peer, int level, bool badNameLength = false, string id = null)
	{
		var b = new List<byte> { 0, (byte)level, 1 };
		foreach (string s in new[] { id ?? "p" + peer, Names[peer], "", "", "" })
		{
			byte[] t = Encoding.UTF8.GetBytes(s);
			b.AddRange(BitConverter.GetBytes(badNameLength && s == Names[peer] ? 99 : t.Length));
			b.AddRange(t);
		}
		return "peer " + peer + " " + Convert.ToHexString(b.ToArray());
	}

	// A peer's message of the given type from wire index `peer`, with its payload bytes.
	static string Msg(int type, int peer, params byte[] payload)
	{
		return "peer " + peer + " " + Convert.ToHexString(new[] { (byte)type, (byte)peer }.Concat(payload).ToArray());
	}

	static byte[] F(float f) { return BitConverter.GetBytes(f); }

	static bool Shown(string name) { return GameObject.Find(name) != null; }

	// The menu up with a saved name, a match of `players` found and the local vote given.
	static void Matched(int players, int vote)
	{
		TestGame.Start();
		PlayerPrefs.SetString("MultiplayerName", Names[0]);
		TestGame.Type("match " + players, "send VoteController Vote " + vote);
	}

	// Every peer voted as the local player, everyone ready: the race of the match runs (IN_GAME).
	static void Racing(int players)
	{
		Matched(players, 1);
		for (int p = 1; p < players; p++) TestGame.Type(Vote(p, 1));
		TestGame.Type("wait 1");
		for (int p = 1; p < players; p++) TestGame.Type("peer " + p + " 02" + Convert.ToHexString(Encoding.UTF8.GetBytes("p" + p)));
		TestGame.Type("wait 3"); // started, and past the line where the controls come on
		GameCenterMultiplayerBinding.outbox.Clear();
	}

	static PlayerController Clone(int index) { return Mc.clients[index].playerContr; }

	[Fact, InvariantCulture]
	public void NameMatchVoteRaceOfClonesAndFinishTable()
	{
		TestGame.Start();
		TestGame.Type("send MainMenu_Controller OpenMultiplayer");
		Assert.True(Shown("PopupMessage3"));
		Assert.False(GameCenterMultiplayerBinding.matchmakerShown);

		TestGame.Type("send MessageController SetMultiplayerName");
		Assert.False(PlayerPrefs.HasKey("MultiplayerName"));
		Assert.True(Shown("PopupMessage3"));
		TestGame.Type("send MessageController SetMultiplayerName Rider");
		Assert.Equal("Rider", PlayerPrefs.GetString("MultiplayerName"));
		Assert.Equal("Rider", MainMenu_Controller.me.label_MultiName.text);
		Assert.True(Shown("label_MultiName"));
		Assert.False(Shown("PopupMessage3"));
		Assert.True(GameCenterMultiplayerBinding.matchmakerShown);

		// Three players: the vote popup; the local vote goes to every peer.
		TestGame.Type("match 3");
		Assert.True(Shown("PopupVote"));
		TestGame.Type("send VoteController Vote 1");
		Assert.False(Shown("PopupVote"));
		byte[] sent = GameCenterMultiplayerBinding.outbox.Single().data;
		Assert.Equal(new byte[] { 0, 1, 0 }, sent.Take(3).ToArray());
		Assert.Contains("Rider", Encoding.UTF8.GetString(sent));
		Assert.Equal("1", VoteController.me.label_votes[1].text);

		TestGame.Type(Vote(1, 1), Vote(2, 0));
		Assert.Equal("2", VoteController.me.label_votes[1].text);
		Assert.Equal("1", VoteController.me.label_votes[0].text);
		TestGame.Type("wait 1");
		Assert.Equal("multiplayer_1s", Application.loadedLevelName);

		// Each peer races a clone in its own lane, named after the peer.
		for (int i = 1; i < 3; i++)
		{
			Assert.Equal(CHARACTER_TYPE.NETWORK, Clone(i).playerType);
			Assert.Equal(Names[i], Clone(i).playerNameLbl.text);
			Assert.True((Clone(i).groundAnchour.position - new Vector3(-7 * i, 0, -5 + i)).magnitude < 0.01f);
			Assert.Contains(Clone(i), LevelStartupCounter.me.players);
		}

		// All ready: the host (wire index 0) sends the start; a peer finishes first.
		TestGame.Type("peer 1 027031", "peer 2 027032", "wait 1.5");
		Assert.Equal(NETWORKPHASE.IN_GAME, Mc.phase);
		Assert.Contains(GameCenterMultiplayerBinding.outbox, m => m.data.Length == 1 && m.data[0] == 3);
		TestGame.Type(Msg(50, 2, F(12.5f)), "wait 25");
		Assert.True(LevelStartupCounter.me.players[0].isFinish);
		Assert.Contains("PanelResult", TestGame.Type("show").Split('\n')[1]); // the panels on screen
		Assert.Equal("loser!", GameMenu_Controller.me.mLabel_You.text);
		MultiplayersInfo[] rows = GameMenu_Controller.me.multiplayers;
		Assert.Equal("1. Bob", rows[0].nameDark.text);
		Assert.Equal("0:12,50", rows[0].receTime.text);
		Assert.Equal("2. Rider", rows[1].nameLight.text);
		Assert.Equal("3.-------", rows[2].nameDark.text);
	}

	[Fact]
	public void JumpIsSentOnlyInARunningMatch()
	{
		Racing(2);
		TestGame.Type("touch 480 320");
		Assert.Contains(GameCenterMultiplayerBinding.outbox, m => m.data.SequenceEqual(new byte[] { 11, 0, 0 }) && m.to == null);

		// A race of one's own: the tap jumps, nothing goes out.
		TestGame.Start();
		TestGame.Type("load continent_0_lvl_2", "wait 4", "touch 480 320");
		Assert.Equal(AIR_STATE.JUMPING, LevelStartupCounter.me.players[0].currAirState);
		Assert.Empty(GameCenterMultiplayerBinding.outbox);
	}

	[Fact]
	public void BadVotesAreIgnoredAndTheMostVotedLevelLoads()
	{
		Matched(3, 1);
		// Too short, from a player not in the match, a name running past the end, level 2 of two.
		string said = TestGame.Type("peer 1 0000", Vote(1, 0, id: "p9"), Vote(1, 0, badNameLength: true), Vote(1, 2));
		Assert.DoesNotContain("error", said);
		Assert.Equal(new[] { 0, 1 }, Mc.votes);
		Assert.DoesNotContain(Mc.clients, c => c.isVoted);

		// The same vote twice (the ping loop resends) counts once; the level voted most wins.
		TestGame.Type(Vote(1, 0), Vote(1, 0));
		Assert.Equal(new[] { 1, 1 }, Mc.votes);
		TestGame.Type(Vote(2, 0), "wait 1");
		Assert.Equal("multiplayer_0s", Application.loadedLevelName);
		Assert.Equal(0, Mc.loadedLevelIndex);
	}

	[Fact]
	public void FinishTableSortsByTimeWithUnfinishedLast()
	{
		Racing(4);
		TestGame.Type(Msg(50, 1, F(15f)), Msg(50, 3, F(9f)));
		Assert.Equal(new[] { 9f, 15f, -1f, -1f }, Mc.fclients.Select(c => c.timeInRace).ToArray());
		Assert.Equal("1. Cid", GameMenu_Controller.me.multiplayers[0].nameDark.text);
		Assert.Equal("2. Ann", GameMenu_Controller.me.multiplayers[1].nameDark.text);
	}

	[Fact]
	public void APeerLeavingIsHandledInEveryPhase()
	{
		// Voting: the one peer that had not voted leaves, so the vote is complete.
		Matched(4, 1);
		TestGame.Type(Vote(1, 1), Vote(2, 0), "peer 3 leave", "wait 1");
		Assert.Equal("multiplayer_1s", Application.loadedLevelName);
		Assert.Equal(NETWORKPHASE.READY_FOR_MACH, Mc.phase);

		// Getting ready: the one peer not ready leaves, so the race starts.
		TestGame.Type("peer 1 027031", "peer 2 leave", "wait 1.5");
		Assert.Equal(NETWORKPHASE.IN_GAME, Mc.phase);
		Assert.Contains(GameCenterMultiplayerBinding.outbox, m => m.data.Length == 1 && m.data[0] == 3);

		// Racing: the last peer leaves; its clone goes, the race stops, message 2 tells why.
		PlayerController clone = Clone(1);
		TestGame.Type("wait 2", "peer 1 leave", "wait 0.1");
		Assert.DoesNotContain(clone, LevelStartupCounter.me.players);
		Assert.False(clone.groundAnchour);
		Assert.Equal(0f, LevelStartupCounter.me.players[0].currSpeed);
		Assert.True(Shown("PopupMessage2"));
	}

	[Fact]
	public void AFastCloneRunsThroughTheLocalFenceAndHoleAndSendsNothingForThem()
	{
		Racing(2);
		TestGame.Type(Msg(10, 1, F(60f).Concat(F(0f)).ToArray()), "wait 3");
		Assert.True(Clone(1).currAnchPos.x > 140 && LevelStartupCounter.me.players[0].currAnchPos.x < 80);
		Assert.Equal(HEALTH_STATE.NORMAL, Clone(1).currHealthState);
		Assert.DoesNotContain(GameCenterMultiplayerBinding.outbox, m => m.data[0] == 21 || m.data[0] == 19);
	}

	[Fact]
	public void RaceMessagesReachThePeersCloneRacer()
	{
		Racing(2);
		PlayerController c = Clone(1);
		SmoothMoves.BoneAnimation fall = c.fallingClone.GetComponent<SmoothMoves.BoneAnimation>();

		TestGame.Type(Msg(10, 1, F(6f).Concat(F(3f)).ToArray()));
		Assert.Equal(6f, c.currSpeed);
		TestGame.Type(Msg(11, 1, 1));
		Assert.Equal(AIR_STATE.JUMPING, c.currAirState);
		TestGame.Type(Msg(15, 1, 1, 0));
		Assert.Equal("Run+Mole", c.customizeController.anim.playing);
		TestGame.Type(Msg(12, 1, 1));
		Assert.Equal("Nitro", c.customizeController.anim.playing);
		TestGame.Type(Msg(13, 1, F(2f)));
		Assert.Equal(ENGINE_STATE.NITRO, c.currEngineState);
		TestGame.Type(Msg(14, 1, F(3f)));
		Assert.True(c.shield.active);
		TestGame.Type(Msg(18, 1, 0));
		Assert.Equal("Stand", fall.playing);
		TestGame.Type(Msg(19, 1, 0));
		Assert.Equal("Burn", fall.playing);
		TestGame.Type(Msg(16, 1, 0));
		Assert.Equal(HEALTH_STATE.CRASH, c.currHealthState);
		Assert.Equal("Fall", fall.playing);
		Assert.False(c.strongProgress.gameObject.active);
		TestGame.Type(Msg(21, 1, F(0.5f)));
		Assert.True(c.strongProgress.gameObject.active);
		Assert.Equal(Storage.me.Animals[1].strong + 2, c.strongProgress.GetComponent<UISlider>().numberOfSteps);

		// A thrown chicken appears under its code; its removal stops it.
		byte[] throwMsg = new byte[] { 0 }.Concat(F(20)).Concat(F(1)).Concat(F(0)).Concat(F(20)).Concat(F(0)).Concat(F(0)).Concat(BitConverter.GetBytes(77)).ToArray();
		TestGame.Type(Msg(17, 1, throwMsg));
		GameObject chicken = GameObject.Find("Chicken_77");
		Assert.NotNull(chicken);
		TestGame.Type("peer 1 1401" + Convert.ToHexString(new byte[] { 0 }.Concat(BitConverter.GetBytes(77)).ToArray()));
		Assert.False(chicken.GetComponent<ItemLaunchController>().enabled);
	}
}
