// Stand-in for NGUI's inventory example classes used by EquipItems, EquipRandomItem and
// UIEquipmentSlot: item definitions kept by databases, items made from them, equipment with one
// item per slot, and the clickable slot that shows its item and swaps it with the one held.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InvBaseItem {
    public enum Slot { None, Head, Feet }

    public int id;
    public string name;
    public Slot slot;
    public int minItemLevel = 1;
    public int maxItemLevel = 50;
}

public class InvGameItem {
    public enum Quality { Broken, Worn, Plain, Sturdy, Fine, Polished, Superior, Rare, Enchanted, Epic, Legendary, Mythic }

    public InvBaseItem baseItem;
    public Quality quality = Quality.Plain;
    public int itemLevel = 1;

    public InvGameItem(int id, InvBaseItem bi) {
        baseItem = bi;
    }

    public string name { get { return baseItem.name; } }
}

/// <summary>
/// Every enabled database is in list; FindByID looks through all of them.
/// </summary>
public class InvDatabase : MonoBehaviour {
    public static readonly List<InvDatabase> list = new List<InvDatabase>();
    public List<InvBaseItem> items = new List<InvBaseItem>();

    void OnEnable() { list.Add(this); }
    void OnDisable() { list.Remove(this); }

    public static InvBaseItem FindByID(int id) {
        foreach (InvDatabase db in list)
            foreach (InvBaseItem item in db.items)
                if (item.id == id) return item;
        return null;
    }
}

public class InvEquipment : MonoBehaviour {
    Dictionary<InvBaseItem.Slot, InvGameItem> mItems = new Dictionary<InvBaseItem.Slot, InvGameItem>();

    /// <summary>
    /// Puts the item in its base item's slot and returns what was there.
    /// </summary>
    public InvGameItem Equip(InvGameItem item) {
        return Replace(item.baseItem.slot, item);
    }

    /// <summary>
    /// An item of another slot is not taken: it is handed back.
    /// </summary>
    public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item) {
        if (item != null && item.baseItem.slot != slot) return item;
        InvGameItem prev = GetItem(slot);
        mItems[slot] = item;
        return prev;
    }

    public InvGameItem GetItem(InvBaseItem.Slot slot) {
        InvGameItem item;
        mItems.TryGetValue(slot, out item);
        return item;
    }
}

/// <summary>
/// One item is held for all slots: a click swaps it with the slot's item (with none held, it takes
/// the slot's item out); the label shows what the slot holds.
/// </summary>
public abstract class UIItemSlot : MonoBehaviour {
    public UILabel label;
    public static InvGameItem held;

    protected abstract InvGameItem observedItem { get; }
    protected abstract InvGameItem Replace(InvGameItem item);

    void OnClick() {
        held = Replace(held);
    }

    void Update() {
        if (label == null) return;
        InvGameItem item = observedItem;
        label.text = (item != null) ? item.name : string.Empty;
    }
}
