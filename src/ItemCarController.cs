/*
 * Drives a car along its negative right axis with spinning wheels once a local player crosses the
 * linked event line, and stops it once it leaves view.
 */
using UnityEngine;

public class ItemCarController : MonoBehaviour
{

	public MinigameEventController eventer;

	private bool isEnabled;


	void Start ()
	{
	    eventer.playerCrossCB = OnPlayerIn;
	}

	public float currSpeed;
	private Vector3 curritemPos;
	public Transform[] wheels;
	public float WheelCoefficient = 1;

	void FixedUpdate ()
	{
	  if (isEnabled)
	    {
	        curritemPos = transform.position;
	        curritemPos += -transform.right * currSpeed * Time.fixedDeltaTime;
	        transform.position = curritemPos;
            // Each step the wheels turn speed times WheelCoefficient times the step in degrees;
            // only the first two wheels turn.
            wheels[0].Rotate(Vector3.forward*currSpeed* WheelCoefficient * Time.fixedDeltaTime);
            wheels[1].Rotate(Vector3.forward * currSpeed * WheelCoefficient * Time.fixedDeltaTime);
            
	    }
	}

	void OnBecameInvisible()
	{
	    isEnabled = false;
	}

    void OnPlayerIn(PlayerController player)
    {
        // Crossings by other character types do not start the car.
        if (player.playerType==CHARACTER_TYPE.PLAYER)
        {
             isEnabled = true;
        }
        
    }
}
