/*
 * Drives one market entry for an equippable item. After a one-frame delay it fills its labels from
 * Storage.me.MarketItems[ItemId], then ItemInit picks one of three widget states from
 * SavesController.me flags, where 1 means set. Buying spends fruits and marks the item purchased.
 * Equipping first broadcasts under MainPanel so that same-category items clear their equipped
 * flag, then sets this item's own flag. Each change ends with ItemInit and SaveSettings, so the
 * shown state and the save stay in step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class MenuMarket_Item : MonoBehaviour {
	

	public GameObject MainPanel;
	public int ItemId;
	public GameObject btn_Equip;
	public GameObject btn_Buy;
	public GameObject priceGroup;
	public UILabel mLabel_ItemNameLight;
	public UILabel mLabel_ItemNameDark;
	public UILabel mLabel_ItemPrice;
	public UILabel mLabel_ItemDescription;
	public GameObject checkmark;
	private MarketInfo item;
	public Vector3 offsetPrice;
	
	IEnumerator Start () {
		
		// Waiting one frame lets other objects finish their own Start before Storage.me is read.
		yield return null;
		item = Storage.me.MarketItems[ItemId];
		mLabel_ItemNameLight.text 	= item.Name;
		mLabel_ItemNameDark.text 	= item.Name;
		mLabel_ItemPrice.text 		= item.price.ToString();
		mLabel_ItemDescription.text = item.description;

		// This runs once per Start and moves the price group and both buttons by offsetPrice on
		// this device type only.
		if(Storage.me.curDevice == DEVICE.iPHONE5)
		{
			priceGroup.transform.localPosition 	+= offsetPrice;
			btn_Buy.transform.localPosition 	+= offsetPrice;
			btn_Equip.transform.localPosition 	+= offsetPrice;
		}

		ItemInit ();
	}
	
	
	private void ItemInit ()
	{
		// Equipped takes priority over purchased: an equipped item shows only the checkmark and
		// the light name, whatever its purchased flag says.
		if ( SavesController.me.equippedItems[ItemId] == 1 )
		{
			priceGroup.SetActiveRecursively(false);
			btn_Equip.active = false;
			btn_Buy.active = false;
			checkmark.active = true;
			mLabel_ItemNameLight.gameObject.active = true;
			mLabel_ItemNameDark.gameObject.active = false;
		}
		else
		{
			checkmark.active = false;
			mLabel_ItemNameLight.gameObject.active = false;
			mLabel_ItemNameDark.gameObject.active = true;
			if (SavesController.me.purchasedItems[ItemId] == 1)
			{
				priceGroup.SetActiveRecursively(false);
				btn_Equip.active = true;
				btn_Buy.active = false;
			}
			else
			{
				priceGroup.SetActiveRecursively(true);
				btn_Equip.active = false;
				btn_Buy.active = true;
			}
		}
	}

	private void EquipItem ()
	{
		// The Vector2 carries (category, id). For example, equipping id 5 of category 2 sends
		// (2,5): item 3 of category 2 clears its flag, and item 5 is skipped by the id test.
		MainPanel.BroadcastMessage("UnEquipItem", new Vector2( item.Category, ItemId),SendMessageOptions.DontRequireReceiver);

		SavesController.me.equippedItems[ItemId] = 1;		
		ItemInit ();

		Debug.Log("Equip item "+ItemId);
		PlayerMagazine.me.WearNewItem(ItemId);			
		PlayerMagazine.me.SavedWear();

		SavesController.me.SaveSettings();
	}
	
	private void UnEquipItem (Vector2 CatItm)
	{
		if(item.Category == CatItm.x  && ItemId != CatItm.y)
		{
			SavesController.me.equippedItems[ItemId] = 0;
		}
		
		ItemInit ();

		SavesController.me.SaveSettings();
	}
	
	private void PurchaseItem ()
	{
		if(SavesController.me.fruitsCount >= item.price)
		{
			SavesController.me.fruitsCount -= item.price;
			MenuMarket.me.UpdateLabels();
			SoundController.me.audioPlay(12,3,false);
			SavesController.me.purchasedItems[ItemId] = 1;		
			ItemInit ();
			SavesController.me.SaveSettings();

			string eventName = "UserPurchaseItem_Closes";
			Dictionary <string, string> param = new Dictionary <string, string> ();
			param.Add("id", Storage.me.MarketItems[ItemId].Name);
			FlurryBindingUniversal.logEventWithParameters(eventName, param, false);	
		}
		else
			MessageController.me.ShowMessage(1);
	}
}
