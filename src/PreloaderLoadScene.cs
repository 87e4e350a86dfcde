using UnityEngine;

/// <summary>
/// Has no behaviour.
/// </summary>
public class PreloaderLoadScene : MonoBehaviour {
	
	// Use this for initialization
	private void Start () {
	}
	
	// Update is called once per frame
	private void Update () {
	}
}
