/*
 * Reacts when a player touches an obstacle by playing a sound, showing a damage animation and
 * particles, and, for the player character, reporting a mission event chosen from the object's
 * layer and tag. The sound depends on whether the obstacle is destroyable and on the player's
 * engine state. The animation step goes through the SpriteSimpleAnimator by setting its animation
 * index and then reloading it.
 */
using UnityEngine;

public class BarriersController : MonoBehaviour
{
    public bool isDestroyableObject;

    public SpriteSimpleAnimator spriteAnimator;
    public ParticleSystem particles;
    [SerializeField]
    private int DamagesCount;
    public string CommaSepAnimFallNames;

    public AudioClip[] SFXclips;

    public bool canTakeDamages = true;

    public void OnTouchPlayer(PlayerController player)
    {
        if (audio != null)
        {
            // Destroyable objects need at least two clips: clip 1 plays when the engine state is
            // anything but DEFAULT, and clip 0 plays otherwise.
            if(isDestroyableObject)
            {
                if(player.currEngineState != ENGINE_STATE.DEFAULT)
                {
                    audio.clip = SFXclips[1];
                }
                else
                {
                    audio.clip = SFXclips[0];
                }
                audio.Play();
            }
            else if(SFXclips.Length > 0)
            {
                // The integer Random.Range excludes its upper bound, so with three clips it picks
                // 0, 1 or 2.
                audio.clip = SFXclips[Random.Range(0, SFXclips.Length)];
                audio.Play();
            }
        }

        if (canTakeDamages)
        {
            OnDamage();

            // Mission events are sent only for the PLAYER character type. Other characters still
            // damage the object.
            if (player.playerType == CHARACTER_TYPE.PLAYER)
            {
                switch (gameObject.layer)
                {
                    case 17:
                        // On layer 17 a Car tag reports a car, a Fence tag reports nothing, and
                        // any other tag reports a tractor.
                        if (this.CompareTag("Car"))
                        {
                            MissionsController.me.InvokeEvent(MISSION_EVENT_TYPE.DESTORY_CAR, 1);
                        }
                        else if (!this.CompareTag("Fence"))
                        {
                            MissionsController.me.InvokeEvent(MISSION_EVENT_TYPE.DESTORY_TRACTOR, 1);
                        }
                        break;
                    case 10:
                        MissionsController.me.InvokeEvent(MISSION_EVENT_TYPE.DESTORY_DIRT, 1);
                        break;
                    case 11:
                        // An MGRoot tag on layer 11 reports nothing. Every other object on layer
                        // 11 reports DESTORY_SNOP.
                        if (this.CompareTag("MGRoot"))
                        {

                        }
                        else
                        {
                            MissionsController.me.InvokeEvent(MISSION_EVENT_TYPE.DESTORY_SNOP, 1);
                        }
                        break;
                }
            }
        }
    }

    private void OnDamage()
    {

        spriteAnimator.activeAnimationIndex = DamagesCount;
        spriteAnimator.LoadAnimation();
        if (particles != null)
        {
            particles.Play();
        }
        if (DamagesCount == 0)
        {
            DamagesCount++;
        }
    }
}
