/*
 * Holds a serializable pair of minimum and maximum offset vectors.
 */
using UnityEngine;

[System.Serializable]
public class CameraOffset
{
    public Vector3 OffsetMin;
    public Vector3 OffsetMax;
}
