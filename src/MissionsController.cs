/*
 * Keeps three active missions drawn from missionsDatabase, with the slot objects shared with the
 * database entries. Start restores the saved slots and fills empty ones through LoadNextMission,
 * which picks the first enabled mission the player's experience allows on the current or UNIVERSAL
 * continent and disables it. InvokeEvent adds counts to a matching slot and marks it DONE when it
 * reaches its target. SerializeAndSave and LoadAndRestore keep the active indices, progress and
 * disabled indices in three comma-separated PlayerPrefs strings.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


[System.Serializable]
public class MissionItem {
	public string				description	= string.Empty;
	public int					count		= 1;
	public int					expirience	= 1;
	public int					player_exp;			// standart exp for this mission
	public MISSION_EVENT_TYPE	eventType;			// who invokes our action
	/// <summary>
	/// Completion overwrites eventType with DONE, and every reset copies eventType back from this
	/// field.
	/// </summary>
	public MISSION_EVENT_TYPE	reservedType;		// for continent reset
	public int					alreadyCollected;	// each event modifies this variable
	public bool					isDisabled;			// we already have this mission, wait
	/// <summary>
	/// ResetNonGlobal keeps progress on missions with this flag set.
	/// </summary>
	public bool					isGlobal;			// this mission will be save after player deaths
	public CONTINENT_TYPE		continent;
	/// <summary>
	/// A WIN_LEVEL mission only counts when this matches currentAnimal and animalOfOpponent matches
	/// currentLevel.
	/// </summary>
	public int					animalOfPlayer;
	public int					animalOfOpponent;
}

public class MissionsController : MonoBehaviour {

	public static MissionsController	me				= null;

	public List<MissionItem>			missionsDatabase= new List<MissionItem>();
	/// <summary>
	/// A value of -1 in activeMissionsInd marks a slot as empty; InvokeEvent and ResetNonGlobal
	/// skip such slots.
	/// </summary>
	public MissionItem[]				activeMissions	= new MissionItem[3];
	public int[]						activeMissionsInd	= new[] {-1, -1, -1};
	private int[]						disabledMissionsInd	= new int[0];

	/// <summary>
	/// The distance in units that makes one run part, also passed as the count for each RUN event.
	/// </summary>
	public readonly int					runCoefficient	= 100;
	public int[]						minExpForGroups	= new int[0];
	public string[]						groupsNames		= new string[0];
	public int							groupsCount;


	private void Awake() {
		me = this;
	}

	// Use this for initialization
	private void Start () {
		// Restoring first sets the saved disabled flags, so newly drawn missions do not repeat
		// held ones.
		LoadAndRestore();

		for (var i = 0; i < 3; i++) {

			// A slot with no saved mission draws one for the current continent.
			if (activeMissionsInd[i] < 0)
				LoadNextMission(i);
			else
				activeMissions[i] = missionsDatabase[activeMissionsInd[i]];
		}
	}
	public bool LoadNextMission(int i){

		int curExp = SavesController.me.expCount;
		// FirstOrDefault makes database order the priority, so the earliest eligible entry wins.
		MissionItem nextMission = missionsDatabase.FirstOrDefault(item => item.player_exp <= curExp && !item.isDisabled
			&& ((int)item.continent == SavesController.me.currentContinent || item.continent == CONTINENT_TYPE.UNIVERSAL));
		if(nextMission!=null){
			activeMissionsInd[i] = missionsDatabase.IndexOf(nextMission);
			activeMissions[i] = nextMission;
			nextMission.isDisabled = true;
			return true;
		}

		// When none is left, every mission of this continent and UNIVERSAL that no other slot holds
		// is reset and freed, then searched once more; false only if experience allows none.
		missionsDatabase.ForEach( mItem => {
			if (((int)mItem.continent == SavesController.me.currentContinent ||
				mItem.continent == CONTINENT_TYPE.UNIVERSAL) && !activeMissionsInd.Where((m, j) => j != i).Contains(missionsDatabase.IndexOf(mItem))) {
				mItem.alreadyCollected = 0;
				mItem.eventType = mItem.reservedType;
				mItem.isDisabled = false;
			}
		});

		MissionItem nextMissionNew = missionsDatabase.FirstOrDefault(item => item.player_exp <= curExp &&
			!item.isDisabled && ((int)item.continent == SavesController.me.currentContinent || item.continent == CONTINENT_TYPE.UNIVERSAL));
		if(nextMissionNew!=null){
			activeMissionsInd[i] = missionsDatabase.IndexOf(nextMissionNew);
			activeMissions[i] = nextMissionNew;
			nextMissionNew.isDisabled = true;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Clears and redraws every continent-bound mission that is not yet DONE; UNIVERSAL and
	/// completed missions stay. Drawing goes through MenuMissions.me, and the result is saved
	/// afterwards.
	/// </summary>
	public void ReplaceContinetMission() {
		for (var i = 0; i < activeMissions.Length; i++) {
			if (activeMissions[i].continent != CONTINENT_TYPE.UNIVERSAL && activeMissions[i].eventType != MISSION_EVENT_TYPE.DONE) {

				activeMissions[i].alreadyCollected = 0;
				activeMissions[i].isDisabled = false;
				activeMissionsInd[i] = -1;
				MenuMissions.me.LoadNextMission(i);
			}
		}
		SerializeAndSave();
	}

	public void InvokeEvent(MISSION_EVENT_TYPE eventType, int count){
		// Achievements receive every event before any mission matching takes place.
		GC_Ahievments.me.InvokeAchievment(eventType, count);
		MissionItem currMission = null;
		// Only the first slot whose eventType matches gets the count; a completed mission no
		// longer matches because its eventType is now DONE.
		for (var i = 0; i < 3; i++) {
			if (activeMissionsInd[i]!=-1 && activeMissions[i].eventType == eventType) {
				currMission = activeMissions[i];
				break;
			}
		}

		if (currMission != null) {

			if (currMission.eventType == MISSION_EVENT_TYPE.WIN_LEVEL) { // optional - чтобы учесть котегории, где изначально добавлены меты

				Debug.Log("win level on " + SavesController.me.currentAnimal + " opponent is " + SavesController.me.currentLevel);
				if (currMission.animalOfPlayer == SavesController.me.currentAnimal &&
					currMission.animalOfOpponent == SavesController.me.currentLevel) {
						currMission.alreadyCollected += count;
					}
			} else
				currMission.alreadyCollected += count;

			// Example: with a target of 5 and 4 collected, an event of 2 makes 6, which marks the
			// mission DONE and shows it in game; the overshoot is kept.
			if (currMission.alreadyCollected >= currMission.count) {

				currMission.eventType = MISSION_EVENT_TYPE.DONE;
				GameMenu_Controller.me.ShowInGameMission(currMission.description);
				Debug.Log("Mission: " + currMission.description + ": - Complete");
			}
		}
	}

	public void SerializeAndSave() {

		// Example: slots 4, 9 and 12 with progress 2, 0 and 5 are saved as "4,9,12" and "2,0,5".
		string missionIndices	= activeMissionsInd[0].ToString();
		string missionsProgr	= activeMissions[0] == null ? "-1" : activeMissions[0].alreadyCollected.ToString();
		for (var i = 1; i < activeMissionsInd.Length; i++) {
			missionIndices +=",";
			missionIndices +=activeMissionsInd[i];
			missionsProgr +=",";
			missionsProgr +=activeMissions[i] == null ? "-1" : activeMissions[i].alreadyCollected.ToString();
		}

		PlayerPrefs.SetString("_MissionsController_active",missionIndices);
		PlayerPrefs.SetString("_MissionsController_progr",missionsProgr);

		// This list includes the missions in active slots, because drawing a mission disables it.
		List<MissionItem> disabledMissions = missionsDatabase.FindAll(obj => obj.isDisabled);
		disabledMissionsInd = disabledMissions.Select(obj => missionsDatabase.IndexOf(obj)).ToArray();

		// With no disabled missions the "_all" key is saved empty.
		if (disabledMissionsInd.Length > 0) {
			missionIndices	= disabledMissionsInd[0].ToString();
			for (var i = 1; i < disabledMissionsInd.Length; i++) {
				missionIndices +=",";
				missionIndices +=disabledMissionsInd[i];
			}
			PlayerPrefs.SetString("_MissionsController_all",missionIndices);
		} else
			PlayerPrefs.SetString("_MissionsController_all",string.Empty);
	}

	/// <summary>
	/// int.Parse throws on malformed saved text, and this method does not catch the exception.
	/// </summary>
	public void LoadAndRestore() {


		string missionIndices = PlayerPrefs.GetString("_MissionsController_all", string.Empty);
		if (!string.IsNullOrEmpty(missionIndices)) {

			string[] disabledMissionsIndxStr = missionIndices.Split(new[] {','} );
			
			System.Array.Resize(ref disabledMissionsInd, disabledMissionsIndxStr.Length);
			for (var i = 0; i < disabledMissionsIndxStr.Length; i++) {
				int currParsedMission = int.Parse(disabledMissionsIndxStr[i]);
				disabledMissionsInd[i] = currParsedMission;
				missionsDatabase[currParsedMission].isDisabled = true;
			}
		}

		missionIndices = PlayerPrefs.GetString("_MissionsController_active", string.Empty);
		string missionsProgr = PlayerPrefs.GetString("_MissionsController_progr", string.Empty);

		if (!string.IsNullOrEmpty(missionIndices) && !string.IsNullOrEmpty(missionsProgr)) {

			string[] activeMissionIndxStr	= missionIndices.Split(new[] {','} );
			string[] progressMissionStr		= missionsProgr.Split(new[] {','} );

			// The progress string is read with the same index, so both strings must have at least
			// as many fields as there are active entries.
			for (var i = 0; i < activeMissionIndxStr.Length; i++) {
				
				int currParsedMission = int.Parse(activeMissionIndxStr[i]);
				
				if (currParsedMission > -1) {
					activeMissionsInd[i]	= currParsedMission;
					activeMissions[i]	= missionsDatabase[currParsedMission];
					missionsDatabase[currParsedMission].isDisabled = true;
					activeMissions[i].alreadyCollected = int.Parse(progressMissionStr[i]);
					// eventType is not saved, so DONE is worked out again from the restored
					// progress.
					if (activeMissions[i].alreadyCollected >= activeMissions[i].count)
						activeMissions[i].eventType = MISSION_EVENT_TYPE.DONE;
				}
			}
		}
	}

	public void ResetNonGlobal() {
		for (var i = 0; i < 3; i++){
			if (activeMissionsInd[i] != -1 && !activeMissions[i].isGlobal && activeMissions[i].eventType != MISSION_EVENT_TYPE.DONE)
				activeMissions[i].alreadyCollected = 0;
		}

		SerializeAndSave();
	}

	/// <summary>
	/// Zeroes every active RUN_WITHOUT_CRASH mission and does not save; checking the -1 index of
	/// each slot is left out here.
	/// </summary>
	public void ResetRunMission(){
		for (var i = 0; i < 3; i++) {
			if (activeMissions[i].eventType == MISSION_EVENT_TYPE.RUN_WITHOUT_CRASH)
				activeMissions[i].alreadyCollected = 0;
		}
	}

	/// <summary>
	/// Re-enables and zeroes every mission, refills all three slots through MenuMissions.me, then
	/// saves.
	/// </summary>
	public void RestoreMissions() {
		missionsDatabase.ForEach(mi => { mi.isDisabled = false; mi.alreadyCollected = 0; mi.eventType = mi.reservedType; });
		activeMissionsInd	= new[] {-1, -1, -1};
		for (var i = 0; i < 3; i++) MenuMissions.me.LoadNextMission(i);
		disabledMissionsInd = new int[0];
		SerializeAndSave();
	}
}
