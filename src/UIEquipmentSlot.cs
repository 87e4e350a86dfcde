using UnityEngine;

/// <summary>
/// Very simple equipment slot. Clicking on it un-equips the item in it.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;	// Equipment for items to be taken from
	public InvBaseItem.Slot slot;	// Which slot will house the items

	// Item in the specified slot is what's observed
	protected override InvGameItem observedItem
	{
		// With no equipment the slot shows nothing.
		get { return (equipment != null) ? equipment.GetItem(slot) : null; }
	}

	// Try to equip the item
	protected override InvGameItem Replace (InvGameItem item)
	{
		// Without equipment the offered item is handed back unchanged, so nothing is swapped.
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}
