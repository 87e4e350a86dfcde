using System;

/// <summary>
/// Player level: its name and the experience it reaches up to.
/// </summary>
[Serializable]
public class ExperienceInfo {
	public string Name;
	public int ExpAmount;
}
