/*
 * Runs a humanoid enemy that patrols along x, blocks for a set time, and on death hides its model
 * and throws one split effect. StartWalking picks a start and an end point four units to one side,
 * places the enemy a random distance along the patrol, and begins a DOTween loop. In that loop
 * WalkToEndPoint and WalkToStartingPoint each queue the other through OnComplete, so the patrol
 * runs until the tweens on trans are killed. PlayBlockingAnimation records the time and state, and
 * Update ends the block one second later. ResetEnemy restores the state needed to reuse the enemy
 * from the pool.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class EnemyHuman : Enemy
{
    [Header("Animator")]
    public float attackDistanceThreshold;
    public GameObject alertIcon;

    [Header("Dashing")]
    public float dashSpeed;
    public Ease dashEaseType;

    [Header("Walk")]
    public float walkSpeed;

    [Header("Splits")]
    public EnemySplit horizontalSplit;
    public EnemySplit verticalSplit;
    public EnemySplit defaultSplit;

    [Header("Materials")]
    public SkinnedMeshRenderer meshToRematerial;
    public MeshToRematerial[] splitMeshesToMaterial;

    /// <summary>
    /// World x coordinates of the two patrol ends, set by StartWalking.
    /// </summary>
    private float patrolEndPoint;
    private float startingPoint;

    //Blocking
    private AnimState animState = AnimState.none;
    /// <summary>
    /// Time.time when the current block began; UpdateAnimations measures the one-second block from
    /// it.
    /// </summary>
    private float animStartedTime;

    /// <summary>
    /// Initializes only the splits assigned in the inspector; unassigned ones are skipped.
    /// </summary>
    public override void Init()
    {
        //split stuff
        if (horizontalSplit) horizontalSplit.Init();
        if (verticalSplit) verticalSplit.Init();
        if (defaultSplit) defaultSplit.Init();
    }

    public override void SetAttackColor (AttackColor color)
    {
        base.SetAttackColor(color);
        // The same colour material goes on the body and on every split mesh, so the pieces match
        // the enemy when it explodes.
        meshToRematerial.material = SpawnManager.Instance.GetEnemyMaterial(color);

        //Splits to material
        for (int i = 0; i < splitMeshesToMaterial.Length; i++)
        {
            splitMeshesToMaterial[i].RematerialWithMaterial(SpawnManager.Instance.GetEnemyMaterial(color));
        }
    }

	public override IEnumerator PlayDeathAnim(AttackType attackType, Vector3 direction, float travelTime)
    { //call anim coroutine
        // Stops the patrol tweens so the dying enemy stays in place while it waits for the hit.
        trans.DOKill();
        state = EnemyState.Dead;
        // Removes 0.05 s from the wait only when there is more than that to remove, so the wait
        // never goes negative; for example 0.3 waits 0.25, and 0.04 stays 0.04.
        if (travelTime > 0.05f)
        {
            travelTime -= 0.05f;
        }
        yield return new WaitForSeconds(travelTime);  //wait for arrow to hit enemy
        AudioManager.Instance.PlayEnemyImpactClip();
        // With both directional splits assigned, each has an even chance; otherwise defaultSplit
        // is used.
        if (horizontalSplit && verticalSplit)
        { //both not null
            float rand = Random.Range(0f, 1f);
            if (rand < 0.5f)
            {
                horizontalSplit.Explode();
            }
            else
            {
                verticalSplit.Explode();
            }
        }
        else
        {
            defaultSplit.Explode();
        }
        modelTransform.gameObject.SetActive(false);
        EffectManager.Instance.PlayBloodySplatter(this.trans.position + new Vector3(0f, 2.5f, 1f));
        StartCoroutine(DestroyEnemyAfterDelay(2f));
    }

    #region Blocking

    /// <summary>
    /// Kills both the patrol and the rotation tweens, so the patrol does not resume after the block
    /// ends.
    /// </summary>
    public override void PlayBlockingAnimation()
    {
        trans.DOKill();
        modelTransform.DOKill();

        animStartedTime = Time.time;
        animState = AnimState.blocking;
        animator.SetBool("Walking", false);
        //Rotate towards player
        modelTransform.LookAt(GameManager.Instance.player.trans, Vector3.up);
        animator.SetBool("Blocking", true);
        AudioManager.Instance.PlayParryClip();
    }

    /// <summary>
    /// animState stays blocking, so UpdateAnimations still calls StopBlockingAnimation when the
    /// one-second window ends; that call only clears the bool again.
    /// </summary>
    public override void PlayBlockHitAnimation()
    {
        animator.SetBool("Blocking", false);
        animator.SetTrigger("BlockHit");
        EffectManager.Instance.PlayParryHit(this.trans.position + new Vector3(0f, 2f, -1f));
        AudioManager.Instance.PlayVoiceOverBadClip();
    }

    private void StopBlockingAnimation()
    {
        animator.SetBool("Blocking", false);
        animState = AnimState.none;
    }

    #endregion

    // Patrol stuff//
    public override void StartWalking(float distanceFromMin, float distanceFromMax)
    {
        // If distanceFromMin is smaller, the end point is 4 units toward negative x; otherwise,
        // ties included, it is 4 units toward positive x.
        startingPoint = trans.position.x;
        float destination = trans.position.x + 4f;
        if (distanceFromMin < distanceFromMax)
        {
            destination = trans.position.x - 4f;
        }
        patrolEndPoint = destination;

        // move a random distance towards the end
        float randomStep = Random.Range(0f, 5f);
        float movePos = startingPoint + randomStep;
        if (patrolEndPoint < startingPoint)
        {
            movePos = startingPoint - randomStep;
        }
        Vector3 initialPos = trans.position;
        initialPos.x = movePos;
        trans.position = initialPos;

        // Snaps the model to face the end at once, then starts the first leg with no delay.
        RotateModel(patrolEndPoint, true);
        WalkToEndPoint(0f);
    }

    private void WalkToEndPoint(float delay)
    {
        SetMoving(false);
        RotateModel(patrolEndPoint, false);
        // The duration comes from distance and walkSpeed, so speed is constant; for example 3
        // units at walkSpeed 2 takes 1.5 s. walkSpeed must be positive to give a finite time.
        float travelTimeToEnd = Mathf.Abs(trans.position.x - patrolEndPoint) / walkSpeed;
        // Walking is cleared first and set again in OnStart, so the animator idles during any
        // delay before the tween moves.
        trans.DOMoveX(patrolEndPoint, travelTimeToEnd)
             .SetEase(Ease.Linear)
             .OnComplete(WalkToStartingPoint) //tween to the end of patrol
             .SetDelay(delay) //initial delay (0f for first go)
             .OnStart(() => { SetMoving(true); });
    }

    private void WalkToStartingPoint()
    {
        SetMoving(false);
        RotateModel(startingPoint, false);
        float travelTimeToStart = Mathf.Abs(trans.position.x - startingPoint) / walkSpeed;
        // The return leg waits 0.5 s, then hands back to WalkToEndPoint, which also waits 0.5 s.
        trans.DOMoveX(startingPoint, travelTimeToStart)
             .SetEase(Ease.Linear)
             .OnComplete(() => { WalkToEndPoint(0.5f); }) //tween back to the start of patrol
             .SetDelay(0.5f) //delay gives the animator time to detect a change in velocity to unset the 'Walking' param
             .OnStart(() => { SetMoving(true); });
    }
    ///////////////////////////

    public override void ResetEnemy()
    {
        base.ResetEnemy();
        this.trans.DOKill();
        this.modelTransform.DOKill();
        // Puts the body back under tween control with no physics before it is placed at the
        // origin.
        rigidbody.isKinematic = true;
        rigidbody.useGravity = false;
        trans.position = Vector3.zero;
        trans.rotation = Quaternion.Euler(Vector3.zero);
        modelTransform.localPosition = Vector3.zero;
        modelTransform.rotation = Quaternion.Euler(Vector3.zero);
        state = EnemyState.Alive;
        // Undoes a Freeze, which sets the animator speed to 0.
        animator.speed = 1f;

        // Shows the model again, since PlayDeathAnim hid it.
        modelTransform.gameObject.SetActive(true);

        if (horizontalSplit) horizontalSplit.Reset();
        if (verticalSplit) verticalSplit.Reset();
        if (defaultSplit) defaultSplit.Reset();
    }

    //Animations
    #region Animations

    private void SetMoving(bool moving)
    {
        animator.SetBool("Walking", moving);
    }

    /// <summary>
    /// Destinations below the current x turn the model to 271 degrees about y, and all others to
    /// 89. When not immediate, the turn takes 0.25 s after a 0.25 s delay.
    /// </summary>
    private void RotateModel(float destination, bool immediate = false)
    {
        if (destination < trans.position.x)
        {
            if (immediate)
            {
                modelTransform.rotation = Quaternion.Euler(new Vector3(0f, 271f, 0f));
            }
            else
            {
                modelTransform.DORotate(new Vector3(0f, 271f, 0f), 0.25f)
                            .SetDelay(0.25f);
            }
        }
        else
        {
            if (immediate)
            {
                modelTransform.rotation = Quaternion.Euler(new Vector3(0f, 89f, 0f));
            }
            else
            {
                modelTransform.DORotate(new Vector3(0f, 89f, 0f), 0.25f)
                .SetDelay(0.25f);
            }
        }
    }

    private void Update()
    {
        UpdateAnimations();
    }

    public override void DestroyEnemy()
    {       
        SpawnManager.Instance.AddEnemyToPool(this);    
    }

    /// <summary>
    /// DOPause pauses only the tweens on trans, so a rotation tween already running on
    /// modelTransform still plays.
    /// </summary>
    public void Freeze()
    {
        trans.DOPause();
        animator.speed = 0f;
    }

    public void Unfreeze()
    {
        trans.DOPlay();
        animator.speed = 1f;
    }

    public override void PulseColorIndicator()
    {
    }

    private void UpdateAnimations()
    {
        switch (animState)
        {
            case AnimState.none:
                break;   

            case AnimState.blocking:

                // The block ends on the first frame that is more than one second after it started.
                if (Time.time > (animStartedTime + 1f))
                {
                    StopBlockingAnimation();
                }
                break;
        }
    }

    #endregion

    /// <summary>
    /// Swaps the shared mesh on the same renderer that SetAttackColor recolours.
    /// </summary>
    public void SetMesh(Mesh mesh)
    {
        meshToRematerial.sharedMesh = mesh;
    }

    private enum AnimState
    {
        none,
        blocking
    }
}
