/*
 * Breakable door hazard: when hit, PlayDeathAnim waits for the attack to arrive, swings both doors
 * open, drops the two locks into physics with a random shove, and after 2.5 seconds asks
 * SpawnManager to take it back. ResetEnemy undoes all of that and deactivates the object so it can
 * be spawned again. While flagged for the tutorial, Update shows the hazard instructions once the
 * door comes within 65 units of the camera, and breaking the door ends that tutorial.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class EnemyEnvironmental : Enemy 
{
    public Transform splatPosition;

    public bool shouldShowTutorial;

    public Transform leftDoor;
    public Transform rightDoor;

    public Rigidbody leftLockRigidbody;
    public Rigidbody rightLockRigidbody;

    public Ease doorEaseType;

    public Material[] materialToFade;
    private Vector3 leftLockInitialPosition;
    private Vector3 rightLockInitialPosition;

    void Awake()
    {
        trans = transform;
        // Lock local positions are recorded so ResetEnemy can put the locks back after physics has
        // thrown them.
        leftLockInitialPosition = leftLockRigidbody.transform.localPosition;
        rightLockInitialPosition = rightLockRigidbody.transform.localPosition;
        ResetMaterials();
    }

    public override IEnumerator PlayDeathAnim(AttackType attackType, Vector3 direction, float travelTime)
    {
        // Marked dead at once, so the tutorial check in Update stops before the smash plays.
        state = EnemyState.Dead;
        // Trims 0.05 s so the smash lands just ahead of the arrival time: 0.3 becomes 0.25; times
        // of 0.05 or less are used unchanged.
        if(travelTime > 0.05f)
        {
            travelTime -= 0.05f;
        }
        yield return new WaitForSeconds(travelTime);

        AudioManager.Instance.PlaySmashDoorClip();

        leftDoor.DOLocalRotate(new Vector3(0, 80, 0), 0.25f, RotateMode.FastBeyond360).SetEase(doorEaseType);
        rightDoor.DOLocalRotate(new Vector3(0, 280, 0), 0.25f, RotateMode.FastBeyond360).SetEase(doorEaseType);

        leftLockRigidbody.isKinematic = false;
        leftLockRigidbody.useGravity = true;
        // The forces push the locks sideways in opposite directions (positive x on the left,
        // negative on the right), up by 200, and mostly forward along z by 3000 to 4000.
        leftLockRigidbody.AddForceAtPosition(new Vector3(Random.Range(150f, 350f), 200, Random.Range(3000f, 4000f)), new Vector3(0, 2, 0));

        rightLockRigidbody.isKinematic = false;
        rightLockRigidbody.useGravity = true;
        rightLockRigidbody.AddForceAtPosition(new Vector3(Random.Range(-150f, -350f), 200, Random.Range(3000f, 4000f)), new Vector3(0, 2, 0));

        // Breaking a door while the tutorial runs turns the tutorial off and clears its
        // instructions.
        if (GameManager.Instance.tutorialManager.shouldShowTutorial)
        {
            GameManager.Instance.tutorialManager.shouldShowTutorial = false;
            GameManager.Instance.tutorialManager.UpdateTutorial(null);
            GameManager.Instance.tutorialManager.ShowHazardInsturctions(false);
        }

        StartCoroutine(DestroyEnemyAfterDelay(2.5f));
    }

    public override void DestroyEnemy()
    {
        SpawnManager.Instance.RemoveHazardFromPool(this);
    }

    public override void ResetEnemy()
    {
        base.ResetEnemy();
        // Both doors and locks return to 180 degrees of yaw, and the locks go back to kinematic so
        // physics no longer moves them.
        leftDoor.localRotation = Quaternion.Euler(new Vector3(0,180, 0));
        rightDoor.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));

        leftLockRigidbody.isKinematic = true;
        leftLockRigidbody.useGravity = false;

        rightLockRigidbody.isKinematic = true;
        rightLockRigidbody.useGravity = false;

        leftLockRigidbody.transform.localPosition = leftLockInitialPosition;
        rightLockRigidbody.transform.localPosition = rightLockInitialPosition;
        leftLockRigidbody.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
        rightLockRigidbody.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));

        shouldShowTutorial = false;

        state = EnemyState.Alive;

        ResetMaterials();

        gameObject.SetActive(false);
    }

    void Update()
    {
        if(shouldShowTutorial)
        {
            if (state != EnemyState.Dead)
            {
                float distanceFromCamera = trans.position.z - GameManager.Instance.cameraFollow.transform.position.z;
                // Fires once, when the door is less than 65 units ahead of the camera along z; a
                // door that is already broken just clears the flag.
                if (distanceFromCamera < 65)
                {
                    GameManager.Instance.tutorialManager.UpdateTutorial(this);
                    GameManager.Instance.tutorialManager.ShowHazardInsturctions(true);
                    shouldShowTutorial = false;
                }
            }
            else
            {
                shouldShowTutorial = false;
            }
        }
    }

    bool faded;

    void FadeMaterial()
    {
        for(int i = 0; i < materialToFade.Length; i++)
        {
            materialToFade[i].DOFade(0.5f, 0.25f);
        }

        faded = true;
    }


    void ResetMaterials()
    {
        for(int i = 0; i < materialToFade.Length; i++)
        {
            Color color = materialToFade[i].color;
            color.a = 1;
            materialToFade[i].color = color;
        }

        faded = false;
    }

    public override void PlayBlockHitAnimation()
    {
        leftLockRigidbody.transform.DOPunchScale(new Vector3(0.8f, 0.8f, 0.8f), 0.25f, 10, 1);
        rightLockRigidbody.transform.DOPunchScale(new Vector3(0.8f, 0.8f, 0.8f), 0.25f, 10, 1);
    }

}
