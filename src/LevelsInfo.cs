/*
 * A serializable level record: name, fruit count, experience and description lines.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelsInfo {
	public string Name;
	public int fruitsCount;
	public int Experience;
	public string[] Description;
}
