/*
 * Tilts a crocodile while players are between an enter line and an exit line. The two line
 * callbacks add players to a list and remove them from it. Any non-layer-8 object touching this
 * trigger starts its eaten routine.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrocodileMiniController : MonoBehaviour
{
    public MinigameEventController enterController;
    public MinigameEventController exitController;
    public Transform crocodile;

    [SerializeField]
    private List<PlayerController> controllers=new List<PlayerController>();


    void Awake()
    {
        enterController.playerCrossCB = OnPlayerIn;
        exitController.playerCrossCB = OnPlayerExit;
    }

    void OnPlayerIn(PlayerController player)
    {
       
        controllers.Add(player);
        crocodile.localEulerAngles = new Vector3(0, 0, -50);
    }

    void OnPlayerExit(PlayerController player)
    {
        controllers.Remove(player);
        // The tilt resets only when the last tracked player has left; removing a player who never
        // entered leaves the list unchanged.
        if (controllers.Count < 1)
        {
            crocodile.localEulerAngles = new Vector3(0, 0, 0);
        }
        player.playerSound.audioPlay(SoundController.me.crocoMissSound, 2);
    }


    void OnTriggerEnter(Collider other)
    {
        // Layer 8 is ignored; for any other layer this component starts that object's
        // EatByCrocodile coroutine.
        if (other.gameObject.layer!=8)
        {
            StartCoroutine(other.gameObject.GetComponent<PlayerController>().EatByCrocodile());
        }
    }
}
