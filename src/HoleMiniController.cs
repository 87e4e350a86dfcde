/*
 * Bursts fifty particles on each player touch, if a system is assigned.
 */
using UnityEngine;

public class HoleMiniController : MonoBehaviour
{

	public ParticleSystem ps;


	public void OnPlayerTouch()
	{
	    if (ps != null)
	    {
	        ps.Emit(50);
	    }
	}
}
