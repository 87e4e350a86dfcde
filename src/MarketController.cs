using UnityEngine;

/// <summary>
/// Holds two store product identifiers; the payment and enable hooks have no body.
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
	}
	
	private void OnDisable() {
	}

	public void PayForThis(int index){
	}
	
}
