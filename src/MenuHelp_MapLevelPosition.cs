/*
 * Moves this object over target in x and y, keeping its own depth.
 */
using UnityEngine;

public class MenuHelp_MapLevelPosition : MonoBehaviour {
    public Transform target;
	// Use this for initialization
	void Start () {
        transform.position = new Vector3(target.position.x, target.position.y, transform.position.z);
	}

}
