/*
 * Any collider entering sets isStartOver and re-enables swipe control, which TurnOnTime checks
 * before handing control back.
 */
using UnityEngine;

public class GameHelp_StartSwipeControll : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerEnter(){
        ControlsSwipe.me.isStartOver = true;
        ControlsSwipe.me.enabled = true;
	}
}
