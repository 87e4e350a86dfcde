using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Example script showing how to add an item to the inventory at the push of a button.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick()
	{
		if (equipment == null) return;

		// Retrieve the item database
		List<InvBaseItem> items = InvDatabase.list[0].items;
		// Only the first database's items are drawn from, and an empty list adds nothing.
		if (items.Count == 0) return;

		// Number of possible item rarities available
		int numRarity = 12;

		// Generate a random index
		int index = Random.Range(0, items.Count);

		// Retrieve the item
		InvBaseItem baseItem = items[index];

		// Create a new item with a random rarity and item level
		InvGameItem newItem = new InvGameItem(index, baseItem);
		// The list index also serves as the new item's ID, and quality is 0 to 11 because the int
		// upper bound is exclusive.
		newItem.quality = (InvGameItem.Quality)Random.Range(0, numRarity);
		newItem.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
		equipment.Equip(newItem);
	}
}
