using UnityEngine;

//remove-ads offer shown after every fourth ad
public class PanelRemoveAds : MonoBehaviour {

	public UIObject uiObject;
	public Purchaser purchaser;


	#region Public Methods ###################################################

	/// <summary>
	/// Called from UIManager.Awake: the panel starts hidden.
	/// </summary>
	public void Init() {
		uiObject.gameObject.SetActive(false);
	}


	public void Show() {
		uiObject.Show(0, false);
	}


	public void Hide() {
		uiObject.Hide(0, true);
	}


	/// <summary>
	/// The offer closes once the purchase starts; Purchaser reports the result.
	/// </summary>
	public void BuyRemoveAds() {
		purchaser.BuyRemoveAds();
		Hide();
	}

	#endregion //End Public Methods-----------

}
