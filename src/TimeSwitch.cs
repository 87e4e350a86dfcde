/*
 * Deactivates its game object timeToDisable seconds after each time it is enabled.
 */
using UnityEngine;
using System.Collections;

public class TimeSwitch : MonoBehaviour {
	
	public float timeToDisable = 1f;
	void OnEnable() 
	{
		StartCoroutine(Die());
	}
	
	IEnumerator Die()
	{
		yield return new WaitForSeconds(timeToDisable);
		gameObject.active = false;
	}
}
