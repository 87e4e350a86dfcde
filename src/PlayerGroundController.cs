/*
 * Tracks the triggers this object is inside and reports them to the player controller. Entering a
 * layer-17 trigger passes on its top height, and a layer-24 trigger sets the hole status. For the
 * player type, each entered collider is kept with a flag that OnFailCollider clears. Leaving a
 * collider whose flag is still set raises a mission event chosen by layer and tag, and some of
 * these events are also sent by name to caller when it is set. Once no collider remains, the
 * controller is told that all were exited.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public class PlayerGroundController : MonoBehaviour
{
	public GameObject caller;

	public PlayerController playerController;

	private Transform _transform;

	[SerializeField]
	private int colliderCount;

	private Dictionary<Collider, bool> failedColliders = new Dictionary<Collider, bool>();

	private void Awake()
	{
		_transform = transform;
	}

	private void OnTriggerEnter(Collider other)
	{
		// Every trigger reaching this method must be a BoxCollider, or the cast throws.
		BoxCollider cillider = (BoxCollider)other;
		if (playerController.playerType == CHARACTER_TYPE.PLAYER)
		{
			failedColliders[other] = true;
		}
		if (other.gameObject.layer == 17)
		{
			// The corner at center plus extents is taken to world space and then into this
			// object's local space, so its y is the collider's top measured from this object.
			playerController.ChangeBarrierHeigth(_transform.InverseTransformPoint(cillider.transform.TransformPoint(cillider.center + cillider.extents)).y, other.gameObject);
		}
		else if (other.gameObject.layer == 24)
		{
			playerController.SetHoleStatus(true, other.gameObject);
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (playerController.playerType == CHARACTER_TYPE.PLAYER)
		{
			if (failedColliders[other])
			{
				switch (other.gameObject.layer)
				{
					case 17:
						if(other.CompareTag("Car"))
						{
							MissionsController.me.InvokeEvent(MISSION_EVENT_TYPE.JUMP_OVER_CAR, 1);
						}
						else if (other.CompareTag("Fence"))
						{
							MissionsController.me.InvokeEvent(MISSION_EVENT_TYPE.JUMP_OVER_FENCE, 1);
							if (caller)
							{
								caller.SendMessage("JUMP_OVER_FENCE", SendMessageOptions.DontRequireReceiver);
							}
						}
						else
						{
							MissionsController.me.InvokeEvent(MISSION_EVENT_TYPE.JUMP_OVER_TRACTOR, 1);
							if (caller)
							{
								caller.SendMessage("JUMP_OVER_TRACTOR", SendMessageOptions.DontRequireReceiver);
							}
						}
						break;
					case 10:
						MissionsController.me.InvokeEvent(MISSION_EVENT_TYPE.JUMP_OVER_DIRT, 1);
						if (caller)
						{
							caller.SendMessage("JUMP_OVER_DIRT", SendMessageOptions.DontRequireReceiver);
						}
						break;
					case 11:
						if(!other.CompareTag("MGRoot"))
						{
							MissionsController.me.InvokeEvent(MISSION_EVENT_TYPE.JUMP_OVER_SNOP, 1);
						}
						break;
				}
			}
			failedColliders.Remove(other);
		}
		// For other character types nothing is ever added to the dictionary, so every exit takes
		// this branch.
		if (failedColliders.Count <= 0)
		{
			playerController.OnExitFromAllColliders();
			playerController.SetHoleStatus(false, null);
		}
	}

	public void OnFailCollider()
	{
		List<Collider> list = failedColliders.Keys.ToList();
		list.ForEach(delegate(Collider item)
		{
			failedColliders[item] = false;
		});
	}

	public void SendCaller(GameObject gg)
	{
		caller = gg;
	}

	public void ResetCaller()
	{
		caller = null;
	}
}
