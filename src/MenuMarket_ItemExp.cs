/*
 * Market entry for a consumable experience pack. It can be bought any number of times, and each
 * purchase trades item.price fruits for item.expAmount experience coins, then saves and logs an
 * analytics event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuMarket_ItemExp : MonoBehaviour {
	
	public int ItemId;
	public GameObject btn_Equip;
	public GameObject btn_Buy;
	public GameObject priceGroup;
	public UILabel mLabel_ItemNameLight;
	public UILabel mLabel_ItemNameDark;
	public UILabel mLabel_ItemPrice;
	public UILabel mLabel_ItemDescription;
	public GameObject checkmark;
	private MarketInfoExp item;
	public Vector3 offsetPrice;
	
	IEnumerator Start () {
		
		yield return null;
		item = Storage.me.MarketItemsExp[ItemId];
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
	
	
	/// <summary>
	/// There is no owned state, so the entry always keeps the for-sale look.
	/// </summary>
	private void ItemInit ()
	{
		btn_Equip.active = false;
		checkmark.active = false;
		mLabel_ItemNameLight.gameObject.active = false;
	}
	
	
	
	private void PurchaseItem ()
	{
		// Example: with 50 fruits and a price of 30, fruits drop to 20 and expCount grows by
		// expAmount; with 20 fruits, only message 1 is shown.
		if(SavesController.me.fruitsCount >= item.price)
		{
			SavesController.me.fruitsCount -= item.price;
			// Labels are refreshed after each balance change: once here for fruits, and once below
			// after experience is added.
			MenuMarket.me.UpdateLabels();
			SoundController.me.audioPlay(12,3,false);
			SavesController.me.expCount += item.expAmount;
			MenuMarket.me.UpdateLabels();
			MessageController.me.ShowMessage("congrats","you've got "+item.expAmount.ToString()+ " experience coin");
			SavesController.me.SaveSettings();

			string eventName = "UserPurchaseItem_Exp";
			Dictionary <string, string> param = new Dictionary <string, string> ();
			param.Add("id", Storage.me.MarketItemsExp[ItemId].Name);
			FlurryBindingUniversal.logEventWithParameters(eventName, param, false);	
		}
		else
			MessageController.me.ShowMessage(1);
	}
	
	
}
