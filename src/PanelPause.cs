using UnityEngine;

//the pause menu; shown while timeScale is 0, which UIObject's unscaled tweens allow
public class PanelPause : MonoBehaviour {

	public UIObject uiObject;


	#region Public Methods ###################################################

	public void Show() {
		uiObject.Show(0, false);
	}


	public void Hide() {
		uiObject.Hide(0, true);
	}

	#endregion //End Public Methods-----------

}
