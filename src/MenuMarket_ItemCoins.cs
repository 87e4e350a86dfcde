/*
 * Market entry for a coin pack that is handed to MarketController.me.PayForThis instead of being
 * bought with fruits. Its price label shows the inspector string price, and its widgets stay fixed
 * in the for-sale look.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuMarket_ItemCoins : MonoBehaviour {

	public int ItemId;
	public GameObject btn_Equip;
	public GameObject btn_Buy;
	public GameObject priceGroup;
	public UILabel mLabel_ItemNameLight;
	public UILabel mLabel_ItemNameDark;
	public UILabel mLabel_ItemPrice;
	public UILabel mLabel_ItemDescription;
	public GameObject checkmark;
	private MarketInfoCoins item;
	public string price;
	public int PurchaseBoundleId;
	public Vector3 offsetPrice;
	
	IEnumerator Start () {
		
		yield return null;
		item = Storage.me.MarketItemsCoins[ItemId];
		mLabel_ItemNameLight.text 	= item.Name;
		mLabel_ItemNameDark.text 	= item.Name;
		mLabel_ItemPrice.text 		= price;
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
	/// No saved state is read; the entry always stays purchasable, with the equip button, checkmark
	/// and light name hidden.
	/// </summary>
	private void ItemInit ()
	{

			btn_Equip.active = false;
			checkmark.active = false;
			mLabel_ItemNameLight.gameObject.active = false;

	}
	

	
	private void PurchaseItem ()
	{
		Debug.Log("Internet "+Application.internetReachability);
		// Payment is handed off only when some network is reachable; otherwise message 0 is shown
		// and nothing is spent.
		if(Application.internetReachability!= NetworkReachability.NotReachable) 
		{
		MarketController.me.PayForThis(ItemId);
		Debug.Log("Purchase item GOLD "+ItemId);
		}
		else
		{
			MessageController.me.ShowMessage(0);	
			Debug.Log("No internet connection ");
			
		}
	}
	
	
}
