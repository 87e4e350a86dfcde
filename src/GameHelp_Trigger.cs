/*
 * Tutorial step trigger. With endTutorial set, it starts the second player's race whatever
 * entered. Otherwise, a Player-layer collider tagged Player receives this object as its caller and
 * the popup for Action is shown, while a DetectAction-layer collider only receives the caller. The
 * named outcome methods below have no callers in this class; each one closes the popup with its
 * own message.
 */
using UnityEngine;

public class GameHelp_Trigger : MonoBehaviour {

    public SWIPE Action;
    public string helpText;

    public bool endTutorial;
    public bool JumpOnAction;

    public bool isChicken;

	// Use this for initialization
	void Start () {
	
	}




	void OnTriggerEnter(Collider other){
        if (endTutorial) {
            // Index 1 is the second player, not the one being taught.
            LevelStartupCounter.me.players[1].StartRace();
        } else {
            switch (other.gameObject.layer) {
                case GameObjectLayers.Player: {
                        if (other.CompareTag("Player")) {
                            other.SendMessage("SendCaller", gameObject, SendMessageOptions.DontRequireReceiver);
                            GameHelpController.me.ShowPopup(Action, helpText);
                        }

                    }
                    break;

                case GameObjectLayers.DetectAction: {
                        other.SendMessage("SendCaller", gameObject, SendMessageOptions.DontRequireReceiver);
                    }
                    break;
            }
        }
	}
	//Jump over fence
    void JUMP_OVER_FENCE() {
        Debug.Log("Jump over fence(HELP)");
        GameHelpController.me.HidePopup("well done!");
    }

    //Crash fence
    void CRASH_FENCE() {
        GameHelpController.me.HidePopup("ohhh... it hurts!");
        Debug.Log("Crash fence(HELP)");
    }

    //Jump over tractor
    void JUMP_OVER_TRACTOR() {
        GameHelpController.me.HidePopup("nice jump!");
    }

    //Crash tractor
    void CRASH_TRACTOR() {
        GameHelpController.me.HidePopup("think about your bones!");
    }

    //Jump on
    void JUMP_ON() {
        // Landing on something counts only on steps with JumpOnAction; elsewhere the popup stays
        // open.
        if (JumpOnAction) {
            GameHelpController.me.HidePopup("perfect!");
        }
    }

    //Jump over dirt
    void JUMP_OVER_DIRT() {
        GameHelpController.me.HidePopup("exellent!");
    }

    //Crash dirt
    void CRASH_DIRT() {
        GameHelpController.me.HidePopup("smell will gone soon");
    }

    //Crash snop
    void CRASH_SNOP() {
        GameHelpController.me.HidePopup("you losing speed");
    }

    //Boost snop
    void BOOST_SNOP() {
        GameHelpController.me.HidePopup("brilliant!");
    }

    //Catch chicken
    void CATCH_CHICKEN() {
        if (isChicken) {
            // Turns the chicken button's collider off again; the chicken detector turns it on when
            // the throw lesson starts.
            GameMenu_Controller.me.btn_Chiken[0].collider.enabled = false;
        }
        GameHelpController.me.HidePopup("nice catch!");
    }	
}
