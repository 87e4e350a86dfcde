using UnityEngine;

/// <summary>
/// Holds two store product identifiers; a coin pack is asked of the app store, and a paid answer
/// adds the pack's fruit.
/// </summary>
public class MarketController : MonoBehaviour {

	public static MarketController	me				= null;
	private string[]				identifiers		= {	"com.pelritro.farmracing.money0", 
														"com.pelritro.farmracing.money1"};

	private void Awake() {
		me = this;
	}

	// Use this for initialization
	private void Start () {
	}

	private void OnEnable() {
		AppStoreBinding.purchaseFinished += purchaseFinished;
	}
	
	private void OnDisable() {
		AppStoreBinding.purchaseFinished -= purchaseFinished;
	}

	public void PayForThis(int index){
		AppStoreBinding.purchaseProduct(identifiers[index]);
	}

	private void purchaseFinished(string productId, bool paid) {
		if (!paid) {
			Debug.Log("Purchase not paid: " + productId);
			if (MainMenu_Controller.me) MainMenu_Controller.me.ShowErrorPopup("Purchase failed", productId);
			return;
		}
		SavesController.me.fruitsCount += Storage.me.MarketItemsCoins[System.Array.IndexOf(identifiers, productId)].price;
		SavesController.me.SaveSettings();
		MenuMarket.me.UpdateLabels();
	}
	
}
