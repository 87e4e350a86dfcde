using UnityEngine;

public class Game_NitroSlice : MonoBehaviour {
	public UISlider mSlider;
	float slideMax = 6.0f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// Maps a value in 0..6 onto the slider's 0..1 range, so 3 gives 0.5; values above 6 go past 1.
	/// </summary>
	void SetSlider(float i) {
		mSlider.sliderValue = i/slideMax;
	}
}
