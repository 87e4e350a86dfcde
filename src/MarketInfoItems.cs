/*
 * Serializable market records; each has a name, a description and a price, and some add a
 * category, an experience amount or an upgrade amount. Item records also carry texture, bone and
 * atlas name arrays.
 */
using System;

[Serializable]
public class MarketInfo {
	public string Name			= string.Empty;
	public string description	= string.Empty;
	public int Category;
	public int price;
	public string[] textureName;
	public string[] boneName;
	public string[] atlasName;
}

[Serializable]
public class MarketInfoCoins {
	public string Name			= string.Empty;
	public string description	= string.Empty;
	/// <summary>
	/// After a paid purchase, MarketController adds this price to the saved fruit count.
	/// </summary>
	public int price;
}

[Serializable]
public class MarketInfoExp {
	public string Name			= string.Empty;
	public string description	= string.Empty;
	public int price;
	public int expAmount;
}

[Serializable]
public class MarketInfoAnimals {
	public string Name			= string.Empty;
	public string description	= string.Empty;
	public int Category;
	public int price;
}

[Serializable]
public class MarketInfoUpgrades {
	public string Name			= string.Empty;
	public string description	= string.Empty;
	public int Category;
	public int price;
	public float upgradeAmount;
}
