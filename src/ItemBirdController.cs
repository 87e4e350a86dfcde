/*
 * Moves a bird along its own negative right axis after a player crosses the linked event line, and
 * stops it once it leaves view. When it hits a player it notifies that player, hides itself and
 * plays item particles.
 */
using UnityEngine;

public class ItemBirdController : MonoBehaviour
{

	public MinigameEventController eventer;

	private bool isEnabled;
	public SmoothMoves.BoneAnimation anim;
	public ParticleSystem itemParticles;

	void Start ()
	{
	    eventer.playerCrossCB = OnPlayerIn;
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer==GameObjectLayers.Player)
        {
            other.SendMessage("HitFromBird");
            // Turning off the renderer and the collider hides the bird and stops further trigger
            // hits.
            renderer.enabled = collider.enabled = false;
            itemParticles.Play();
        }
    }

	public float currSpeed;
	private Vector3 curritemPos;

	void FixedUpdate ()
	{
	  if (isEnabled)
	    {
	        curritemPos = transform.position;
	        // The per-step move is currSpeed times the fixed step, so speed is in units per
	        // second.
	        curritemPos += -transform.right * currSpeed * Time.fixedDeltaTime;
	        transform.position = curritemPos;
	    }
	}

	void OnBecameInvisible()
	{
	    isEnabled = false;
	}

    void OnPlayerIn(PlayerController player)
    {
        isEnabled = true;
	    anim.Play();

    }
}
