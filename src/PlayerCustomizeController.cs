/*
 * Loads a character model from Resources by index, parents it under this object and drives its
 * bone animation for standing, running, jumping, throwing, catching, falling, burning and
 * blinking. Initialize takes the index from saved data or from customAnimalIndex. LateInitialize
 * reuses an anim that is already assigned, and NetworkInitialize replaces the current model with
 * another index. Each of these three plays Stand and registers a trigger callback that plays a
 * random finish-fall sound on channel 2 of the given PlayerSoundController. The play methods
 * assume one of them has run, since they use anim, smRenderer and trowObjNames.
 */
using UnityEngine;

public class PlayerCustomizeController : SmoothMoves.TextureFunctionMonoBehaviour
{
    #region animations
    // Pig 			- 0
    // Sheep 		- 1
    public bool nativeMode = true;
    /// <summary>
    /// Entries are Resources paths passed to Instantiate. The index comes from saved data, from
    /// customAnimalIndex or from NetworkInitialize, and it must be below the array length.
    /// </summary>
    string[] characters = {"character_pig","character_sheep","character_chicken","character_donkey","character_bear","character_turtle","character_turtle", "character_boar", "character_tiger", "character_deer", "character_monkey"};
    #endregion

    #region inspector variables
    [SerializeField]
    PlayerSoundController playerSound;
    public AudioClip[] onStartFallSounds;
    public AudioClip[] onFinishFallSounds;

    #endregion

    public int customAnimalIndex;
    public SmoothMoves.BoneAnimation anim;
    public string[] trowObjNames;
    public SkinnedMeshRenderer smRenderer;

    public void Initialize(string[] trowNames, PlayerSoundController PlayerSound)
    {
        playerSound = PlayerSound;
        trowObjNames = trowNames;

        // With nativeMode on, the saved current animal is used and customAnimalIndex is ignored.
        int currInd = nativeMode ? SavesController.me.currentAnimal : customAnimalIndex;

        GameObject obj = Instantiate(Resources.Load(characters[currInd]), 
                                        transform.position, Quaternion.identity) as GameObject;
        // Parenting makes the loaded model follow this object's transform.
        obj.transform.parent = transform;
        anim = obj.GetComponent<SmoothMoves.BoneAnimation>();
        smRenderer = anim.GetComponent<SkinnedMeshRenderer>();
        // Keeps the skinned mesh updating even while it is not visible.
        smRenderer.updateWhenOffscreen = true;

        anim.Play("Stand");

        // The callback ignores which trigger fired, so every user trigger in any clip plays a
        // finish-fall sound if any are assigned.
        anim.RegisterUserTriggerDelegate(trigerEvent =>
        {
            if(onFinishFallSounds.Length > 0)
            {
                playerSound.audioPlay(onFinishFallSounds[Random.Range(0, onFinishFallSounds.Length)], 2);
            }
        } );
    }

    public void LateInitialize(string[] trowNames, PlayerSoundController PlayerSound)
    {
        playerSound = PlayerSound;
        trowObjNames = trowNames;
        
        // Nothing is loaded here, so anim must already reference a BoneAnimation.
        smRenderer = anim.GetComponent<SkinnedMeshRenderer>();
        smRenderer.updateWhenOffscreen = true;

        anim.Play("Stand");

        anim.RegisterUserTriggerDelegate(trigerEvent =>
        {;
            if(onFinishFallSounds.Length > 0)
            {
                playerSound.audioPlay(onFinishFallSounds[Random.Range(0, onFinishFallSounds.Length)], 2);
            }
        } );
    }

