/*
 * Breaks an enemy into physics pieces. Init records each piece's transform and resting local pose.
 * Explode shows the object, turns on physics and pushes every piece away from the player. Reset
 * hides the object, freezes physics and restores the recorded poses for reuse. Init should run
 * before Reset or Explode, because it fills the trans field from each rigidbody.
 */
using UnityEngine;

[System.Serializable]
public class EggSplitPiece
{

    public Rigidbody rigidbody;
    public Transform trans;
    public Vector3 originalLocalPosition;
    public Quaternion originalLocalRotation;
    public SplitPosition splitPosition;

}

public class EnemySplitEgg : EnemySplit
{

    public EggSplitPiece[] splitPieces;

    public override void Init()
    {
        for (int i = 0; i < splitPieces.Length; i++)
        {
            splitPieces[i].trans = splitPieces[i].rigidbody.transform;
            splitPieces[i].originalLocalPosition = splitPieces[i].trans.localPosition;
            splitPieces[i].originalLocalRotation = splitPieces[i].trans.localRotation;
        }
    }

    //deactivated, for object pooling
    public override void Reset()
    {
        this.gameObject.SetActive(false);

        for(int i = 0; i < splitPieces.Length; i++)
        {
            ToggleRigidbodies(splitPieces[i].rigidbody, false);
            ResetSplitPiece(splitPieces[i]);
        }
    }

    public override void Explode()
    {
        this.gameObject.SetActive(true);
        
        for (int i = 0; i < splitPieces.Length; i++)
        {
            ToggleRigidbodies(splitPieces[i].rigidbody, true);
            ApplyForceToRigidbodies(splitPieces[i]);
        }
    }

    private void ToggleRigidbodies(Rigidbody rigidbodyToToggle, bool usePhysics)
    {
        // Kinematic and gravity always flip together: physics on means simulated with gravity, and
        // off means frozen in place.
        rigidbodyToToggle.isKinematic = !usePhysics;
        rigidbodyToToggle.useGravity = usePhysics;
    }

    private void ResetSplitPiece(EggSplitPiece pieceToReset)
    {
        pieceToReset.trans.localPosition = pieceToReset.originalLocalPosition;
        pieceToReset.trans.localRotation = pieceToReset.originalLocalRotation;
    }

    private void ApplyForceToRigidbodies(EggSplitPiece pieceToAddForceTo)
    {
        // Starts from the unit direction from the player to the piece. It then pushes x outward by
        // 0.5 to 1 (negative for Left pieces), adds 0 to 0.5 to z and scales by 1000. Example:
        // direction (0,0,1) for a Left piece with draws 0.7 and 0.2 gives (-700,0,1200).
        Vector3 forceDirection = Vector3.Normalize(pieceToAddForceTo.rigidbody.worldCenterOfMass - GameManager.Instance.player.trans.position);

        if(pieceToAddForceTo.splitPosition == SplitPosition.Left)
        {
            forceDirection.x -= Random.Range(0.5f, 1.0f);
        }
        else
        {
            forceDirection.x += Random.Range(0.5f, 1.0f);
        }

        float sideway = Random.Range(0.0f, 0.5f);
        forceDirection.z += sideway;

        forceDirection *= 1000.0f;

        float random = Random.Range(-0.5f, 0.5f);
        // The same random offset is added on all three axes, so the force lands off the centre of
        // mass and also spins the piece.
        Vector3 position = pieceToAddForceTo.rigidbody.worldCenterOfMass + new Vector3(random, random, random);
        pieceToAddForceTo.rigidbody.AddForceAtPosition(forceDirection, position);
    }
}
