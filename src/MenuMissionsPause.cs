using UnityEngine;

/// <summary>
/// Mission list for the pause screen; shows missions without finishing or reloading them.
/// </summary>
public class MenuMissionsPause : MonoBehaviour
{

	public Transform pParent; // Main Panel transform for mission roots
	public UILabel[] mLabels;// UI labels - mission descriptions
	public UILabel mLabels_PlayerLevel; // UI labels - Player Level value
	public MenuMissions_GetCoin[] mExpCoins; // UI - coins icons on the left side panel
	/// <summary>
	/// One spawned coin group per slot, destroyed and respawned on each load.
	/// </summary>
	public GameObject[] MissionCoinsGenerated = new GameObject[3]; // Atcive missions coins roots (all our fruits in the pool, that appears when you finish mission)
	public GameObject  ppExpCoins; // Obtain EXP coin particle (when we are done with our mission some fruits with go to left side panel and become checked)
	public ParticleSystem ppExpLevel;// New Level is unlocked particle (Firework)
	public Transform[] MissionCoinPositions;// Transform[] for coins root points (when we load new mission)
	public GameObject[] CompletedMissionsCheckmarks = new GameObject[3];// UI - Checkmarks shows that current mission is finished
	public GameObject[] MissionCoins;// Default coins
	private int 		curCoins;// Current coins count (all coins)
	private int 		curGetCoins;// Current coins count (checked coins)
	private int 		curExp; // Current Player Experience value	
	private int 		curPlayerLevel;// (not used)
	private int 		cc;
	private int 		CompletedMissionsCount;	// Value of completed missions
	
	public bool 		isfinish;// is mission complited
	
	private float 		Time_to_finishMission = 0.8f;//  fly from mission root to player level bar (UI)
	private float 		Time_to_loadMission = 0.3f;// delay between mission generators loading

	void Start () 
	{
		
		InitAll ();
	}
	
	public void InitAll()
	{
		InitCurrentMissions();	
		CheckCompleted();
	}
	
	private void InitCurrentMissions() // initialize current missions
	{
		for (int i = 0; i < 3; i++) 
		{
			// -1 marks an empty slot, which gets a placeholder label instead.
			if(MissionsController.me.activeMissionsInd[i] != -1)
			{
				LoadMission(i);
			}
			else
			{
				mLabels[i].text = "No active mission";
			}
			// All checkmarks reset here, then CheckCompleted turns on those already done.
			CompletedMissionsCheckmarks[i].active = false;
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
	
	public void LoadMission(int i) // Load active mission
	{
		MissionItem curMission =  MissionsController.me.activeMissions[i];
		// A partly done mission shows what remains, e.g. count 10 with 4 collected shows "6 to
		// go"; global missions show it even when isfinish is set.
		if((curMission.alreadyCollected>0 && curMission.alreadyCollected<curMission.count && !isfinish) ||(curMission.isGlobal && curMission.alreadyCollected>0 && curMission.alreadyCollected<curMission.count))
		{
			int t = curMission.count-curMission.alreadyCollected;
			mLabels[i].text = curMission.description+",\n("+t.ToString()+" to go)";		
		}
		else
		{
			mLabels[i].text = curMission.description;		
		}
		
		// Removes the previous coin group so reloads do not stack copies.
		if(MissionCoinsGenerated[i])
			Destroy(MissionCoinsGenerated[i]);
		
		// expirience is 1-based and picks the coin prefab, so it must be from 1 to
		// MissionCoins.Length.
		int MissionCoinsType = MissionsController.me.activeMissions[i].expirience;
		MissionCoinsGenerated[i]= Instantiate(MissionCoins[MissionCoinsType-1],MissionCoinPositions[i].position,Quaternion.identity) as GameObject;
		// Reparented under the panel and rescaled to one so the spawned group matches the UI
		// scale.
		MissionCoinsGenerated[i].transform.parent = pParent;
		MissionCoinsGenerated[i].transform.localScale = Vector3.one;
	}
}
