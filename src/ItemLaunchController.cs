/*
 * Flies a launched animal forward along x by moving an anchor transform each frame, faster when
 * the local owner launched it, and can drop it from a raised height. For launches by others, it
 * shows an alarm icon while the object is close behind the local player. All live instances sit in
 * a shared list so that icon state can be re-asserted across them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemLaunchController : MonoBehaviour
{


    public ParticleSystem prticls;
    public ParticleSystem flow_prticls;
    
	private PlayerController targetPC;
    public PlayerController ownerPC;
    private float startPlayerSpeed;
    private bool isSlowMode;
	public bool isPlayerEqualOwner;
    public bool isLowMode;
    private Vector3 currPos;
    private PlayerController realPlaer;

    public int uniqueNumber = -1;


    public int netwOwnerNumber = -1;
    public Transform achour;

    private readonly float distanceToShowIcon = 50;

    private float minFlyingSpeed = 60;
    private float normalStartSpeed = 80;
    void Start()
    {
        // An owner's launch starts at four times the owner's speed; any other launch starts at the
        // fixed normal speed.
        startPlayerSpeed = isPlayerEqualOwner ? ownerPC.speed * 4 :normalStartSpeed;
        LevelStartupCounter.me.flyingObjs.Add(this);
        // Objects spawned below a local height of 3.4 are raised to it, and low mode descends from
        // there.
        if (transform.localPosition.y<3.4f)
	    {
	        Vector3 v3 = transform.localPosition;
	        v3.y = 3.4f;
	        transform.localPosition = v3;
	    } 

        // Icon distance is measured against the first player in the level's list.
        realPlaer = LevelStartupCounter.me.players[0];
        

    }
	
	// Update is called once per frame
	void Update () {
	    currPos = achour.position;
        // Speed never drops below minFlyingSpeed while it is nonzero; a start speed of 40 still
        // moves 60 units per second.
        currPos.x += (startPlayerSpeed > minFlyingSpeed ? startPlayerSpeed : minFlyingSpeed) * Time.deltaTime;


        if (isLowMode)
        {
            // Sinks 60 units per second until local height reaches zero, then leaves low mode.
            if (transform.localPosition.y > 0)
            {
                Vector3 v3 = transform.localPosition;
                v3.y -= 60 * Time.deltaTime;
                transform.localPosition = v3;
            }
            else
            {
                isLowMode = false;
            }
        }

        achour.position = currPos;
	    if (!isPlayerEqualOwner)
	    {
	        // A positive distance means the object is still behind the player. Within 50 units the
	        // icon turns on, and at zero or less it turns off; farther than 50 leaves it as it is.
	        float distanceToPlayer = realPlaer.currAnchPos.x - transform.position.x;
	        if (distanceToPlayer <= 0)
	        {
	            ChangeIconSituation(false);
	        }
            else if (distanceToPlayer < distanceToShowIcon)
	        {
	            ChangeIconSituation(true);
	        }
	    }
	   
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject != ownerPC.gameObject)
        {

            targetPC = other.GetComponent<PlayerController>();
            // Only hits on players in normal health who are not network-controlled count.
            if (targetPC.currHealthState == HEALTH_STATE.NORMAL && targetPC.playerType!=CHARACTER_TYPE.NETWORK)
            {
                bool isActive=targetPC.HitFromChiken();
                LevelStartupCounter.me.flyingObjs.Remove(this);
                ChangeIconSituation(false);
                // The sniper icon appears only when the hit took effect and this launch belongs to
                // the owner.
                if (isActive)
                {
                    if (isPlayerEqualOwner)
                    {
                        GameMenu_Controller.me.iconSniper.active = true;
                    }
                }

                // Zeroing both speeds and disabling the component stops Update from moving the
                // anchor any further.
                minFlyingSpeed = startPlayerSpeed = 0;
                enabled = false;
                // The type code comes from the anchor name before any '(' suffix, so
                // 'Monkey(Clone)' gives 2; names that don't match send 0.
                string n = achour.name.Split('(')[0];
                byte t = 0;
                switch (n)
                {
                    case "Chicken": t = 0;
                        break;
                    case "Mole":t=1;
                        break;
                    case "Monkey":t=2;
                        break;
                    case "Pigmey":t=3;
                        break;
                }
             
                MultiplayerController.instance.SendAnimalDestroy(t,uniqueNumber,(byte)netwOwnerNumber);
                StartCoroutine(delayedDestroy());
   

            }
        }
    }

    
    
    /// <summary>
    /// Repeats the local hit teardown without notifying a target or sending a network message.
    /// </summary>
    public void OnNetworkTrigger(bool isPlayerPwner)
    {
        LevelStartupCounter.me.flyingObjs.Remove(this);
        ChangeIconSituation(false);
        if (isPlayerPwner)
        {
            GameMenu_Controller.me.iconSniper.active = true;
        }
        minFlyingSpeed = startPlayerSpeed = 0;
        enabled = false;
        StartCoroutine(delayedDestroy());

    }

    private bool iconOn = false;
    private void ChangeIconSituation(bool sit)
    {
        // Acts only on a change. Turning off hides the shared alarm, then lets every other
        // instance whose icon is still on show it again.
        if (sit != iconOn)
        {
            iconOn = sit;
            if (iconOn)
            {
                GameMenu_Controller.me.iconAlarm.active = true;
                isSlowMode = true;
            }
            else
            {
                 GameMenu_Controller.me.iconAlarm.active = false;
                LevelStartupCounter.me.flyingObjs.ForEach((fo) => fo.OnTurnOffIcon());
            }
            
        }
    }

    public void OnTurnOffIcon()
    {
        if (iconOn)
        {
            GameMenu_Controller.me.iconAlarm.active = true;
        }
    }



    /// <summary>
    /// Hides the object and plays its effects at once, then destroys the parent one second later.
    /// </summary>
    public IEnumerator delayedDestroy()
    {
        renderer.enabled = false;
        collider.enabled = false;
        if (prticls != null)
        {
            prticls.Emit(14);
        }
        if (flow_prticls != null)
        {
           flow_prticls.Stop(); 
        }
       
        
        yield return new WaitForSeconds(1);
        Destroy(transform.parent.gameObject);
    }

   
}
