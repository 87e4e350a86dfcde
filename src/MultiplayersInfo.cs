/*
 * Holds three UILabel references, serialized so they can be set in lists.
 */
using UnityEngine;

[System.Serializable]
public class MultiplayersInfo{
	public UILabel nameDark;
	public UILabel nameLight;
	public UILabel receTime;
}
