using UnityEngine;

//rate-the-app prompt at game over, until the player has answered it once
public class PanelRateApp : MonoBehaviour {

	public UIObject uiObject;

	const string answeredKey = "rateAppAnswered";


	#region Public Methods ###################################################

	public bool ShouldShowModal() {
		return PlayerPrefs.GetInt(answeredKey) == 0;
	}


	public void ShowRateApp() {
		uiObject.Show(0, false);
	}


	public void Rate() {
		iOSReviewRequest.Request();
		Close();
	}


	/// <summary>
	/// Closing counts as an answer too, so the prompt does not come back.
	/// </summary>
	public void Close() {
		PlayerPrefs.SetInt(answeredKey, 1);
		uiObject.Hide(0, true);
	}

	#endregion //End Public Methods-----------

}
