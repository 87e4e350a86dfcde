/*
 * Fades a bone animation's mesh color from one color toward another over a set time, then removes
 * only this component.
 */
using UnityEngine;

public class ColorLerper : MonoBehaviour
{
    

	public SmoothMoves.BoneAnimation anim;
	public Color fromColor;
	public Color toColor;
	public float time;
	private float currTime;

	// Update is called once per frame
	void Update ()
	{
	    if (currTime > time)
	    {
	        Destroy(this);
	        return;
	    }
	    // The ratio climbs from 0 toward 1; with time 2, after 1 second the mesh shows a half
	    // blend.
	    anim.SetMeshColor(Color.Lerp(fromColor, toColor, currTime / time));
	    currTime += Time.deltaTime;
	}
}
