/*
 * Manages a fixed pool of pickups. It places them in the scene, parks them when pooled, counts
 * collections per pickup type and shows a collection indicator. SpawnPickup, DespawnPickup and
 * Pickup.Update switch each pickup's pickupState between pooled and in play. Collections are
 * queued, and the indicator shows them one at a time: 2 seconds shown, then hidden, then 0.5
 * seconds later the next is taken. CheckIfAvailablePickup finds the nearest matching pickup lying
 * before the next enemy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PickupsManager : MonoBehaviour
{
    public static PickupsManager Instance;
    public enum PickupState
    {
        inPool,
        inGame
    }
    
    public Text pickupsText;
    public Pickup[] pickups;
    /// <summary>
    /// Indexed by the PickupType value cast to int. Awake sizes it to the number of PickupType
    /// names, so the enum values are expected to run from 0 upward.
    /// </summary>
    public int[] pickupsCollected;
    public WorldCanvasText worldCanvasText;

    public int scoreThreshold;
    
    public UIObject uiIndicatorObject;
    public Text uiIndicatorText;
    public Image uiIndicatorIcon;
    bool uiIndicatorShowing;
    List<Pickup> indicatorQueue = new List<Pickup>();

    void Awake()
    {
        Instance = this;
        pickupsCollected = new int[System.Enum.GetNames(typeof(PickupType)).Length];
    }

    /// <summary>
    /// Places at most one pickup per call. Pickups are tried in array order and the first that is
    /// allowed, pooled and wins its roll is used, so earlier entries get the first chance.
    /// </summary>
    public void SpawnPickup(Vector3 position)
    {
        bool spawned = false;

        if(GameManager.Instance.score >= scoreThreshold)
        {
            for (int i = 0; i < pickups.Length && !spawned; i++)
            {
                if (pickups[i].shouldSpawn)
                {
                    if(pickups[i].pickupState == PickupState.inPool)
                    {
                        int spawnRand = Random.Range(0, 100);

                        // Random.Range with ints returns 0 to 99, so a chance of 20 passes for 21
                        // of the 100 values.
                        if(spawnRand <= pickups[i].pickupSpawnChance)
                        {
                            PlacePickupInScene(i, position);
                            spawned = true;
                        }
                    }
                }
            }
        }
        
    }

    void PlacePickupInScene(int pickupIndex, Vector3 position)
    {
        pickups[pickupIndex].pickupState = PickupState.inGame;
        pickups[pickupIndex].trans.position = position;

        // The next enemy spawn is forced to the color opposite the pickup's.
        if(pickups[pickupIndex].attackColor == AttackColor.Blue)
        {
            SpawnManager.Instance.ForceNextSpawnColor(AttackColor.Red);
        }
        else
        {
            SpawnManager.Instance.ForceNextSpawnColor(AttackColor.Blue);
        }
    }

    public void DespawnPickup(Pickup pickup)
    {
        pickup.pickupState = PickupState.inPool;
        // Pooled pickups are parked far outside the play area rather than deactivated.
        pickup.trans.position = new Vector3(-1000f, -1000f, -1000f);
    }

    public void ResetPickups()
    {
        //reset collected counts
        for (int i = 0; i < pickupsCollected.Length; i++)
        {
            pickupsCollected[i] = 0;
        }

        for (int i = 0; i < pickups.Length; i++)
        {
            DespawnPickup(pickups[i]);
            pickups[i].shouldSpawn = UnlockManager.Instance.ShouldSpawnPickup(pickups[i].pickupType);
        }
    }

    public void CollectPickup(Pickup pickup)
    {
        pickupsCollected[(int)pickup.pickupType]++;
        QueueUiIndicator(pickup);
        DespawnPickup(pickup);
    }

    //added to queue so pickups don't overlap on UI when collecting consecutive pickups
    void QueueUiIndicator (Pickup pickup)
    {
        indicatorQueue.Add(pickup);
        // While an indicator is showing, the new pickup just waits, and the hide cycle takes it
        // from the queue later.
        if(!uiIndicatorShowing)
        {
            CheckAndShowUiIndicator();
        }
    }

    //called after HideUiIndicatorwithDelay is called, or after a new pickup is added 
    void CheckAndShowUiIndicator()
    {
        if(indicatorQueue.Count > 0)
        {
            //get pickup at index 0 
            var pickup = indicatorQueue[0];

            //remove it from list
            indicatorQueue.RemoveAt(0);

            //normal setting up pickup indicator stuff
            
            var unlock = UnlockManager.Instance.UnlockLinkedToPickup(pickup.pickupType);
            // With no linked unlock, the text and icon keep whatever the previous indicator
            // showed.
            if (unlock != null)
            {
                var unlockCount = unlock.unlockCriteriaCount;
                var textToShow = pickupsCollected[(int)pickup.pickupType] + " / " + unlockCount;

                // Reaching the unlock count stops this pickup from spawning for the rest of the
                // run, and the unlock sound plays instead.
                if (pickupsCollected[(int)pickup.pickupType] >= unlockCount)
                {
                    pickup.shouldSpawn = false;
                    AudioManager.Instance.PlayClip(AudioManager.Instance.newCostumeUnlocked);
                }
                else
                {
                    AudioManager.Instance.PlayClip(AudioManager.Instance.pickup);
                }

                uiIndicatorText.text = textToShow;
                uiIndicatorIcon.sprite = pickup.icon;
            }

            // The flag stays set through the 2 second show and the 0.5 second hide, so pickups
            // collected meanwhile are queued.
            uiIndicatorShowing = true;
            uiIndicatorObject.Show(0f, false);

            StartCoroutine(HideUiIndicatorWithDelay(2f));
        }
    }

    IEnumerator CheckAndShowUiIndicatorWithDelay (float delay)
    {
        yield return new WaitForSeconds(delay);
        // The flag is cleared before checking, so an empty queue leaves the indicator idle for
        // QueueUiIndicator to start again.
        uiIndicatorShowing = false;
        CheckAndShowUiIndicator();
    }

    IEnumerator HideUiIndicatorWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        HideUiIndicator();
    }

    void HideUiIndicator()
    {
        uiIndicatorObject.Hide(0f, true);
        StartCoroutine(CheckAndShowUiIndicatorWithDelay(0.5f));
    }

    /// <summary>
    /// Among in-play pickups of the given color that lie ahead of the player, the one with the
    /// smallest z is kept, and it is returned only if it lies before the next enemy. With the
    /// player at z 10, pickups at 15 and 25 and the enemy at 20, the pickup at 15 is returned. With
    /// the enemy at 12, the result is null.
    /// </summary>
    public Pickup CheckIfAvailablePickup(AttackColor _attackColor, Enemy _nextEnemy)
    {
        Pickup retVal = null;

        foreach (var pickup in pickups)
        {
            if(pickup.pickupState == PickupState.inGame)
            {
                //means it's active
                if(pickup.attackColor == _attackColor)
                {
                    if (pickup.transform.position.z > GameManager.Instance.player.trans.position.z)
                    {
                        //means it's in front of the player, should check it
                        if (retVal == null)
                        {
                            retVal = pickup;
                        }
                        else if (retVal != null)
                        {
                            if (pickup.trans.position.z < retVal.trans.position.z)
                            {
                                //means it's closer than what's already set
                                retVal = pickup;
                            }
                        }
                    }
                }
            }
        }

        if(retVal == null)
        {
            return null;
        }
        else if (retVal.trans.position.z < _nextEnemy.trans.position.z)
        {
            //means the pickup will spawn before the next enemy
            //but this doesn't mean the player can necessarily collect it (two spawns close together)
            return retVal;
        }

        return null;
    }
    
    void Update()
    {
    }
}
