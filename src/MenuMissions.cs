/*
 * Shows the three active mission slots of MissionsController.me and turns finished missions into
 * experience. Each slot gets a description label and a coin group instantiated from MissionCoins
 * according to the mission's expirience value. FinishS rebuilds the experience bar and walks the
 * slots through CheckForCompleteMissions, with CompletedMissionsCount as a cursor. A finished slot
 * runs the FinishMission coroutine, which flies each coin to the bar, adds one experience per
 * coin, clears the slot and calls back. When the cursor reaches 3, settings are saved and
 * LoadNewMissions refills the empty slots.
 */
using UnityEngine;
using System.Collections;
//=========================================
public class MenuMissions : MonoBehaviour 
{
	//=========================================
	static public MenuMissions me;
	//=========================================
	public Transform 				pParent; 					// Main Panel transform for mission roots
	public UILabel[]				mLabels;					// UI labels - mission descriptions
	public UILabel					mLabels_PlayerLevel;		// UI labels - Player Level value
	public MenuMissions_GetCoin[]	mExpCoins;					// UI - coins icons on the left side panel
	public GameObject[] 			MissionCoinsGenerated = new GameObject[3];	// Atcive missions coins roots (all our fruits in the pool, that appears when you finish mission)
	public GameObject  				ppExpCoins;					// Obtain EXP coin particle (when we are done with our mission some fruits with go to left side panel and become checked)
	public ParticleSystem			ppExpLevel;					// New Level is unlocked particle (Firework)
	public Transform[] 				MissionCoinPositions;		// Transform[] for coins root points (when we load new mission)
	public GameObject[] 			CompletedMissionsCheckmarks = new GameObject[3]; // UI - Checkmarks shows that current mission is finished
	public GameObject[] 			MissionCoins;				// Default coins
	private int						curCoins;					// Current coins count (all coins)
	private int						curGetCoins;				// Current coins count (checked coins)
	private int						curExp;						// Current Player Experience value	
	private int						curPlayerLevel;				// Current Player Level
	private int 					cc;
	private int						CompletedMissionsCount;		// Value of completed missions

	public bool						isfinish;					// is mission complited
	
	private float 					Time_to_finishMission = 0.8f; //  fly from mission root to player level bar (UI)
	private float 					Time_to_loadMission = 0.3f;	// delay between mission generators loading

 
	/// <summary>
	/// Sets the static instance in Awake so that other scripts can reach it from their Start.
	/// </summary>
	void Awake () 
	{
		me = this;
	}
	void Start () 
	{	
		InitAll ();
	}
	
	public void InitAll()
	{
		// CheckCompleted must come after, because InitCurrentMissions clears every checkmark.
		InitCurrentMissions();	
		CheckCompleted();
	}
	
	private void InitCurrentMissions() // initialize current missions
	{
		for (int i = 0; i < 3; i++) 
		{
			if(MissionsController.me.activeMissionsInd[i] != -1)
			{
				LoadMission(i);
			}
			else
			{
				mLabels[i].text = "No active mission";
			}
			CompletedMissionsCheckmarks[i].active = false;
		}
		
	}
	public void LoadMission(int i) // Load active mission
	{
		MissionItem curMission =  MissionsController.me.activeMissions[i];
		// Partial progress adds a remaining count, which non-global missions show only while
		// isfinish is false. Example: count 10 with 4 collected reads "(6 to go)".
		if((curMission.alreadyCollected>0 && curMission.alreadyCollected<curMission.count && !isfinish) ||(curMission.isGlobal && curMission.alreadyCollected>0 && curMission.alreadyCollected<curMission.count))
		{
			int t = curMission.count-curMission.alreadyCollected;
			mLabels[i].text = curMission.description+",\n("+t.ToString()+" to go)";		
		}
		else
		{
			mLabels[i].text = curMission.description;		
		}
		
		if(MissionCoinsGenerated[i])
			Destroy(MissionCoinsGenerated[i]);
		
		// The prefab is chosen by expirience minus one, so a value of 1 uses MissionCoins[0]; the
		// previous group was destroyed just above.
		int MissionCoinsType = MissionsController.me.activeMissions[i].expirience;
		MissionCoinsGenerated[i]= Instantiate(MissionCoins[MissionCoinsType-1],MissionCoinPositions[i].position,Quaternion.identity) as GameObject;
		MissionCoinsGenerated[i].transform.parent = pParent;
		// Setting the parent keeps world scale, so the local scale is reset to one under pParent.
		MissionCoinsGenerated[i].transform.localScale = Vector3.one;
		


	}
	
	
	
