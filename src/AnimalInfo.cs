/*
 * Plain serializable data for one animal's race settings, covering speed, acceleration, distances,
 * drag, frame rate and jump or fall values, with no behaviour of its own.
 */
using System;
using UnityEngine;

/// <summary>
/// Per-animal racing data set in the inspector.
/// </summary>
[Serializable]
public class AnimalInfo {
	public string Name;
	public float minSpeed;
	public float maxSpeed;
	public float acceleration;
	public float accelerationMin;
	public int strong;
	public AudioClip sound;
	public float MinDistance;
	public float MaxDistance;
	public float Intelligence;
	public float riseDragCoefficient;
	public float descentDragCoefficient;
	public float minFPS;
	public float maxFPS;
	/// <summary>
	/// These curves are edited in the inspector; this class only stores them and never evaluates
	/// them.
	/// </summary>
	public AnimationCurve JumpCurve;
	public AnimationCurve MegajumpCurve;
	public AnimationCurve FallCurve;
	public float JumpHeigth;
	public float MegajumpHeigth;
	public float FallValue;
}
