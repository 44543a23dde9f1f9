/*
 * Central sound player reached through the static Instance set in Awake: gameplay and UI code call
 * its Play methods, which send clips through separate effects and voice-over AudioSources with
 * PlayOneShot, so new sounds don't stop ones already playing. Clip arrays are picked from at
 * random, while single clips get their paired volume from the lookup in PlayClip.
 * PlayClipAfterDelay defers a PlayClip call through a coroutine, so a delayed sound uses the same
 * volume lookup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour 
{
    /// <summary>
    /// Assigned in Awake with no duplicate check, so the last AudioManager to wake is the one used;
    /// anything reading it before then gets null.
    /// </summary>
    public static AudioManager Instance;

    public AudioSource sfxAudioSource;
    public AudioSource musicAudioSource;
    public AudioSource voiceOverAudioSource;

    /// <summary>
    /// Each clip array paired with a volume needs at least one clip: the Play methods index it with
    /// Random.Range(0, Length), whose upper bound is exclusive.
    /// </summary>
    public AudioClip[] slashSuccessClips;
    public float slashSuccessVolume;

    public AudioClip[] parryClips;
    public float parryVolume;

    public AudioClip[] smashDoorClips;
    public float smashDoorVolume;

    public AudioClip[] fireworkClips;
    public float fireworkVolume;

    public AudioClip[] enemyImpactClips;
    public float enemyImpactVolume;

    public AudioClip[] voiceOverGoodClips;
    public float voiceOverGoodVolume;
    /// <summary>
    /// Index of the last good voice-over line played; it starts at 0 unless set in the Inspector
    /// and is read to avoid playing the same line twice in a row.
    /// </summary>
    public int lastVoiceOverGoodPlayed;

    public AudioClip[] voiceOverBadClips;
    public float voiceOverBadVolume;

    public AudioClip uiButtonOpen;
    public float uiButtonOpenVolume;

    public AudioClip newCostumeUnlocked;
    public float newCostumeUnlockedVolume;

    public AudioClip newHighScore;
    public float newHighScoreVolume;

    public AudioClip floorImpact;
    public float floorImpactVolume;

    public AudioClip gameplayStart;
    public float gameplayStartVolume;

    public AudioClip gameplayEnd;
    public float gameplayEndVolume;

    public AudioClip pickup;
    public float pickupVolume;

    //ui

    public AudioClip uiButtonClose;
    public float uiButtonCloseVolume;

    public AudioClip gameStart;
    public float gameStartVolume;

    public AudioClip uiPopIn;
    public float uiPopInVolume;

    public AudioClip introScream; 
    public float introScreamVolume;

    void Awake()
    {
        Instance = this;
    }

    public void PlaySuccessSlashClip()
    {
        sfxAudioSource.PlayOneShot(slashSuccessClips[Random.Range(0, slashSuccessClips.Length)], slashSuccessVolume);
    }

    public void PlayParryClip()
    {
        sfxAudioSource.PlayOneShot(parryClips[Random.Range(0, parryClips.Length)], parryVolume);
    }

    public void PlaySmashDoorClip()
    {
        sfxAudioSource.PlayOneShot(smashDoorClips[Random.Range(0, smashDoorClips.Length)], smashDoorVolume);
    }

    public void PlayFireworkClip()
    {
        sfxAudioSource.PlayOneShot(fireworkClips[Random.Range(0, fireworkClips.Length)], fireworkVolume);
    }

    public void PlayEnemyImpactClip()
    {
        sfxAudioSource.PlayOneShot(enemyImpactClips[Random.Range(0, enemyImpactClips.Length)], enemyImpactVolume);
    }

    public void PlayVoiceOverGoodClip()
    {
        // If the random pick equals the previous line, step to the next index and wrap to 0 past
        // the end: with 4 clips and a last index of 3, a pick of 3 becomes 4 and wraps to 0. With
        // a single clip the wrap lands back on 0, so that clip repeats.
        int indexToPlay = Random.Range(0, voiceOverGoodClips.Length);
        if (indexToPlay == lastVoiceOverGoodPlayed)
        {
            indexToPlay++;
            if (indexToPlay >= voiceOverGoodClips.Length)
            {
                indexToPlay = 0;
            }
        }

        voiceOverAudioSource.PlayOneShot(voiceOverGoodClips[indexToPlay], voiceOverGoodVolume);
        lastVoiceOverGoodPlayed = indexToPlay;
    }

    public void PlayVoiceOverBadClip()
    {
        voiceOverAudioSource.PlayOneShot(voiceOverBadClips[Random.Range(0, voiceOverBadClips.Length)], voiceOverBadVolume);
    }

    public void PlayUIButton()
    {
        PlayClip(uiButtonOpen);
    }

    /// <summary>
    /// Finds the volume by comparing the clip against each named clip field in order; the first
    /// match decides the volume, and a clip that matches none of them plays nothing.
    /// </summary>
    public void PlayClip(AudioClip clip)
    {
        if(clip == uiButtonOpen)
        {
            sfxAudioSource.PlayOneShot(clip, uiButtonOpenVolume);
        }
        else if(clip == uiButtonClose)
        {
            sfxAudioSource.PlayOneShot(clip, uiButtonCloseVolume);
        }
        else if (clip == gameStart)
        {
            sfxAudioSource.PlayOneShot(clip, gameStartVolume);
        }
        else if (clip == uiPopIn)
        {
            sfxAudioSource.PlayOneShot(clip, uiPopInVolume);
        }
        else if (clip == newCostumeUnlocked)
        {
            sfxAudioSource.PlayOneShot(clip, newCostumeUnlockedVolume);
        }
        else if (clip == newHighScore)
        {
            sfxAudioSource.PlayOneShot(clip, newHighScoreVolume);
        }
        else if (clip == floorImpact)
        {
            sfxAudioSource.PlayOneShot(clip, floorImpactVolume);
        }
        else if (clip == gameplayStart)
        {
            sfxAudioSource.PlayOneShot(clip, gameplayStartVolume);
        }
        else if (clip == gameplayEnd)
        {
            sfxAudioSource.PlayOneShot(clip, gameplayEndVolume);
        }
        else if (clip == introScream)
        {
            sfxAudioSource.PlayOneShot(clip, introScreamVolume);
        }
        else if (clip == pickup)
        {
            sfxAudioSource.PlayOneShot(clip, pickupVolume);
        }
    }


    public void PlayClipAfterDelay(AudioClip clip, float delay)
    {
        StartCoroutine(PlayClipAfterDelayCoroutine(clip, delay));
    }

    /// <summary>
    /// Waits delay seconds of scaled game time before playing; the coroutine runs on this
    /// component, so it stops if the object is disabled or destroyed first.
    /// </summary>
    IEnumerator PlayClipAfterDelayCoroutine(AudioClip clip, float delay)
    {
        yield return new WaitForSeconds(delay);
        PlayClip(clip);
    }
}
