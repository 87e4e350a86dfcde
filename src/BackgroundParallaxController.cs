/*
 * Makes the listed layers follow this object. Each frame a layer shifts horizontally by this
 * object's horizontal movement times the layer's coefficient. Its height stays at an offset below
 * this object, and that offset is measured once in Start.
 */
using UnityEngine;
using System;

public class BackgroundParallaxController : MonoBehaviour
{
	[Serializable]
	public class LayerParallaxInfo
	{
		public Transform layerTransform;
		public float horizontalSlideCoeff;

		[HideInInspector]
		public float startHeigth;
		[HideInInspector]
		public float deltaHeigth;
	}

	public LayerParallaxInfo[] layers;

	private float startHeigth;
	private float currHeigth;
	private Vector3 prevPosition;
	private Vector3 deltaPosition;

	private Transform _transform;

	private void Awake()
	{
		_transform = transform;
	}
	private void Start()
	{
		prevPosition = _transform.position;
		startHeigth = prevPosition.y;
		currHeigth = 0f;

		InitLayers();
	}

	private void Update()
	{
		Vector3 currentPosition = _transform.position;

		deltaPosition = currentPosition - prevPosition;
		
		prevPosition = currentPosition;
		
		currHeigth = currentPosition.y - startHeigth;

		UpdateLayers();
	}

	private void InitLayers()
	{
		for(int i = 0; i < layers.Length; ++i)
		{
			LayerParallaxInfo currInfo = layers[i];

			currInfo.startHeigth = currInfo.layerTransform.position.y;
			// For example, with this object at y 10 and the layer at y 4 the offset is 6, so when
			// the object rises to 12 the layer is placed at 6.
			currInfo.deltaHeigth = _transform.position.y - currInfo.layerTransform.position.y;
		}
	}

	private void UpdateLayers()
	{
		for(int i = 0; i < layers.Length; ++i)
		{
			LayerParallaxInfo currInfo = layers[i];
			
			Vector3 currLayerPosition = currInfo.layerTransform.position;

			currLayerPosition.x += deltaPosition.x * currInfo.horizontalSlideCoeff;
			// prevPosition already holds this frame's position here, because Update stores it
			// before calling this method.
			currLayerPosition.y = prevPosition.y - currInfo.deltaHeigth;
			
			currInfo.layerTransform.position = currLayerPosition;
		}
	}

}
