/*
 * Tracks local progress toward Game Center achievements, keyed by mission event type, and keeps
 * that progress in PlayerPrefs as an XML-serialized int array. Game events call InvokeAchievment,
 * which advances the first unfinished matching item and reports it at 100 percent once it reaches
 * its target. LoadAchievmentsProgress restores the counts by list position and re-reports finished
 * items. OnDestroy saves progress and submits three leaderboard scores. The static me field points
 * to the latest instance to run Awake.
 */
using UnityEngine;
using System.Collections.Generic;

using System;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Linq;


public class GC_Ahievments : MonoBehaviour {


	public static GC_Ahievments me;

	public List<AchievmentItem> AchievmentItems = new List<AchievmentItem>() ;

	void Awake(){
		me = this;
	}



	void Start () {
		
		GameCenterManager.achievementsLoaded += achievementsLoaded;
	}

	/// <summary>
	/// Only the first item of the given type that is still below its target gets the count, so
	/// several items sharing a type fill in list order. For example, with targets 5 and 10 and 3
	/// already collected, a count of 4 brings the first item to 7 and reports it, while the surplus
	/// 2 is not carried over to the second.
	/// </summary>
	public void InvokeAchievment(MISSION_EVENT_TYPE eventType, int count){
		AchievmentItem needItem = null;
		int needItemIndex = 0;
		for(int i=0;i<AchievmentItems.Count;i++){
			if(AchievmentItems[i].eventType == eventType && AchievmentItems[i].alreadyCollected<AchievmentItems[i].count){
				needItem = AchievmentItems[i];
				needItemIndex = i;
				break;
			}
		}
		if(needItem!=null){
			needItem.alreadyCollected+=count;
			if(needItem.alreadyCollected>=needItem.count){
				GameCenterBinding.reportAchievement(AchievmentItems[needItemIndex].Achi_identifier, 100);
			}
		}
	}


	/// <summary>
	/// achi_id is a list index, not a Game Center identifier. Passing the item's full target
	/// completes that item only if it is the first unfinished item of its type.
	/// </summary>
	public void CompleteAchivements(int achi_id){

		InvokeAchievment(AchievmentItems[achi_id].eventType, AchievmentItems[achi_id].count);

	}


	public void CompleteAllAchivements(){
		for(int i=0;i<AchievmentItems.Count;i++){
			InvokeAchievment(AchievmentItems[i].eventType, AchievmentItems[i].count);
		}
	}


	/// <summary>
	/// Only logs the loaded entries and leaves local progress unchanged.
	/// </summary>
	void achievementsLoaded( List<GameCenterAchievement> achievements )
	{
		Debug.Log( "achievementsLoaded 2" );
		foreach( var achievement in achievements ) {
			Debug.Log( achievement );

			for(int i=0;i<AchievmentItems.Count;i++){
				if(achievement.identifier == AchievmentItems[i].Achi_identifier){
					if(achievement.percentComplete == 100){
						Debug.Log("Done");
					}
				}
			}
		}
			
	}

	public void SaveAchievmentsProgress(){




		// One int per item, in list order, which is the order the loader relies on.
		int[] progress = AchievmentItems.Select(item=>{return item.alreadyCollected;}).ToArray();

		var xmlSerializer = new XmlSerializer(typeof(int[]));

		using (var stream = new System.IO.MemoryStream())
		{

			xmlSerializer.Serialize(stream, progress);
			string xmlz = Encoding.UTF8.GetString(stream.ToArray());

			PlayerPrefs.SetString("Ahievments",xmlz );
		}


	}

	public void LoadAchievmentsProgress(){
	

		// An empty value, as written by ResetAchievments, skips restoring.
		if(PlayerPrefs.GetString("Ahievments") != string.Empty){
			var xmlSerializerAchivements = new XmlSerializer(typeof(int[]));

			int[] savedProgress;

			using (var stream = new System.IO.MemoryStream())
			{
				
				
				byte[] byteArray = Encoding.UTF8.GetBytes(PlayerPrefs.GetString("Ahievments"));
				stream.Write(byteArray,0,byteArray.Length);
				stream.Flush();
				stream.Position = 0;

				savedProgress = (int[])xmlSerializerAchivements.Deserialize(stream);



			}



			// Saved values are matched to items by position, so reordering or removing list
			// entries shifts progress onto the wrong achievements; values past the list are skipped.
			for(int i=0; i<savedProgress.Length && i<AchievmentItems.Count; i++){
				AchievmentItems[i].alreadyCollected = savedProgress[i];

				if(AchievmentItems[i].alreadyCollected>=AchievmentItems[i].count){
					GameCenterBinding.reportAchievement(AchievmentItems[i].Achi_identifier, 100);
				}

			}

		}

		GameCenterBinding.showCompletionBannerForAchievements();
	

	}


	void OnDestroy(){
		GameCenterManager.achievementsLoaded -= achievementsLoaded;
		SaveAchievmentsProgress();
		SaveHighScore();
	}

	public void SaveHighScore(){
		
		// Distance is reported as one tenth of milesCount, truncated toward zero by the cast.
		GameCenterBinding.reportScore((long)(SavesController.me.milesCount*0.1f),"grp.farmracing.distance");
		GameCenterBinding.reportScore(SavesController.me.totalCollect,"grp.farmracing.farmcoins");
		GameCenterBinding.reportScore(SavesController.me.expCount,"grp.farmracing.experience");
	}


	public void ResetAchievments(){
		for(int i=0; i<AchievmentItems.Count; i++){
			AchievmentItems[i].alreadyCollected = 0;
		}

		// An empty string makes the next load skip restoring.
		PlayerPrefs.SetString("Ahievments",string.Empty );
		GameCenterBinding.resetAchievements();

	
	}


	
}


[Serializable]
public class AchievmentItem{

	public MISSION_EVENT_TYPE eventType;
	public string Achi_identifier;
	public int count;
	/// <summary>
	/// Progress toward count; it is saved and restored by list position.
	/// </summary>
	public int alreadyCollected = 0;

}