    public SkinnedMeshRenderer NetworkInitialize(int animalIndex)
    {
        // The old model is removed before the new one is created, so only one character model is
        // built under this object.
        Destroy(anim.gameObject);
        GameObject obj = Instantiate(Resources.Load(characters[animalIndex]), 
                                        transform.position, Quaternion.identity) as GameObject;
        obj.transform.parent = transform;
        anim = obj.GetComponent<SmoothMoves.BoneAnimation>();
        smRenderer = anim.GetComponent<SkinnedMeshRenderer>();
        smRenderer.updateWhenOffscreen = true;

        anim.Play("Stand");
        
        anim.RegisterUserTriggerDelegate(trigerEvent =>
        {
            if(onFinishFallSounds.Length > 0)
            {
                playerSound.audioPlay(onFinishFallSounds[Random.Range(0, onFinishFallSounds.Length)], 2);
            }
        } );

        return smRenderer;
    }

    public void playRun(string itemName)
    {
        // A null or empty item plays plain Run. An item named Bomb, for example, plays the clip
        // "Run+Bomb".
        anim.CrossFade(string.IsNullOrEmpty(itemName) ? "Run" : "Run+" + itemName);
    }

    public void playAfterFall()
    {
        anim.SetMeshColor(Color.white);
        anim.Play("Run");
    }

    public void playJump()
    {
        anim.Blend("Jump", 10);
    }

    public void playNitro()
    {
        anim.CrossFade("Nitro", 0.1f);
    }

    public void playStop()
    {
        anim.Stop();
    }

    public void playThrow(string itemName)
    {
        anim.Play("Run");
        anim.Blend("Throw", 10);
    }

    public void playCrash(SmoothMoves.BoneAnimation ba)
    {
        ba.SetMeshColor(Color.white);
        

        // Random.Range(0, 2) returns 0 or 1, so the clip is "Fall+P0" or "Fall+P1". The passed
        // animation plays its own Fall clip alongside it.
        anim.Play("Fall+P" + Random.Range(0, 2));
        ba.Play("Fall");

        if(onStartFallSounds.Length > 0)
        {
            playerSound.audioPlay(onStartFallSounds[Random.Range(0, onStartFallSounds.Length)], 2);
        }
    }

    public void playCatch(bool sucess, string itemName = "")
    {
        if(sucess)
        {
            // A success restarts the item's run clip and blends in "Catch+item". A failure only
            // blends "Catch-" over the current clip.
            anim.Play("Run+" + itemName);
            anim.Blend("Catch+" + itemName, 10);
        }
        else
        {
            anim.Blend("Catch-", 10);
        }
    }

    public void playFire(SmoothMoves.BoneAnimation ba)
    {
        ba.Play("Burn");
        ba.updateColors = true;

        // Each call adds another ColorLerper to this object, set to go from opaque white to
        // transparent white over a time of 0.4.
        ColorLerper blinker = this.gameObject.AddComponent<ColorLerper>();
        blinker.anim = ba;
        blinker.fromColor = Color.white;
        blinker.toColor = new Color(1, 1, 1, 0);
        blinker.time = 0.4f;
    }

    public void playCroco(SmoothMoves.BoneAnimation ba)
    {
        ba.Play("Stand");
        ba.updateColors = true;

        ColorLerper blinker = this.gameObject.AddComponent<ColorLerper>();
        blinker.anim = ba;
        blinker.fromColor = Color.white;
        blinker.toColor = new Color(1, 1, 1, 0);
        blinker.time = 0.4f;
    }

    public void SwitchRun(string itemName = "")
    {
        anim.Stop();

        // With the default empty item, the clip name becomes "Run+".
        anim.Play("Run+" + itemName);
    }

    public void SwitchStop()
    {
        anim.CrossFade("Stand", 1.0f);
    }

    public void UpdateSpeed(float l)
    {
        // The same frame rate is set on Run and on every Run+ variant, so speed stays matched
        // whichever item is carried. Each trowObjNames entry needs a matching clip.
        anim["Run"].fps = l;

        for(int i = 0; i < trowObjNames.Length; ++i)
        {
            anim["Run+" + trowObjNames[i]].fps = l;
        }
    }

    public void Blink(bool toVisible)
    {
        // Only the renderer is toggled, so the animation keeps playing while the model is hidden.
        smRenderer.enabled = toVisible;
    }
}
