/*
 * Recognises the same taps and swipes for the help screen, with smaller thresholds of 5 pixels and
 * 0.03 s. Every gesture, including left swipes, is reported to GameHelpController.me.SwipeAction.
 * tapBegin is set only by presses that miss layer 9, and it is cleared once a gesture is reported.
 * The component also disables itself in Start.
 */
using UnityEngine;
using System.Collections;

public class ControlsSwipeHelp : MonoBehaviour {
	
	public Camera cam;
	private Vector2 startPos, endPos;
	public float TapTime = 0.03f;
	public float SwipeOffset = 5;
	private string dir = string.Empty;
	private float hh, vv;
	private bool tapped;
	private float nextTime;
	private bool tapBegin;
	
	// Use this for initialization
	void Start () {
		enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown(0)) {
			if (!Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), 40, 512)){
				startPos = Input.mousePosition;
				tapped = false;
				tapBegin = true;
				nextTime = Time.realtimeSinceStartup + TapTime;
			}
		}
		
		
		if (tapBegin) {
			if (Input.GetMouseButtonUp(0)) {
				endPos = Input.mousePosition;
				if ((startPos - endPos).magnitude > SwipeOffset) {
				CheckDir();
				} else if (!tapped){
					tapped = true;
					GameHelpController.me.SwipeAction(SWIPE.Tap);
				}
				// Clearing tapBegin ends the press, so each press reports at most one gesture.
				tapBegin = false;
			}
			
			if (Input.GetMouseButton(0) && Time.realtimeSinceStartup > nextTime && !tapped) {
				if ((startPos - (Vector2)Input.mousePosition).magnitude < SwipeOffset) {
					tapped = true; 
					GameHelpController.me.SwipeAction(SWIPE.Tap);
					// Once a held tap is reported, the later release is ignored, so dragging
					// afterwards reports no swipe.
					tapBegin = false;
				}
			}
		}
	}

	/// <summary>
	/// For example, start (50,50) and end (50,20) give vv=30, so the swipe is reported as
	/// SwipeDown.
	/// </summary>
	private void CheckDir() {
		hh = startPos.x - endPos.x;
		vv = startPos.y - endPos.y;
		
		if (Mathf.Abs(hh) > Mathf.Abs(vv)) {
			if (hh < 0) {
				GameHelpController.me.SwipeAction(SWIPE.SwipeRight);
			}
			else {
				GameHelpController.me.SwipeAction(SWIPE.SwipeLeft);
			}
		}
		else {
			if (vv < 0) {
				GameHelpController.me.SwipeAction(SWIPE.SwipeUp);
			}
			else {
				GameHelpController.me.SwipeAction(SWIPE.SwipeDown);
			}
		}
	}
	
	private IEnumerator CheckTap() {
		yield return new WaitForSeconds(TapTime);
		if ((startPos - (Vector2)Input.mousePosition).magnitude < SwipeOffset) {
			tapped = true; 
			GameHelpController.me.SwipeAction(SWIPE.Tap);
		}
	}
}
