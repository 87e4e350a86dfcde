/*
 * Market entry for an animal. Labels come from Storage.me.MarketItemsAnimals[ItemId], while
 * ownership is read and written through SavesController.me.animals[AnimalIndex], so the two
 * indexes are set separately on each entry. ItemInit has only two states: owned (checkmark, no
 * buttons) or for sale (price and buy button). Buying spends fruits, unlocks the animal and sets
 * its level to 1, then refreshes the main menu's animal list if that controller exists, and saves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuMarket_ItemAnimals : MonoBehaviour {
	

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
	private MarketInfoAnimals item;
	public int AnimalIndex;
	public Vector3 offsetPrice;
	IEnumerator Start () {
		
		// A one-frame wait lets other objects' Start run before Storage.me is read.
		yield return null;
		item = Storage.me.MarketItemsAnimals[ItemId];
		mLabel_ItemNameLight.text 	= item.Name;
		mLabel_ItemNameDark.text 	= item.Name;
		mLabel_ItemPrice.text 		= item.price.ToString();
		mLabel_ItemDescription.text = item.description;
		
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
		if ( SavesController.me.animals[AnimalIndex] == 1)
		{
			priceGroup.SetActiveRecursively(false);
			btn_Equip.active = false;
			btn_Buy.active = false;
			mLabel_ItemNameLight.gameObject.active = true;
			mLabel_ItemNameDark.gameObject.active = false;
			checkmark.active = true;
		}
		else
		{
			priceGroup.SetActiveRecursively(true);
			btn_Equip.active = false;
			btn_Buy.active = true;
			mLabel_ItemNameLight.gameObject.active = false;
			mLabel_ItemNameDark.gameObject.active = true;
			checkmark.active = false;
		}
		
	}
	/// <summary>
	/// Selecting stores AnimalIndex as both the current animal and the last animal for the current
	/// continent; an owned entry keeps its owned look.
	/// </summary>
	private void EquipItem ()
	{

		SavesController.me.lastAnimal[SavesController.me.currentContinent] = AnimalIndex;
		SavesController.me.currentAnimal = AnimalIndex;
		ItemInit ();
		Debug.Log("Equip item "+ItemId);
		SavesController.me.SaveSettings();
		
	}
	
	private void UnEquipItem (Vector2 CatItm)
	{
		// Follows the same rule as the broadcast receiver of the equippable entries: the flag is
		// cleared only when the category matches and the id differs.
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
			SavesController.me.animals[AnimalIndex] = 1;
			SavesController.me.levels[AnimalIndex] = 1;	
			ItemInit ();

			if (MainMenu_Controller.me)
				MainMenu_Controller.me.InitAnimals();

			SavesController.me.SaveSettings();

			string eventName = "UserPurchaseItem_Animal";
			Dictionary <string, string> param = new Dictionary <string, string> ();
			param.Add("id", Storage.me.MarketItemsAnimals[ItemId].Name);
			FlurryBindingUniversal.logEventWithParameters(eventName, param, false);	
		}
		else
		{
			MessageController.me.ShowMessage(1);
		}
	}
	
	
}
