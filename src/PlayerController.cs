/*
 * Drives one racer in a side-on race, either the local player, an AI opponent or a remote player
 * mirrored from network packets. The horizontal position lives on a ground anchor that is pushed
 * along its right axis, while jump, fall and landing height are applied to this object's local Y
 * above a movable floor (currBarierHeigth). Start registers local racers, initialises them and
 * disables the component, so Update and FixedUpdate run only after StartRace re-enables it.
 * Triggers, obstacle callbacks and bonuses change the target speed, the engine state and the
 * health state. Crash-type coroutines move through CRASH, then INVISIBLE, then NORMAL, and report
 * each phase over the network. Remote copies replay those phases through the Simple* methods.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// GROUNDED rests exactly on currBarierHeigth, JUMPING follows a curve above heigthOnJump, and
/// FALLING sinks through FallCurve until UpdatePosition clamps it back to the floor.
/// </summary>
public enum AIR_STATE
{
	GROUNDED,
	JUMPING,
	FALLING
}

/// <summary>
/// BOOST is a short speed multiplier that the Boost coroutine ends after boostTime. NITRO lasts
/// while nitroTimeLeft, counted down in Update, stays above zero.
/// </summary>
public enum ENGINE_STATE
{
	DEFAULT,
	BOOST,
	NITRO
}

/// <summary>
/// CRASH is set by the crash, hole and crocodile paths. INVISIBLE is the two-second blinking phase
/// after them, during which the checks for NORMAL make obstacles neither slow nor damage the racer.
/// </summary>
public enum HEALTH_STATE
{
	NORMAL,
	CRASH,
	INVISIBLE
}

/// <summary>
/// PLAYER reads input and sends multiplayer updates, NPC decides through a detector trigger and a
/// random chance, and NETWORK only replays received data and skips the FixedUpdate motion.
/// </summary>
public enum CHARACTER_TYPE
{
	PLAYER,
	NPC,
    NETWORK
}

public class PlayerController : MonoBehaviour
{
	public CHARACTER_TYPE playerType;
	public CameraJumpController cameraController;
	public PlayerCustomizeController customizeController;
	public PlayerSoundController playerSound;

	/// <summary>
	/// Prefabs are matched by GameObject name against itemAnimName when throwing, and their names
	/// are also passed to the customize controller at initialisation.
	/// </summary>
	public List<GameObject> throwObjPrefs = new List<GameObject> ();
	/// <summary>
	/// Opened and closed by ChangeMiniGameStatus and cleared by every crash path. Catch acts only
	/// while it is true and a capture target is set.
	/// </summary>
	bool canCatch = false;
	
	GameObject capturedItemGO = null;
	/// <summary>
	/// Name of the animal currently carried. An empty value means nothing is carried, and
	/// GiveAnimalItem and Catch only act while it is empty. Throw and the crash paths clear it.
	/// </summary>
	string itemAnimName = string.Empty;

	public Transform groundAnchour;
	public PlayerGroundController groundController;
	[HideInInspector]
	public Vector3 currAnchPos;
	Quaternion currAnchourRotation;
	[HideInInspector]
	public AnimalInfo currPlayerInfo;
    PlayerController _realPlayerController;
    /// <summary>
    /// Lazily caches entry 0 of LevelStartupCounter's player list. Local racers add themselves to
    /// that list in Start. UpdateChance measures NPC distance against this controller.
    /// </summary>
    public PlayerController realPlayerController
    {
        get
        {
            if (_realPlayerController == null)
            {
                _realPlayerController = LevelStartupCounter.me.players[0];
            }
            return _realPlayerController;
        }
    }
    //---------------------------SPEED & ACCELERATION----------------------------
	float speedDamper;
    const float defaultDamper = 0.2f;
    const float fallDamper = 0.05f;
    const float angleDamper = 0.2f;
    /// <summary>
    /// Period of the CheckAngleZ slope sampling, in seconds.
    /// </summary>
    const float angleUpdateInterval = 0.4f;
    /// <summary>
    /// Both limits are overwritten in InitPlayer from the animal data. The local player gets
    /// maxSpeed minus 3 and minSpeed minus 2, and every other type gets the raw values.
    /// </summary>
    public float maxSpeed;
    public float minSpeed;

    [SerializeField]
	public float acceleration;
	public float accelerationMin;
    /// <summary>
    /// speed is the target, currSpeed is the smoothed speed actually used for movement, and
    /// savedSpeed holds the pre-boost target so Boost can restore it.
    /// </summary>
    public float speed;
    public float savedSpeed;
    [HideInInspector]
    public float currSpeed;
    /// <summary>
    /// Slope component of forward motion, recomputed in UpdateSpeed. It is negative on rises and
    /// positive on descents, and it is ignored once isFinish is set.
    /// </summary>
    float groundSpeed;
    public bool isLider = false;
    [SerializeField]
    public ParticleSystem particles;
    //-------------------------------MOVING--------------------------------------
    float boostDistanceRay = 20;
    /// <summary>
    /// Example: a target speed of 10 becomes 19 for boostTime seconds, then the Boost coroutine
    /// puts savedSpeed back.
    /// </summary>
    float boostSpeedMult = 1.9f;
    const float boostTime = 0.15f;
	[HideInInspector]
	public float nitroSpeedMult = 1.8f;
    /// <summary>
    /// Full nitro duration and the denominator of the trail and UI fraction. For the local player
    /// it is replaced by the saved bonus value on pickup.
    /// </summary>
    float nitroTime = 3;

    public Transform _transform;
    Rigidbody _rigidbody;
    BoxCollider _collider;
    /// <summary>
    /// Arrival time of the previous network packet and the gap since it, used by ReseiveNewData to
    /// scale the position correction.
    /// </summary>
    float lastPackadgeTime;
    float deltaPackadge;

    /// <summary>
    /// Target anchor rotation from CheckAngleZ. UpdateAnchourRotation eases the anchor toward it
    /// every physics step.
    /// </summary>
    Quaternion groundRotation;
    public AIR_STATE currAirState;
    bool isMegaJump;
    /// <summary>
    /// Curve time shared by the jump and fall curves. Every entry into JUMPING or FALLING resets it
    /// to 0.
    /// </summary>
    float timeSinceJump;
    Vector3 _localPosition;
	/// <summary>
	/// Set in UpdatePosition by comparing the new local Y with the previous one, and both are false
	/// when the height did not change. ChangeBarrierHeigth uses them to tell a landing from a side
	/// hit, and StartJump uses the downward flag to reserve a jump.
	/// </summary>
	bool _isLocalDirectionUp;
	bool _isLocalDirectionDown;
    float heigthOnJump;
	/// <summary>
	/// Distance from the pivot to the bottom of the box collider (center Y minus half the height).
	/// For center 1 and extents 0.5 it is 0.5, so a surface at height 3 gives a floor of 2.5.
	/// </summary>
	float _localBottom;
	[HideInInspector]
	public ENGINE_STATE currEngineState;

    //---------------------------BONUS HELPER------------------------------------
    public TrailRenderer trail;
    [SerializeField]
    float nitroTimeLeft;
    float dableCoinsTime = 10;
    [SerializeField]
    float dableCoinsTimeLeft;
    float jumpDoubleTime = 10;
    [SerializeField]
    float jumpDoubleTimeLeft;
    float chikenProtectorTime = 10;
    [SerializeField]
    float chikenProtectorTimeLeft;

    SkinnedMeshRenderer skinnedMR;
    /// <summary>
    /// Set when a hole is entered in the air, so that the first landing in UpdatePosition starts
    /// FallIntoHole.
    /// </summary>
    bool uponTheHole;
    GameObject holeColliderGO;
    public bool isFinish;
    /// <summary>
    /// finishDampingVel is the SmoothDamp velocity, seeded with currSpeed at the finish trigger.
    /// currSpeed then reaches zero in roughly this time.
    /// </summary>
    readonly float finishDampingTime = .4f;
    float finishDampingVel;

    public HEALTH_STATE currHealthState;
    /// <summary>
    /// Hits left before a barrier hit turns into a crash. With strong 2 the first two hits leave 1
    /// and 0, and the third drops it to -1 and crashes. Respawns refill it.
    /// </summary>
    float currStrong;
    /// <summary>
    /// startBarrierHeigth is the resting local Y taken at initialisation. currBarierHeigth is the
    /// current floor, raised by ChangeBarrierHeigth and reset to the start value whenever a surface
    /// is left or passed through.
    /// </summary>
    float startBarrierHeigth;
    float currBarierHeigth;
    GameObject barrierColliderGO;

    [SerializeField]
    public GameObject fallingClone;

    //---------------------------NPC OPERAND-------------------------------------
    public GameObject shield;
    /// <summary>
    /// Index into Storage's animal list, read only for NPC racers.
    /// </summary>
    public int animalIndexNPC;
    Transform detectorTransform;
    Vector3 detectorLocalPos;
    /// <summary>
    /// The NPC detector slides between these local X offsets in proportion to currSpeed over
    /// maxSpeed.
    /// </summary>
    float minColliderDistance = 1;
    float maxColliderDistance = 10;
    /// <summary>
    /// Jumps queued while a jump cannot start. UpdatePosition spends one per landing.
    /// </summary>
    int jumpsReserved;
    [SerializeField]
    float chance;
    float _maxFrontChanceDistance;
    float _maxRearChanceDistance;
    float _intelligence;
    readonly float chanceChangeTime = .6f;
    public StrongPBAnimator strongProgress;
    //---------------------------NET---------------------------------------------
    public UILabel playerNameLbl;
    /// <summary>
    /// Receives named event messages with DontRequireReceiver, so a missing receiver is ignored.
    /// Every send is skipped while it is null.
    /// </summary>
    public GameObject caller;
    /// <summary>
    /// Extra per-second speed that ReseiveNewData computes so a remote racer closes its gap to the
    /// reported position.
    /// </summary>
    float correctorSpeed = 0.0001F;
    /// <summary>
    /// Countdown until the next coordinate send. It is reset to 0.2 s each time, so the local
    /// player sends about five updates per second.
    /// </summary>
    float timeToSendCoords = 0.2f;

    /// <summary>
    /// Caches the transform, rigidbody and collider. The cast throws InvalidCastException if the
    /// attached collider is not a BoxCollider, and InitPlayer reads its center and extents.
    /// </summary>
    void Awake()
    {
        _transform = transform;
        _rigidbody = rigidbody;
        _collider = (BoxCollider)collider;
    }

    /// <summary>
    /// Only local racers register, initialise and disable themselves here. NETWORK racers are set
    /// up through NetworkInit. CheckAngleZ starts for every type and keeps running while the
    /// component is disabled, because Unity keeps running coroutines of a disabled behaviour.
    /// </summary>
    IEnumerator Start()
    {
        if (playerType != CHARACTER_TYPE.NETWORK)
        {
			LevelStartupCounter.me.players.Add (this);
            InitPlayer();
            // The first camera update is issued one frame after initialisation.
            yield return null;
            if (playerType == CHARACTER_TYPE.PLAYER)
            {
                cameraController.UpdateCamera(currAnchPos, _localPosition.y, currSpeed);
            }

            playerSound.Channels[0].clip = currPlayerInfo.sound;
            playerSound.runSound = currPlayerInfo.sound;
            // Disabling the component stops Update and FixedUpdate until StartRace enables it
            // again.
            enabled = false;
        }



        StartCoroutine("CheckAngleZ");
    }
    void Update()
    {
        if (playerType == CHARACTER_TYPE.PLAYER)
        {
            // Held, not pressed: StartJump is called every frame, but it acts only when grounded,
            // and otherwise reserves a jump while the racer is descending.
            if (Input.GetButton("Jump"))
            {
                StartJump();
            }

            if (Input.GetKeyDown(KeyCode.M))
            {
                StartMegaJump();
            }

            if (Input.GetKeyUp(KeyCode.Z))
            {
                TryBoost();
            }

            // The key refills nitro to its full length before trying it, so the TryNitro check on
            // time left passes.
            if (Input.GetKeyUp(KeyCode.S))
            {
                nitroTimeLeft = nitroTime;
                TryNitro();
            }

            if (Input.GetKeyUp(KeyCode.R))
            {
                HitFromChiken();
            }

            if (Input.GetKeyUp(KeyCode.C))
            {
                TryCatch();
            }

			// T gives this racer a chicken and throws it at once, and Y does the same for every
			// registered racer.
			if (Input.GetKeyUp (KeyCode.T)) {
				GiveAnimalAndTrowThem ();
			}

			if (Input.GetKeyUp (KeyCode.Y)) {
				LevelStartupCounter.me.players.ForEach(pc => {pc.GiveAnimalAndTrowThem();} );
			}

			if (Input.GetKeyUp (KeyCode.O)) {
				Time.timeScale = 1;
			}
        }
        
        // The nitro countdown runs for every type, including remote racers started by
        // OnNitroEnable.
        if (currEngineState == ENGINE_STATE.NITRO)
        {
            nitroTimeLeft -= Time.deltaTime;
            if (nitroTimeLeft > 0)
            {
                // Fraction of nitro left. The trail length is clamped to 0.5 to 1, so with
                // nitroTime 3 and 0.9 s left the fraction 0.3 gives a trail time of 0.5.
                float value = nitroTimeLeft / nitroTime;
                trail.time = Mathf.Clamp(value, 0.5f, 1);
                if (playerType == CHARACTER_TYPE.PLAYER)
                {
                    GameMenu_Controller.me.nitroValue = value;
                }
            }
            else
            {
                nitroTimeLeft = 0;
                trail.enabled = false;
                // On expiry the target returns to maxSpeed, not to the speed held before nitro.
                speed = maxSpeed;
                currEngineState = ENGINE_STATE.DEFAULT;
                if (playerType == CHARACTER_TYPE.PLAYER)
                {
                    GameMenu_Controller.me.btn_Nitro.SetActiveRecursively(false);
                }
                // After the finish the stop animation plays instead of resuming the run.
                if (isFinish)
                {
                    customizeController.SwitchStop();
                }
                else
                {
                    customizeController.playRun(itemAnimName);
                }
            }
        }

        switch (playerType)
        {
            case CHARACTER_TYPE.PLAYER:
                // The anchor moves here with frame time, while speed and height are computed in
                // FixedUpdate.
                UpdateAnchourPosition();
                UpdateBonus();
                cameraController.UpdateCamera(currAnchPos, _localPosition.y, currSpeed);
                if (currAirState == AIR_STATE.GROUNDED)
                {
                    // Tempo grows with speed scaled by frame time. At currSpeed 10 and a 0.016 s
                    // frame it is 0.5 + 10 × 0.3 × 0.016 = 0.548.
                    playerSound.ChangeTempo(0.5f + currSpeed * 0.3f * Time.deltaTime, 0);
                }
                timeToSendCoords -= Time.deltaTime;
                if (timeToSendCoords <= 0)
                {
                    timeToSendCoords = 0.2f;
                    // Sends the total forward speed, with the slope part dropped after the finish,
                    // together with the anchor X.
                    MultiplayerController.instance.SendNewCoords(((isFinish) ? 0 : groundSpeed) + currSpeed, currAnchPos.x);
                }
                break;

            case CHARACTER_TYPE.NPC:
                UpdateAnchourPosition();
                UpdateBonus();
                UpdateDetectorNPC();
                if (currAirState == AIR_STATE.GROUNDED)
                {
                    playerSound.ChangeTempo(0.5f + currSpeed * 0.3f * Time.deltaTime, 0);
                }
                break;

            case CHARACTER_TYPE.NETWORK:
                // Remote racers are moved entirely here: a predicted anchor move, then the height
                // curves on frame time.
                UpdateAnchourPosWithPredict();
                UpdatePositionSimple();
                UpdateBonus();
                break;
        }
	}
    void FixedUpdate()
    {
        // Order matters: the anchor is rotated first, so UpdateSpeed reads the slope from the
        // updated anchor, and the new currSpeed is ready before the height step.
        if (playerType != CHARACTER_TYPE.NETWORK)
        {
            UpdateAnchourRotation();
            UpdateSpeed();
            UpdatePosition();
        }
    }
    void OnTriggerEnter(Collider other)
    {
        // The branch is chosen by the other collider's layer number. The inline comments name each
        // layer's role.
        switch (other.gameObject.layer)
        {
            case 10: // NPC
                // Touching another racer slows the target to minSpeed only in the default engine
                // state and NORMAL health. Boosting, nitro and invisible racers keep their speed.
                if ((currEngineState == ENGINE_STATE.DEFAULT) && (currHealthState == HEALTH_STATE.NORMAL))
                {
                    speed = minSpeed;
                }
                other.gameObject.SendMessage("OnTouchPlayer", this);
                if (caller != null) caller.SendMessage("CRASH_DIRT", SendMessageOptions.DontRequireReceiver);
                break;
            case 11: // Boost
                // Passing an MGRoot object of this layer while boosting hands over a chicken after
                // 0.5 s.
                if (other.CompareTag("MGRoot") && (currEngineState == ENGINE_STATE.BOOST))
                {
                    StartCoroutine(DelayGiveChicken("Chicken"));
                }
                // Without boost or nitro, and in NORMAL health, the boost object acts as an
                // obstacle that slows the racer. Otherwise it is passed as a boost.
                if ((currEngineState == ENGINE_STATE.DEFAULT) && (currHealthState == HEALTH_STATE.NORMAL))
                {
                    speed = minSpeed;
                    if (caller != null) caller.SendMessage("CRASH_SNOP", SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    if (caller != null) caller.SendMessage("BOOST_SNOP", SendMessageOptions.DontRequireReceiver);
                }
                other.gameObject.SendMessage("OnTouchPlayer", this);
                break;
            case 12: // Animal Bonus
                // The pickup is hidden and BlinkItem shows it again after 0.2 s.
                other.gameObject.renderer.enabled = false;
                StartCoroutine(BlinkItem(other.gameObject.renderer));
                // Remote racers get no bonus here. Their shield and nitro arrive through
                // OnShieldEnable and OnNitroEnable.
                if (playerType != CHARACTER_TYPE.NETWORK)
                {
                    playerSound.audioPlay(SoundController.me.collectbonusSound, 1);
                    switch (other.tag)
                    {
                        case "Untagged":
                            // An untagged pickup only fills nitro time. The engine state changes
                            // when TryNitro is called from the UI callback, from UpdateChance for
                            // NPCs, or from the debug key.
                            nitroTimeLeft = nitroTime;
                            if (playerType == CHARACTER_TYPE.PLAYER)
                            {
                                // For the local player both the full length and the time left come
                                // from the saved bonus values, so the UI fraction starts at 1.
                                // NPCs keep the default lengths.
                                nitroTime = nitroTimeLeft = SavesController.me.bonusItems[0];
                                GameMenu_Controller.me.nitroValue = 1;
                                GameMenu_Controller.me.btn_Nitro.SetActiveRecursively(true);
                                MissionsController.me.InvokeEvent(MISSION_EVENT_TYPE.COLLECT_NITRO, 1);
                            }
                            break;
                        case "DBL":
                            dableCoinsTimeLeft = dableCoinsTime;
                            if (playerType == CHARACTER_TYPE.PLAYER)
                            {
                                dableCoinsTime = dableCoinsTimeLeft = SavesController.me.bonusItems[1];
                                GameMenu_Controller.me.ShowBonusIcon(0, true);
                                MissionsController.me.InvokeEvent(MISSION_EVENT_TYPE.COLLECT_DOUDLE, 1);
                            }
                            break;
                        case "CHP":
                            chikenProtectorTimeLeft = chikenProtectorTime;
                            if (playerType == CHARACTER_TYPE.PLAYER)
                            {
                                chikenProtectorTime = chikenProtectorTimeLeft = SavesController.me.bonusItems[2];
                                GameMenu_Controller.me.ShowBonusIcon(1, true);
                                MissionsController.me.InvokeEvent(MISSION_EVENT_TYPE.COLLECT_CHIT, 1);
                                MultiplayerController.instance.SendShieldTime(chikenProtectorTimeLeft);
                            }
                            // The shield is shown for NPCs too, and UpdateBonus hides it when the
                            // protector timer runs out.
                            shield.active = true;
                            break;
                        case "AMJ":
                            jumpDoubleTimeLeft = jumpDoubleTime;
                            if (playerType == CHARACTER_TYPE.PLAYER)
                            {
                                jumpDoubleTime = jumpDoubleTimeLeft = SavesController.me.bonusItems[3];
                                GameMenu_Controller.me.ShowBonusIcon(2, true);
                                MissionsController.me.InvokeEvent(MISSION_EVENT_TYPE.COLLECT_DJUMP, 1);
                            }
                            break;
                    }
                }
                break;
            case 13: // Jump
                // A Jump-layer trigger grounds the racer directly and resets the curve time.
                currAirState = AIR_STATE.GROUNDED;
                timeSinceJump = 0;
                break;
            case 14: // Line
                if (other.CompareTag("MGRoot"))
                {
                    other.SendMessage("OnPlayerCrossLine", this, SendMessageOptions.DontRequireReceiver);
                }
                break;
            case 18: // Gold
                other.gameObject.active = false;
                if (playerType == CHARACTER_TYPE.PLAYER)
                {
                    // Each coin counts 2 while the double-coins timer is running and 1 otherwise,
                    // both in the menu total and in the mission event.
                    GameMenu_Controller.me.collected += (dableCoinsTimeLeft > 0) ? 2 : 1;
                    MissionsController.me.InvokeEvent(MISSION_EVENT_TYPE.COLLECT, (dableCoinsTimeLeft > 0) ? 2 : 1);
                }
                playerSound.audioPlay(SoundController.me.collectSound, 1);
                break;
            case 19: // Barrier Down 
                if (currHealthState != HEALTH_STATE.CRASH)
                {
                    // Hitting this barrier while moving down bounces the racer with a mega jump.
                    // Crashed racers ignore the barrier entirely.
                    if (_isLocalDirectionDown)
                    {
                        StartMegaJump();
                    }
                    other.gameObject.SendMessage("OnTouchPlayer", this);
                }
                break;
            case 20: // Finish
                // Disabling the own collider stops any further trigger events after the finish
                // line.
                collider.enabled = false;
                if (playerType == CHARACTER_TYPE.PLAYER)
                {
                    // networkTime holds a start time until this point and becomes the elapsed race
                    // time here. The leadership check is rerun synchronously so isLider is current
                    // before the win mission is checked.
                    LevelStartupCounter.me.networkTime = Time.time - LevelStartupCounter.me.networkTime;
                    MultiplayerController.instance.SendFinishInfo(LevelStartupCounter.me.networkTime);
                    LevelStartupCounter.me.StopCoroutine("CheckLeadership");
                    LevelStartupCounter.me.CheckLeadershipNonCoroutine();
                    if (isLider)
                    {
                        MissionsController.me.InvokeEvent(MISSION_EVENT_TYPE.WIN_LEVEL, 1);
                    }
                }
                Debug.Log("COLLIDER FINISH");
                // Seeds the SmoothDamp velocity with the current speed, and the zero accelerations
                // stop the target from growing. Finish then sets isFinish, so UpdateSpeed eases
                // currSpeed to 0.
                finishDampingVel = currSpeed;
                acceleration = accelerationMin = 0;
                if (currHealthState != HEALTH_STATE.CRASH)
                {
                    customizeController.SwitchStop();
                }
                StartCoroutine(Finish());
                break;
        }
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }
	
	/// <summary>
	/// Runs only for local racers, from Start. It captures the anchor pose, the collider bottom
	/// offset and the current height, then loads speeds, distances and strength from the chosen
	/// animal entry.
	/// </summary>
	void InitPlayer()
	{
		currAnchPos = groundAnchour.position;
        currAnchourRotation = groundAnchour.rotation;
        _localPosition = _transform.localPosition;
		_isLocalDirectionUp = _isLocalDirectionDown = false;
		// Example: center Y 1 and extents Y 0.5 give a bottom offset of 0.5, which
		// ChangeBarrierHeigth subtracts from every surface height.
		_localBottom = _collider.center.y - _collider.extents.y;

        currPlayerInfo = Storage.me.Animals[(playerType == CHARACTER_TYPE.NPC) ? animalIndexNPC : SavesController.me.currentAnimal];
        speedDamper = defaultDamper;
        if (playerType == CHARACTER_TYPE.PLAYER)
        {
            maxSpeed = currPlayerInfo.maxSpeed - 3;
            minSpeed = currPlayerInfo.minSpeed - 2;
        }
        else
        {
            maxSpeed = currPlayerInfo.maxSpeed;
            minSpeed = currPlayerInfo.minSpeed;
        }
        _maxFrontChanceDistance = currPlayerInfo.MaxDistance;
        _maxRearChanceDistance = currPlayerInfo.MinDistance;
        _intelligence = currPlayerInfo.Intelligence;
		acceleration = currPlayerInfo.acceleration;
		accelerationMin = currPlayerInfo.accelerationMin;
		// Every racer starts from rest and accelerates through accelerationMin until it reaches
		// minSpeed.
		currSpeed = groundSpeed = speed = 0;
        currAirState = AIR_STATE.GROUNDED;
        timeSinceJump = 0;
		// The starting local Y becomes both the default floor and the current floor.
		startBarrierHeigth = currBarierHeigth = _localPosition.y;
        currEngineState = ENGINE_STATE.DEFAULT;
        currHealthState = HEALTH_STATE.NORMAL;
		currStrong = currPlayerInfo.strong;
        if (playerType == CHARACTER_TYPE.NPC)
        {//Create detector
            GameObject gg = new GameObject("_detector");
            gg.layer = 8;
            BoxCollider col = gg.AddComponent<BoxCollider>();
            col.size = new Vector3(5, 5, 1);
            col.isTrigger = true;
            Rigidbody rig = gg.AddComponent<Rigidbody>();
            rig.isKinematic = true;
            rig.useGravity = false;
            gg.AddComponent<NPCDetectorController>().playerController = this;
            detectorTransform = gg.transform;
            detectorTransform.parent = groundAnchour;
            detectorTransform.localPosition = detectorLocalPos = new Vector3(15, 0, 0);
            // Only NPCs run the chance loop, and they use the late initialisation path of the
            // customize controller.
            StartCoroutine(UpdateChance());
            customizeController.LateInitialize(throwObjPrefs.Select(go => go.name).ToArray(), playerSound);
        }
        else
        {
            customizeController.Initialize(throwObjPrefs.Select(go => go.name).ToArray(), playerSound);

            // The local player wires the menu buttons. The nitro callback is assigned, while the
            // throw callback is appended to.
            GameMenu_Controller.me.nitroCB = TryNitro;
            GameMenu_Controller.me.throwCB += TryThrow;
        }

        jumpsReserved = 0;
		// Particles are found under the customize controller and stay stopped until StartRace or a
		// landing plays them.
		particles = customizeController.GetComponentInChildren<ParticleSystem>();
		particles.Stop();
		
		skinnedMR = customizeController.GetComponentInChildren<SkinnedMeshRenderer>();
        // The fall clone must exist before any crash path runs, because they all move it.
        PrepareCloneForFall(skinnedMR.gameObject);
        if (playerType == CHARACTER_TYPE.PLAYER)
        {
            skinnedMR.gameObject.AddComponent<PlayerMagazine>();
        }
	}
    /// <summary>
    /// Setup for a NETWORK racer, called from outside in place of InitPlayer. It loads the animal
    /// from the client record, builds the visuals and reads the resting height. Saved wear is
    /// applied only when the bones, textures and atlases strings are all non-empty.
    /// </summary>
    public void NetworkInit(NetworkClient client)
    {
        currPlayerInfo = Storage.me.Animals[(int)client.clientAnimal];
        skinnedMR = customizeController.NetworkInitialize(client.clientAnimal);
        acceleration = currPlayerInfo.acceleration;
        accelerationMin = currPlayerInfo.accelerationMin;
        currSpeed = groundSpeed = speed = 0;
        particles = skinnedMR.GetComponentInChildren<ParticleSystem>();
        particles.Stop();
        // The returned object is searched for particles first, then the field is narrowed to the
        // SkinnedMeshRenderer inside it.
        skinnedMR = skinnedMR.GetComponentInChildren<SkinnedMeshRenderer>();
        if (!string.IsNullOrEmpty(client.w_bones) && !string.IsNullOrEmpty(client.w_textures) && !string.IsNullOrEmpty(client.w_atlases))
        {
            skinnedMR.gameObject.AddComponent<PlayerMagazine>().LoadSavedWear(client.w_bones, client.w_textures, client.w_atlases);
        }
        PrepareCloneForFall(skinnedMR.gameObject);
        _localPosition = _transform.localPosition;
        startBarrierHeigth = currBarierHeigth = _localPosition.y;
        Debug.Log("mark player name " + client.clientName);
        playerNameLbl.text = client.clientName;
    }

    void PrepareCloneForFall(GameObject animGO)
    {
        // The clone starts 1000 units below so it stays out of view until a crash moves it.
        fallingClone = Instantiate(animGO, transform.position + new Vector3(0, -1000, 0), Quaternion.identity) as GameObject;
        ParticleSystem ps = fallingClone.GetComponentInChildren<ParticleSystem>();
        if (ps != null)
        {
            // Only the first ParticleSystem found in the clone's hierarchy is destroyed.
            Destroy(ps.gameObject);
        }
    }

    /// <summary>
    /// Each active timer updates its icon fill for the local player, then counts down. The frame
    /// that crosses zero hides the icon (and the shield), and after that the timer stays at or
    /// below 0, so the branch is skipped. With 10 s total and 4 s left the fill is 0.4.
    /// </summary>
    void UpdateBonus()
    {
        if (dableCoinsTimeLeft > 0)
        {
            if (playerType == CHARACTER_TYPE.PLAYER) GameMenu_Controller.me.BonusIcons[0].fillAmount = dableCoinsTimeLeft / dableCoinsTime;
            dableCoinsTimeLeft -= Time.deltaTime;
            if (dableCoinsTimeLeft <= 0)
            {
                if (playerType == CHARACTER_TYPE.PLAYER)
                {
                    GameMenu_Controller.me.ShowBonusIcon(0, false);
                }
            }
        }
        if (chikenProtectorTimeLeft > 0)
        {
            if (playerType == CHARACTER_TYPE.PLAYER) GameMenu_Controller.me.BonusIcons[1].fillAmount = chikenProtectorTimeLeft / chikenProtectorTime;
            chikenProtectorTimeLeft -= Time.deltaTime;
            if (chikenProtectorTimeLeft <= 0)
            {
                if (playerType == CHARACTER_TYPE.PLAYER)
                {
                    GameMenu_Controller.me.ShowBonusIcon(1, false);
                }
                shield.active = false;
            }
        }
        if (jumpDoubleTimeLeft > 0)
        {
            if (playerType == CHARACTER_TYPE.PLAYER) GameMenu_Controller.me.BonusIcons[2].fillAmount = jumpDoubleTimeLeft / jumpDoubleTime;
            jumpDoubleTimeLeft -= Time.deltaTime;
            if (jumpDoubleTimeLeft <= 0)
            {
                if (playerType == CHARACTER_TYPE.PLAYER)
                {
                    GameMenu_Controller.me.ShowBonusIcon(2, false);
                }
            }
        }
    }

    void UpdateAnchourRotation()
    {
        currAnchourRotation = groundAnchour.rotation;
        // Each physics step covers 20 percent of the remaining rotation toward the sampled ground
        // angle.
        currAnchourRotation = Quaternion.Lerp(currAnchourRotation, groundRotation, angleDamper);
        groundAnchour.rotation = currAnchourRotation;
    }

    /// <summary>
    /// currSpeed eases toward the target speed, and then the target grows by the acceleration for
    /// its range. With speed 8, minSpeed 10, accelerationMin 5 and a 0.02 s step, the target
    /// becomes 8.1. Nothing clamps a target above maxSpeed, so boost and nitro targets only stop
    /// growing.
    /// </summary>
    void UpdateSpeed()
    {
        if (isFinish)
        {
            // After the finish, currSpeed ignores the target and damps to zero.
            currSpeed = Mathf.SmoothDamp(currSpeed, 0, ref finishDampingVel, finishDampingTime);
        }
        else
        {
            currSpeed = Mathf.Lerp(currSpeed, speed, speedDamper);
        }
        if (speed < minSpeed)
        {
            speed += accelerationMin * Time.fixedDeltaTime;
        }
        else if (speed < maxSpeed)
        { 
            speed += acceleration * Time.fixedDeltaTime;
        }

        // The X component of the anchor's up vector gives the slope sign. With up.x -0.2, speed 10
        // and a rise coefficient of 0.5, groundSpeed is -1, which slows the climb.
        float angleSpin = groundAnchour.up.x;
        groundSpeed = (angleSpin <= 0) ? angleSpin * speed * currPlayerInfo.riseDragCoefficient : angleSpin * speed * currPlayerInfo.descentDragCoefficient;

        if (currSpeed < minSpeed)
        {
            customizeController.UpdateSpeed(currPlayerInfo.minFPS);
        }
        else
        {
            // Animation FPS scales linearly from minFPS at minSpeed to maxFPS at maxSpeed. With
            // min 10, max 20 and currSpeed 15, the ratio is 0.5 and the FPS is minFPS plus half
            // the FPS range. Speeds above maxSpeed go past maxFPS.
            customizeController.UpdateSpeed(currPlayerInfo.minFPS + ((currSpeed - minSpeed) / (maxSpeed - minSpeed) * (currPlayerInfo.maxFPS - currPlayerInfo.minFPS)));
        }
    }
    void UpdateAnchourPosition()
    {
        currAnchPos = groundAnchour.position;
        // At currSpeed 12 and groundSpeed -1 the anchor moves 11 units per second, 0.176 units in
        // a 0.016 s frame.
        currAnchPos += groundAnchour.right * (((isFinish) ? 0 : groundSpeed) + currSpeed) * Time.deltaTime;
        groundAnchour.position = currAnchPos;
    }
    /// <summary>
    /// Applies the air curves, then handles the landing. The landing block runs only when the new
    /// height falls below the floor, because a grounded racer sitting exactly on the floor does not
    /// satisfy the strict comparison. That covers a fall ending and the floor being raised under
    /// the racer.
    /// </summary>
    void UpdatePosition()
    {
        _localPosition = _transform.localPosition;

        switch (currAirState)
        {
            case AIR_STATE.JUMPING:
                UpdateJump();
			break;
			
			case AIR_STATE.FALLING:
                UpdateFalling();
			break;
        }
        if (_localPosition.y < currBarierHeigth)
        {
            _localPosition.y = currBarierHeigth;
            currAirState = AIR_STATE.GROUNDED;
            // A hole entered in the air is triggered on this landing.
            if (uponTheHole)
            {
                StartCoroutine(FallIntoHole());
                uponTheHole = false;
            }
            // Landing on an obstacle's top notifies it, unless the racer is crashed.
            if (barrierColliderGO != null && currHealthState != HEALTH_STATE.CRASH)
            {
                barrierColliderGO.SendMessage("OnTouchPlayer", this);
                if (caller != null) caller.SendMessage("JUMP_ON", SendMessageOptions.DontRequireReceiver);
            }
            if (playerType == CHARACTER_TYPE.PLAYER)
            {
                groundController.OnFailCollider();
            }
            if (currHealthState != HEALTH_STATE.CRASH)
            {
                // The landing animation and the landing packet depend on nitro. Crashed racers
                // skip all landing effects.
                if (currEngineState == ENGINE_STATE.NITRO)
                {
                    customizeController.playNitro();
                    MultiplayerController.instance.SendLanding(1);
                }
                else
                {
                    customizeController.anim.Stop();
                    customizeController.playRun(itemAnimName);
                    MultiplayerController.instance.SendLanding(0);
                }
				
                playerSound.playRun();
                particles.Play();
            }
            if (isFinish)
            {
                if (currHealthState != HEALTH_STATE.CRASH)
                {
                    customizeController.SwitchStop();
                }
                particles.Stop();
            }
            // One reserved jump is spent per landing, so a jump pressed just before touching down
            // starts immediately.
            if (jumpsReserved > 0)
            {
                jumpsReserved--;
                StartJump();
            }
        }
		// Compares the new height with the one still on the transform before writing it.
		_isLocalDirectionUp = _localPosition.y > _transform.localPosition.y;
		_isLocalDirectionDown = _localPosition.y < _transform.localPosition.y;
        _transform.localPosition = _localPosition;
    }
    void UpdateJump()
    {
        // The curve is sampled at the time before it advances. With JumpHeigth 4 and a curve value
        // of 0.5 the racer sits 2 above the take-off height. A curve value below 0 takes it under
        // the floor, which UpdatePosition treats as the landing.
        float value = (isMegaJump) ? currPlayerInfo.MegajumpCurve.Evaluate(timeSinceJump) * currPlayerInfo.MegajumpHeigth : currPlayerInfo.JumpCurve.Evaluate(timeSinceJump) * currPlayerInfo.JumpHeigth;
		_localPosition.y = heigthOnJump + value;
        timeSinceJump += Time.fixedDeltaTime;
    }
    void UpdateFalling()
    {
        float value = currPlayerInfo.FallCurve.Evaluate(timeSinceJump) * currPlayerInfo.FallValue;
        // The descent per step is the curve value times FallValue times the step, for example 1 ×
        // 20 × 0.02 = 0.4 units.
        _localPosition.y -= value * Time.fixedDeltaTime;
        if (currHealthState == HEALTH_STATE.CRASH)
        {
            // During a crash the fall clone follows the racer's world height while keeping its own
            // X and Z.
            Vector3 fallPos = fallingClone.transform.position;
            fallPos.y = transform.position.y;
            fallingClone.transform.position = fallPos;
        }
        timeSinceJump += Time.fixedDeltaTime;
    }
    void UpdateDetectorNPC()
    {
        // Mathf.Lerp clamps the ratio to 0..1, so at half of maxSpeed the detector sits 5.5 units
        // ahead, and at or above maxSpeed it sits 10 units ahead.
        detectorLocalPos.x = Mathf.Lerp(minColliderDistance, maxColliderDistance, currSpeed / maxSpeed);
        detectorTransform.localPosition = detectorLocalPos;
    }

    /// <summary>
    /// Returns true only when a jump started. That needs the racer to be grounded, not crashed and
    /// not boosting. While the double-jump bonus runs, every jump becomes a mega jump.
    /// </summary>
    public bool StartJump()
    {
        if ((currAirState == AIR_STATE.GROUNDED) && (currHealthState != HEALTH_STATE.CRASH) && (currEngineState != ENGINE_STATE.BOOST))
        {
            if (jumpDoubleTimeLeft > 0)
            {
                StartMegaJump();
                MultiplayerController.instance.SendJump(1);
            }
            else
            {
                currAirState = AIR_STATE.JUMPING;
                isMegaJump = false;
                timeSinceJump = 0;
                heigthOnJump = _localPosition.y;
                _isLocalDirectionUp = true;
                _isLocalDirectionDown = false;
                customizeController.playJump();
                particles.Stop();
                playerSound.StopOne(0);
                playerSound.audioPlay(SoundController.me.jumpSounds[UnityEngine.Random.Range(0, SoundController.me.jumpSounds.Length)], 0);
                if (playerType == CHARACTER_TYPE.PLAYER)
                {
                    MissionsController.me.InvokeEvent(MISSION_EVENT_TYPE.JUMP, 1);
                }
                MultiplayerController.instance.SendJump(0);
            }
            return true;
        }

        else if (_isLocalDirectionDown)
        {
            jumpsReserved = 1;
        }
        return false;
    }

    /// <summary>
    /// No state checks at all, so it also starts in mid-air or after a crash. It is used by the
    /// debug key, the double-jump bonus and the downward barrier bounce.
    /// </summary>
    public void StartMegaJump()
    {
        currAirState = AIR_STATE.JUMPING;
        isMegaJump = true;
        timeSinceJump = 0;
        heigthOnJump = _localPosition.y;
        _isLocalDirectionUp = true;
        _isLocalDirectionDown = false;
        customizeController.playJump();
        playerSound.StopOne(0);
        playerSound.audioPlay(SoundController.me.megaJumpSound, 0);
        particles.Stop();
    }

    /// <summary>
    /// Re-enabling the component resumes Update and FixedUpdate after the Start countdown.
    /// </summary>
    public void StartRace()
    {
        enabled = true;
        customizeController.playRun(itemAnimName);
        playerSound.playRun();
        particles.Play();
    }
    public void StopRace()
    {
        speed = 0;
        // A zero damper keeps currSpeed fixed in UpdateSpeed's lerp, and the zero accelerations
        // keep the target at 0.
        speedDamper = 0;
        acceleration = accelerationMin = 0;
        currSpeed = 0;
    }

    /// <summary>
    /// Sets the floor from a surface height minus the collider bottom offset. A racer already below
    /// the new floor has met the obstacle from the side. Depending on the engine and health state,
    /// that costs strength, crashes the racer, or resets the floor so the racer passes through.
    /// </summary>
    public void ChangeBarrierHeigth(float heigth, GameObject colliderGO)
    {
        barrierColliderGO = colliderGO;
        currBarierHeigth = heigth - _localBottom;
        if (_localPosition.y < currBarierHeigth)
        {
            if (!_isLocalDirectionUp && (playerType == CHARACTER_TYPE.PLAYER))
            {
                groundController.OnFailCollider();
            }
            if (currEngineState == ENGINE_STATE.DEFAULT)
            {
                // Only a racer that is not rising and has NORMAL health takes damage. A rising or
                // invisible racer just gets the floor reset and passes.
                if (!_isLocalDirectionUp && (currHealthState == HEALTH_STATE.NORMAL))
                {
                    if (--currStrong < 0)
                    {
                        StartCoroutine(Crash());
                    }
                    else
                    {
                        // Fraction of strength left. With strong 2 the first hit leaves currStrong
                        // 1, giving (1 + 1) / (2 + 1) ≈ 0.67.
                        float vet = (currStrong + 1) / (currPlayerInfo.strong + 1);
                        strongProgress.ReInit(vet, currPlayerInfo.strong);
                        StartCoroutine(BlinkPers());
                        // Resetting the floor after a survivable hit stops UpdatePosition from
                        // snapping the racer onto the obstacle's top.
                        currBarierHeigth = startBarrierHeigth;
                        MultiplayerController.instance.SendCrashNoFall(vet);
                    }
                    barrierColliderGO.SendMessage("OnTouchPlayer", this);
                    // Layer-17 hits by the local player are counted per tag, and any tag other
                    // than Car or Fence counts as a tractor.
                    if ((playerType == CHARACTER_TYPE.PLAYER) && (colliderGO.layer == 17))
                    {
                        if (colliderGO.CompareTag("Car"))
                        {
                            MissionsController.me.InvokeEvent(MISSION_EVENT_TYPE.CRASH_CAR, 1);
                        }
                        else if (colliderGO.CompareTag("Fence"))
                        {
                            MissionsController.me.InvokeEvent(MISSION_EVENT_TYPE.CRASH_FENCE, 1);
                            if (caller != null) caller.SendMessage("CRASH_FENCE", SendMessageOptions.DontRequireReceiver);
                        }
                        else
                        {
                            MissionsController.me.InvokeEvent(MISSION_EVENT_TYPE.CRASH_TRACTOR, 1);
                            if (caller != null) caller.SendMessage("CRASH_TRACTOR", SendMessageOptions.DontRequireReceiver);
                        }
                        MissionsController.me.InvokeEvent(MISSION_EVENT_TYPE.CRASH, 1);
                    }
                }
                else
                {
                    currBarierHeigth = startBarrierHeigth;
                }
            }
            else
            {
                // Boosting or nitro racers smash through: the floor is reset and the obstacle is
                // still notified.
                currBarierHeigth = startBarrierHeigth;
                barrierColliderGO.SendMessage("OnTouchPlayer", this);
            }
        }
    }

    public void SetHoleStatus(bool on, GameObject holeGO = null)
    {
        // FallIntoHole and EatByCrocodile notify this object when they start. Passing false clears
        // both it and the pending flag.
        holeColliderGO = holeGO;
        // A hole entered in the air waits for the landing; FallIntoHole clears the flag once the
        // fall starts.
        uponTheHole = on;
        if (on)
        {
            StartCoroutine(FallIntoHole());
        }
    }

    /// <summary>
    /// Leaving every surface drops the floor back to its start. A grounded racer left above it
    /// starts falling from curve time 0, and any queued jumps are discarded.
    /// </summary>
    public void OnExitFromAllColliders()
    {
        currBarierHeigth = startBarrierHeigth;
        barrierColliderGO = null;
        if ((currAirState == AIR_STATE.GROUNDED) && (_localPosition.y > currBarierHeigth))
        {
            currAirState = AIR_STATE.FALLING;
            timeSinceJump = 0;
        }
        jumpsReserved = 0;
    }

    /// <summary>
    /// An NPC reacts only when Decide passes. Obstacles and holes queue an extra jump when one
    /// cannot start now, so the queue grows by one per missed obstacle. A ground-layer barrier is
    /// handled only while grounded.
    /// </summary>
    public void OnEnterBarrierNPC(int layer)
    {
        if (Decide())
        {
            switch (layer)
            {
                case 10: // NPC
                    StartJump();
                    break;

                case 17:// enemy
                case 24:// snap
                case 25:// snap
                    if (!StartJump())
                    {
                        jumpsReserved++;
                    }
                    break;

                case 11: // Boost
                    TryBoost();
                    break;

                case 19: // Ground
                    if ((currAirState == AIR_STATE.GROUNDED) && (!StartJump()))
                    {
						jumpsReserved++;
                    }
                    break;

                case 21: // Hole
                    if (!StartJump())
                    {
						jumpsReserved++;
                    }
                    break;
            }
        }
    }

    public void TryBoost()
    {
        if ((currEngineState == ENGINE_STATE.DEFAULT) && (currHealthState != HEALTH_STATE.CRASH))
        {
            RaycastHit hit;
            // The mask 1 << 11 limits the ray to layer 11, the layer handled as Boost in
            // OnTriggerEnter, cast from the anchor along its forward direction.
            bool isFind = Physics.Raycast(new Ray(groundAnchour.position, groundAnchour.right), out hit, boostDistanceRay, 1 << 11);
            if (isFind)
            {
				savedSpeed = speed;
				speed *= boostSpeedMult;
				StartCoroutine(Boost());
				currEngineState = ENGINE_STATE.BOOST;
            }
        }
    }

    public void TryNitro()
    {
        // Needs stored nitro time, the default engine state and a racer that is not crashed.
        // Update then counts the time down and restores maxSpeed when it runs out.
        if ((currEngineState == ENGINE_STATE.DEFAULT) && (nitroTimeLeft > 0) && (currHealthState != HEALTH_STATE.CRASH))
        {
            customizeController.playNitro();
            speed = maxSpeed * nitroSpeedMult;
            trail.enabled = true;
            trail.time = 1;
            currEngineState = ENGINE_STATE.NITRO;
            playerSound.audioPlay(SoundController.me.nitroSound, 2);
            MultiplayerController.instance.SendNitro(nitroTimeLeft);
        }
    }

    /// <summary>
    /// Catch checks every condition itself, so this can be called at any time.
    /// </summary>
    public void TryCatch()
    {
        StartCoroutine(Catch());
    }

    /// <summary>
    /// Throw does not check for a carried animal. With an empty name no prefab matches, so only the
    /// animation and sound play.
    /// </summary>
    public void TryThrow()
    {
        if (currEngineState == ENGINE_STATE.DEFAULT)
        {
            StartCoroutine(Throw());
        }
    }

    /// <summary>
    /// Opens or closes the catch window for a given object. An NPC that passes Decide tries to
    /// catch at once.
    /// </summary>
    public void ChangeMiniGameStatus(bool isOn, GameObject obj)
    {
        canCatch = isOn;
        capturedItemGO = (isOn) ? obj : null;
        if ((playerType == CHARACTER_TYPE.NPC) && (Decide()))
        {
            TryCatch();
        }
    }

    public void HitFromBird()
    {
        // In the default engine state a bird hit starts a fall from the current height and drops
        // the target to minSpeed. The local player's missions count the hit even when nitro or
        // boost prevents the fall.
        if (currEngineState == ENGINE_STATE.DEFAULT)
        {
            currAirState = AIR_STATE.FALLING;
            timeSinceJump = 0;
            speed = minSpeed;
        }
        if (playerType == CHARACTER_TYPE.PLAYER)
        {
            MissionsController.me.InvokeEvent(MISSION_EVENT_TYPE.CRASH_BIRD, 1);
            MissionsController.me.InvokeEvent(MISSION_EVENT_TYPE.CRASH, 1);
        }
    }

    /// <summary>
    /// Returns true when the hit caused a crash. Any remaining protector time blocks it and plays
    /// the protected sound instead.
    /// </summary>
    public bool HitFromChiken()
    {
        if (chikenProtectorTimeLeft <= 0)
        {
            playerSound.audioPlay(SoundController.me.hitFromChikenSound, 1);
            StartCoroutine(Crash());
            return true;
        }
        else
        {
            playerSound.audioPlay(SoundController.me.hitFromChikenWithProt, 1);
            return false;
        }
    }

    public void GiveAnimalItem(string itemName)
    {
        // Ignored while something is already carried, for remote racers and while crashed.
        if ((string.IsNullOrEmpty(itemAnimName)) && (playerType != CHARACTER_TYPE.NETWORK) && (currHealthState != HEALTH_STATE.CRASH))
        {
            itemAnimName = itemName;
            capturedItemGO = null;
            customizeController.SwitchRun(itemAnimName);
            if (currEngineState == ENGINE_STATE.NITRO)
            {
                customizeController.playNitro();
            }

            if (playerType == CHARACTER_TYPE.PLAYER)
            {
                GameMenu_Controller.me.btn_Chiken.ForEach(go =>
                {
                    // Only the menu button whose name matches the carried animal stays active.
                    go.SetActiveRecursively(go.name == "Button_" + itemAnimName);
                });
            }

            if (playerType == CHARACTER_TYPE.PLAYER)
            {
                // An unrecognised name still reports the chicken event, and sends no catch packet.
                MISSION_EVENT_TYPE et = MISSION_EVENT_TYPE.CATCH_CHICKEN;
                switch (itemAnimName)
                {
                    case "Chicken":
                        et = MISSION_EVENT_TYPE.CATCH_CHICKEN;
                        MultiplayerController.instance.SendAnimalCatch(0, 0);
                        break;

                    case "Mole":
                        et = MISSION_EVENT_TYPE.CATCH_MOLE;
                        MultiplayerController.instance.SendAnimalCatch(1, 0);
                        break;

                    case "Monkey":
                        et = MISSION_EVENT_TYPE.CATCH_MONKEY;
                        MultiplayerController.instance.SendAnimalCatch(2, 0);
                        break;

                    case "Pigmey":
                        et = MISSION_EVENT_TYPE.CATCH_PIGMEY;
                        MultiplayerController.instance.SendAnimalCatch(3, 0);
                        break;
                }
                MissionsController.me.InvokeEvent(et, 1);
            }
        }
    }
    /// <summary>
    /// Debug helper used by the T and Y keys.
    /// </summary>
    public void GiveAnimalAndTrowThem()
    {
        GiveAnimalItem("Chicken");
        TryThrow();
    }

    bool Decide()
    {
        // With chance 1 and an intelligence of 0.6 the NPC acts. A chance of 0 never passes unless
        // the intelligence is negative.
        return chance > _intelligence;
    }

    public void SendCaller(GameObject gg)
    {
        caller = gg;
    }

    // ------------------------------------------ Coroutines

    IEnumerator CheckAngleZ()
    {
        while (true)
        {
            yield return new WaitForSeconds(angleUpdateInterval);
            RaycastHit hit;
            // Samples the ground 5 units ahead of the anchor with a 5-unit downward ray on layer
            // 13. Only normals within 10 degrees of straight up are accepted, so steeper hits and
            // misses keep the previous target rotation.
            if (Physics.Raycast(new Ray(groundAnchour.TransformPoint(5, 0, 0), -groundAnchour.up), out hit, 5, 1 << 13) && (Vector3.Angle(Vector3.up, hit.normal) <= 10))
            {
                groundRotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
			}
        }
    }

    /// <summary>
    /// Every 0.6 s it recomputes the NPC's chance from its X distance to the real player, where
    /// negative means behind. Past the rear limit the chance is 1 and nitro is tried. Between the
    /// limits the chance is random in 0.3..1, and ahead of the front limit it is 0. The loop ends
    /// once the finish is reached.
    /// </summary>
    IEnumerator UpdateChance()
    {
        while (true)
        {
            yield return new WaitForSeconds(chanceChangeTime);
            if (isFinish) break;
            float dist = currAnchPos.x - realPlayerController.currAnchPos.x;
            if (dist < _maxRearChanceDistance)
            {
                // A racer at least 8 units behind that carries an animal throws it when a draw in
                // 0.3..1 exceeds 0.5, which happens about 5 times in 7.
                if (UnityEngine.Random.Range(0.3f, 1) > 0.5f && !String.IsNullOrEmpty(itemAnimName) && dist <= -8)
                {
                    TryThrow();
                }
                chance = 1;
                TryNitro();
            }
            else if (dist < _maxFrontChanceDistance)
            {
                chance = UnityEngine.Random.Range(0.3f, 1);
            }
            else
            {
                chance = 0;
            }
        }
    }

    IEnumerator Boost()
    {
        // The boost animation blends in, and after boostTime the pre-boost target returns unless a
        // crash zeroed it meanwhile. The engine state goes back to default in both cases.
        customizeController.anim.Blend("Boost", 10);
        yield return new WaitForSeconds(boostTime);
        if (currHealthState != HEALTH_STATE.CRASH)
        {
            speed = savedSpeed;
        }
        currEngineState = ENGINE_STATE.DEFAULT;
    }
	
    IEnumerator Crash()
    {
        // Phase one shows the crash on the fall clone for 2.5 s while speeds and accelerations are
        // zero and the racer falls from the starting floor. Unless the finish was reached
        // meanwhile, the clone is parked again. After 0.1 s the racer is INVISIBLE with its values
        // restored, blinks for 2 s, and returns to NORMAL.
        if (!isFinish || !enabled)
        {
            // A crash cancels any running nitro and its remaining time.
            if (currEngineState == ENGINE_STATE.NITRO)
            {
                currEngineState = ENGINE_STATE.DEFAULT;
                nitroTimeLeft = 0;
                trail.enabled = false;
            }
            currHealthState = HEALTH_STATE.CRASH;
            currBarierHeigth = startBarrierHeigth;
            timeSinceJump = 0;
            speedDamper = fallDamper;
            speed = 0;
            accelerationMin = acceleration = 0;
            currAirState = AIR_STATE.FALLING;
            fallingClone.transform.position = transform.position;
            var ba = fallingClone.GetComponent<SmoothMoves.BoneAnimation>();
            customizeController.playCrash(ba);
            particles.Stop();
            itemAnimName = string.Empty;
            canCatch = false;
            if (playerType == CHARACTER_TYPE.PLAYER)
            {
                playerSound.StopOne(0);
                GameMenu_Controller.me.btn_Nitro.SetActiveRecursively(false);
                foreach (GameObject go in GameMenu_Controller.me.btn_Chiken)
                {
                    go.SetActiveRecursively(false);
                }
                LevelStartupCounter.me.ResetNonCrachRun();
                strongProgress.gameObject.SetActiveRecursively(false);
            }
            MultiplayerController.instance.SendCrashWithState(0);
            // Each phase change is reported with state 0 or 1, which remote copies replay through
            // SimpleCrash.
            yield return new WaitForSeconds(2.5f);
            if (!isFinish)
            {
                customizeController.playAfterFall();
                fallingClone.transform.position = transform.position + new Vector3(0, -1000, 0);
                MultiplayerController.instance.SendCrashWithState(1);
                yield return new WaitForSeconds(0.1f);
                currHealthState = HEALTH_STATE.INVISIBLE;
                playerSound.playRun();
                particles.Play();
                acceleration = currPlayerInfo.acceleration;
                accelerationMin = currPlayerInfo.accelerationMin;
                speedDamper = defaultDamper;
                currStrong = currPlayerInfo.strong;
                // Blink is started by name so that StopCoroutine with the same string can stop it.
                // Blink(true) afterwards makes sure the racer ends visible.
                StartCoroutine("Blink");
                yield return new WaitForSeconds(2);
                StopCoroutine("Blink");
                customizeController.Blink(true);
                currHealthState = HEALTH_STATE.NORMAL;
                if ((playerType == CHARACTER_TYPE.PLAYER) && (nitroTimeLeft > 0))
                {
                    GameMenu_Controller.me.btn_Nitro.SetActiveRecursively(true);
                }
            }
        }
    }

    public IEnumerator FallIntoHole()
    {
        // Only a grounded racer without nitro, before the finish, falls in, so nitro carries a
        // racer over holes. Unlike Crash, the racer is not put into FALLING, the real mesh is
        // hidden while the clone plays the fire animation, and the first phase lasts 1 s.
        if (!isFinish && (currAirState == AIR_STATE.GROUNDED) && (currEngineState != ENGINE_STATE.NITRO))
        {
            uponTheHole = false;
            if (holeColliderGO != null)
            {
                holeColliderGO.SendMessage("OnPlayerTouch");
            }
            currHealthState = HEALTH_STATE.CRASH;
            currBarierHeigth = startBarrierHeigth;
            // 1.5 times fallDamper is 0.075, so currSpeed decays a little faster than in a plain
            // crash.
            speedDamper = fallDamper * 1.5F;
            speed = 0;
            accelerationMin = acceleration = 0;
            fallingClone.transform.position = transform.position;
            var ba = fallingClone.GetComponent<SmoothMoves.BoneAnimation>();
            customizeController.playFire(ba);
            skinnedMR.enabled = false;
            playerSound.audioPlay(SoundController.me.playerOnFire, 2);
            particles.Stop();
            itemAnimName = string.Empty;
            canCatch = false;
            if (playerType == CHARACTER_TYPE.PLAYER)
            {
                playerSound.StopOne(0);
                GameMenu_Controller.me.btn_Nitro.SetActiveRecursively(false);
                foreach (GameObject go in GameMenu_Controller.me.btn_Chiken)
                {
                    go.SetActiveRecursively(false);
                }
                LevelStartupCounter.me.ResetNonCrachRun();
                MissionsController.me.InvokeEvent(MISSION_EVENT_TYPE.FIRED_IN_HOLE, 1);
                MissionsController.me.InvokeEvent(MISSION_EVENT_TYPE.CRASH, 1);
            }
            MultiplayerController.instance.SendFallIntoHoleWithState(0);
            yield return new WaitForSeconds(1);
            customizeController.playAfterFall();
            particles.Play();
            MultiplayerController.instance.SendFallIntoHoleWithState(1);
            yield return new WaitForSeconds(0.1f);
            currHealthState = HEALTH_STATE.INVISIBLE;
            playerSound.playRun();
            
            acceleration = currPlayerInfo.acceleration;
            accelerationMin = currPlayerInfo.accelerationMin;
            speedDamper = defaultDamper;
            currStrong = currPlayerInfo.strong;
            skinnedMR.enabled = true;
            StartCoroutine("Blink");
            yield return new WaitForSeconds(2);
            StopCoroutine("Blink");
            customizeController.Blink(true);
            currHealthState = HEALTH_STATE.NORMAL;
            if ((playerType == CHARACTER_TYPE.PLAYER) && (nitroTimeLeft > 0))
            {
                GameMenu_Controller.me.btn_Nitro.SetActiveRecursively(true);
            }
        }
    }
    public IEnumerator EatByCrocodile()
    {
        // Same sequence as FallIntoHole, with the crocodile animation and sound. It is skipped for
        // remote racers and does not touch the pending-hole flag.
        if (!isFinish && (currAirState == AIR_STATE.GROUNDED) && (currEngineState != ENGINE_STATE.NITRO) && (playerType != CHARACTER_TYPE.NETWORK))
        {
            if (holeColliderGO != null)
            {
                holeColliderGO.SendMessage("OnPlayerTouch");
            }
            currHealthState = HEALTH_STATE.CRASH;
            currBarierHeigth = startBarrierHeigth;
            speedDamper = fallDamper * 1.5F;
            speed = 0;
            accelerationMin = acceleration = 0;
            fallingClone.transform.position = transform.position;
            var ba = fallingClone.GetComponent<SmoothMoves.BoneAnimation>();
            customizeController.playCroco(ba);
            skinnedMR.enabled = false;
            playerSound.audioPlay(SoundController.me.crocoHamham, 2);
            particles.Stop();
            itemAnimName = string.Empty;
            canCatch = false;
            if (playerType == CHARACTER_TYPE.PLAYER)
            {
                playerSound.StopOne(0);
                GameMenu_Controller.me.btn_Nitro.SetActiveRecursively(false);
                foreach (GameObject go in GameMenu_Controller.me.btn_Chiken)
                {
                    go.SetActiveRecursively(false);
                }
                LevelStartupCounter.me.ResetNonCrachRun();
                MissionsController.me.InvokeEvent(MISSION_EVENT_TYPE.EATED_BY_CROCO, 1);
                MissionsController.me.InvokeEvent(MISSION_EVENT_TYPE.CRASH, 1);
            }
            MultiplayerController.instance.SendEatByCrocodileWithState(0);
            yield return new WaitForSeconds(1);
            customizeController.playAfterFall();
            particles.Play();
            MultiplayerController.instance.SendEatByCrocodileWithState(1);
            yield return new WaitForSeconds(0.1f);
            currHealthState = HEALTH_STATE.INVISIBLE;
            playerSound.playRun();

            acceleration = currPlayerInfo.acceleration;
            accelerationMin = currPlayerInfo.accelerationMin;
            speedDamper = defaultDamper;
            currStrong = currPlayerInfo.strong;
            skinnedMR.enabled = true;
            StartCoroutine("Blink");
            yield return new WaitForSeconds(2);
            StopCoroutine("Blink");
            customizeController.Blink(true);
            currHealthState = HEALTH_STATE.NORMAL;
            if ((playerType == CHARACTER_TYPE.PLAYER) && (nitroTimeLeft > 0))
            {
                GameMenu_Controller.me.btn_Nitro.SetActiveRecursively(true);
            }
        }
    }

    IEnumerator Blink()
    {
        // Starts hidden and toggles every 0.2 s until stopped by name. It never ends by itself.
        bool visible = false;
        while (true)
        {
            yield return new WaitForSeconds(0.2f);
            customizeController.Blink(visible);
            visible = !visible;
        }
    }

    IEnumerator Catch()
    {
		// A catch needs a grounded, uncrashed racer with empty hands. An open window with a target
		// gives a real catch, and any other case plays the empty catch animation.
		if (currAirState == AIR_STATE.GROUNDED && currHealthState != HEALTH_STATE.CRASH && String.IsNullOrEmpty(itemAnimName)) {
			if (canCatch && capturedItemGO != null) {
				if (caller != null) caller.SendMessage("CATCH_CHICKEN", SendMessageOptions.DontRequireReceiver);
				// The target's name is split on underscores: the first part is the animal, and for
				// chickens and monkeys the optional second part is sent as the unique index.
				// "Monkey_7" gives "Monkey" and 7.
				var parameters = capturedItemGO.name.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
				itemAnimName = parameters[0];
				customizeController.playCatch (true, itemAnimName);
				playerSound.audioPlay (SoundController.me.catchSounds [UnityEngine.Random.Range (0, SoundController.me.catchSounds.Length)], 2);
				if (currEngineState == ENGINE_STATE.NITRO) {
					customizeController.playNitro ();
				}

				// The target is told to release, then dropped, so a second press cannot catch it
				// again.
				capturedItemGO.SendMessage ("ReleaseAll", SendMessageOptions.DontRequireReceiver);
				capturedItemGO = null;
	            if (playerType == CHARACTER_TYPE.PLAYER)
	            {
	                GameMenu_Controller.me.btn_Chiken.ForEach(go =>
	                {
	                    go.SetActiveRecursively(go.name == "Button_" + itemAnimName);
	                });
	            }
	            if (playerType == CHARACTER_TYPE.PLAYER)
	            {
	                MISSION_EVENT_TYPE et = MISSION_EVENT_TYPE.CATCH_CHICKEN;
	                switch (itemAnimName)
	                {
	                    case "Chicken":
	                        et = MISSION_EVENT_TYPE.CATCH_CHICKEN;
							MultiplayerController.instance.SendAnimalCatch ((byte)0, parameters.Length > 1 ? byte.Parse (parameters [1]) : (byte)0);
	                        break;

	                    case "Mole":
	                        et = MISSION_EVENT_TYPE.CATCH_MOLE;
							MultiplayerController.instance.SendAnimalCatch (1, 0);
	                        break;

	                    case "Monkey":
	                        et = MISSION_EVENT_TYPE.CATCH_MONKEY;
							MultiplayerController.instance.SendAnimalCatch ((byte)2, parameters.Length > 1 ? byte.Parse (parameters [1]) : (byte)0);
	                        break;

	                    case "Pigmey":
	                        et = MISSION_EVENT_TYPE.CATCH_PIGMEY;
							MultiplayerController.instance.SendAnimalCatch (3, 0);
	                        break;
	                }
	                MissionsController.me.InvokeEvent(et, 1);
	            }
			} else {
				customizeController.playCatch(false, string.Empty);
			}
        }
        // Keeps the method a coroutine when no branch yields.
        yield return null;
    }

    IEnumerator Throw()
    {
        // The animation and sound play first, and the object is spawned 0.1 s later.
        customizeController.playThrow(itemAnimName);
        playerSound.audioPlay(SoundController.me.throwSounds[UnityEngine.Random.Range(0, SoundController.me.throwSounds.Length)], 2);
        yield return new WaitForSeconds(0.1f);

        if (playerType == CHARACTER_TYPE.PLAYER)
        {
            foreach (GameObject go in GameMenu_Controller.me.btn_Chiken)
            {
                go.SetActiveRecursively(false);
            }
        }

        Transform spawnT = customizeController.anim.GetBoneTransform("AnimalHead");
        // The carried name is copied and cleared before spawning, so a new catch is possible at
        // once while the spawn still knows what was thrown.
        GameObject prefToThrow = throwObjPrefs.FirstOrDefault(go => go.name == itemAnimName);
        string tempName = itemAnimName;
        itemAnimName = string.Empty;
        if (prefToThrow != null)
        {
			GameObject iAnch = Instantiate (prefToThrow, currAnchPos, Quaternion.identity) as GameObject;
			ItemLaunchController ilc = iAnch.GetComponentInChildren<ItemLaunchController>();
			// The launcher starts at the head bone moved 1 unit along +Z, because subtracting (0,
			// 0, -1) adds 1.
			ilc.transform.position = spawnT.position - new Vector3 (0, 0, -1);
			// Mole and pigmey are launched in low mode.
			ilc.isLowMode = (tempName == "Mole" || tempName == "Pigmey");
			ilc.ownerPC = this;
			ilc.isPlayerEqualOwner = playerType == CHARACTER_TYPE.PLAYER;
			if (MultiplayerController.instance.phase == NETWORKPHASE.IN_GAME) {
                // In an online game each thrown object gets an integer from 5000 to 9999 appended
                // to its name, which SimpleThrow and OnAnimalCatch reuse to build matching names
                // on the other side.
                ilc.uniqueNumber = UnityEngine.Random.Range(5000, 10000);
				ilc.gameObject.name += "_" + ilc.uniqueNumber;
			}
            // The animal index uses the same 0 to 3 mapping as the catch packets.
            byte n = 0;
            switch (tempName)
            {
                case "Chicken":
                    n = 0;
                    break;
                case "Mole":
                    n = 1;
                    break;
                case "Monkey":
                    n = 2;
                    break;
                case "Pigmey":
                    n = 3;
                    break;
            }
			// The throw is sent only when a prefab matched the carried name.
			MultiplayerController.instance.SendAnimalThrow (spawnT.position, currAnchPos, n, ilc.uniqueNumber);
        }
    }

    IEnumerator BlinkItem(Renderer render)
    {
        // The pickup's renderer returns after 0.2 s.
        yield return new WaitForSeconds(0.2f);
        render.enabled = true;
    }
    IEnumerator BlinkPers()
    {
        // Tints the mesh red for half a second after a survivable hit.
        customizeController.anim.SetMeshColor(Color.red);
        yield return new WaitForSeconds(0.5f);
        customizeController.anim.SetMeshColor(Color.white);
    }

    IEnumerator DelayGiveChicken(string itemName)
    {
        // Gives the item only if the racer still has empty hands and is not crashed after the
        // delay, since GiveAnimalItem checks both.
        yield return new WaitForSeconds(0.5f);
        GiveAnimalItem(itemName);
    }

    IEnumerator Finish()
    {
        // isFinish is set right away, so UpdateSpeed starts damping at once. The result screen
        // follows 1.8 s later, only for the local player.
        isFinish = true;
        yield return new WaitForSeconds(0.8f);
        particles.Stop();
        yield return new WaitForSeconds(1);
        if (playerType == CHARACTER_TYPE.PLAYER)
        {
            playerSound.MuteAll(true);

            // An online game always shows the multiplayer end screen. Offline, the leader flag
            // chooses between win and lose, and each case logs an event named with the loaded
            // level.
            if (MultiplayerController.instance.phase == NETWORKPHASE.IN_GAME)
            {
                FlurryBindingUniversal.logEvent("EndMultiplayer_" + Application.loadedLevelName, false);
                Debug.Log("STOP MULTIPLAYER");
                GameMenu_Controller.me.iWinMultiplayer();
            }
            else if (isLider)
            {
                FlurryBindingUniversal.logEvent("EndRaceWin_" + Application.loadedLevelName, false);
                GameMenu_Controller.me.iWin();
            }
            else
            {
                FlurryBindingUniversal.logEvent("EndRaceLose_" + Application.loadedLevelName, false);
                GameMenu_Controller.me.iLose();
            }
        }
    }

    //NET METHODS

    public void ReseiveNewData(float sp, float nX)
    {
        // The correction speed closes a quarter of the gap per packet interval. If the remote
        // racer is 2 units ahead and packets arrive 0.2 s apart, the extra speed is 2 / 0.2 / 4 =
        // 2.5 units per second. Before any earlier packet the gap is measured from time 0. After
        // the finish the correction is 0.
        deltaPackadge = Time.time - lastPackadgeTime;
        lastPackadgeTime = Time.time;
        currSpeed = sp;
        if (!isFinish)
        {
            float delt = nX - currAnchPos.x;
            if (deltaPackadge > 0)
            {
                correctorSpeed = delt / deltaPackadge / 4;
            }
            else
            {
                correctorSpeed = 0;
            }
        }
        else correctorSpeed = 0;
    }

    void UpdateAnchourPosWithPredict()
    {
        currAnchPos = groundAnchour.position;
        // The remote anchor advances by the reported speed plus the correction. There is no slope
        // term, because the sender already added its slope speed to the sent value.
        currAnchPos += groundAnchour.right * (currSpeed + correctorSpeed) * Time.deltaTime;
        groundAnchour.position = currAnchPos;
    }

    void UpdatePositionSimple()
    {
        // Same curves as UpdatePosition, on frame time, but a landing only clamps to the floor.
        // Landing effects arrive separately through GoodLanding.
        _localPosition = _transform.localPosition;

        switch (currAirState)
        {
            case AIR_STATE.JUMPING:
                float value = (isMegaJump) ? currPlayerInfo.MegajumpCurve.Evaluate(timeSinceJump) * currPlayerInfo.MegajumpHeigth : currPlayerInfo.JumpCurve.Evaluate(timeSinceJump) * currPlayerInfo.JumpHeigth;
                _localPosition.y = heigthOnJump + value;
                timeSinceJump += Time.deltaTime;
                break;

            case AIR_STATE.FALLING:
                value = currPlayerInfo.FallCurve.Evaluate(timeSinceJump) * currPlayerInfo.FallValue;
                // Like jumps, falls advance by frame time here, as this runs in Update.
                _localPosition.y -= value * Time.deltaTime;
                if (currHealthState == HEALTH_STATE.CRASH)
                {
                    Vector3 fallPos = fallingClone.transform.position;
                    fallPos.y = transform.position.y;
                    fallingClone.transform.position = fallPos;
                }
                timeSinceJump += Time.deltaTime;
                break;
        }
        if (_localPosition.y < currBarierHeigth)
        {
            _localPosition.y = currBarierHeigth;
            currAirState = AIR_STATE.GROUNDED;
        }
        _transform.localPosition = _localPosition;
    }

    /// <summary>
    /// Starts a remote jump. Any non-zero flag selects the mega jump curve and sound.
    /// </summary>
    public void StartNetworkJump(byte isMega)
    {
        currAirState = AIR_STATE.JUMPING;
        isMegaJump = !(isMega == 0);
        timeSinceJump = 0;
        heigthOnJump = _localPosition.y;
        _isLocalDirectionUp = true;
        _isLocalDirectionDown = false;
        customizeController.playJump();
        particles.Stop();
        playerSound.audioPlay((isMega == 0) ? SoundController.me.jumpSounds[UnityEngine.Random.Range(0, SoundController.me.jumpSounds.Length)] : SoundController.me.megaJumpSound, 0);
    }

    /// <summary>
    /// Replays the sender's landing effects. The flag chooses the nitro animation or the run
    /// animation.
    /// </summary>
    public void GoodLanding(bool nitroEnabled)
    {
        if (nitroEnabled)
        {
            customizeController.playNitro();
        }
        else
        {
            customizeController.anim.Stop();
            customizeController.playRun(itemAnimName);
        }

        playerSound.playRun();
        particles.Play();
    }

    /// <summary>
    /// Starts nitro for a remote racer with the reported time left. The target speed is not
    /// changed, and the shared countdown in Update ends it.
    /// </summary>
    public void OnNitroEnable(float nitroTL)
    {
        nitroTimeLeft = nitroTL;
        customizeController.playNitro();
        trail.enabled = true;
        trail.time = 1;
        currEngineState = ENGINE_STATE.NITRO;
        playerSound.audioPlay(SoundController.me.nitroSound, 2);
    }

    public void OnShieldEnable(float shieldTL)
    {
        // Sets both the full length and the time left to the received value, so the icon fraction
        // starts at 1 and UpdateBonus hides the shield at expiry.
        chikenProtectorTime = chikenProtectorTimeLeft = shieldTL;
        shield.active = true;
    }

    /// <summary>
    /// Maps the received index to an animal name. For chickens and monkeys, the caught object is
    /// looked up by name plus unique index and released, and if nothing has that name the release
    /// is skipped.
    /// </summary>
    public void OnAnimalCatch(byte anIndex, byte anUniqIndex)
    {
        switch (anIndex)
        {
            case 0:
                itemAnimName = "Chicken";
                GameObject cc = GameObject.Find(itemAnimName + "_" + anUniqIndex);
                if (cc != null)
                    cc.SendMessage("ReleaseAll", SendMessageOptions.DontRequireReceiver);
                break;

            case 1:
                itemAnimName = "Mole";
                break;

            case 2:
                itemAnimName = "Monkey";
                cc = GameObject.Find(itemAnimName + "_" + anUniqIndex);
                if (cc != null)
                    cc.SendMessage("ReleaseAll", SendMessageOptions.DontRequireReceiver);
                break;

            case 3:
                itemAnimName = "Pigmey";
                break;
        }
        customizeController.playCatch(true, itemAnimName);
        playerSound.audioPlay(SoundController.me.catchSounds[UnityEngine.Random.Range(0, SoundController.me.catchSounds.Length)], 2);
        if (currEngineState == ENGINE_STATE.NITRO)
        {
            customizeController.playNitro();
        }
    }

    /// <summary>
    /// Replays a remote crash by code: 0 applies the first-phase crash state and animation, 1
    /// starts the respawn sequence.
    /// </summary>
    public void SimpleCrash(byte crashCode)
    {        
        switch (crashCode)
        {
            case 0://апутованный
                if (currEngineState == ENGINE_STATE.NITRO)
                {
                    currEngineState = ENGINE_STATE.DEFAULT;
                    nitroTimeLeft = 0;
                    trail.enabled = false;
                }
                currHealthState = HEALTH_STATE.CRASH;
                currBarierHeigth = startBarrierHeigth;
                timeSinceJump = 0;
                speedDamper = fallDamper;
                speed = 0;
                accelerationMin = acceleration = 0;
                currAirState = AIR_STATE.FALLING;
                fallingClone.transform.position = transform.position;
                var ba = fallingClone.GetComponent<SmoothMoves.BoneAnimation>();
                customizeController.playCrash(ba);
                particles.Stop();
                itemAnimName = string.Empty;
                playerSound.StopOne(0);
                break;

            case 1://респавнер
                StartCoroutine(SimpleCrashSpawner());
                break;
        }   
    }

    /// <summary>
    /// Remote respawn: the clone is parked again and the racer blinks for 2 s, then is left
    /// visible.
    /// </summary>
    IEnumerator SimpleCrashSpawner()
    {
        customizeController.playAfterFall();
        fallingClone.transform.position = transform.position + new Vector3(0, -1000, 0);
        yield return new WaitForSeconds(0.1f);
        playerSound.playRun();
        particles.Play();
        StartCoroutine("Blink");
        yield return new WaitForSeconds(2);
        StopCoroutine("Blink");
        customizeController.Blink(true);
    }

    /// <summary>
    /// Replays a remote throw: maps the index to an animal, spawns its prefab at the reported
    /// anchor and head positions, and stores the sender's code and the object's unique number. The
    /// object is named like the thrower names it, so later lookups match. The carried name is
    /// cleared afterwards.
    /// </summary>
    public void SimpleThrow(Vector3 spawnP, Vector3 anPos, byte anIndex, int anCode, int ownerNetCode)
    {
        switch (anIndex)
        {
            case 0:
                itemAnimName = "Chicken";
                break;

            case 1:
                itemAnimName = "Mole";
                break;

            case 2:
                itemAnimName = "Monkey";
                break;

            case 3:
                itemAnimName = "Pigmey";
                break;
        }

        customizeController.playThrow(itemAnimName);
        playerSound.audioPlay(SoundController.me.throwSounds[UnityEngine.Random.Range(0, SoundController.me.throwSounds.Length)], 2);
        //для локального объекта ставим галку о том что пакет уже получили, т.к. он уже есть в локальном пакете, ставим также кодовый номер игрока, который бросил его по сети
        GameObject prefToThrow = throwObjPrefs.FirstOrDefault(go => go.name == itemAnimName);
        if (prefToThrow != null)
        {
            GameObject iAnch = Instantiate(prefToThrow, anPos, Quaternion.identity) as GameObject;
            ItemLaunchController ilc = iAnch.GetComponentInChildren<ItemLaunchController>();
            ilc.transform.position = spawnP - new Vector3(0, 0, -1);
            ilc.isLowMode = (itemAnimName == "Mole" || itemAnimName == "Pigmey");
            ilc.ownerPC = this;
            ilc.isPlayerEqualOwner = playerType == CHARACTER_TYPE.PLAYER;
            ilc.netwOwnerNumber = ownerNetCode;
            ilc.uniqueNumber = anCode;
            ilc.gameObject.name = itemAnimName + "_" + anCode;
        }
        itemAnimName = string.Empty;     
    }

    /// <summary>
    /// Replays a survivable remote hit with the reported strength fraction and step count, plus the
    /// red tint.
    /// </summary>
    public void SimplaCrashNoFall(float va, int steps)
    {
        strongProgress.ReInit(va, steps);
        StartCoroutine(BlinkPers());
    }

    /// <summary>
    /// Code 0 plays the crocodile animation on the clone and hides the racer, and code 1 runs the
    /// shared respawn.
    /// </summary>
    public void SimpleEat(byte crashCode)
    {
        switch (crashCode)
        {
            case 0://апутованный
                fallingClone.transform.position = transform.position;
                var ba = fallingClone.GetComponent<SmoothMoves.BoneAnimation>();
                customizeController.playCroco(ba);
                particles.Stop();
                itemAnimName = string.Empty;
                customizeController.Blink(false);               
                playerSound.audioPlay(SoundController.me.crocoHamham, 2);
                break;

            case 1://респавнер
                StartCoroutine(SimpleRespawn());
                break;
        }   
    }

    /// <summary>
    /// Code 0 plays the fire animation on the clone and hides the racer, and code 1 runs the shared
    /// respawn.
    /// </summary>
    public void SimpleFallInHole(byte crashCode)
    {
        switch (crashCode)
        {
            case 0://апутованный
                fallingClone.transform.position = transform.position;
                var ba = fallingClone.GetComponent<SmoothMoves.BoneAnimation>();
                customizeController.playFire(ba);
                customizeController.Blink(false);
                playerSound.audioPlay(SoundController.me.playerOnFire, 2);
                particles.Stop();
                break;

            case 1://респавнер
                StartCoroutine(SimpleRespawn());
                break;
        }  
    }

    IEnumerator SimpleRespawn()
    {
        customizeController.playAfterFall();
        fallingClone.transform.position = transform.position + new Vector3(0, -1000, 0);
        yield return new WaitForSeconds(0.1f);
        playerSound.playRun();
        particles.Play();
        // The racer is made visible before blinking, because the crocodile and hole codes hid it.
        // The first Blink toggle hides it again after 0.2 s.
        customizeController.Blink(true);
        StartCoroutine("Blink");
        yield return new WaitForSeconds(2);
        StopCoroutine("Blink");
        customizeController.Blink(true);
    }
}
