/*
 * Tutorial step for throwing the chicken. When the player enters and the first chicken button is
 * active, the button's collider is turned on and the throw popup is shown. ChickenThrow subscribes
 * to GameMenu_Controller.throwCB in Start and unsubscribes in OnDestroy. The first throw resumes
 * time and shows praise, and isThrowed makes later throws do nothing.
 */
using UnityEngine;
using System.Collections;

public class GameHelp_Detector_Chicken : MonoBehaviour {
    public bool isThrowed;

	// Use this for initialization
	void Start () {
        GameMenu_Controller.me.throwCB += ChickenThrow;
	}
		
	void OnTriggerEnter(Collider other){
        if (other.CompareTag("Player"))
        {
            if (GameMenu_Controller.me.btn_Chiken[0].active)
            {
                GameMenu_Controller.me.btn_Chiken[0].collider.enabled = true;
                GameHelpController.me.ShowPopupOnButtonChicken("great! you can throw it in your enemie!");
            }
            else
            {
                Debug.Log("NotMJ");
            }
        }
	}

    public void ChickenThrow() {
        if (!isThrowed) {
            GameHelpController.me.TurnOnTime();
            GameHelpController.me.HidePopup("good throw :)");
            isThrowed = true;
        }
    }

    void OnDestroy() {
        GameMenu_Controller.me.throwCB -= ChickenThrow;
    }

    IEnumerator StartTrhowChickenPopup() {
        yield return new WaitForSeconds(2f);
        // WaitForSeconds counts scaled time, so this wait does not advance while timeScale is
        // zero.
        GameHelpController.me.Popup.SetActiveRecursively(false);
    }
}
