/*
 * Times how long the player stays more than 30 units from the tile marker, and fills an image
 * toward the seconds UnlockManager returns for the next unlock. CheckIfInTopThird adds
 * Time.deltaTime, so it counts real time when called once per frame. When the fill completes, the
 * tick shows, the timer pauses for one second and restarts toward the next unlock. Falling back
 * within range resets progress, and the longest stretch is saved as whole seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TopThirdTimer : MonoBehaviour {

    private float timeInTopThird;
    private bool inTopThird;
    private float bestTime;
    private bool coolingDown;
    private int timeForNextUnlock;

    public Image fill;
    public Image tick;
    public UIObject uiObject;

    private float distanceFromCameraThreshold = 30f;

    public bool timerActive = false;

	public void ShowTimer (float delay = 0f) {
        StartTimer ();
        // The UI is shown only when StartTimer got a value above -1.
        if (timeForNextUnlock > -1) {
            bestTime = 0f;
            uiObject.Show (delay, false);
        }
    }

    public void HideTimer (float delay = 0f) {
        uiObject.Hide (delay, true);
        timerActive = false;
    }

    public void CheckIfInTopThird () {

        if (timerActive && !coolingDown) {

            float distanceFromCamera = Vector3.Distance(GameManager.Instance.player.trans.position, GameManager.Instance.tileManager.tileMarker.position);

            if (!inTopThird) {
                // Entering the zone only sets the flag; time starts counting on the following
                // call.
                if (distanceFromCamera > distanceFromCameraThreshold) {
                    inTopThird = true;
                }
            } else {
                timeInTopThird += Time.deltaTime;
                if (timeInTopThird > bestTime) {
                    bestTime = timeInTopThird;
                }
                // Dropping back resets the progress, and StartTimer sets timeForNextUnlock again.
                if (distanceFromCamera < distanceFromCameraThreshold) {
                    inTopThird = false;
                    ResetTopThirdTimer ();
                    StartTimer ();
                }
                if (timeInTopThird > 0f) {
                    // Example: 4.5 seconds toward a 10-second unlock fills 0.45.
                    fill.fillAmount = timeInTopThird / timeForNextUnlock;
                    if (fill.fillAmount >= 1) {
                        UnlockCostume ();
                    }

                } else {
                    fill.fillAmount = 0f;
                }
            }

        }

    }

    public void ResetTopThirdTimer () {
        inTopThird = false;
        timeInTopThird = 0f;
        coolingDown = false;
        // The value stays -1 until StartTimer asks UnlockManager again.
        timeForNextUnlock = -1;
        tick.gameObject.SetActive (false);
        fill.fillAmount = timeInTopThird;
    }

    public void SaveTime () {
        int previousBest = PlayerPrefs.GetInt ("topThirdTime");
        // Stored as a whole number, so 12.8 seconds saves as 12.
        if (previousBest < bestTime) {
            PlayerPrefs.SetInt("topThirdTime", Mathf.FloorToInt(bestTime));
        }
    }

    void UnlockCostume() {
        coolingDown = true;
        tick.gameObject.SetActive (true);
        StartCoroutine (EndCooldown ());
    }

    IEnumerator EndCooldown() {
        yield return new WaitForSeconds (1f);
        ResetTopThirdTimer ();
        StartTimer ();
    }

    void StartTimer() {
        timeForNextUnlock = UnlockManager.Instance.GetNextTopThirdUnlock ();
        timerActive = true;
    }

}
