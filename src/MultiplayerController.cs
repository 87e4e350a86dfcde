/*
 * Runs a Game Center race match. It listens for matchmaker and connection events, collects each
 * peer's vote and appearance data, picks the winning level, and then relays in-race events as
 * small byte messages. Every message has its type code in byte 0, and in-race messages carry the
 * sender's index into the key-sorted client list in byte 1. The static ReseiveMessage decodes the
 * same layouts and passes each event to that client's player controller. SortList must run before
 * any in-race message, because it fixes unique and the order that byte 1 indexes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using System.Linq;
using System.Text;

public class MultiplayerController : MonoBehaviour {
	/// <summary>
	/// Set by Awake. The static ReseiveMessage reaches all match state through it, so the object
	/// must be awake before any peer message arrives.
	/// </summary>
	public static MultiplayerController instance;
	/// <summary>
	/// Holds only remote peers until SortList adds the local player and sorts the list by key.
	/// After that, byte 1 of in-race messages indexes into it.
	/// </summary>
	public List<NetworkClient> clients = new List<NetworkClient>();
	/// <summary>
	/// Finish standings rebuilt from clients by SortFinishList. A timeInRace of -1 means the player
	/// has not finished.
	/// </summary>
	public List<FNetworkClient> fclients = new List<FNetworkClient>();
	public int loadedLevelIndex;
	/// <summary>
	/// Vote count per level. Its length bounds the level byte a vote message may carry, and the
	/// index with the highest count picks the scene multiplayer_&lt;index&gt;s.
	/// </summary>
	public int[] votes = new int[2];
	public bool voted;
	public byte[] reservedVoteMeggase;
	/// <summary>
	/// Number of remote players expected. It is set when a match is found and drops by one on each
	/// disconnect. Voting completes only when clients.Count equals it, which before SortList counts
	/// remote entries alone.
	/// </summary>
	public int firstPlayerCount;
	static public string LogOut = string.Empty;

	/// <summary>
	/// True when the matchmaker reports a non-zero count. In that case clients are filled later by
	/// playerConnected instead of being read from the connected ids at once.
	/// </summary>
	public bool isIos5;

	void Awake () {		
		instance = this;
	}
	
	/// <summary>
	/// Authentication is requested at startup. The matchmaker and connection handlers are hooked
	/// here, so every such event in the session arrives at this object.
	/// </summary>
	void Start () {
		GameCenterBinding.authenticateLocalPlayer();
		GC_Ahievments.me.LoadAchievmentsProgress();

		GameCenterMultiplayerManager.playerConnected += playerConnected;
		GameCenterMultiplayerManager.playerDisconnected += playerDisconnected;

		GameCenterMultiplayerManager.matchmakerFoundMatch += matchmakerFoundMatch;
		GameCenterMultiplayerManager.matchmakerCancelled += matchmakerCancelled;
		GameCenterMultiplayerManager.matchmakerFailedEvent += matchmakerFailed;
	}

	/// <summary>
	/// Only a pause disconnects from the match; resuming does nothing here.
	/// </summary>
	void OnApplicationPause (bool toPause) {		
		Debug.Log("to pause" + toPause);
		if(toPause) {
			GameCenterMultiplayerBinding.disconnectFromMatch();
		}
	}

	/// <summary>
	/// When the player is not signed in, this only starts authentication and returns, so a second
	/// call is needed to open the matchmaker for two to four players.
	/// </summary>
	public void FindMultiplayer () {
		if(!GameCenterBinding.isPlayerAuthenticated()) {
			GameCenterBinding.authenticateLocalPlayer();
			return;
		}
		GameCenterMultiplayerBinding.showMatchmakerWithMinMaxPlayers(2, 4);
	}	

	/// <summary>
	/// This device's index in the sorted clients list and its sender id in in-race messages. It
	/// stays 0 until SortList runs, and the device at index 0 sends the race start signal.
	/// </summary>
	public byte unique;
	/// <summary>
	/// UTF-8 bytes of the player identifier and display name, filled in matchmakerFoundMatch.
	/// SendVote and sendReadyMessage read them, so they must run after a match is found.
	/// </summary>
	public byte[] rawId;
	public byte[] rawName;

	/// <summary>
	/// Every peer sorts the same identifiers with the same comparison, so each one arrives at the
	/// same order and its own position becomes unique. Example: remote keys B and D plus local key
	/// C sort to B, C, D, which gives unique = 1.
	/// </summary>
	public void SortList() {
		NetworkClient myself = new NetworkClient() {clientKey = GameCenterBinding.playerIdentifier(), self = true, isReady = true, clientName = PlayerPrefs.GetString("MultiplayerName")};		
		clients.Add(myself);
		clients.Sort(delegate(NetworkClient first, NetworkClient second) {
			return string.Compare(first.clientKey, second.clientKey);	
		});
		unique = (byte)clients.IndexOf(myself);
	}

	/// <summary>
	/// Copies clients into standings rows, orders them by time with unfinished rows last, then asks
	/// the menu to redraw the results.
	/// </summary>
	public void SortFinishList() {
		fclients.Clear();
		fclients = clients.Select(client => new FNetworkClient() {clientName = client.clientName, self = client.self, timeInRace = client.timeInRace}).ToList();		
		// This ascending sort on its own would put the -1 rows first.
		fclients.Sort(delegate(FNetworkClient first, FNetworkClient second) {
			if(first.timeInRace > second.timeInRace) return 1;
			if(first.timeInRace == second.timeInRace) return 0;
			return -1;	
		});

		// Moves -1 rows after every finished row and keeps finished times ascending. Example:
		// times 12.5, -1 and 9 end as 9, 12.5, -1.
		fclients.Sort(delegate(FNetworkClient first, FNetworkClient second) {
			if(first.timeInRace == -1 && second.timeInRace != -1) return 1;
			if(first.timeInRace == second.timeInRace) return 0;
			return second.timeInRace == -1 ? -1 : first.timeInRace.CompareTo(second.timeInRace);
		});

		GameMenu_Controller.me.RefreshMultiplayerResults();
	}

	/// <summary>
	/// Fills the standings with pp made-up rows with random times from 0 to 100, marks one row at
	/// random as the local player, and sorts them the same way as SortFinishList, without redrawing
	/// the menu.
	/// </summary>
	public void AddRandomPlayer(int pp) {
		for(int i = 0; i < pp; i++) {
			FNetworkClient client = new FNetworkClient() {clientName = "player " + i, timeInRace = UnityEngine.Random.Range(0f, 100f)};		
			fclients.Add(client);			
		}
		// Random.Range with int bounds excludes pp, so the chosen index lies in 0..pp-1.
		fclients[UnityEngine.Random.Range(0, pp)].self = true;		
		fclients.Sort(delegate(FNetworkClient first, FNetworkClient second) {
			if(first.timeInRace > second.timeInRace) return 1;
			if(first.timeInRace == second.timeInRace) return 0;
			return -1;	
		});

		fclients.Sort(delegate(FNetworkClient first, FNetworkClient second) {
			if(first.timeInRace == -1) return 1;
			if(first.timeInRace == second.timeInRace) return 0;
			return second.timeInRace == -1 ? -1 : first.timeInRace.CompareTo(second.timeInRace);
		});
	}

	public byte votedLevel;
	/// <summary>
	/// Current match stage. Every in-race Send method returns early unless it is IN_GAME, and
	/// sendPingMessage resends only while it is LOOK_FOR_FRIENDS.
	/// </summary>
	public NETWORKPHASE phase;

	/// <summary>
	/// Counts the local vote and builds the type 0 message. If every expected peer has already
	/// voted, it starts the level at once; otherwise it keeps broadcasting the vote through
	/// sendPingMessage. The vote must be below votes.Length.
	/// </summary>
	public void SendVote(byte vote) { 
		voted = true;
		votedLevel = vote;
		votes[vote]++;
		VoteController.me.label_votes[vote].text = votes[vote].ToString();		
		string w_bones = PlayerPrefs.GetString("wear_bones", string.Empty);
		string w_textures = PlayerPrefs.GetString("wear_textures", string.Empty);
		string w_atlases = PlayerPrefs.GetString("wear_atlases", string.Empty);
		//get sizes
		byte[] rawIdSize = BitConverter.GetBytes(rawId.Length);		 
		byte[] rawNameSize = BitConverter.GetBytes(rawName.Length);
		byte[] bonesBytes = Encoding.UTF8.GetBytes(w_bones);
		byte[] bonesBytesSize = BitConverter.GetBytes(bonesBytes.Length);
		byte[] texturesBytes = Encoding.UTF8.GetBytes(w_textures);
		byte[] texturesBytesSize = BitConverter.GetBytes(texturesBytes.Length);
		byte[] atlasesBytes = Encoding.UTF8.GetBytes(w_atlases);
		byte[] atlasesBytesSize = BitConverter.GetBytes(atlasesBytes.Length);

		// The size is 3 header bytes (type, level, animal), plus five payloads, plus five 4-byte
		// prefixes totalling 20 bytes. Example: a 10-byte id, a 6-byte name and three empty
		// strings give 3 + 16 + 20 = 39 bytes.
		byte[] compMessage = new byte[3 + rawId.Length + rawName.Length + bonesBytes.Length +texturesBytes.Length + atlasesBytes.Length + 20];

		compMessage[0] = 0;
		compMessage[1] = votedLevel;
		// The cast to byte keeps only the low 8 bits of the animal index.
		compMessage[2] = (byte)SavesController.me.currentAnimal;
		int shiftIndex = 3;
		//id
		for(int i = 0; i < 4; i++) {
			compMessage[shiftIndex] = rawIdSize[i];
			shiftIndex++;
		}
		for(int i = 0; i < rawId.Length; i++) {
			compMessage[shiftIndex] = rawId[i];
			shiftIndex++;
		}
		//name
		for(int i = 0; i < 4; i++) {
			compMessage[shiftIndex] = rawNameSize[i];
			shiftIndex++;
		}
		for(int i = 0; i < rawName.Length; i++) {
			compMessage[shiftIndex] = rawName[i];
			shiftIndex++;
		}
		//bones
		for(int i = 0; i < 4; i++) {
			compMessage[shiftIndex] = bonesBytesSize[i];
			shiftIndex++;
		}
		for(int i = 0; i < bonesBytes.Length; i++) {
			compMessage[shiftIndex] = bonesBytes[i];
			shiftIndex++;
		}
		//textures
		for(int i = 0; i < 4; i++) {
			compMessage[shiftIndex] = texturesBytesSize[i];
			shiftIndex++;
		}
		for(int i = 0; i < texturesBytes.Length; i++) {
			compMessage[shiftIndex] = texturesBytes[i];
			shiftIndex++;
		}
		//atlases
		for(int i = 0; i < 4; i++) {
			compMessage[shiftIndex] = atlasesBytesSize[i];
			shiftIndex++;
		}
		for(int i = 0; i < atlasesBytes.Length; i++) {
			compMessage[shiftIndex] = atlasesBytes[i];
			shiftIndex++;
		}

		// The level starts here only if every expected peer is listed and has already voted. The
		// message is still broadcast first so the others can complete their own counts.
		if(clients.Count == firstPlayerCount) {
			if(clients.Count(client => !client.isVoted) == 0) {
				GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerController", "ReseiveMessage", compMessage, true);			
				// The phase is set before SortList. The winner loop keeps the lowest index on a
				// tie because it replaces max only on a strictly greater count. Example: votes {2,
				// 2} choose level 0.
				phase = NETWORKPHASE.READY_FOR_MACH;

				SortList();
				
				//find vote winer
				int max = int.MinValue;
				int voteLevel = 0;

				for(int i = 0; i < instance.votes.Length; i++) {
					if(votes[i] > max)  {
						max = votes[i];
						voteLevel = i;
					}
				}				
				Debug.Log("INVOTE voteLevel is =" + voteLevel);
				loadedLevelIndex = voteLevel;
				StartCoroutine(StartLevel("multiplayer_" + voteLevel + "s"));
				return;
			}
		}
		// Peers are still missing or undecided. Resending continues until a later vote or
		// disconnect moves the phase to READY_FOR_MACH.
		phase = NETWORKPHASE.LOOK_FOR_FRIENDS;
		StartCoroutine("sendPingMessage", compMessage);
	}	

	/// <summary>
	/// Sends type 10 as 10 bytes: sender index, speed float at offset 2 and y float at offset 6.
	/// Unlike the event messages, it passes false as the last flag.
	/// </summary>
	public void SendNewCoords(float speed, float yCoord) {
		if(phase != NETWORKPHASE.IN_GAME) return;
		byte[] sbytes = BitConverter.GetBytes(speed);
		byte[] ybytes = BitConverter.GetBytes(yCoord);
		byte[] compMessage = new byte[10];
		
		compMessage[0] = 10; //type
		compMessage[1] = unique; //unique				
		for(int i = 0; i < 4; i++) {
			compMessage[2 + i] = sbytes[i];
		}
		for(int i = 0; i < 4; i++) {
			compMessage[6 + i] = ybytes[i];
		}		
		GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerController", "ReseiveMessage", compMessage, false);		
	}

	public void SendJump(byte isMegaJump) {
		if(phase != NETWORKPHASE.IN_GAME) return;
		byte[] compMessage = new byte[3];
		
		compMessage[0] = 11; //type
		compMessage[1] = unique; //unique				 
		compMessage[2] = isMegaJump;
		
		GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerController", "ReseiveMessage", compMessage, true);	
	}

	/// <summary>
	/// The receiver acts only on codes 0 and 1, mapping them to GoodLanding(false) and
	/// GoodLanding(true); any other code is ignored.
	/// </summary>
	public void SendLanding(byte landingCode) {
		if(phase != NETWORKPHASE.IN_GAME) return;
		byte[] compMessage = new byte[3];
		
		compMessage[0] = 12; //type
		compMessage[1] = unique; //unique				 
		compMessage[2] = landingCode;
		
		GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerController", "ReseiveMessage", compMessage, true);	
	}
	
	/// <summary>
	/// Sends type 13 as 6 bytes, with the nitro float at offset 2.
	/// </summary>
	public void SendNitro(float nitroTL) {
		if(phase != NETWORKPHASE.IN_GAME) return;
		byte[] sbytes = BitConverter.GetBytes(nitroTL);
		byte[] compMessage = new byte[6];
		
		compMessage[0] = 13; //type
		compMessage[1] = unique; //unique				
		for(int i = 0; i < 4; i++) {
			compMessage[2 + i] = sbytes[i];
		}		
		
		GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerController", "ReseiveMessage", compMessage, true);	
	}

	public void SendShieldTime(float shieldTL) {
		if(phase != NETWORKPHASE.IN_GAME) return;
		
		byte[] sbytes = BitConverter.GetBytes(shieldTL);
		byte[] compMessage = new byte[6];
		
		compMessage[0] = 14; //type
		compMessage[1] = unique; //unique				
		for(int i = 0; i < 4; i++) {
			compMessage[2 + i] = sbytes[i];
		}		
		
		GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerController", "ReseiveMessage", compMessage, true);	
	}

	/// <summary>
	/// Sends type 15 as 4 bytes: catch number at offset 2 and origin index at offset 3.
	/// </summary>
	public void SendAnimalCatch(byte anNumber, byte anIndexOrigin = 0) {
		if(phase != NETWORKPHASE.IN_GAME) return;
		byte[] compMessage = new byte[4];
		
		compMessage[0] = 15; //type
		compMessage[1] = unique; //unique				 
		compMessage[2] = anNumber;
		compMessage[3] = anIndexOrigin;		
		
		GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerController", "ReseiveMessage", compMessage, true);	
	}

	public void SendCrashWithState(byte st) {
		if(phase != NETWORKPHASE.IN_GAME) return;
		byte[] compMessage = new byte[3];
		
		compMessage[0] = 16; //type
		compMessage[1] = unique; //unique				 
		compMessage[2] = st;				
		
		GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerController", "ReseiveMessage", compMessage, true);	
	}

	/// <summary>
	/// Broadcasts the local finish time as type 50, then records it locally and rebuilds the
	/// standings. clients[unique] is the local entry only after SortList has run.
	/// </summary>
	public void SendFinishInfo(float t) {
		if(phase != NETWORKPHASE.IN_GAME) return;
		
		byte[] sbytes = BitConverter.GetBytes(t);
		byte[] compMessage = new byte[6];
		
		compMessage[0] = 50; //type
		compMessage[1] = unique; //unique				
		for(int i = 0; i < 4; i++) {
			compMessage[2 + i] = sbytes[i];
		}		
		
		GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerController", "ReseiveMessage", compMessage, true);

		clients[unique].timeInRace = t;
		SortFinishList();
	}

	/// <summary>
	/// Sends type 17 as 31 bytes. After the 3 header bytes come the spawn xyz floats at offsets 3,
	/// 7 and 11, the anchor xyz floats at 15, 19 and 23, and the int code at 27. Case 17 reads the
	/// same offsets.
	/// </summary>
	public void SendAnimalThrow(Vector3 spawnPos, Vector3 anchPos, byte anNumber, int anCode) {
		if(phase != NETWORKPHASE.IN_GAME) return;
		
		byte[] spx = BitConverter.GetBytes(spawnPos.x);
		byte[] spy = BitConverter.GetBytes(spawnPos.y);
		byte[] spz = BitConverter.GetBytes(spawnPos.z);
		
		byte[] achx = BitConverter.GetBytes(anchPos.x);
		byte[] achy = BitConverter.GetBytes(anchPos.y);
		byte[] achz = BitConverter.GetBytes(anchPos.z);

		byte[] acode = BitConverter.GetBytes(anCode);

		byte[] compMessage = new byte[31];
		
		compMessage[0] = 17; //type
		compMessage[1] = unique; //unique				 
		compMessage[2] = anNumber;
		
		for(int i = 0; i < 4; i++) {
			compMessage[3 + i] = spx[i];
		}

		for(int i = 0; i < 4; i++) {
			compMessage[7 + i] = spy[i];
		}

		for(int i = 0; i < 4; i++) {
			compMessage[11 + i] = spz[i];
		}

		for(int i = 0; i < 4; i++) {
			compMessage[15 + i] = achx[i];
		}

		for(int i = 0; i < 4; i++) {
			compMessage[19 + i] = achy[i];
		}

		for(int i = 0; i < 4; i++) {
			compMessage[23 + i] = achz[i];
		}

		for(int i = 0; i < 4; i++) {
			compMessage[27 + i] = acode[i];
		}
		
		GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerController", "ReseiveMessage", compMessage, true);	
	}

	/// <summary>
	/// Byte 1 carries ownerCode instead of unique. The receiver finds the object by animal type and
	/// code, and tells it whether that owner is the receiving device.
	/// </summary>
	public void SendAnimalDestroy(byte animal, int code, byte ownerCode) {
		if(phase != NETWORKPHASE.IN_GAME) return;
		
		byte[] bcode = BitConverter.GetBytes(code);
		
		byte[] compMessage = new byte[7];
		
		compMessage[0] = 20; //type
		compMessage[1] = ownerCode;
		compMessage[2] = animal;
		
		for(int i = 0; i < 4; i++) {
			compMessage[3 + i] = bcode[i];
		}
		
		GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerController", "ReseiveMessage", compMessage, true);
	}

	/// <summary>
	/// Sends type 21 as 6 bytes, with the float at offset 2.
	/// </summary>
	public void SendCrashNoFall(float va) {
		if(phase != NETWORKPHASE.IN_GAME) return;
		
		byte[] bcode = BitConverter.GetBytes(va);
		
		byte[] compMessage = new byte[6];
		
		compMessage[0] = 21; //type
		compMessage[1] = unique; //unique
		for(int i = 0; i < 4; i++) {
			compMessage[2 + i] = bcode[i];
		}
		
		GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerController", "ReseiveMessage", compMessage, true);
	}

	public void SendEatByCrocodileWithState(byte st) {
		if(phase != NETWORKPHASE.IN_GAME) return;
		byte[] compMessage = new byte[3];
		
		compMessage[0] = 18; //type
		compMessage[1] = unique; //unique				 
		compMessage[2] = st;				
		
		GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerController", "ReseiveMessage", compMessage, true);	
	}

	public void SendFallIntoHoleWithState(byte st) {
		if(phase != NETWORKPHASE.IN_GAME) return;
		byte[] compMessage = new byte[3];
		
		compMessage[0] = 19; //type
		compMessage[1] = unique; //unique				 
		compMessage[2] = st;				
		
		GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerController", "ReseiveMessage", compMessage, true);	
	}

	/// <summary>
	/// Resets votes, lists, phase and the voted flag for a new match, then opens the vote popup.
	/// </summary>
	private void matchmakerFoundMatch(int count) {
		phase = NETWORKPHASE.INIT;
		clients.Clear();
		fclients.Clear();

		for(int i = 0; i < votes.Length; i++) {
			votes[i] = 0;
		}

		voted = false;

		// A non-zero count becomes the expected player number, and entries arrive through
		// playerConnected. With zero, the connected ids are read now and provide both the count
		// and the entries.
		isIos5 = count != 0;
		if(isIos5) {
			firstPlayerCount = count;
		}
		else {
			firstPlayerCount = GameCenterMultiplayerBinding.getAllConnectedPlayerIds().Length;
			foreach(string connectedPlayerId in GameCenterMultiplayerBinding.getAllConnectedPlayerIds()) {
				Debug.Log("Player " + connectedPlayerId + " has added to list");
				clients.Add(new NetworkClient() { clientKey = connectedPlayerId });							
			}
		}

		// Cached here because SendVote and sendReadyMessage read them. The name falls back to
		// "player".
		rawId = Encoding.UTF8.GetBytes(GameCenterBinding.playerIdentifier());
		rawName =  Encoding.UTF8.GetBytes(PlayerPrefs.GetString("MultiplayerName", "player"));
		VoteController.me.ShowVotePopup();
	}

	/// <summary>
	/// The first cancel or failure only sets a stored flag and returns. From then on, each one
	/// shows the invite popup. matchmakerFailed shares the flag, and nothing in this class clears
	/// it.
	/// </summary>
	private void matchmakerCancelled() {
		phase = NETWORKPHASE.INIT;
		if(PlayerPrefs.GetInt("multiplayerSecondCancel", 0) == 0) {
			PlayerPrefs.SetInt("multiplayerSecondCancel", 1);
			return;
		}
		MessageController.me.ShowMultiplayerInvitePopup();
	}

	private void matchmakerFailed(string error) {
		Debug.Log("matchmaker error is " + error);
		if(PlayerPrefs.GetInt("multiplayerSecondCancel", 0) == 0) {
			PlayerPrefs.SetInt("multiplayerSecondCancel", 1);
			return;
		}
		MessageController.me.ShowMultiplayerInvitePopup();
	}
	
	/// <summary>
	/// Sends the vote message once to all peers. Then, once per second, it resends it only to peers
	/// whose vote message has not arrived yet (isAuthorized false), until the phase leaves
	/// LOOK_FOR_FRIENDS.
	/// </summary>
	IEnumerator sendPingMessage (byte[] message) {
		GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerController", "ReseiveMessage", message, true);
		while(phase == NETWORKPHASE.LOOK_FOR_FRIENDS) {
			yield return new WaitForSeconds(1f);
			IEnumerable<NetworkClient> unAuthorizedClients = clients.FindAll(client => !client.isAuthorized);
			if(unAuthorizedClients.Count() > 0) {
				string[] cllist = unAuthorizedClients.Select(client => client.clientKey).ToArray();
				GameCenterMultiplayerBinding.sendRawMessageToPeers(cllist, "MultiplayerController", "ReseiveMessage", message, false);
			}
		}
	}
	
	/// <summary>
	/// Type 2 message: byte 0, then the raw identifier bytes with no length prefix. The receiver
	/// decodes everything after byte 0 as the key.
	/// </summary>
	public void sendReadyMessage () {
		byte[] compMessage = new byte[rawId.Length + 1];
		compMessage[0] = 2;
		for(int i = 0; i < rawId.Length; i++) {
			compMessage[1 + i] = rawId[i];
		}
		Debug.Log("sending ready message");
		GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerController", "ReseiveMessage", compMessage, true);
	}
	
	/// <summary>
	/// Adds a bare entry. Name, animal and vote are filled in when that peer's type 0 message
	/// arrives.
	/// </summary>
	private void playerConnected (string playerId) {
		clients.Add(new NetworkClient() { clientKey = playerId });
		Debug.Log("Player " + playerId + " has added to list via PLAYERCONNECTED");
	}

	private void playerDisconnected (string playerId) {
		Debug.Log("Player " + playerId + " has DISCONNECTED");
		// Once the expected count has reached zero, further disconnects are ignored.
		if(firstPlayerCount > 0) {
			firstPlayerCount --;

			NetworkClient atClient = clients.Find(item => item.clientKey == playerId);
			if(atClient != null) {
				clients.Remove(atClient);
				// Every peer drops the same player from the same sorted list, so each one takes its
				// new index as its wire id; before SortList the local player is not listed yet.
				unique = (byte)clients.FindIndex(client => client.self);
			}
			else {
				Debug.Log("CLIENT DISCONNECTED WITHOUT BASE! " + playerId);
			}

			// Before the race, a departure can complete a vote or ready round that was waiting on
			// this player. During the race, the player's objects are removed.
			switch(phase) {
			case NETWORKPHASE.INIT:
			case NETWORKPHASE.LOOK_FOR_FRIENDS:
				// ShowMessage(2) is used when no other player remains.
				if(firstPlayerCount == 0) {
					MessageController.me.ShowMessage(2);
				} else if(instance.clients.Count == instance.firstPlayerCount) {
					if(instance.clients.Count(client => !client.isVoted) == 0 && instance.voted) {
						instance.phase = NETWORKPHASE.READY_FOR_MACH;
						
						instance.SortList();
						
						//find vote winer
						int max = int.MinValue;
						int voteLevel = 0;
						
						for(int i = 0; i < instance.votes.Length; i++) {
							if(instance.votes[i] > max)  {
								max = instance.votes[i];
								voteLevel = i;
							}
						}				
						Debug.Log("voteLevel is =" + voteLevel);
						instance.loadedLevelIndex = voteLevel;
						
						instance.StartCoroutine(instance.StartLevel("multiplayer_" + voteLevel + "s"));
					}
				}
				break;
			case NETWORKPHASE.READY_FOR_MACH:
				if(firstPlayerCount == 0) {
					MessageController.me.ShowMessage(2);
				} else if(instance.clients.Count(client => !client.isReady) == 0 && instance.phase == NETWORKPHASE.READY_FOR_MACH) {
					instance.phase = NETWORKPHASE.IN_GAME;	
					// Only the device at sorted index 0 sends the start signal.
					if(instance.unique == 0) instance.StartCoroutine(instance.delayStartAsServer());
				}
				break;
			case NETWORKPHASE.IN_GAME:
				//also stop race, hide panel, show message about net errors...
				if(atClient != null) {
					// Removes the departed player's controller from the race list and destroys its
					// ground anchor and falling clone.
					LevelStartupCounter.me.players.Remove(atClient.playerContr);

					GameObject falls = atClient.playerContr.fallingClone;
					Destroy(atClient.playerContr.groundAnchour.gameObject);
					Destroy(falls);
				}
				// When standings exist they are rebuilt without the departed player. Otherwise,
				// with nobody left, the race of players[0] is stopped.
				if(fclients.Count > 0) SortFinishList();
				else {
					if(firstPlayerCount == 0) {
						LevelStartupCounter.me.players[0].StopRace();
						MessageController.me.ShowMessage(2);
					}
				}

				break;
			} 
		}
	}

	/// <summary>
	/// Waits 0.5 s, shows the loading screen, waits another 0.3 s, then loads the scene by name.
	/// </summary>
	IEnumerator StartLevel (string levName) {
		yield return new WaitForSeconds(0.5f);
		MenuLoading.me.ShowLoading();
		yield return new WaitForSeconds(0.3f);
		if (scene_loader.me) scene_loader.me.SetLoadTime();
		Application.LoadLevel(levName);
	}

	/// <summary>
	/// Static entry point called by name with each peer's raw bytes. Byte 0 selects the case, and
	/// each case checks the length before reading, so short arrays are dropped.
	/// </summary>
	public static void ReseiveMessage (byte[] param)
	{
		if(param == null || param.Length == 0) return;
		switch(param[0]) {
		case 0: //votin message
			// Needs the type, level and animal bytes, and a level index within votes.
			if(param.Length < 3 || param[1] >= instance.votes.Length) break;
			int index = 3;
			string sussecID, getted_name, w_bones, w_textures, w_atlases;
			// Reads the five strings in the order SendVote wrote them. Any bad length prefix drops
			// the whole message.
			if(!TryReadString(param, ref index, out sussecID)) break;
			if(!TryReadString(param, ref index, out getted_name)) break;
			if(!TryReadString(param, ref index, out w_bones)) break;
			if(!TryReadString(param, ref index, out w_textures)) break;
			if(!TryReadString(param, ref index, out w_atlases)) break;

			Debug.Log("got message from client " + sussecID + " and name " + getted_name + " and animalIndex " + param[2] + " w_bones = " + w_bones + " w_textures = " + w_textures + " w_atlases = " + w_atlases);

			NetworkClient current = instance.clients.Find(client => client.clientKey == sussecID);
			if(current != null) {
				current.isAuthorized = true;
				current.clientName = getted_name;		
				current.clientAnimal = param[2];
				current.w_bones = w_bones;
				current.w_textures = w_textures;
				current.w_atlases = w_atlases;

				// isVoted stops resent copies of the same vote from counting twice, while the
				// other fields are refreshed on every copy.
				if(!current.isVoted) {
					current.isVoted = true;
					instance.votes[param[1]]++;
					VoteController.me.label_votes[param[1]].text = instance.votes[param[1]].ToString();
				}

				if(instance.clients.Count == instance.firstPlayerCount) {
					// Also needs the local vote (voted). A device that has not voted yet waits and
					// completes the round in its own SendVote.
					if(instance.clients.Count(client => !client.isVoted) == 0 && instance.voted) {
						instance.phase = NETWORKPHASE.READY_FOR_MACH;
						
						instance.SortList();
						
						//find vote winer
						int max = int.MinValue;
						int voteLevel = 0;
						
						for(int i = 0; i < instance.votes.Length; i++) {
							if(instance.votes[i] > max)  {
								max = instance.votes[i];
								voteLevel = i;
							}
						}				
						
						Debug.Log("voteLevel is =" + voteLevel);
						instance.loadedLevelIndex = voteLevel;
						
						instance.StartCoroutine(instance.StartLevel("multiplayer_" + voteLevel + "s"));
					}
				}				
			}
	
			break;
		case 2: //ready to go
			// The key is every byte after the type byte.
			string key = Encoding.UTF8.GetString(param, 1, param.Length - 1);
			Debug.Log("player " + key + " ready");
			NetworkClient current2 = instance.clients.Find(client => client.clientKey == key);
			if(current2 != null) {
				current2.isReady = true;
				// The local entry counts as ready because SortList adds it with isReady set.
				if(instance.clients.Count(client => !client.isReady) == 0 && instance.phase == NETWORKPHASE.READY_FOR_MACH) {
					instance.phase = NETWORKPHASE.IN_GAME;	
					if(instance.unique == 0) instance.StartCoroutine(instance.delayStartAsServer());
				}
			}	
			break;
		case 3: //start for me
			// Sent by delayStartAsServer on the index 0 device.
			LevelStartupCounter.me.StartDelay();
			break;
		case 10: //newcoords
		{
			// HasClientMessage checks the length and that byte 1 is a valid clients index before
			// any indexing.
			if(!HasClientMessage(param, 10)) break;
			float speed = BitConverter.ToSingle(param, 2);
			float yPos = BitConverter.ToSingle(param, 6);

			if(instance.clients[param[1]].playerContr != null) {
				instance.clients[param[1]].playerContr.ReseiveNewData(speed, yPos);
			}
		}
			break;
		case 11: //jump
		{			
			if(!HasClientMessage(param, 3)) break;
			if(instance.clients[param[1]].playerContr != null) {
				instance.clients[param[1]].playerContr.StartNetworkJump(param[2]);
			}
		}
			break;
		case 12: //landing
		{			
			if(!HasClientMessage(param, 3)) break;
			if(instance.clients[param[1]].playerContr != null) {
				switch(param[2]) {
				case 0:
					instance.clients[param[1]].playerContr.GoodLanding(false);
					break;
				case 1:
					instance.clients[param[1]].playerContr.GoodLanding(true);
					break;
				}
			}
		}
			break;
		case 13: //nitro
		{			
			if(!HasClientMessage(param, 6)) break;
			float nitroTime = BitConverter.ToSingle(param, 2);
			if(instance.clients[param[1]].playerContr != null) {
				instance.clients[param[1]].playerContr.OnNitroEnable(nitroTime);
			}
		}
			break;
		case 14: //shield time
		{			
			if(!HasClientMessage(param, 6)) break;
			float shieldTime = BitConverter.ToSingle(param, 2);
			if(instance.clients[param[1]].playerContr != null) {
				instance.clients[param[1]].playerContr.OnShieldEnable(shieldTime);
			}
		}
			break;
		case 15: //catch animal
		{
			if(!HasClientMessage(param, 4)) break;
			if(instance.clients[param[1]].playerContr != null) {
				instance.clients[param[1]].playerContr.OnAnimalCatch(param[2], param[3]);
			}
		}

			break;
		case 16: //simple crash
		{
			if(!HasClientMessage(param, 3)) break;
			if(instance.clients[param[1]].playerContr != null) {
				instance.clients[param[1]].playerContr.SimpleCrash(param[2]);
			}
		}
			break;
		case 17: //animal trow!
		{
			if(!HasClientMessage(param, 31)) break;
			float spawnX = BitConverter.ToSingle(param, 3);
			float spawnY = BitConverter.ToSingle(param, 7);
			float spawnZ = BitConverter.ToSingle(param, 11);
			
			float anchX = BitConverter.ToSingle(param, 15);
			float anchY = BitConverter.ToSingle(param, 19);
			float anchZ = BitConverter.ToSingle(param, 23);

			int animalCode = BitConverter.ToInt32(param, 27);

			if(instance.clients[param[1]].playerContr != null) {
				// The sender index is passed as the throw's owner.
				instance.clients[param[1]].playerContr.SimpleThrow(new Vector3(spawnX, spawnY, spawnZ), new Vector3(anchX, anchY, anchZ), param[2], animalCode, param[1]);				
			}
		}
			break;
		case 18: //crocodile eats player
		{
			if(!HasClientMessage(param, 3)) break;
			if(instance.clients[param[1]].playerContr != null) {
				instance.clients[param[1]].playerContr.SimpleEat(param[2]);
			}
		}		
			break;
		case 19: //player fall into the hole
		{
			if(!HasClientMessage(param, 3)) break;
			if(instance.clients[param[1]].playerContr != null) {
				instance.clients[param[1]].playerContr.SimpleFallInHole(param[2]);
			}
		}		
			break;
		case 20: //animal remove!
		{
			// Byte 1 here is only compared with unique, so no list bound is checked. Unknown
			// animal types leave the name prefix empty.
			if(param.Length < 7) break;
			string animalName = string.Empty;
			switch(param[2]) {
			case 0: animalName = "Chicken"; break;
			case 1: animalName = "Mole"; break;
			case 2: animalName = "Monkey"; break;
			case 3: animalName = "Pigmey"; break;
			}

			int code = BitConverter.ToInt32(param, 3);
			
			// Example: type 1 with code 42 looks up an object named Mole_42.
			GameObject pref = GameObject.Find(animalName + "_" + code);
			
			if(pref != null) {	
				pref.GetComponent<ItemLaunchController>().OnNetworkTrigger(instance.unique == param[1]);
			}
		}
			break;
		case 21: //simple crash no fall => oil barrel...
		{
			if(!HasClientMessage(param, 6)) break;
			float va = BitConverter.ToSingle(param, 2);
			if(instance.clients[param[1]].playerContr != null) {
				// The strong value comes from the animal the sender chose in its vote message.
				instance.clients[param[1]].playerContr.SimplaCrashNoFall(va, Storage.me.Animals[instance.clients[param[1]].clientAnimal].strong);
			}
		}
			break;	
		case 50: //when one finished
		{			
			if(!HasClientMessage(param, 6)) break;
			float ot = BitConverter.ToSingle(param, 2);
			// Records the sender's finish time and rebuilds the standings.
			instance.clients[param[1]].timeInRace = ot;
			instance.SortFinishList();

			break;
		}
		default:
			Debug.Log("Unknown message");
			break;
		}
	}

	/// <summary>
	/// Reads a 4-byte length at index, then that many UTF-8 bytes, and moves index past both. It
	/// returns false if the length is negative or if the prefix or payload would run past the
	/// array. Example: from index 3, a length of 5 needs at least 12 bytes and leaves index at 12.
	/// </summary>
	private static bool TryReadString(byte[] param, ref int index, out string value) {
		value = string.Empty;
		if(index < 0 || param.Length - index < 4) return false;
		int size = BitConverter.ToInt32(param, index);
		index += 4;
		if(size < 0 || size > param.Length - index) return false;
		value = Encoding.UTF8.GetString(param, index, size);
		index += size;
		return true;
	}

	/// <summary>
	/// True when the array has at least length bytes and byte 1 indexes an existing client.
	/// </summary>
	private static bool HasClientMessage(byte[] param, int length) {
		return param.Length >= length && param.Length >= 2 && param[1] < instance.clients.Count;
	}

	/// <summary>
	/// Waits one second, broadcasts type 3, then starts its own countdown, so peers start on
	/// receipt of the same signal.
	/// </summary>
	IEnumerator delayStartAsServer() {
		yield return new WaitForSeconds(1f);
		//send synk to all guests to start game!
		byte[] compMessage = new byte[1];
		compMessage[0] = 3;
		GameCenterMultiplayerBinding.sendRawMessageToAllPeers("MultiplayerController", "ReseiveMessage", compMessage, true);

		LevelStartupCounter.me.StartDelay();
	}
}

/// <summary>
/// Per-participant state. isAuthorized and isVoted track the vote round, isReady tracks the start
/// round, and timeInRace stays -1 until a finish time is known.
/// </summary>
public class NetworkClient {
	public byte clientAnimal;
	public bool self;
	public bool isAuthorized;
	public bool isReady;
	public bool isVoted;
	public string clientKey = string.Empty;
	public string clientName = string.Empty;
	public Transform playerT;
	/// <summary>
	/// While this is null, in-race messages for this client are dropped, except the finish time.
	/// </summary>
	public PlayerController playerContr;
	public float timeInRace = -1;

	public string w_bones = string.Empty;
	public string w_textures = string.Empty;
	public string w_atlases = string.Empty;
}

/// <summary>
/// Standings row copied from NetworkClient. Sorting these rows leaves the order of clients
/// unchanged, which message indices depend on.
/// </summary>
public class FNetworkClient {	
	public bool self;
	public string clientName = string.Empty;
	public float timeInRace = -1;
}
