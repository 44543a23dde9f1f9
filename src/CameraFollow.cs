/*
 * Drives the game camera rig: during play Update pushes cameraTarget forward at a speed that ramps
 * up to cameraMaxSpeed, and LateUpdate keeps the rig at a fixed offset behind transformToFollow
 * along z. Awake records that offset and the starting positions so ResetCamera can restore them.
 * The Move methods tween the rig between gameplay, cinematic and costume framings with DOTween;
 * finishing the gameplay move calls SetupForGameplay, which hands over to
 * GameManager.StartPreGame. It also runs screen shakes and swaps the colour-grading lookup texture
 * for colorblind mode.
 */
using UnityEngine;
using DG.Tweening;

public class CameraFollow : MonoBehaviour 
{
    public Transform transformToFollow;
    public float cameraInitialSpeed;
    public float cameraMaxSpeed;
    public Transform cameraTarget;

    public bool shouldBeFollowing;
    public Transform gamePlayPosition;
    public Transform cinematicPosition;
    public Transform cameraTransform;
    public Transform costumePosition;
    public Transform endCharacterCostumePosition;

    public Camera camera;

    public Texture lut;
    public Texture colorblindLut;

    public AmplifyColorEffect amplifyColorEffect;
    
    private float currentCameraSpeed;

    private float cameraAcceleration = 1.25f;
    private float cameraAccelerationExpert = 2.50f;

    float camSpeedDifference;
    
    Vector3 initialFollowOffset;
    Vector3 initialPosition;
    Vector3 initialFollowPosition;

    bool screenShaking;

    float depthOfField;

	void Awake () 
	{
        // Offset of the gameplay framing from the followed object, captured before anything moves;
        // LateUpdate reuses it every frame.
        initialFollowOffset = gamePlayPosition.position - transformToFollow.position;
        initialPosition = gamePlayPosition.position;
        initialFollowPosition = transformToFollow.position;
	}
	
	void LateUpdate () 
	{

        if (GameManager.Instance.gameState == GameManager.GameState.playing || GameManager.Instance.gameState == GameManager.GameState.beingAttacked)
        {
            if (shouldBeFollowing && !screenShaking)
            {
                if(transformToFollow)
                {
                    // Adding the offset back cancels its y, so the rig sits at x = offset.x, y =
                    // the starting gameplay height, and z = followed z + offset.z; with an offset
                    // z of -10 and the target at z 30, the camera ends at z 20. Running in
                    // LateUpdate places it after this frame's Update movement.
                    transform.position = new Vector3(0, initialPosition.y - initialFollowOffset.y, transformToFollow.position.z) + initialFollowOffset;
                }
            }
        }
	}

    void Update()
    {
        if (shouldBeFollowing && GameManager.Instance.gameState == GameManager.GameState.playing)
        {
            // Above a high score of 99 the camera accelerates twice as fast (2.5 instead of 1.25
            // per second); from rest it reaches 2.5 after one second rather than two, before the
            // clamp to cameraMaxSpeed.
            if (GameManager.Instance.highScore > 99)
            {
                currentCameraSpeed += cameraAccelerationExpert * Time.deltaTime;
            }
            else
                currentCameraSpeed += cameraAcceleration * Time.deltaTime;

            currentCameraSpeed = Mathf.Clamp(currentCameraSpeed, 0, cameraMaxSpeed);
            cameraTarget.position += new Vector3(0, 0, currentCameraSpeed * Time.deltaTime);
        }
    }

    public void ResetCamera()
    {
        transform.position = initialPosition;
        transformToFollow.position = initialFollowPosition;
        shouldBeFollowing = false;
        currentCameraSpeed = cameraInitialSpeed;
    }

    public void ScreenShake()
    {
        cameraTransform.DOShakePosition(0.25f, 0.25f, 100, 90, false, true);
    }

    public void CinematicScreenShake(float strength)
    {
        cameraTransform.DOShakePosition(0.25f, strength, 10, 90, false, true);
    }

    void StartFollowingAgain()
    {
        screenShaking = false;
    }

    public void StartAttackingCamera(Vector3 positionOfAttck)
    {
        shouldBeFollowing = false;
        // Stops following and slides the rig to 20 units short of the attack point on z over half
        // a second.
        transform.DOMoveZ(positionOfAttck.z - 20, 0.5f);
    }

    public void MoveToGameplayPosition()
    {
        transform.DOMove(gamePlayPosition.position, 1f);
        // Only the rotation tween carries the callback, so SetupForGameplay runs once, when the
        // one-second move finishes.
        transform.DOLocalRotateQuaternion(gamePlayPosition.rotation, 1f).OnComplete(SetupForGameplay);
        camera.DOFieldOfView(60, 1f);

    }

    public void MoveToCinematicPosition()
    {
        GameManager.Instance.player.animator.SetLayerWeight(1, 1);
        transform.DOMove(cinematicPosition.position, 1f);
        transform.DOLocalRotateQuaternion(cinematicPosition.rotation, 1f);
        camera.DOFieldOfView(60, 1f);

    }

    public void MoveToCostumePosition()
    {
        transform.DOMove(costumePosition.position, 1f);
        transform.DOLocalRotateQuaternion(costumePosition.rotation, 1f);
        camera.DOFieldOfView(111.4f, 1f);
    }

    public void JumpToGameplayPosition()
    {
        // Killing the rig's tweens stops any move in progress, including the rotation whose
        // completion would have called SetupForGameplay.
        transform.DOKill();

        transform.position = gamePlayPosition.position;
        transform.localRotation = gamePlayPosition.rotation;

        camera.fieldOfView = 60;
    }

    public void SetupForGameplay()
    {
        GameManager.Instance.tileManager.tileMarker.parent = transform;
        GameManager.Instance.StartPreGame();
    }

    public void StartFollowing()
    {
        // The tutorial starts the camera at a speed of 1 instead of cameraInitialSpeed; Update
        // still accelerates from there.
        if(GameManager.Instance.tutorialManager.shouldShowTutorial)
        {
            currentCameraSpeed = 1;
        }  
        else
            currentCameraSpeed = cameraInitialSpeed;
        shouldBeFollowing = true;
    }

    public void ShowFallingFloor()
    {
        transform.DOKill();
        transform.DOMoveZ(transform.position.z - 15, 0.5f);
    }

    public void ChangeLut(bool colorblindMode)
    {
        if(colorblindMode)
        {
            amplifyColorEffect.LutTexture = colorblindLut;
        }
        else
        {
            amplifyColorEffect.LutTexture = lut;
        }
    }

}
