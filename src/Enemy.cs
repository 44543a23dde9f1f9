/*
 * Base class for spawned enemies: it holds attack colour, state and spawn data and exposes virtual
 * hooks for the death animation, blocking, walking and destruction that subclasses override; most
 * of these do nothing by default.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy : MonoBehaviour 
{
    public AttackColor attackColor;
    public Transform trans;
    public Transform modelTransform;
    public Rigidbody rigidbody;
    public Animator animator;

    public bool shouldBePooled;

    public int spawnNumber;

    public bool spawnedLeft;

    public enum EnemyState
    {
        Alive,
        Dead,
        Alerted,
        Attacking
    }

    public Transform positionForHighscoreIndicator;
    public bool isHighScoreEnemy;

    public EnemyState state;

	void Awake () 
    {
        // Caches the transform so trans is ready by the time Init runs.
        trans = transform;
        Init();
	}

    public virtual void Init()
    {
    }

    public virtual void SetAttackColor(AttackColor color)
    {
        attackColor = color;
    }

    /// <summary>
    /// Waits the delay, then calls the overridable DestroyEnemy.
    /// </summary>
    protected IEnumerator DestroyEnemyAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        DestroyEnemy();
    }

    public virtual void DestroyEnemy()
    {
    }

    public virtual void StartWalking(float distanceFromMin, float distanceFromMax)
    {
    }

    public virtual void ResetEnemy()
    {
        // Only the enemy flagged as the high-score one hides the shared indicator, so resetting
        // other enemies leaves it visible.
        if(isHighScoreEnemy)
        {
            isHighScoreEnemy = false;
            UIManager.Instance.highscoreIndicator.gameObject.SetActive(false);
        }
    }

    public virtual void PulseColorIndicator()
    {
    }

    public virtual IEnumerator PlayDeathAnim(AttackType attackType, Vector3 direction, float travelTime)
    {
        // The default finishes after one frame.
        yield return null;
    }

    public virtual void PlayBlockingAnimation()
    {
    }

    public virtual void PlayBlockHitAnimation()
    {
    }
	

}
