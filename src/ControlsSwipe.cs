/*
 * Turns mouse or touch presses into player actions. A press that ends more than SwipeOffset pixels
 * from where it began is a swipe, sorted by its larger axis in CheckDir: right calls TryBoost, up
 * calls StartJump, down calls TryCatch and left does nothing. A shorter press is a tap that calls
 * StartJump, either once it has been held past TapTime or on release, whichever comes first. The
 * tapped flag makes sure one press jumps only once.
 */
using UnityEngine;
using System.Collections;

public class ControlsSwipe : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so it holds the most recently awakened instance.
	/// </summary>
	public static ControlsSwipe me;
	public PlayerController _player;
	public Camera cam;
	private Vector2 startPos, endPos;
	private float TapTime = 0.05f;
	private float SwipeOffset = 20;
	private string dir = string.Empty;
	private float hh, vv;
	private bool tapped;
	private float nextTime;
	private bool pressOnUI;
	[SerializeField]
	private bool enabledT;
	
	public float start_x;
	
	public bool isStartOver;
	
	public bool isControlDebug = false;
	public UILabel label_controll;
	
	float startOffset = 20;
	
	void Awake()
	{
		me = this;
	}
	
	void Start () {
		start_x = transform.position.x;
		
		// Update stays off until the component is enabled again.
		enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown(0)) {
			// Presses whose ray hits layer mask 512 (layer 9) within 40 units are on the UI: their
			// hold and release are ignored too.
			pressOnUI = Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), 40, 512);
			if (!pressOnUI){
				startPos = Input.mousePosition;
				tapped = false;
				// A press still held within SwipeOffset after this deadline counts as a tap before
				// release. For example, a press at 10.00 s jumps at about 10.05 s.
				nextTime = Time.realtimeSinceStartup + TapTime;
			}
		}
		
		if (Input.GetMouseButtonUp(0) && !pressOnUI) {
			endPos = Input.mousePosition;
			if ((startPos - endPos).magnitude > SwipeOffset) {
				CheckDir();
			} else if (!tapped){
				tapped = true;
				_player.StartJump();
			}
		}
		
		if (Input.GetMouseButton(0) && Time.realtimeSinceStartup > nextTime && !tapped && !pressOnUI) {
			if ((startPos - (Vector2)Input.mousePosition).magnitude < SwipeOffset) {
				tapped = true;
				_player.StartJump();
			}
		}
	}
	
	private void CheckDir() {
		// Start minus end, so a negative hh means a rightward move. For example, start (100,100)
		// and end (160,110) give hh=-60 and vv=-10, so TryBoost is called.
		hh = startPos.x - endPos.x;
		vv = startPos.y - endPos.y;
		
		// Equal magnitudes fall through to the vertical branch.
		if (Mathf.Abs(hh) > Mathf.Abs(vv)) {
			if (hh  < 0) {
				_player.TryBoost();
			}
			else {
			}
		}
		else {
			if (vv < 0) {
				_player.StartJump();
			}
			else {
				_player.TryCatch();
			}
		}
	}
	
	/// <summary>
	/// Waits TapTime, then jumps if the pointer is still within SwipeOffset of the press start.
	/// </summary>
	private IEnumerator CheckTap() {
		yield return new WaitForSeconds(TapTime);
		if ((startPos - (Vector2)Input.mousePosition).magnitude < SwipeOffset) {
			tapped = true; 
			_player.StartJump();
		}
	}
	
	public void SwitchControllType() {
		isControlDebug = !isControlDebug;
		if (isControlDebug) {
			label_controll.text = "one touch";
		}
		else {
			label_controll.text = "with swipe";
		}
	}
}
