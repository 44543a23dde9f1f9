using UnityEngine;

//opens and closes UIManager's settings menu and keeps UIManager.settingsOpen in step
public class PanelSettings : MonoBehaviour {


	#region Public Methods ###################################################

	/// <summary>
	/// shouldPulseRemoveAds is accepted but has no effect.
	/// </summary>
	public void Show(bool shouldPulseRemoveAds = false) {
		UIManager.Instance.settingsMenu.Show(0, false);
		UIManager.Instance.settingsOpen = true;
	}


	/// <summary>
	/// immediate is accepted but has no effect.
	/// </summary>
	public void Hide(bool immediate = false) {
		UIManager.Instance.settingsMenu.Hide(0, true);
		UIManager.Instance.settingsOpen = false;
	}

	#endregion //End Public Methods-----------

}
