/*
 * Runs queued steps one at a time. Each NextAction call hands the next step the buffered value.
 * Once the queue is empty, it calls endCB if one is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameFinishController : MonoBehaviour {
	
	public System.Action endCB = null;
	object buffer = null;

	private Queue <System.Action<object>> Actions = new Queue<System.Action<object>>();

	// Use this for initialization
	void Start () {
	}


	public void NextAction()
	{
		if (Actions.Count > 0)
		{
			System.Action<object> cb = Actions.Dequeue();
			cb(buffer);
			// The buffer goes to one step only and is reset to null after that step returns.
			buffer = null;
		}
		else if (endCB != null)
		{
			endCB();
		}
	}

	
	



}
