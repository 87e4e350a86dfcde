/*
 * Tutorial checkpoint that closes the current popup when the player enters. It shows praise if the
 * first player is jumping at that moment and a consoling message otherwise.
 */
using UnityEngine;

public class GameHelp_Detector_MegaJump : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	void OnTriggerEnter(Collider other){
        if (other.CompareTag("Player"))
        {
            if (LevelStartupCounter.me.players[0].currAirState == AIR_STATE.JUMPING)
            {
                GameHelpController.me.HidePopup("good job!");
            }
            else {
                GameHelpController.me.HidePopup("never mind, there are lots of piggies on the track");
            }
        }
	}
}
