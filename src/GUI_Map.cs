/*
 * World map of continents that can be dragged and zoomed. It starts disabled; ShowMap enables it
 * and tweens to the current continent (or to the origin when zoomed out), and HideMap disables it.
 * While zoomed in, a drag moves the map within corners. On release, a drag longer than 50 units
 * snaps to the nearest other continent, and a shorter one returns to the current continent. Two
 * presses within 0.2 s toggle between full scale on the current continent and half scale at the
 * origin.
 */
using UnityEngine;

public class GUI_Map : MonoBehaviour {
    public Transform pParent;

    private Transform _transform;
    /// <summary>
    /// Used as bounds, not as a rectangle: x and y are the minimum position, width and height the
    /// maximum.
    /// </summary>
    public Rect corners = new Rect(); 
    public Vector2 lastPos = Vector2.zero;

    public Vector2 mDelta; 
    public Vector2 newPos;

    public Vector3[] Continents;
    public Transform[] Conts;

    float doubleClickTime = 0.2f;

    public Vector3 targetPos;
    public Vector3 targetScale;

    private bool isZoomed = true;
    bool isdamp;
    float tmpVelocity = 0f;
    float tmpVelocity2 = 0f;

    float tmpVelocity3 = 0f;
    float tmpVelocity4 = 0f;


    public int curContinent=0;


	// Use this for initialization
	void Start () {
        isZoomed = true;
        curContinent = 0;
        _transform = transform;
        targetScale = new Vector3(1,1,1);
        enabled = false;
	}

    float dt;
    Vector3 PanelPosOffset;
    Vector3 StartSwipe;
    Vector3 EndSwipe;

	// Update is called once per frame
    void Update() {
        if (Input.GetMouseButtonDown(0)) {
            PanelPosOffset = _transform.localPosition;
            newPos = Input.mousePosition;
            lastPos = newPos;
            // dt is the deadline set by the previous press, so a press before it counts as a
            // double click.
            if (Time.time < dt) {
                MainMenu_Controller.me.HidePopup();

                Debug.Log("Double click");
                isZoomed = !isZoomed;
                isdamp = true;
                if (isZoomed == false) {
                    targetPos = Vector3.zero;
                    targetScale = new Vector3(0.5f, 0.5f, 0.5f);
                }
                else {
                    targetPos = Continents[curContinent];
                    targetScale = new Vector3(1, 1, 1);
                }

                // targetPos is local to the root, and TransformPoint turns it into the world
                // position iTween moves to.
                iTween.MoveTo(_transform.gameObject, iTween.Hash("position", transform.root.TransformPoint(targetPos), "easeType", "easeInOutSine", "loopType", "none", "time", 0.5));
                iTween.ScaleTo(_transform.gameObject, iTween.Hash("scale", targetScale, "easeType", "easeInOutSine", "loopType", "none", "time", 0.5));
            }
            dt = Time.time + doubleClickTime;
        }

        if (isZoomed == true) {    
        if (Input.GetMouseButton(0))
        {
                // mDelta is the pointer movement since the last frame; subtracting it makes the
                // map follow the pointer.
                mDelta = newPos - (Vector2)Input.mousePosition;

                Vector3 pos = _transform.localPosition;
                pos -= new Vector3(mDelta.x, mDelta.y, 0f);

                pos.x = Mathf.Clamp(pos.x, corners.x, corners.width);

                pos.y = Mathf.Clamp(pos.y, corners.y, corners.height );

                _transform.localPosition = pos;
                newPos = Input.mousePosition;
        }
    }


        if (Input.GetMouseButtonUp(0) && isZoomed == true)
        {
            // PanelPosOffset is the position at the press, so this measures how far the map
            // travelled during the drag.
            if ((PanelPosOffset - _transform.localPosition).magnitude > 50)
            {
                MainMenu_Controller.me.HidePopup();
                targetPos = findNearest();

            }
            else {
                targetPos = Continents[curContinent];
            }
            iTween.MoveTo(_transform.gameObject, iTween.Hash("position", transform.root.TransformPoint(targetPos), "easeType", "easeInOutSine", "loopType", "none", "time", 0.5));
        }
    }

    void ShowMap() {
        if (isZoomed) {
            targetPos = Continents[curContinent];
        }
        else {
            targetPos = Vector3.zero;
        }

        iTween.MoveTo(_transform.gameObject, iTween.Hash("position", transform.root.TransformPoint(targetPos), "easeType", "easeInOutSine", "loopType", "none", "time", 0.2));
        
        this.enabled = true;
    }

    void HideMap() {
        this.enabled = false;
    }

    Vector3 findNearest() {
        // The current continent is skipped, so a long drag always moves to a different one even
        // when the current one is closer. With a single continent, or none closer than 9999, id
        // stays 0.
        float minDist = 9999;
        int id = 0;

        for (int i = 0; i < Continents.Length; i++) {
            float ff = (_transform.localPosition - Continents[i]).magnitude;
            if (ff < minDist && i != curContinent) {
                id = i;
                minDist = ff;
            }
        }
        Debug.Log("ShooTo = " + id);

        // findNearest also changes curContinent, which the next zoom and short drag return to.
        curContinent = id;
        return Continents[id];
    }
}
