/*
 * A collectable that bobs up and down endlessly and hands itself back to the PickupsManager pool
 * once it falls behind the tile marker.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Pickup : MonoBehaviour
{
#pragma warning disable 0649
    public PickupsManager.PickupState pickupState;
    public Transform trans;
    public Transform modelTrans;
    public PickupType pickupType;
    public int pickupSpawnChance;
    public bool shouldSpawn;
    public Sprite icon;
    public AttackColor attackColor;


    void Awake()
    {
        trans = transform;

        modelTrans.DOLocalMoveY(1.8f, 1f).SetLoops(-1,LoopType.Yoyo);
    }

    void CollectPickup()
    {
        PickupsManager.Instance.CollectPickup(this);
    }

    void Update()
    {
        if(pickupState == PickupsManager.PickupState.inGame)
        {
            // A z behind the tile marker means the pickup has been passed, so it is parked back in
            // the pool for reuse.
            if(trans.position.z < GameManager.Instance.tileManager.tileMarker.position.z)
            {
                PickupsManager.Instance.DespawnPickup(this);
            }
        }
    }
}
