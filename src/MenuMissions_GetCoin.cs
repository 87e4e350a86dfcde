/*
 * Toggles the check sprite of one bar coin: clicks flip a private flag, while SetCoin sets the
 * sprite directly.
 */
using UnityEngine;

public class MenuMissions_GetCoin : MonoBehaviour {

	public UISprite checkSprite;
	public AudioClip audioClip;
	bool ts;
	void Start () {
	
	}
	void Update () {
	
	}

	void OnClick()
	{
		ts = !ts;
		SetCoin(ts);
	}
	
	public void SetCoin(bool state)
	{
		checkSprite.enabled = state;
	}
}
