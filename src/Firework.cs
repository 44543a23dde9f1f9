/*
 * Starts the attached particle system with a start delay, and plays the firework sound after the
 * same delay through a coroutine, so sound and burst line up.
 */
using UnityEngine;
using System.Collections;

public class Firework : MonoBehaviour
{

    ParticleSystem particleSystem;

    void Awake()
    {
        particleSystem = gameObject.GetComponent<ParticleSystem>();
    }

    public void PlayAfterDelay(float delay)
    {
        particleSystem.startDelay = delay;
        particleSystem.Play();
        StartCoroutine(PlayAudioAfterDelay(delay));
    }


    private IEnumerator PlayAudioAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        AudioManager.Instance.PlayFireworkClip();
    }
}
