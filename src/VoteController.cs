using UnityEngine;

/// <summary>
/// Level vote of a found match; each vote button calls Vote with its multiplayer level, and
/// label_votes shows the tally per level.
/// </summary>
public class VoteController : MonoBehaviour {
	public static VoteController me;

	public UILabel[] label_votes;
	public GameObject PopupVote;

	void Awake() {
		me = this;
	}

	public void ShowVotePopup() {
		for (int i = 0; i < label_votes.Length; i++)
			label_votes[i].text = MultiplayerController.instance.votes[i].ToString();
		PopupVote.SetActiveRecursively(true);
	}

	public void Vote(int level) {
		MultiplayerController.instance.SendVote((byte)level);
		PopupVote.SetActiveRecursively(false);
	}
}
