/*
 * On click, logs an analytics event, asks FacebookController to post the message chosen by
 * facebook_message, and then deactivates the button's object.
 */
using UnityEngine;

public class GUI_Btn_PostToFacebook : MonoBehaviour {
    public int facebook_message;

	// Use this for initialization
	void Start () {
	
	}



    void OnClick() {
        FlurryBindingUniversal.logEvent("UserPressPostFB", false);
        FacebookController.me.PostToFB(facebook_message);
        gameObject.SetActive(false);
    }
}
