/*
 * Places an animal info popup next to a point and turns its anchor toward one side. It fills name,
 * speed and power from Storage.me.Animals and shows the locked or unlocked group according to the
 * saved animals flag. Showing plays the open animation and subscribes HidePopup to
 * MainMenu_Controller.me.HideDelegate; HidePopup reverses the animation and unsubscribes.
 */
using UnityEngine;

public class MenuPopupAnimals : MonoBehaviour {
	
	public Animation 		AnimTarget;
	public UILabel 			mLabel_AnimalName;
	public UILabel 			mLabel_AnimalSpeed;
	public UILabel 			mLabel_AnimalPower;
	public GameObject 		Unlocked,Locked;
	public Transform 		anchor;
	Transform 				_transform;
	Transform 				pParent;
	public MonoBehaviour[] 	corners;
	
	
	Vector3 	bBound = new Vector3(205f,147f,0f);
	
	/// <summary>
	/// pParent is cached here, so ShowPopup needs Start to have run first.
	/// </summary>
	void Start () {
		_transform = transform;
		pParent = _transform.parent;
	}
	
	
	private void UpdateCorners(int cornerNum)
	{
		for(int i = 0;i<corners.Length;i++)
		{
			// Only the component at the CORNER's integer value stays enabled, so the corners array
			// must follow the enum's order.
			if(i == cornerNum)
				corners[i].enabled = true;
			else
				corners[i].enabled = false;
		}
	}
	
	public void ShowPopup(int animalID, Vector3 pos , CORNER corn, Vector3 offset)
	{
		Vector3 VA = Vector3.zero;
		
		UpdateCorners((int)corn);
		switch(corn)
		{
		case CORNER.Bottom:
			{
				VA.y = -bBound.y;
			}
			break;
		case CORNER.Top:
			{
				VA.y = bBound.y;
			}
			break;
		case CORNER.Left:
			{
				VA.x = -bBound.x;
			}
			break;
		case CORNER.Right:
			{
				VA.x = bBound.x;
			}
			break;
			
		}
		
		// pos arrives in world space and is converted into the parent's space before offset is
		// added.
		pos = pParent.InverseTransformPoint(pos);
		_transform.localPosition = pos+offset;
		// Example: CORNER.Left puts the anchor at (-205,0,0); a value matching no case leaves it
		// at zero.
		anchor.localPosition = VA;
		
		
		
		mLabel_AnimalName.text 		= Storage.me.Animals[animalID].Name;
		if (mLabel_AnimalSpeed)
			mLabel_AnimalSpeed.text 	= Storage.me.Animals[animalID].maxSpeed.ToString();
		if (mLabel_AnimalPower)
			mLabel_AnimalPower.text 	= Storage.me.Animals[animalID].strong.ToString();
		ActiveAnimation.Play(this.AnimTarget, string.Empty, AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.EnableThenPlay, AnimationOrTween.DisableCondition.DisableAfterReverse);
		if(SavesController.me.animals[animalID]==1)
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
