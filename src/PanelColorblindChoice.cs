using UnityEngine;

//used for the popup after buying remove ads that gives options for choosing colorblind mode
public class PanelColorblindChoice : MonoBehaviour {

	public UIObject uiObject;


	#region Public Methods ###################################################

	/// <summary>
	/// shouldPulseRemoveAds is accepted but has no effect.
	/// </summary>
	public void Show(bool shouldPulseRemoveAds = false) {
		uiObject.Show(0, false);
	}


	public void Hide() {
		uiObject.Hide(0, true);
		UIManager.Instance.settingsMenu.Show(0, false);
	}


	/// <summary>
	/// The mode number goes to UIManager unchecked; the panel closes after every choice.
	/// </summary>
	public void SelectColorblindMode(int mode) {
		UIManager.Instance.SetColorblindMode(mode);
		Hide();
	}

	#endregion //End Public Methods-----------

}
