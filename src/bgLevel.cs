/*
 * Rescales this background to a fixed size on Awake, but only when the screen is 1136 pixels wide.
 */
using UnityEngine;

public class bgLevel : MonoBehaviour {
    void Awake() {
        if (Screen.width == 1136) {
            transform.localScale = new Vector3(4.0f, 1.432067f, 1);
        }
    }
}
