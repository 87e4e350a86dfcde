/*
 * When a local player crosses the linked event line, plays one animator chosen at random from the
 * list.
 */
using UnityEngine;

public class ItemMoleController : MonoBehaviour
{
    public MinigameEventController eventer;
    public SpriteSimpleAnimator[] animations;

  
    void Start ()
	{
	  eventer.playerCrossCB = OnPlayerIn;
	}


    void OnPlayerIn(PlayerController player)
    {
        if (player.playerType==CHARACTER_TYPE.PLAYER)
        {
           animations[ Random.Range(0, animations.Length)].LoadAnimation(); 
        }
        
    }
}
