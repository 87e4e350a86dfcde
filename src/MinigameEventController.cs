/*
 * Passes a player crossing to one assignable callback and drops it if none is set; listeners
 * assign with =, so the last one wins.
 */
using System;
using UnityEngine;

public class MinigameEventController : MonoBehaviour
{
    [HideInInspector]
    public Action<PlayerController> playerCrossCB;

    public void OnPlayerCrossLine(PlayerController player)
    {
        if (playerCrossCB!=null)
        {
            playerCrossCB(player);
        }
    }
}
