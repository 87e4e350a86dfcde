/*
 * Shifts this object by offset once at start, and only on the iPHONE5 device type.
 */
using UnityEngine;

public class Market_ItemsPositionOffset : MonoBehaviour {
    public Vector3 offset;

    void Start() {
        if (Storage.me.curDevice == DEVICE.iPHONE5) {
            transform.localPosition += offset;
        }
    }
}
