/*
 * Runs the start of a race level and then tracks who leads. Start waits until players holds at
 * least as many entries as there are unfinished PlayerControllers in the scene. In multiplayer it
 * then clones an opponent for each remote client and sends a ready message, and StartDelay does
 * the actual start when it is called. Otherwise it sorts players, counts down and starts the race
 * itself. Both paths allocate playersProgress, read the start and end points and launch
 * CheckLeadership, which feeds mission run events, the minimap and the isLider flags.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class LevelStartupCounter : MonoBehaviour {

	/// <summary>
	/// Set in Awake; if several instances exist, the last one to wake is the one other code
	/// reaches.
	/// </summary>
	public static LevelStartupCounter me				=null;
	public UILabel					StartNumbers;
	public Transform				start				= null;
	private Vector3					startPos;
	public Transform				end					= null;
	private Vector3					endPos;
	/// <summary>
	/// Overwritten at race start with the x distance from start to end, and used as the divisor for
	/// each minimap fraction.
	/// </summary>
	public float					trackLength			= 100.0f;
	/// <summary>
	/// The last whole number of runCoefficient-sized parts that players[0] had covered, compared
	/// against each new measurement.
	/// </summary>
	private float					distInParts;

	/// <summary>
	/// Allocated only at race start with one slot per players entry, so the leadership checks must
	/// not run before that.
	/// </summary>
	private float[]					playersProgress;
	public List<PlayerController>	players				= new List<PlayerController>();
	public int						SecondsBeforeRace 	= 3;
	private readonly float			leadershipUpdateTime= 0.1f;
	/// <summary>
	/// Stays -1 until the first leadership pass, and GetLider indexes the list with it directly.
	/// </summary>
	private int						liderIndex			= -1;
	public List<ItemLaunchController>flyingObjs			= new List<ItemLaunchController>();
	public bool						isHelpLevel			= false;
	public float					networkTime			= 0;
	public GameObject				label_WaitForPlayers;
	public float					removeLabelsInMPAfter= 5.0f;

	private void Awake() {
		me = this;
	}

	// Use this for initialization
	IEnumerator Start () {
		// Players whose isFinish is set are excluded from the count that Start waits for.
		List<PlayerController> playerControllers = FindSceneObjectsOfType(typeof(PlayerController)).Select(o => (PlayerController)o)
			.Where(pc => !pc.isFinish).ToList();
		Debug.Log("we got "+playerControllers.Count+" on scene");
		// Yields one frame at a time until enough players have been added to the list.
		while (players.Count < playerControllers.Count)
			yield return null;

		StartNumbers.gameObject.active = false;
		// In both network phases players[0] is taken to be the local player, and every clone is
		// copied from its groundAnchour.
		if (MultiplayerController.instance.phase == NETWORKPHASE.READY_FOR_MACH || MultiplayerController.instance.phase == NETWORKPHASE.IN_GAME ) {
			float defX = players[0].transform.position.x;
			int uID = MultiplayerController.instance.unique;
			for (var i = 0; i < MultiplayerController.instance.clients.Count; i++) {
				// The client whose index equals uID is the local player, so it is placed rather
				// than cloned.
				if (i != uID) {
					GameObject playerCloneGO							= (GameObject)Instantiate(players[0].groundAnchour.gameObject);
					playerCloneGO.layer									= 27;
					MultiplayerController.instance.clients[i].playerT	= playerCloneGO.transform;
					Vector3 p				= playerCloneGO.transform.position;
					// Example: client 2 gets z = -3 and x = defX - 14, so each slot sits 7 units
					// further back and 1 unit deeper.
					p.z						= -5 + i;
					p.x						= defX - i * 7;
					playerCloneGO.transform.position = p;
					PlayerController playerCloneGOController = playerCloneGO.GetComponentInChildren<PlayerController>();
					playerCloneGOController.playerType						= CHARACTER_TYPE.NETWORK;
					playerCloneGOController.particles.Stop();
					playerCloneGOController.shield.active					= false;
					playerCloneGOController.NetworkInit(MultiplayerController.instance.clients[i]);
					MultiplayerController.instance.clients[i].playerContr	= playerCloneGOController;
					players.Add(playerCloneGOController);
				} else {
					players[0].playerNameLbl.text = MultiplayerController.instance.clients[i].clientName;
					Vector3 p				= players[0].transform.position;
					p.z						= -5 + i;
					players[0].transform.position = p;
					// The local anchor is shifted back by the same 7 units per index as the
					// clones, which keeps the grid consistent.
					players[0].groundAnchour.Translate(-i*7, 0, 0);
				}
				
			}
			// No countdown or StartRace happens on this path; StartDelay performs them later.
			MultiplayerController.instance.sendReadyMessage(); // posylayem chto gotov
			
	
		} else {
			StartNumbers.gameObject.active = true;
			Debug.Log("START LEVEL NORM!");
			// Sorts ascending by the numeric playerType value; List.Sort is unstable, so players
			// with equal types keep no guaranteed order.
			players.Sort(delegate(PlayerController first, PlayerController second) { // nastroika porydka
				if ((int)first.playerType > (int)second.playerType)
				    return 1;
				if (first.playerType ==second.playerType)
				    return 0;
				return -1;
			});
			GameMenu_Controller.me.Init(players.Count);
		    //count to start
		    StartNumbers.gameObject.active = true;
		    // Example: with 3 it shows 3, 2 and 1 one second apart, then "go"; the field ends at
		    // 0, so a second pass would skip the count.
		    while (SecondsBeforeRace > 0) { // tik tik
		        StartNumbers.text = (SecondsBeforeRace).ToString();
		        StartNumbers.gameObject.animation.Play("Anim_StartNumbers");
		        SoundController.me.audioPlay(10, 2, false);
		        yield return new WaitForSeconds(1.0f);
		        SecondsBeforeRace--;
		    }
		    //lets go!
		    StartNumbers.text = "go";
		    StartNumbers.gameObject.animation.Play("Anim_StartNumbers");
		    SoundController.me.audioPlay(11, 2, false);
		    // On a help level only players[0] is started, but all players still get progress slots
		    // and minimap updates.
		    if (isHelpLevel)
		        players[0].StartRace(); // help!
		    else
		        for (int i = 0; i < players.Count; i++)
		            players[i].StartRace();
                
		    playersProgress = new float[players.Count];
		    startPos = start.position;
		    endPos = end.position;
		    // Only x is measured, so the result is negative if end lies to the left of start.
		    trackLength = (endPos.x - startPos.x);
		    FlurryBindingUniversal.logEvent("StartRace_" + Application.loadedLevelName, false);
		    StartCoroutine("CheckLeadership");
		}
	}

	void OnDestroy() {
		StopAllCoroutines();
	}

	public void StartDelay() {
		// The comparer never returns 0; it returns -1 whenever first is PLAYER, which moves PLAYER
		// entries to the front and leaves the order of the others undefined.
		players.Sort(delegate(PlayerController first, PlayerController second) { // nastroika porydka
			return first.playerType == CHARACTER_TYPE.PLAYER ? -1 : 1;
		});

		GameMenu_Controller.me.Init(players.Count);

		for (int i = 0; i < players.Count; i++) {

			players[i].StartRace();
		}

		label_WaitForPlayers.active = false;

		playersProgress = new float[players.Count];
		startPos = start.position;
		endPos = end.position;
		trackLength = (endPos.x - startPos.x);
		StartCoroutine("CheckLeadership");
		// Records the moment the multiplayer race began, in Time.time seconds.
		networkTime = Time.time;
		Debug.Log("Start with time =" + networkTime);
		FlurryBindingUniversal.logEvent("StartMultiplayer_" + Application.loadedLevelName, false);
		
		// After removeLabelsInMPAfter seconds, every player's name label is hidden.
		StartCoroutine("DelayedHideLabels");
		
	}

	IEnumerator DelayedHideLabels() {

		yield return new WaitForSeconds(removeLabelsInMPAfter);

		for (var i = 0; i < players.Count; i++) {
			players[i].playerNameLbl.enabled = false;
		}

	}

	IEnumerator CheckLeadership(){

		// Loops until the coroutine is stopped, for example by StopAllCoroutines in OnDestroy.
		while (true) {
			yield return new WaitForSeconds(leadershipUpdateTime);
			// Starting at float.MinValue means the first player always becomes leader; the strict
			// comparison keeps the earlier index on a tie.
			float liderValue = float.MinValue;
			for (int i = 0; i < players.Count; i++) {
			    // Progress is clamped at 0, so a player behind the start line counts as zero.
			    playersProgress[i] = Mathf.Clamp(players[i]._transform.position.x - startPos.x, 0, float.MaxValue);
			    if (i == 0) {
			        // Example: with runCoefficient 100 and progress 250 this gives 2; on a change
			        // from 1 to 2 both RUN events fire with 100 and milesCount grows by 100, and a
			        // jump of several parts in one tick still fires only once.
			        int currDistInParts = (int) (playersProgress[i]/MissionsController.me.runCoefficient);    //How far player ran in parts
			        if (currDistInParts != distInParts) {
			            MissionsController.me.InvokeEvent(MISSION_EVENT_TYPE.RUN,
			            	MissionsController.me.runCoefficient);
			            MissionsController.me.InvokeEvent(MISSION_EVENT_TYPE.RUN_WITHOUT_CRASH,
			            	MissionsController.me.runCoefficient);
			            distInParts = currDistInParts;
			            SavesController.me.milesCount += MissionsController.me.runCoefficient;
			        }
			    }
			    // The ratio is clamped so the minimap always gets a value from 0 to 1.
			    GameMenu_Controller.me.UpdateMiniMap(i, Mathf.Clamp(playersProgress[i]/trackLength,0,1));
			    if (playersProgress[i] > liderValue) {
			        liderValue = playersProgress[i];
			        liderIndex = i;
			    }
			}
			if (liderIndex > -1)
			    for (int i = 0; i < players.Count; i++)
			        players[i].isLider = i == liderIndex;
		}
	}

	/// <summary>
	/// Does the same pass as CheckLeadership once, on demand, but reads currAnchPos and does not
	/// add to milesCount.
	/// </summary>
	public void CheckLeadershipNonCoroutine() {
		float liderValue = float.MinValue;

		for (int i = 0; i < players.Count; i++) {
		    playersProgress[i] = Mathf.Clamp(players[i].currAnchPos.x - startPos.x, 0, float.MaxValue);

		    
		    if (i == 0) {
		        int currDistInParts = (int) (playersProgress[i]/MissionsController.me.runCoefficient);
		        if (currDistInParts != distInParts) {
		            MissionsController.me.InvokeEvent(MISSION_EVENT_TYPE.RUN,
		            	MissionsController.me.runCoefficient);

		            MissionsController.me.InvokeEvent(MISSION_EVENT_TYPE.RUN_WITHOUT_CRASH,
		            	MissionsController.me.runCoefficient);

		            distInParts = currDistInParts;
		        }
		    }

		    GameMenu_Controller.me.UpdateMiniMap(i, Mathf.Clamp(playersProgress[i]/trackLength, 0, 1));
		    if (playersProgress[i] > liderValue) {
		        liderValue = playersProgress[i];
		        liderIndex = i;
		    }
		}
		if (liderIndex > -1)
		    for (int i = 0; i < players.Count; i++)
		        players[i].isLider = i == liderIndex;
	}

	/// <summary>
	/// Stops each player's sound channel 0 and disables the PlayerController component.
	/// </summary>
	public void StopAllPlayers(){
		for (int i = 0; i < players.Count; i++){
			players[i].playerSound.StopOne(0);
			players[i].enabled=false;
		}
	}

	public void MuteAllPlayersSFX(bool mm) {
		for (int i = 0; i < players.Count; i++){
			players[i].playerSound.MuteAll(mm);
		}
	}

	public PlayerController GetLider(){
		// While liderIndex is still -1, the list indexer throws.
		return players[liderIndex];
	}

	public void ResetNonCrachRun(){
		MissionsController.me.ResetRunMission();
	}
}