	private IEnumerator LoadNewMissions()
	{
		yield return new WaitForSeconds(0.6f);
		for (int i = 0; i < 3; i++) 
		{
			// Only slots emptied by FinishMission are refilled, one after another, with
			// Time_to_loadMission between them.
			if(MissionsController.me.activeMissionsInd[i] < 0) 
			{
				if(Time_to_loadMission>0)
				{
					mLabels[i].gameObject.animation.Play();
					SoundController.me.audioPlay(7,3,false);
				}
				LoadNextMission(i);			
				yield return new WaitForSeconds(Time_to_loadMission);
			}
		}

		yield return new WaitForSeconds(0.5f);
		GameMenu_Controller.me.ShowUnlockNewLevelPopup();
		MissionsController.me.ResetNonGlobal();
		
	}
	
	
	public void LoadNextMission(int i) // Real next missions loader
	{
		CompletedMissionsCheckmarks[i].active = false;
		// MissionsController decides whether another mission exists; if it returns false, the slot
		// is labelled as empty.
		if(MissionsController.me.LoadNextMission(i)) {
			LoadMission(i);
		}
		else {
			mLabels[i].text = "No active mission";
		}
	}
	
	private void InitCurrentExperience() // initialize current experience
	{	//current level
		curExp = SavesController.me.expCount;
		// The level is the first entry whose ExpAmount reaches curExp+1. Example: with ExpAmounts
		// {5,12,20} and curExp 7, the level is 1, curCoins is 12-5=7 and curGetCoins is 7-5=2.
		// curExp 5 also gives level 1 but with no coins checked, so reaching a threshold starts an
		// empty bar.
		curPlayerLevel = FindCurLevel(curExp+1); //getting current level

		if(curPlayerLevel>0)
		{
			curCoins = Storage.me.Experiences[curPlayerLevel].ExpAmount - Storage.me.Experiences[curPlayerLevel-1].ExpAmount;
			curGetCoins =curExp-Storage.me.Experiences[curPlayerLevel-1].ExpAmount;
		}
		else
		{
			curCoins = Storage.me.Experiences[curPlayerLevel].ExpAmount;
			curGetCoins =curExp;
		}
		
		// Coins past curCoins are hidden and the first curGetCoins are checked, so mExpCoins needs
		// at least curCoins entries.
		for(int i = 0;i<mExpCoins.Length;i++)
		{
			
			if(i >= curCoins)
			{
				
				mExpCoins[i].gameObject.SetActiveRecursively(false);
			}
			else
			{
				
				mExpCoins[i].gameObject.SetActiveRecursively(true);
			}
			
			if(i<curGetCoins )
			{
				mExpCoins[i].SetCoin(true);
			}
			else
			{
				mExpCoins[i].SetCoin(false);
				
			}
			
			
		}
		
	}
	private void CheckCompleted()
	{
		for (int i = 0; i < 3; i++) 
		{
			if(MissionsController.me.activeMissionsInd[i] != -1)
			{
				MissionItem curMission =  MissionsController.me.activeMissions[i];
				if(curMission.alreadyCollected>=curMission.count)
				{
					CompletedMissionsCheckmarks[i].active = true;
				}
			}
		}
		
	}
	public void FinishS()
	{
		curExp = SavesController.me.expCount;
		InitCurrentExperience();
		CompletedMissionsCount = 0;
		CheckForCompleteMissions();
		
	}
	public void CheckForCompleteMissions() // check for completed missions
	{
		if (CompletedMissionsCount == 3) // all missions completed
		{
			SavesController.me.SaveSettings();
			// Coroutines are started by name so that this StopCoroutine can end any FinishMission
			// still running before new missions load.
			StopCoroutine("FinishMission");
			Debug.Log("ALL MISSIONS FINISHED");
			StartCoroutine("LoadNewMissions");
		}
		else
		{
			int t = CompletedMissionsCount;
			if(MissionsController.me.activeMissionsInd[t] != -1)
			{
				MissionItem curMission =  MissionsController.me.activeMissions[t];
				if(curMission.alreadyCollected >= curMission.count )
				{
					// FinishMission empties slot t before calling back, so the repeated check at
					// the same cursor falls to the empty branch and moves on.
					StartCoroutine("FinishMission", t);					
				}
				else
				{
					CompletedMissionsCount++;
					CheckForCompleteMissions();
				}
			}
			else
			{
				CompletedMissionsCount++;
				CheckForCompleteMissions();
			}
		}
		
	}
	
	
	private void FinishMissionFast(int m)
	{

		
			// Does the same bookkeeping as FinishMission but without tweens or waits, and saves
			// after each coin.
			foreach(Transform child in MissionCoinsGenerated[m].transform)  
			{ 
				if(child.gameObject.active)
				{
					mExpCoins[curGetCoins].SetCoin(true);
					child.gameObject.active = false;
					
					curGetCoins++;
					
					curExp ++;					

					SavesController.me.expCount = curExp;
					SavesController.me.SaveSettings();
				}

					

			}

		CompletedMissionsCheckmarks[m].active = true;
		
		MissionsController.me.activeMissionsInd[m] = -1;
		MissionsController.me.activeMissions[m] = null;
			
		Destroy(MissionCoinsGenerated[m]);
			
		CheckForCompleteMissions() ;
	}
	
