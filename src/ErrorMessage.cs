/*
 * A singleton popup. Awake caches its UIObject and hides it. ShowErrorMessage activates the object
 * and starts a coroutine that, after the delay, fills the texts, stores the error type and shows
 * the panel. HideErrorMessage uses the stored type to choose which start UI to restore.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ErrorMessage : MonoBehaviour
{

    public static ErrorMessage Instance;
    public bool showing = false;

    public Text title;
    public Text body;

    private UIObject uiObject;
    private ErrorType errorType = ErrorType.None;

    public enum ErrorType {

        None,
        GameOverTip,
        LeaderboardError,
        PurchaseError

    }

    private void Awake()
    {
        Instance = this;
        uiObject = gameObject.GetComponent<UIObject>();
        gameObject.SetActive(false);
    }

    public void ShowErrorMessage(string titleText, string bodyText, float delay, ErrorType _errorType)
    {
        // The object must be active first, because Unity cannot start a coroutine on an inactive
        // GameObject.
        gameObject.SetActive(true);
        StartCoroutine(ShowErrorMessageCoroutine(titleText, bodyText, delay, _errorType));
    }
    
    private IEnumerator ShowErrorMessageCoroutine(string titleText, string bodyText, float delay, ErrorType _errorType)
    {
        yield return new WaitForSeconds(delay);

        // showing turns true only after the delay, not when the call is made.
        showing = true;
		errorType = _errorType;
        
		// Purchase errors leave the start UI up; every other type hides it.
		if (errorType != ErrorType.PurchaseError) {
			UIManager.Instance.HideStartUI ();
		}

        title.text = titleText;
        body.text = bodyText;
        uiObject.Show(0f, false);
    }

    public void HideErrorMessage()
    {
        showing = false;
        uiObject.Hide(0f, true);

        // GameOverTip restores tap-to-begin and the start navigation after 0.5 s. LeaderboardError
        // restores only tap-to-begin, and PurchaseError and None restore nothing.
        if(errorType == ErrorType.GameOverTip)
        {
            UIManager.Instance.ShowTapToBeginJustUI();
            UIManager.Instance.ShowStartNav(0.5f);
        }
        else if(errorType == ErrorType.LeaderboardError)
        {
            UIManager.Instance.ShowTapToBeginJustUI();
        }

    }
}
