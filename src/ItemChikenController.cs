/*
 * Runs a chicken chase. When a player crosses the event line, the chicken flips, switches
 * animation and holds a wandering x gap behind that player's anchor. A coroutine re-picks that gap
 * every second while active. Once the chicken passes the end anchor it coasts to a stop. Players
 * inside its trigger are flagged as in a minigame and listed, so ReleaseAll can unflag them and
 * deactivate the parent.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class ItemChikenController : MonoBehaviour
{
    public MinigameEventController eventer;
    public Vector3 endAnchour;
    public SpriteSimpleAnimator animator;

    private PlayerController player;
    private float dist;
    private float currDist;
    private float currSpeed;

    /// <summary>
    /// Bounds for the target gap; since x is the anchor minus the gap, a negative gap puts the
    /// chicken at a larger x than the anchor.
    /// </summary>
    private readonly float deltaPositionFront =10;
    private readonly float deltaPositionRear = -1;

	private readonly float distDamper=0.02f;
	private readonly float speedStopDamper=0.2f;

	private MINIGAME_STATE currState = MINIGAME_STATE.NONE;

    void Start()
    {
        eventer.playerCrossCB = OnPlayerIn;
        curritemPos = transform.position;
    }

    void Update()
    {
        switch (currState)
        {
            case MINIGAME_STATE.ACIVATED:

                // Eases the gap 2% of the way toward its target each frame instead of jumping.
                currDist = Mathf.Lerp(currDist, dist, distDamper);
                // Speed is the x moved since last frame, so the damping state starts from the last
                // chase velocity.
                currSpeed = transform.position.x - curritemPos.x;
                curritemPos = transform.position;
                curritemPos.x = player.currAnchPos.x - currDist;
	            transform.position = curritemPos;
                // Reaching the end anchor ends the chase, which also stops the ChangeDist loop.
                if (curritemPos.x >= endAnchour.x)
                {
                    currState=MINIGAME_STATE.DAMPING;
                    animator.activeAnimationIndex = 0;
                    animator.LoadAnimation();
                   
                }
                break;
            case MINIGAME_STATE.DAMPING:
                // Each frame removes 20% of the remaining speed, so the chicken coasts and
                // settles.
                currSpeed = Mathf.Lerp(currSpeed, 0, speedStopDamper);
                curritemPos = transform.position;
                curritemPos.x += currSpeed;
                transform.position = curritemPos;
                break;

        }
    }

    private Vector3 curritemPos;

    List<PlayerController> players=new List<PlayerController>();

    void OnTriggerEnter(Collider other)
    {
        PlayerController pc = other.gameObject.GetComponent<PlayerController>();
        if (pc!=null)
        {
            pc.ChangeMiniGameStatus(true,gameObject);
            players.Add(pc);
        }
    }

    void OnTriggerExit(Collider other)
    {
        PlayerController pc = other.gameObject.GetComponent<PlayerController>();
        if (pc != null)
        {
            players.Remove(pc);
            pc.ChangeMiniGameStatus(false, gameObject);
        }
    }


    void OnPlayerIn(PlayerController player)
    {
        // Only the first crossing starts the chase; later crossings are ignored.
        if (currState==MINIGAME_STATE.NONE)
        {
            currState=MINIGAME_STATE.ACIVATED;
            this.player = player;
            // The starting gap is the player's current distance; an anchor at 30 and a chicken at
            // 20 give 10.
            dist = currDist = player.currAnchPos.x - curritemPos.x;
            StartCoroutine("ChangeDist");
            Vector3 v3 = transform.localScale;
            // Negating x scale mirrors the sprite to face the other way.
            v3.x = -v3.x;
            transform.localScale = v3;
            animator.activeAnimationIndex = 1;
            animator.LoadAnimation();
        }
        
    }


    public void ReleaseAll()
    {

        
        collider.enabled = renderer.enabled = false;
        for (int i = 0; i < players.Count; i++)
        {
            players[i].ChangeMiniGameStatus(false, gameObject); 
        }
        // SetActiveRecursively deactivates the whole parent hierarchy, this chicken included.
        transform.parent.gameObject.SetActiveRecursively(false);
    }

    IEnumerator ChangeDist()
    {
        while (currState==MINIGAME_STATE.ACIVATED)
        {
            yield return new WaitForSeconds(1);
            // Floats are drawn from -6 to 15 and then clamped to -1 to 10, so the two ends come up
            // more often than under a plain draw.
            dist = Mathf.Clamp(Random.Range(deltaPositionRear - 5, deltaPositionFront + 5), deltaPositionRear, deltaPositionFront);
        }
    }

}
