/*
 * Sets this background to 1136 by 768 on Awake, only when the screen is 1136 pixels wide.
 */
using UnityEngine;

public class bgResizer : MonoBehaviour {
    void Awake() {
        if (Screen.width == 1136) {
            transform.localScale = new Vector3(1136, 768, 1);
        }
    }
}
