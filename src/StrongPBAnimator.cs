/*
 * Shows a slider briefly. ReInit activates it with a value and steps + 2 steps (3 gives 5) and
 * restarts a one-second timer, after which Update deactivates it. The rotation is held at
 * identity.
 */
using UnityEngine;

public class StrongPBAnimator : MonoBehaviour
{
	private readonly float timeToShow = 1f;

	private float currShowTime;

	private UISlider slider;

	private void Awake()
	{
		slider = GetComponent<UISlider>();
	}

	private void Update()
	{
		currShowTime -= Time.deltaTime;
		if (currShowTime <= 0f)
		{
			gameObject.SetActiveRecursively(false);
		}
		transform.rotation = Quaternion.identity;
	}

	public void ReInit(float val, int steps)
	{
		gameObject.SetActiveRecursively(true);
		slider.numberOfSteps = steps + 2;
		slider.sliderValue = val;
		currShowTime = timeToShow;
	}
}
