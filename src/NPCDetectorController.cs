/*
 * Passes the layer of each collider that enters this trigger to OnEnterBarrierNPC.
 */
using UnityEngine;

public class NPCDetectorController : MonoBehaviour {
	public PlayerController playerController;	
	
	private void OnTriggerEnter(Collider other) {
		playerController.OnEnterBarrierNPC(other.gameObject.layer);
	}
}
