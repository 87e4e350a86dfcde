using UnityEngine;

/// <summary>
/// Message popups, reachable through the static me: one popup per message id (0 no internet, 1 not
/// enough fruit, 2 the match was lost, 3 no multiplayer name yet), one generic popup with a title
/// and a text, the credits and the multiplayer invite. Scene buttons close them with HideMessage.
/// </summary>
public class MessageController : MonoBehaviour {
	public static MessageController me;

	public GameObject[] Popups;
	public GameObject PopupMessage;
	public UILabel mLabel_Title;
	public UILabel mLabel_Text;
	public GameObject PopupCredits;
	public GameObject PopupMultiplayerInvite;

	GameObject shown;

	void Awake() {
		me = this;
	}

	void Show(GameObject popup) {
		HideMessage();
		shown = popup;
		shown.SetActiveRecursively(true);
	}

	public void ShowMessage(int id) {
		Show(Popups[id]);
	}

	public void ShowMessage(string title, string text) {
		mLabel_Title.text = title;
		mLabel_Text.text = text;
		Show(PopupMessage);
	}

	public void ShowMultiplayerInvitePopup() {
		Show(PopupMultiplayerInvite);
	}

	public void HideMessage() {
		if (shown != null)
			shown.SetActiveRecursively(false);
		shown = null;
	}

	public void ShowCreditsPopup() {
		PopupCredits.SetActiveRecursively(true);
	}

	public void HideCreditsPopup() {
		PopupCredits.SetActiveRecursively(false);
	}

	/// <summary>
	/// Called by message 3's OK with the typed name: saves it, shows it in the menu and starts
	/// matchmaking. An empty name keeps the popup open.
	/// </summary>
	public void SetMultiplayerName(string name) {
		if (string.IsNullOrEmpty(name))
			return;
		PlayerPrefs.SetString("MultiplayerName", name);
		MainMenu_Controller.me.label_MultiName.text = name;
		MainMenu_Controller.me.label_MultiName.transform.parent.gameObject.SetActiveRecursively(true);
		HideMessage();
		MultiplayerController.instance.FindMultiplayer();
	}
}
