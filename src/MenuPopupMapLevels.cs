using UnityEngine;

/// <summary>
/// Level popup of the map, placed near a level button with a pointer on one side; its play button
/// sends StartLevel to MainMenu_Controller.
/// </summary>
public class MenuPopupMapLevels : MonoBehaviour {
	
	public Animation 		AnimTarget;
	public UILabel 			mLabel_LevelName;
	public UILabel 			mLabel_LevelDescription;
	public UILabel 			mLabel_LevelFruits;
	public UILabel 			mLabel_LevelExperience;
	public GameObject 		Unlocked,Locked;
	public Transform 		anchor;
	Transform 				_transform;
	Transform 				pParent;
	public MonoBehaviour[] 	corners;
	
	/// <summary>
	/// Pointer offsets from the popup center, half-extents by axis, as in MenuPopupAnimals.
	/// </summary>
	Vector3 	bBound = new Vector3(205f,147f,0f);
	
	void Start () {
		_transform = transform;
		pParent = _transform.parent;
	}
	
	private void UpdateCorners(int cornerNum)
	{
		for(int i = 0;i<corners.Length;i++)
		{
			corners[i].enabled = i == cornerNum;
		}
	}
	
	public void ShowPopup(int level, int continentId, Vector3 pos , CORNER corn, Vector3 offset)
	{
		Vector3 VA = Vector3.zero;
		
		UpdateCorners((int)corn);
		switch(corn)
		{
		case CORNER.Bottom: VA.y = -bBound.y; break;
		case CORNER.Top: VA.y = bBound.y; break;
		case CORNER.Left: VA.x = -bBound.x; break;
		case CORNER.Right: VA.x = bBound.x; break;
		}
		
		pos = pParent.InverseTransformPoint(pos);
		_transform.localPosition = pos+offset;
		anchor.localPosition = VA;
		
		LevelsInfo li = Storage.me.Levels[level];
		mLabel_LevelName.text 			= li.Name;
		mLabel_LevelDescription.text 	= string.Join("\n", li.Description);
		mLabel_LevelFruits.text 		= li.fruitsCount.ToString();
		mLabel_LevelExperience.text 	= li.Experience.ToString();
		ActiveAnimation.Play(this.AnimTarget, string.Empty, AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.EnableThenPlay, AnimationOrTween.DisableCondition.DisableAfterReverse);
		
		// Same rule as MenuMapButtonLevels: experience reached and the previous animal beaten, or
		// this level already won; the continent must be open too.
		bool playable = (SavesController.me.expCount >= li.Experience && SavesController.me.animals[level-1]==1) || SavesController.me.animals[level]==1;
		if(playable && SavesController.me.continents[continentId]==1)
		{
			Locked.SetActiveRecursively(false);
			Unlocked.SetActiveRecursively(true);
		}
		else
		{
			Locked.SetActiveRecursively(true);
			Unlocked.SetActiveRecursively(false);
		}
		
		MainMenu_Controller.me.HideDelegate += HidePopup;
	}
	
	private void HidePopup()
	{
		ActiveAnimation.Play(this.AnimTarget, string.Empty, AnimationOrTween.Direction.Reverse, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DisableAfterReverse);
		MainMenu_Controller.me.HideDelegate -= HidePopup;
	}
	
}
