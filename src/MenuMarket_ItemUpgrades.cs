/*
 * Market entry for a tiered upgrade. Items lists market upgrade ids in tier order, with Items[0]
 * as the base, and SavesController.me.bonusItems[curBonus] holds the upgradeAmount of the owned
 * tier. ItemInit works out the current tier from that saved amount, fills the progress bar, and
 * offers the next tier, or shows the checkmark once the last tier is owned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuMarket_ItemUpgrades : MonoBehaviour {
	
	public GameObject MainPanel;
	public int ItemId;
	public int[] Items;
	public int curBonus;
	public UISlider progressBar;
	public GameObject btn_Equip;
	public GameObject btn_Buy;
	public GameObject priceGroup;
	public UILabel mLabel_ItemNameLight;
	public UILabel mLabel_ItemNameDark;
	public UILabel mLabel_ItemPrice;
	public UILabel mLabel_ItemDescription;
	public GameObject checkmark;
	private MarketInfoUpgrades item;
	public float step;
	public int curProgress;
	public Vector3 offsetPrice;
	IEnumerator Start () {
		
		yield return null;
		progressBar.numberOfSteps = Items.Length;
		// At least two tiers are needed. With four tiers, step is 1/3, and tier 2 fills the bar to
		// about 0.67.
		step = 1f/(Items.Length-1);

		
		if(Storage.me.curDevice == DEVICE.iPHONE5)
		{
			priceGroup.transform.localPosition 	+= offsetPrice;
			btn_Buy.transform.localPosition 	+= offsetPrice;
			btn_Equip.transform.localPosition 	+= offsetPrice;
		}
	
		
		ItemInit ();
	}
	
	/// <summary>
	/// The saved amount is matched against tiers from index 1 onward; if nothing matches, including
	/// the base value, the result is tier 0.
	/// </summary>
	public int CheckForItem()
	{
		for(int i = 1;i<Items.Length;i++)
		{
			if(Storage.me.MarketItemsUpgrades[Items[i]].upgradeAmount == SavesController.me.bonusItems[curBonus])
			{
				return i ;
			}	
		}
		
		return 0;
	}
	
	
	private void UpdateItem(int id)
	{
		item = Storage.me.MarketItemsUpgrades[id];
		mLabel_ItemNameLight.text 	= item.Name;
		mLabel_ItemNameDark.text 	= item.Name;
		mLabel_ItemPrice.text 		= item.price.ToString();
		mLabel_ItemDescription.text = item.description;
	}
	private void ItemInit ()
	{
		curProgress = CheckForItem();
		btn_Equip.active = false;
		progressBar.sliderValue = curProgress *step;
		// Example: with Items {10,11,12} and a saved amount equal to tier 11's, curProgress is 1,
		// so the bar reads 0.5 and id 12 is offered.
		if(SavesController.me.bonusItems[curBonus]<Storage.me.MarketItemsUpgrades[Items[Items.Length-1]].upgradeAmount)
		{
		UpdateItem(Items[curProgress+1]);
			
		priceGroup.SetActiveRecursively(true);
		btn_Buy.active = true;
		checkmark.active = false;
		mLabel_ItemNameLight.gameObject.active = false;
		mLabel_ItemNameDark.gameObject.active = true;

		}
		else
		{
			UpdateItem (Items[curProgress]);
			
			priceGroup.SetActiveRecursively(false);
			btn_Buy.active = false;
			checkmark.active = true;
			mLabel_ItemNameLight.gameObject.active = true;
			mLabel_ItemNameDark.gameObject.active = false;

		}
	}
	

	
	private void PurchaseItem ()
	{
		if(SavesController.me.fruitsCount >= item.price)
		{
			SavesController.me.fruitsCount -= item.price;
			MenuMarket.me.UpdateLabels();
			SoundController.me.audioPlay(12,3,false);
			// item holds the next tier set by ItemInit, so its amount becomes the saved one.
			// ItemInit then recomputes curProgress, which then names the tier just bought in the
			// analytics event.
			SavesController.me.bonusItems[curBonus] = item.upgradeAmount;
			curProgress++;
			ItemInit ();
			SavesController.me.SaveSettings();

			string eventName = "UserPurchaseItem_Upgrade";
			Dictionary <string, string> param = new Dictionary <string, string> ();
			param.Add("id", Storage.me.MarketItemsUpgrades[Items[curProgress]].Name);
			FlurryBindingUniversal.logEventWithParameters(eventName, param, false);	

		}
		else
			MessageController.me.ShowMessage(1);
	}
	


}
