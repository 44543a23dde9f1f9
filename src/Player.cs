/*
 * Reads arrow keys, mouse clicks and touches in the bottom fifth of the screen (left half blue,
 * right half red) every frame. It matches them against the next enemy from SpawnManager, then
 * dashes at that enemy with a DOTween move. The private attacking flag blocks new dashes until a
 * tween completion, EndHitbackAnim or ResetPlayer clears it. A correct colour picks a swing, kills
 * the enemy and raises the score in PlayAttackAnim. A wrong colour starts the hitback sequence,
 * which UpdateAnimations advances frame by frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Player : MonoBehaviour {

    public Transform trans;

    public float dashSpeed;
    public Ease easeType;

    public Animator animator;

    public Enemy currentTarget;

    public float delayOnTrail;
    public float timeOfTrail;
    public TrailRenderer swordTrail;

    public ControlsButton buttonRed;
    public ControlsButton buttonBlue;

    private Vector3 initialPosition;

    public Transform leftSwordTransform;
    public Transform rightSwordTransform;

    public GameObject leftSword;
    public GameObject rightSword;

    public TopThirdTimer topThirdTimer;

    /// <summary>
    /// Hides the inherited Component.rigidbody member. It is filled in Awake, switched to physics
    /// by ShootPlayer and back to kinematic by ResetPlayer.
    /// </summary>
    new private Rigidbody rigidbody;

    private AttackType currentAttackType;

    /// <summary>
    /// inputStarted, firstInputColor and inputHeldTimer carry a two-colour press across frames for
    /// environmental enemies. They are reset together after a hit or a timeout.
    /// </summary>
    private bool inputStarted;
    private AttackColor firstInputColor;
    private float inputHeldTimer;

    /// <summary>
    /// Set from the start of a dash until FinishTravelling, FinishAttack, EndHitbackAnim or
    /// ResetPlayer. While it is set, Attack and TravelToPosition return without doing anything.
    /// </summary>
    private bool attacking;

    /// <summary>
    /// Stages of a missed attack: dashing toward the enemy, a short freeze on contact, then being
    /// knocked back. none means no hitback is running.
    /// </summary>
    private enum HitbackAnimState {
        none, attacking, frozen, fallingBack
    }
    private HitbackAnimState animState;
    private float hitbackStartTime;
    /// <summary>
    /// Copy of animator.speed refreshed every Update, so other components or the Inspector can read
    /// it.
    /// </summary>
    public float animatorSpeed;

    private bool hasPlayedScaredAnim;

    /// <summary>
    /// Swing index used last, 0 before the first attack. PlayAttackAnim avoids repeating it when it
    /// picks at random.
    /// </summary>
    private int lastAnimPlayed;

    private void Awake() {
        trans = transform;
        // Captured once so ResetPlayer can bring the player back here after dashes and falls.
        initialPosition = trans.position;

        rigidbody = GetComponent<Rigidbody>();
    }

    private void Start() {
        ApplyCostumePose();
    }

    /// <summary>
    /// Dashes to a point without attacking, only during play or pre-game and never while attacking
    /// is set. Duration is distance over dashSpeed: 30 units at dashSpeed 60 take 0.5 s.
    /// </summary>
    private void TravelToPosition(Vector3 _position) {
        if (GameManager.Instance.gameState != GameManager.GameState.playing && GameManager.Instance.gameState != GameManager.GameState.preGame) return;
        if (attacking) return;
        attacking = true;
        // Stops any move still running on the transform before the new DOMove starts.
        trans.DOKill();

        float distanceToTravel = Vector3.Distance(_position, trans.position);
        float travelTime = distanceToTravel / dashSpeed;

        Vector3 directionOfTravel = Vector3.Normalize(_position - trans.position);

        trans.DOMove(_position, travelTime).SetEase(easeType).OnComplete(FinishTravelling);
        trans.LookAt(_position, Vector3.up);

        animator.speed = 1f;
        animator.SetTrigger("Run");
    }

    /// <summary>
    /// Runs when the dash tween completes; ForceIdle ends the Run animation started in
    /// TravelToPosition.
    /// </summary>
    private void FinishTravelling() {
        attacking = false;
        animator.SetTrigger("ForceIdle");
    }

    /// <summary>
    /// Starts a dash at an enemy. success chooses between the kill path and the hitback path; the
    /// input methods decide it by comparing the pressed colour with the enemy's colour.
    /// </summary>
    public void Attack(Enemy enemyToAttack, bool success) {
        if (GameManager.Instance.gameState != GameManager.GameState.playing && GameManager.Instance.gameState != GameManager.GameState.preGame) return;
        if (attacking) return;
        attacking = true;
        trans.DOKill();

        float distanceToTravel = 0f;
        float travelTime = 0f;

        Vector3 toSwingPosition = enemyToAttack.trans.position;
        Vector3 toLookPosition = enemyToAttack.modelTransform.position;

        bool firstAttack = false;
        // A score of 0 marks the first attack of a run. PlayAttackAnim waits 0.05 s for it instead
        // of one frame before choosing a swing.
        if (GameManager.Instance.score == 0) {
            firstAttack = true;
        }

        if (enemyToAttack) {
            currentTarget = enemyToAttack;
            // Travel time is measured to the enemy's model, not to the swing target. For example,
            // 20 units at dashSpeed 40 gives 0.5 s, which PlayAttackAnim also uses to scale the
            // swing speed.
            distanceToTravel = Vector3.Distance(enemyToAttack.modelTransform.position, trans.position);
            travelTime = distanceToTravel / dashSpeed;

            Vector3 directionOfTravel = Vector3.Normalize(enemyToAttack.modelTransform.position - trans.position);

            if (success) {
                StartCoroutine(PlayAttackAnim(directionOfTravel, travelTime, true, enemyToAttack.attackColor, firstAttack));

                // Runs before the coroutine's SpawnManager.Kill, because the coroutine pauses at
                // its first yield.
                UnlockManager.Instance.RecordKill(enemyToAttack.attackColor);

                if (enemyToAttack.spawnNumber == 0) {
                    AudioManager.Instance.PlayVoiceOverGoodClip();
                }

                // An exact type check, so subclasses do not match. The dash target moves 10 units
                // further along z, so the player carries on past an environmental enemy instead of
                // stopping on it.
                if (enemyToAttack.GetType() == typeof(EnemyEnvironmental)) {
                    toSwingPosition.z += 10f;
                }

            } else {
                // On a miss the swing colour is the opposite of the enemy's: Red for a Blue enemy,
                // Blue for anything else.
                AttackColor _color = AttackColor.Blue;
                if(enemyToAttack.attackColor == AttackColor.Blue) _color = AttackColor.Red;
                StartCoroutine(PlayAttackAnim(directionOfTravel, travelTime, false, _color, firstAttack));
                // Hands the rest of the miss to UpdateAnimations, which freezes the dash near the
                // enemy.
                StartHitback();
            }
        }
        
        // On a miss, FreezePlayer kills this tween once the player is within 8 units. FinishAttack
        // then does not run, and EndHitbackAnim clears attacking instead.
        trans.DOMove(toSwingPosition, travelTime).SetEase(easeType).OnComplete(FinishAttack);
        trans.LookAt(toLookPosition, Vector3.up);
    }

    private void FinishAttack() {
        attacking = false;
    }

    /// <summary>
    /// Returns the player to its starting pose for a new run, undoing ShootPlayer's physics, any
    /// running tween and the animator state.
    /// </summary>
    public void ResetPlayer() {
        trans.DOKill();

        trans.position = initialPosition;

        trans.rotation = Quaternion.Euler(Vector3.zero);

        // Back to kinematic so forces from ShootPlayer stop moving the player.
        rigidbody.isKinematic = true;
        rigidbody.useGravity = false;

        attacking = false;

        animator.SetFloat("MoveSpeed", 0f);
        animator.SetInteger("Attack", 0);

        animator.SetTrigger("ForceIdle");

        animator.speed = 1f;

        topThirdTimer.ResetTopThirdTimer();
    }

    /// <summary>
    /// Input is handled before UpdateAnimations, so a miss started this frame is already in the
    /// attacking stage when the hitback sequence first checks it.
    /// </summary>
    private void Update() {
        CheckInput();
        UpdateAnimations();

        if(GameManager.Instance.gameState == GameManager.GameState.playing) {
            topThirdTimer.CheckIfInTopThird();
        }

        if(GameManager.Instance.gameState == GameManager.GameState.cinematic) {
            UpdateCinematicAnimation();
        }

        animatorSpeed = animator.speed;
    }

    /// <summary>
    /// Two jobs: game input against the next enemy, then the pressed look of both on-screen
    /// buttons.
    /// </summary>
    private void CheckInput() {
        if (GameManager.Instance.gameState != GameManager.GameState.playing && GameManager.Instance.gameState != GameManager.GameState.preGame) return;
        if (UIManager.Instance.paused) return;

        // Without a next enemy no attack or pickup can start, but the buttons below still update.
        Enemy nextEnemy = SpawnManager.Instance.GetNextEnemy();

        if (nextEnemy) {
            // Only pure Blue or Red enemies take a single press; every other colour uses the
            // two-colour check.
            if(nextEnemy.attackColor == AttackColor.Blue || nextEnemy.attackColor == AttackColor.Red) {
                CheckInputAgainstNormalEnemy(nextEnemy);
            } else {
                CheckInputAgainstEnvironmentalEnemy(nextEnemy);
            }
        }

        bool redPressed = false;
        bool bluePressed = false;

        // Held or sliding touches in the bottom fifth light the buttons, for example y below 384
        // on a 1920-pixel-high screen. An x of exactly half the width counts as blue. A touch in
        // its Began phase does not light them here.
        if (Input.touchCount > 0) {
            foreach (Touch currentTouch in Input.touches) {
                if (currentTouch.phase == TouchPhase.Stationary) {
                    if (currentTouch.position.y < (Screen.height/5f)) {
                        if (currentTouch.position.x <= Screen.width /2f) {
                            bluePressed = true;
                        } else {
                            redPressed = true;
                        }
                    }
                    
                } else
                if (currentTouch.phase == TouchPhase.Moved) {
                    if (currentTouch.position.y < (Screen.height / 5f)) {
                        if (currentTouch.position.x <= Screen.width / 2f) {
                            bluePressed = true;
                        } else {
                            redPressed = true;
                        }
                    }
                }
            }
        }

        // Mouse clicks count only on the frame the button goes down, whereas the arrow keys below
        // count for as long as they are held.
        if (Input.GetMouseButtonDown(0)) {
            if (Input.mousePosition.y < (Screen.height/5f)) {
                if (Input.mousePosition.x <= Screen.width /2f) {
                    bluePressed = true; 
                } else {
                    redPressed = true;
                }
            }
        }

        if (Input.GetKey(KeyCode.LeftArrow)) {
            bluePressed = true;
        }
        if (Input.GetKey(KeyCode.RightArrow)) {
            redPressed = true;
        }

        // Both buttons get their state every frame, so releasing input un-presses them on the next
        // Update.
        buttonRed.UpdatePressed(redPressed);
        buttonBlue.UpdatePressed(bluePressed);
    }

    /// <summary>
    /// Resolves one press against a Blue or Red enemy. A click in the bottom fifth or an arrow key
    /// picks the colour. A key overrides a click in the same frame, and the left arrow wins over
    /// the right.
    /// </summary>
    private void CheckInputAgainstNormalEnemy(Enemy nextEnemy) {
        AttackColor colorPressed = AttackColor.None;

        if (Input.GetMouseButtonDown(0)) {
            if (Input.mousePosition.y < (Screen.height / 5f)) {
                if (Input.mousePosition.x <= Screen.width / 2f) {
                    colorPressed = AttackColor.Blue;
                }
                else {
                    colorPressed = AttackColor.Red;
                }
            }
        }
        if (Input.GetKeyDown(KeyCode.LeftArrow)) {
            colorPressed = AttackColor.Blue;
        } else
        if (Input.GetKeyDown(KeyCode.RightArrow)) {
            colorPressed = AttackColor.Red;
        }

        if(colorPressed != AttackColor.None) {
            // While the tutorial flag is set, a wrong colour returns here with no miss, no pickup
            // and no game start.
            if (GameManager.Instance.tutorialManager.shouldShowTutorial) {
                if (colorPressed != nextEnemy.attackColor) return;
                StartPlaying();
            } else {
                StartPlaying();
            }

            // A pickup available for this colour takes priority, so the press collects it instead
            // of attacking.
            Pickup nextPickup = PickupsManager.Instance.CheckIfAvailablePickup(colorPressed, nextEnemy);
            if (nextPickup) {
                CollectPickup(nextPickup);
            } else {
                if (nextEnemy.attackColor == colorPressed) {
                    Attack(nextEnemy, true);
                }else {
                    HapticFeedback();
                    Attack(nextEnemy, false);
                }
            }
        }
    }

    /// <summary>
    /// The pickup is collected even if TravelToPosition returned early because a dash was still
    /// running.
    /// </summary>
    private void CollectPickup(Pickup _pickup) {
        TravelToPosition(_pickup.trans.position);
        PickupsManager.Instance.CollectPickup(_pickup);
    }

    /// <summary>
    /// Called on every press; only a press outside the playing state starts the game and hides the
    /// instructions.
    /// </summary>
    private void StartPlaying() {
        if(GameManager.Instance.gameState != GameManager.GameState.playing) {
            GameManager.Instance.StartPlaying();
            UIManager.Instance.HideInstructions();
        }
    }

    /// <summary>
    /// Environmental enemies need both colours. The first press starts a 0.15 s window, and a press
    /// of the other colour within it counts as a hit.
    /// </summary>
    private void CheckInputAgainstEnvironmentalEnemy(Enemy nextEnemy) {
        bool correctAttack = false;

        if (Input.GetKeyDown(KeyCode.LeftArrow)) {
            if (!inputStarted) {
                inputStarted = true;
                firstInputColor = AttackColor.Blue;
            }

            // With the keyboard, the other arrow must be held or pressed in the same frame.
            // Pressing the same arrow again does not complete the attack.
            if(inputStarted) {
                if (Input.GetKey(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.RightArrow)) {
                    correctAttack = true;
                }
            }
            
        }else if (Input.GetKeyDown(KeyCode.RightArrow)) {
            if (!inputStarted) {
                inputStarted = true;
                firstInputColor = AttackColor.Red;
            }

            if (inputStarted) {
                if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.LeftArrow)) {
                    correctAttack = true;
                }
            }
        }

        // Touches count only in their Began phase. The first stores its colour, and a later one of
        // the other colour completes the attack, even within the same frame.
        if (Input.touchCount > 0) {
            foreach (Touch currentTouch in Input.touches) {
                if (currentTouch.phase == TouchPhase.Began) {
                    if (currentTouch.position.y < (Screen.height / 5f)) {
                        AttackColor colorPressed = AttackColor.None;
                        if (currentTouch.position.x <= Screen.width / 2f) {
                            colorPressed = AttackColor.Blue;
                        }
                        else {
                            colorPressed = AttackColor.Red;
                        }

                        if (!inputStarted) {
                            inputStarted = true;
                            firstInputColor = colorPressed;
                        } else {
                            if (firstInputColor != colorPressed) {
                                correctAttack = true;
                            }
                        }
                    }
                }
            }
        }

        // The window starts on the frame the first input arrives; at 60 fps it runs out after
        // about nine or ten frames.
        if (inputStarted) {
            inputHeldTimer += Time.deltaTime;
        }
        // The timeout is checked before correctAttack, so a second press in the frame the window
        // expires still counts as a miss. In the tutorial the window resets without a penalty.
        if (inputHeldTimer > 0.15f) {
            if (!GameManager.Instance.tutorialManager.shouldShowTutorial) {
                HapticFeedback();
                Attack(nextEnemy, false);
            }

            inputHeldTimer = 0f;
            inputStarted = false;
        }else if (correctAttack) {
            Attack(nextEnemy, true);
            inputHeldTimer = 0f;
            inputStarted = false;
        }
    }

    /// <summary>
    /// Launches the player away from a hit point with physics. The direction away from position is
    /// normalised, its y is replaced by 0.75, and the result is scaled by 1000. A hit point level
    /// with the player and behind on z gives (0, 750, 1000). Applying the force 2.5 units above the
    /// pivot also spins the body.
    /// </summary>
    public void ShootPlayer(Vector3 position) {
        rigidbody.isKinematic = false;
        rigidbody.useGravity = true;

        Vector3 forceDirection = Vector3.Normalize(trans.position - position);
        forceDirection.y = 0.75f;
        forceDirection *= 1000f;

        rigidbody.AddForceAtPosition(forceDirection, trans.position + new Vector3(0f, 2.5f, 0f));
    }

    /// <summary>
    /// Runs alongside the dash started by Attack. The Attack integer is reset first and again one
    /// frame after being set, so the animator sees it as a one-frame pulse.
    /// </summary>
    private IEnumerator PlayAttackAnim(Vector3 direction, float travelTime, bool success, AttackColor colorHit, bool firstAttack = false) {
        animator.SetInteger("Attack", 0);

        // Shorter dashes play the swing faster so it lands on arrival: travelTime 0.5 gives speed
        // 0.44, and travelTime 0.1 gives 2.2.
        animator.speed = 0.22f / travelTime;

        if (!firstAttack) {
            yield return new WaitForEndOfFrame();
        } else {
            yield return new WaitForSeconds(0.05f);
        }

        int randomAttack = lastAnimPlayed;

        // Above speed 1.25 (dashes shorter than about 0.18 s) a fixed swing is used: 1 for Blue or
        // Both, 3 otherwise.
        if(animator.speed > 1.25f) {
            if(colorHit == AttackColor.Blue || colorHit == AttackColor.Both) {
                randomAttack = 1;
            } else {
                randomAttack = 3;
            }
        } else {
            // Otherwise it picks 1 or 2 for Blue or Both and 3 or 4 for other colours, since the
            // upper bound is exclusive. It retries until the pick differs from the previous swing;
            // starting from lastAnimPlayed forces at least one pick.
            while(randomAttack == lastAnimPlayed) {
                if(colorHit == AttackColor.Blue || colorHit == AttackColor.Both) {
                    randomAttack = Random.Range(1, 3);
                } else {
                    randomAttack = Random.Range(3, 5);
                }
            }
        }
        lastAnimPlayed = randomAttack;

        // Swings 1 and 2 draw the trail as a right swipe and 3 and 4 as a left one; all four use
        // the same attack type.
        Direction directionOfAttack = Direction.Left;
        switch (randomAttack) {
            case 1:
                currentAttackType = AttackType.RangedShort;
                animator.SetInteger("Attack", randomAttack);
                directionOfAttack = Direction.Right;
                break;
            case 2:
                currentAttackType = AttackType.RangedShort;
                animator.SetInteger("Attack", randomAttack);
                directionOfAttack = Direction.Right;
                break;
            case 3:
                currentAttackType = AttackType.RangedShort;
                animator.SetInteger("Attack", randomAttack);
                directionOfAttack = Direction.Left;
                break;
            case 4:
                currentAttackType = AttackType.RangedShort;
                animator.SetInteger("Attack", randomAttack);
                directionOfAttack = Direction.Left;
                break;
        }
        
        // Only a hit kills the target and scores. The slash sound below plays on hits and misses
        // alike.
        if (success) {
            if (currentTarget) {
                SpawnManager.Instance.Kill(currentTarget, currentAttackType, direction, travelTime);

                StartCoroutine(ShowTrail(directionOfAttack, colorHit, animator.speed));
            }

            GameManager.Instance.IncreaseScore(1);

            // At 30 points the top-third timer starts from 0 unless it is already running.
            if(GameManager.Instance.score >= 30) {
                if (!topThirdTimer.timerActive) {
                    topThirdTimer.ShowTimer(0f);
                }
            }
        }

        AudioManager.Instance.PlaySuccessSlashClip();

        yield return new WaitForEndOfFrame();
        animator.SetInteger("Attack", 0);
    }

    /// <summary>
    /// Waits 0.5 s, then drops the player to y -150 over 2.5 s. The Fall trigger fires when the
    /// move actually starts, not when this is called.
    /// </summary>
    public void StartFallingAnimation() {
        trans.DOKill();

        trans.DOMoveY(-150f, 2.5f).SetDelay(0.5f).OnStart(SwapToFallingAnimation);
    }

    public void SwapToFallingAnimation() {
        animator.SetTrigger("Fall");
    }

    /// <summary>
    /// Needs currentTarget, which Attack sets just before. The enemy starts blocking while the
    /// player is still dashing.
    /// </summary>
    private void StartHitback() {
        animState = HitbackAnimState.attacking;

        currentTarget.PlayBlockingAnimation();
    }

    public void FreezePlayer() {
        trans.DOKill();
        animator.speed = 0f;
    }

    public void UnfreezePlayer() {
        animator.speed = 1f;
    }

    /// <summary>
    /// Knocks the player 3 units back along -z over 0.25 s and plays the hit animation, with the
    /// impact sound 0.5 s later.
    /// </summary>
    public void StartHitbackAnimation() {
        trans.DOMoveZ(trans.position.z - 3f, 0.25f);

        animator.speed = 1f;
        animator.SetTrigger("Hit");

        AudioManager.Instance.PlayClipAfterDelay(AudioManager.Instance.floorImpact, 0.5f);
    }

    public void FreezeForEnemyAttack() {
        trans.DOKill();
        animator.speed = 0f;
    }

    /// <summary>
    /// Timing is measured from the freeze, so the whole hitback ends 1.65 s after contact, and only
    /// then is attacking released.
    /// </summary>
    private void UpdateAnimations() {
        if(animState == HitbackAnimState.none) {
            return;
        }

        if (animState == HitbackAnimState.attacking) {
            float distanceToEnemy = Vector3.Distance(trans.position, currentTarget.trans.position);
            if (distanceToEnemy < 8f) {
                animState = HitbackAnimState.frozen;
                FreezePlayer();

                hitbackStartTime = Time.time;
            }

        } else 

        if (animState == HitbackAnimState.frozen) {
            if(Time.time > hitbackStartTime + 0.02f) {
                currentTarget.PlayBlockHitAnimation();

                StartHitbackAnimation();
                animState = HitbackAnimState.fallingBack;
            }
        } else
        if (animState == HitbackAnimState.fallingBack) {
            if (Time.time > hitbackStartTime + 1.65f) {
                EndHitbackAnim();
            }
        }
    }

    private void EndHitbackAnim() {
        attacking = false;
        animState = HitbackAnimState.none;
    }

    public void ApplyCostumePose() {
        animator.SetTrigger("PoseForCostume");
    }

    /// <summary>
    /// The delay is delayOnTrail divided by the swing speed, so it follows a faster or slower
    /// swing: 0.1 at speed 0.44 waits about 0.23 s. The swipe is drawn 1 unit toward -z from the
    /// target.
    /// </summary>
    private IEnumerator ShowTrail(Direction attackDirection, AttackColor color, float _animSpeed) {
        yield return new WaitForSeconds(delayOnTrail/_animSpeed);

        EffectManager.Instance.PlaySwordSwipe(currentTarget.trans.position + new Vector3(0f, 0f, -1f), attackDirection, color);
    }

    private void SetLayerWeightsToFullBody() {
    }

    /// <summary>
    /// Plays the scared reaction once the player is within 65 units of the tile marker along z.
    /// This class never clears the flag, so the reaction happens once per Player component.
    /// </summary>
    private void UpdateCinematicAnimation() {
        if(hasPlayedScaredAnim == false) {
            float distToMarker = Mathf.Abs(trans.position.z - GameManager.Instance.tileManager.tileMarker.position.z);
            if(distToMarker < 65f) {
                animator.SetTrigger("Scared");
                hasPlayedScaredAnim = true;

                AudioManager.Instance.PlayClipAfterDelay(AudioManager.Instance.introScream, 0.1f);
            }
        }
    }
    
    /// <summary>
    /// Vibration follows the UI's haptic setting.
    /// </summary>
    private void HapticFeedback() {
        if(UIManager.Instance.hapticFeedbackOn) {
            Handheld.Vibrate();
        }
    }
}
