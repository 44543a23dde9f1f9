using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows queued messages one after another: each for two seconds, then hidden, with a half-second
/// gap before the next. Sits on an object that stays active (Instance is set in Awake and the
/// coroutines run here); uiObject is the part that shows and hides.
/// </summary>
public class PanelPopupMessage : MonoBehaviour {

	public static PanelPopupMessage Instance;

	public UIObject uiObject;
	public Text messageText;

	bool showing;
	List<string> messageQueue = new List<string>();


	void Awake() {
		Instance = this;
	}


	#region Public Methods ###################################################

	public void QueueMessage(string text) {
		messageQueue.Add(text);

		if (!showing) {
			CheckAndShowMessage();
		}
	}

	#endregion //End Public Methods-----------


	#region Private Methods ###################################################

	void CheckAndShowMessage() {
		if (messageQueue.Count > 0) {
			messageText.text = messageQueue[0];
			messageQueue.RemoveAt(0);

			showing = true;
			uiObject.Show(0f, false);

			StartCoroutine(HideMessageWithDelay(2f));
		}
	}


	IEnumerator HideMessageWithDelay(float delay) {
		yield return new WaitForSeconds(delay);
		uiObject.Hide(0f, true);
		StartCoroutine(CheckAndShowMessageWithDelay(0.5f));
	}


	IEnumerator CheckAndShowMessageWithDelay(float delay) {
		yield return new WaitForSeconds(delay);
		showing = false;
		CheckAndShowMessage();
	}

	#endregion //End Private Methods-----------

}
