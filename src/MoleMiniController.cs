/*
 * Flags players as in a minigame while they are inside its trigger. ReleaseAll shuts the trigger,
 * jumps the animator to a set frame, and unflags and forgets every tracked player. AnimEnds
 * reopens the trigger.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoleMiniController : MonoBehaviour
{
    public SpriteSimpleAnimator animator;

	public int frameSampleTo=10;
    private List<PlayerController> players=new List<PlayerController>();

    void OnTriggerEnter(Collider other)
    {
        PlayerController pc = other.gameObject.GetComponent<PlayerController>();
        if (pc != null)
        {
            pc.ChangeMiniGameStatus(true, gameObject);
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

    public void ReleaseAll()
    {
        collider.enabled = false;
        // Shows frame frameSampleTo (10 unless set otherwise) at once instead of playing through
        // to it.
        animator.currFrame = frameSampleTo;
        animator.RefreshToFrame();
        players.ForEach((pc) => pc.ChangeMiniGameStatus(false, gameObject));
        // Clearing the list keeps players who are released here from being unflagged a second time
        // when they exit.
        players.Clear();
    }

    /// <summary>
    /// This is the only place here that re-enables the collider after ReleaseAll.
    /// </summary>
    public void AnimEnds()
    {
        collider.enabled = true;
    }
}
