/*
 * Serializable settings for one parallax layer: its transform, start and delta heights, and
 * horizontal and vertical slide factors.
 */
using UnityEngine;

[System.Serializable]
public class LayerParallax
{
    public Transform layerTransform;
    public float startHeigth;
    public float deltaHeigth;
    public float horizontalSlideCoeff =0.8f;
    public float verticalSlideCoeff = 0.4f;
}
