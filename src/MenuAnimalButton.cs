using UnityEngine;

/// <summary>
/// An animal of the menu's continent (one of MainMenu_Controller.ShadowAnnimals): a click opens
/// its popup, and InitAnimals' TurnOffBodyParts shows its body parts only when it is owned.
/// </summary>
public class MenuAnimalButton : MonoBehaviour {
	public int AnimalID;
	public CORNER corners;
	public Vector3 Offset;
	public GameObject[] BodyParts;

	void TurnOffBodyParts(bool on) {
		for (int i = 0; i < BodyParts.Length; i++)
			BodyParts[i].SetActiveRecursively(on);
	}

	void OnClick() {
		MainMenu_Controller.me.ShowAnimalPopup(AnimalID, transform.position, corners, Offset);
	}
}
