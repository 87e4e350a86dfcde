/// <summary>
/// Game events that missions and achievements count.
/// </summary>
public enum MISSION_EVENT_TYPE
{
	DONE,
	RUN,
	RUN_WITHOUT_CRASH,
	WIN_LEVEL,
	JUMP,
	COLLECT,
	COLLECT_NITRO,
	COLLECT_DOUDLE,
	COLLECT_CHIT,
	COLLECT_DJUMP,
	JUMP_OVER_CAR,
	JUMP_OVER_FENCE,
	JUMP_OVER_TRACTOR,
	JUMP_OVER_DIRT,
	JUMP_OVER_SNOP,
	CRASH,
	CRASH_CAR,
	CRASH_FENCE,
	CRASH_TRACTOR,
	CRASH_BIRD,
	DESTORY_CAR,
	DESTORY_TRACTOR,
	DESTORY_DIRT,
	DESTORY_SNOP,
	CATCH_CHICKEN,
	CATCH_MOLE,
	CATCH_MONKEY,
	CATCH_PIGMEY,
	FIRED_IN_HOLE,
	EATED_BY_CROCO
}

/// <summary>
/// One member per continent, in SavesController.continents order (C1 is continent 0, as in the
/// "Menu_C1" music); UNIVERSAL missions belong to every continent.
/// </summary>
public enum CONTINENT_TYPE
{
	C1,
	C2,
	C3,
	C4,
	C5,
	UNIVERSAL
}

/// <summary>
/// Tutorial gestures; the name also names the finger clip, as in "Anim_finger_Tap".
/// </summary>
public enum SWIPE
{
	Tap,
	SwipeUp,
	SwipeDown,
	SwipeLeft,
	SwipeRight
}

/// <summary>
/// Side of a popup its pointer sits on; the value indexes the popup's corners.
/// </summary>
public enum CORNER
{
	Bottom,
	Top,
	Left,
	Right
}

public enum MINIGAME_STATE
{
	NONE,
	ACIVATED,
	DAMPING
}

public enum NETWORKPHASE
{
	INIT,
	LOOK_FOR_FRIENDS,
	READY_FOR_MACH,
	IN_GAME
}

public enum DEVICE
{
	iPAD,
	iPHONE,
	iPHONE5
}
