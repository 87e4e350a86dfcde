using UnityEngine;

/// <summary>
/// Race camera: sits on the player's ground anchor plus an offset that grows from OffsetMin at
/// rest to OffsetMax at maxSpeed, and rises with the player's height while it jumps.
/// </summary>
public class CameraJumpController : MonoBehaviour {
	public CameraOffset cameraOffset = new CameraOffset();
	public float maxSpeed = 60f;

	Transform _transform;

	void Awake() {
		_transform = transform;
	}

	public void UpdateCamera(Vector3 anchorPosition, float playerLocalHeight, float speed) {
		float t = Mathf.Clamp(speed / maxSpeed, 0f, 1f);
		Vector3 pos = anchorPosition + cameraOffset.OffsetMin + (cameraOffset.OffsetMax - cameraOffset.OffsetMin) * t;
		pos.y += playerLocalHeight;
		_transform.position = pos;
	}
}
