/*
 * Hides the loading screen, starts the music and starts the app once. This happens either when
 * EndLoading is called or four seconds after StartTimeOutTimer, whichever comes first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class LoadingScreen : MonoBehaviour
{ 
    bool loaded, timeOutTimerStarted;
    float timeOutTimer;
    public void StartTimeOutTimer()
    {
        timeOutTimerStarted = true;
    }

    public void EndLoading(float delay)
    {
        // The loaded flag makes later calls do nothing, including the timeout, which calls this
        // every frame after 4 seconds.
        if(!loaded)
        {
            loaded = true;
            StartCoroutine(EndLoadingWithDelay(delay));
        }
        
    }

    IEnumerator EndLoadingWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
         
        AudioManager.Instance.musicAudioSource.Play();
        UIManager.Instance.StartApp();

        gameObject.SetActive(false);
    }

    void Update()
    {
        if(timeOutTimerStarted)
        {
            timeOutTimer += Time.deltaTime;
            if (timeOutTimer >= 4f)
            {
                EndLoading(0f);
            }
        }
    }
}