	private IEnumerator FinishMission(int m)
	{

		foreach(Transform child in MissionCoinsGenerated[m].transform)  
		{ 
			// Inactive children were already counted, so a run resumed after a level-up only flies
			// the coins that are left.
			if(child.gameObject.active)
			{
				Vector3 tp = mExpCoins[0].transform.position;	
			
				// The coin flies to the first bar coin over Time_to_finishMission, and the
				// coroutine waits the same time before counting it.
				iTween.MoveTo(child.gameObject,
				            iTween.Hash("position",tp,"easeType",
				            "easeInOutExpo","loopType","none","oncomplete","SetF", "oncompletetarget",gameObject,"time",Time_to_finishMission));
			
				SoundController.me.audioPlay(5,2,false);
			
				yield return new WaitForSeconds(Time_to_finishMission);
				GameObject pt = Instantiate(ppExpCoins	,mExpCoins[0].gameObject.transform.position+new Vector3(0,0,-0.2f) ,Quaternion.identity) as GameObject;			
				Destroy (pt,1f);
				
			
				SoundController.me.audioPlay(4,3,false);
			
				child.gameObject.active = false;
			
				mExpCoins[curGetCoins].SetCoin(true);
				curGetCoins++;
			
				curExp ++;					
			
			// expCount is written for each coin but is persisted by SaveSettings only when the
			// cursor reaches 3.
			SavesController.me.expCount = curExp;
					GameMenu_Controller.me.UpdateExperience();
				// A filled level stops here; HideLevelUpPopup's FinishS goes on with the coins left.
				if(curGetCoins >= curCoins)
				{
					LevelUP();
					yield break;
				}
			}
			
		
		}
		
		CompletedMissionsCheckmarks[m].active = true;
		
		// Clearing the slot in MissionsController marks it empty for LoadNewMissions and for the
		// next cursor check.
		MissionsController.me.activeMissionsInd[m] = -1;
		MissionsController.me.activeMissions[m] = null;
		
		Destroy(MissionCoinsGenerated[m]);
		
		CheckForCompleteMissions() ;
	}

	private void LevelUP()
	{
		Debug.Log("Level UP");
		ppExpLevel.Play();
		SoundController.me.audioPlay("Sfx_GUI_LevelUp",1,false);
		GameMenu_Controller.me.ShowLevelUpPopup();
		// Rebuilding from curExp starts the next level's bar. With ExpAmounts {5,12,20}, reaching
		// curExp 12 gives level 2 with no coins checked.
		InitCurrentExperience();
	}
	/// <summary>
	/// Returns the first index whose ExpAmount is at least curExp, or -1 when curExp is greater
	/// than every entry.
	/// </summary>
	public int FindCurLevel (int curExp) // find current level with our EXP value
	{	
		for (int i = 0; i<Storage.me.Experiences.Length; i++) 
		{
			if(curExp <= Storage.me.Experiences[i].ExpAmount)
			{
				return	i;
			}
		}
		
		return -1;
	}
	/// <summary>
	/// Named as the oncomplete target of the iTween move; it has an empty body.
	/// </summary>
	void SetF()
	{
		
	}

	/// <summary>
	/// Sends the slot's event type with its full count through MissionsController.InvokeEvent and
	/// ticks the checkmark; FinishMissionTwo and FinishMissionThree do the same for slots 1 and 2.
	/// </summary>
	private void FinishMissionOne()
	{
		if(MissionsController.me.activeMissionsInd[0] != -1)
		{
			int count = MissionsController.me.activeMissions[0].count;
			MISSION_EVENT_TYPE eventType = MissionsController.me.activeMissions[0].eventType;
			
			MissionsController.me.InvokeEvent(eventType, count);
			
			CompletedMissionsCheckmarks[0].active = true;
		}
		
	}
	private void FinishMissionTwo()
	{
		if(MissionsController.me.activeMissionsInd[1] != -1)
		{
			int m = 1;	
			

			int count = MissionsController.me.activeMissions[m].count;
			MISSION_EVENT_TYPE eventType = MissionsController.me.activeMissions[m].eventType;
			
			MissionsController.me.InvokeEvent(eventType, count);
			
			CompletedMissionsCheckmarks[m].active = true;
		}
		
	}
	
	
	private void FinishMissionThree()
	{
		if(MissionsController.me.activeMissionsInd[2] != -1)
		{
			int m = 2;	
			

			int count = MissionsController.me.activeMissions[m].count;
			MISSION_EVENT_TYPE eventType = MissionsController.me.activeMissions[m].eventType;
			
			MissionsController.me.InvokeEvent(eventType, count);
			
			CompletedMissionsCheckmarks[m].active = true;
		}
		
	}
	
	
	/// <summary>
	/// Starts the coin flight for slot 0 only when its coin group exists, recording its child count
	/// in cc.
	/// </summary>
	private void FinishM()
	{   int m = 0;
		if(MissionCoinsGenerated[m])
		{			
			cc = MissionCoinsGenerated[m].transform.childCount;
			StartCoroutine("FinishMission",m);
		}
	}

}
