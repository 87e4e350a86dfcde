/*
 * Moves and scales the world map panel (PanelMP) with tweens. Its Update runs only while the map
 * is shown: Start disables the script, and ShowMap, EnebleMap, DisableMap, HideMap and the help
 * flow switch it. A double tap on the map texture toggles between a view zoomed on one continent
 * and a zoomed-out view of them all. While zoomed, a swipe moves to the neighbouring continent
 * listed in ContinentDir and updates which continents look opened, unlocked or locked. Target
 * positions come from one of three device-specific arrays.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapController : MonoBehaviour{
	public static MapController me;
	GameObject _gameObject;

	public TweenPosition tw_PanelMap;
	public GameObject PanelMP;

	/// <summary>
	/// Continent index reached by a swipe in each direction; an entry equal to the continent's own
	/// index keeps the map where it is.
	/// </summary>
	[System.Serializable]
	public class SwipeDir{
		public int Left;
		public int Up;
		public int Right;
		public int Down;
	}

	public SwipeDir[] ContinentDir;

	public Transform[] ContinentsTargetsiPhone;
	public Transform[] ContinentsTargetsiPhone5;
	public Transform[] ContinentsTargetsiPad;
	/// <summary>
	/// Chosen in Start from the three device arrays according to Storage.me.curDevice.
	/// </summary>
	Transform[] Continents;

    public GameObject[] GarageBtns;

    public GameObject[] OpenedContinents;
    public GameObject[] UnlockedContinents;
    public GameObject[] LockedContinents;


	public int curContinent;
	int nextContinent;

	Vector3 targetPos;
	Vector3 targetScale;

	/// <summary>
	/// Deadline for a second tap to count as a double tap.
	/// </summary>
	float dt;
	TweenPosition tw_pos;
	TweenScale tw_scale;

    public TweenAlpha tw_a_CollectBG;

    public Camera cam;
    public bool isZoomed = true;

    Vector2 startPos;
    Vector2 endPos;
    public float SwipeOffset = 5;
	string dir = string.Empty; 
    float hh;
    float vv;
    public bool tap;
    float doubleClickTime = 0.2f;

    void Awake() {
        me = this;
    }
	// Use this for initialization
	void Start () {
        tw_a_CollectBG.alpha = 0;
		curContinent = SavesController.me.currentContinent;
        isZoomed = true;
		_gameObject = gameObject;
		targetScale = new Vector3(1f,1f,1f);
		tw_pos = PanelMP.GetComponent<TweenPosition>();
		tw_scale = PanelMP.GetComponent<TweenScale>();

		switch(Storage.me.curDevice){
		case DEVICE.iPAD: Continents = ContinentsTargetsiPad;break;
    	case DEVICE.iPHONE: Continents = ContinentsTargetsiPhone;break;
    	case DEVICE.iPHONE5: Continents = ContinentsTargetsiPhone5;break;
		}

		tap = false;
		// The map starts centred on the saved continent without tweening.
		PanelMP.transform.localPosition = Continents[curContinent].localPosition;

		// Disabled until ShowMap so taps and swipes are ignored while the menu is in front.
		enabled = false;
	}

	// Update is called once per frame
	void Update () {

        // Swipe
        if (Input.GetMouseButtonDown(0)) {
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hitInfo;
            // Hits only colliders on layer 9 (mask 1 << 9 = 512) within 40 units; a tap counts
            // only on the object named "Texture_map".
            Physics.Raycast(ray, out hitInfo, 40, 1 << 9);
            if (hitInfo.collider != null && hitInfo.collider.name == "Texture_map") {
                tap = true;
                startPos = Input.mousePosition;

                // A press before dt is a double tap. A press at 5.00 s sets dt to 5.20, so a press
                // at 5.15 toggles zoom. Zooming out targets the origin at scale 0.5 on iPhone or
                // 0.55 otherwise and shows the garage buttons; zooming in returns to the current
                // continent at scale 1.
                if(Time.time<dt) {
					MainMenu_Controller.me.HidePopup();

					FlurryBindingUniversal.logEvent("UserUseMapZoom", false);
					
                    isZoomed = !isZoomed;
                    if (!isZoomed) {
                        targetPos = Vector3.zero;
         
                        if (Storage.me.curDevice == DEVICE.iPHONE) {
                            targetScale = new Vector3(0.5f,0.5f,0.5f);
                        } else {
                            targetScale = new Vector3(0.55f,0.55f,0.55f);
                        }
                    
                        ShowGarages();
                    }
                    else {
                        targetPos = Continents[curContinent].localPosition;
                        targetScale = new Vector3(1f, 1f, 1f);
                    }


                    tw_pos.from = PanelMP.transform.localPosition;
                    tw_pos.to = targetPos;
                    tw_pos.Reset();
                    tw_pos.Play(true);

                    tw_scale.from = PanelMP.transform.localScale;
                    tw_scale.to = targetScale;
                    tw_scale.Reset();
                    tw_scale.Play(true);
                }
               

                // Every press on the map restarts the 0.2 s window, including the one that just
                // toggled zoom.
                dt = Time.time+doubleClickTime;
	
            }
        }
        // Swipes count only when zoomed in, and only if the press began on the map texture.
        if (isZoomed == true) {
            if (Input.GetMouseButtonUp(0) && tap) {
                endPos = Input.mousePosition;
                tap = false;
                // Movements of SwipeOffset or less, 5 pixels by default, are taps, not swipes.
                if ((startPos - endPos).magnitude > SwipeOffset) {
                    CheckDir();
                }
            }
        }
	}

	/// <summary>
	/// The larger axis decides the direction. Start (100,200) and end (40,210) give hh = 60 and vv
	/// = -10; 60 &gt; 10 and hh &gt; 0, so this is "Swipe left" and the map moves to the
	/// continent's Left neighbour.
	/// </summary>
	void CheckDir(){
		MainMenu_Controller.me.HidePopup();
        hh = startPos.x - endPos.x;
        vv = startPos.y - endPos.y;

        if (Mathf.Abs(hh) > Mathf.Abs(vv)) {
            if (hh < 0) {
                Debug.Log("Swipe right");
                MapMove(curContinent, ContinentDir[curContinent].Right);
            }
            else {
                Debug.Log("Swipe left");
                MapMove(curContinent, ContinentDir[curContinent].Left);
            }
        } else {
            if (vv < 0) {
                Debug.Log("Swipe up");
                MapMove(curContinent, ContinentDir[curContinent].Up);
            }
            else {
                Debug.Log("Swipe down");
                MapMove(curContinent, ContinentDir[curContinent].Down);
            }

        }

	}

	/// <summary>
	/// Switches the continent looks only when the index changes, but always tweens toward next; a
	/// swipe with no neighbour re-centres the current continent. Each move is logged with the new
	/// index.
	/// </summary>
	void MapMove(int cur,int next){
        if (curContinent != next) { // on another continent
            ShowContinentStuff(next, curContinent);
        }
		curContinent = next;

		Vector3 t = Continents[next].localPosition;
		
		tw_pos.from = PanelMP.transform.localPosition;
		tw_pos.to = t;
		tw_pos.Reset();
		tw_pos.Play(true);

		string FLURRY_EVENT_USERUSEMAPSWIPE = "UserUseMapSwipe";
		Dictionary<string,string> flurryLocalEventParameters = new Dictionary<string, string>();
		flurryLocalEventParameters.Add("continent", curContinent.ToString());	//current continent
		FlurryBindingUniversal.logEventWithParameters(FLURRY_EVENT_USERUSEMAPSWIPE, flurryLocalEventParameters, false);

	}

	/// <summary>
	/// Zoomed out, an open continent's garage button shows; it sends HideMapGarage to the menu.
	/// </summary>
	void ShowGarages() {
		for (int i = 0; i < GarageBtns.Length; i++) {
			GarageBtns[i].SetActiveRecursively(SavesController.me.continents[i] == 1);
		}
	}

    /// <summary>
    /// Each continent shows one look: opened for cont, the one in view (so prev loses it), unlocked
    /// for the other open ones, locked for the rest.
    /// </summary>
    void ShowContinentStuff(int cont, int prev) {
        for (int i = 0; i < OpenedContinents.Length; i++) {
            bool open = SavesController.me.continents[i] == 1;
            OpenedContinents[i].SetActiveRecursively(open && i == cont);
            UnlockedContinents[i].SetActiveRecursively(open && i != cont);
            LockedContinents[i].SetActiveRecursively(!open);
        }
    }

    /// <summary>
    /// Turns input on, then tweens to whichever view isZoomed records: continent at scale 1, or the
    /// origin at 0.5 or 0.55. Passing curContinent twice just sets the looks for the current
    /// continent.
    /// </summary>
    public void ShowMap() {
        enabled = true;
        tw_PanelMap.Play(true); // hide Bottom Menu
        PanelMP.BroadcastMessage("InitMapButtons", gameObject, SendMessageOptions.DontRequireReceiver);
        tw_a_CollectBG.Play(true);

        if (isZoomed) {
            targetPos = Continents[curContinent].localPosition;
            targetScale = new Vector3(1f, 1f, 1f);
        }
        else {
            targetPos = Vector3.zero;
            if (Storage.me.curDevice == DEVICE.iPHONE) {
                targetScale = new Vector3(0.5f,0.5f,0.5f);
            } else {
                targetScale = new Vector3(0.55f,0.55f,0.55f);
            }
        }
        tw_pos.from = PanelMP.transform.localPosition;
        tw_pos.to = targetPos;
        tw_pos.Reset();
        tw_pos.Play(true);

        tw_scale.from = PanelMP.transform.localScale;
        tw_scale.to = targetScale;
        tw_scale.Reset();
        tw_scale.Play(true);

        ShowContinentStuff(curContinent, curContinent);
    }

	/// <summary>
	/// Used by the help tutorial: it jumps straight to the zoomed-out view without tweens and
	/// leaves input off, so the tutorial controls when the map reacts.
	/// </summary>
	public void FromHelpZoomToLevel(){
		
        isZoomed = false;
		enabled = false;
		tw_PanelMap.Play(true); // hide Bottom Menu
    
		PanelMP.BroadcastMessage("InitMapButtons", gameObject,SendMessageOptions.DontRequireReceiver);

		targetPos = Vector3.zero;
		if (Storage.me.curDevice == DEVICE.iPHONE) {
			targetScale = new Vector3(0.5f,0.5f,0.5f);
		} else {
			targetScale = new Vector3(0.55f,0.55f,0.55f);
		}
		PanelMP.transform.localPosition = targetPos;
		PanelMP.transform.localScale = targetScale;

   
	}

	/// <summary>
	/// Hides the map and stops Update, so map taps no longer register behind the menu.
	/// </summary>
	public void HideMap(){
		tw_PanelMap.Play(false);

        tw_a_CollectBG.Play(false);
        enabled = false;
	}

	/// <summary>
	/// These two are reached by SendMessage from MainMenu_Controller when the market closes and
	/// opens.
	/// </summary>
	void EnebleMap(){
		enabled = true;
	}

	void DisableMap(){
		enabled = false;
	}
}
