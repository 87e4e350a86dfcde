/*
 * Places thumb markers along a line: UpdatePosition sets a thumb's local x from its value and
 * zeroes y and z.
 */
using UnityEngine;

public class GUI_miniMap : MonoBehaviour {
	public Transform lineWidth;
	private float maxWidth;
	public GameObject[] Thumbs;

	private float slideStep;



	// Use this for initialization
	void Start () {
        maxWidth = lineWidth.localScale.x;
		slideStep = 1f / maxWidth;
	}
	
	void MinimapInit(){
		
	}

    void UpdatePosition(int thumb, float thumbValue)
    {
		Vector3 pos = Vector3.zero;
		// slideStep is 1 over the line's starting width: width 200 gives 0.005, so a value of 100
		// puts the thumb at x = 0.5.
		pos.x = slideStep * thumbValue;
		Thumbs[thumb].transform.localPosition = pos;
    }



}
