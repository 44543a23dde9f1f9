/*
 * Splits an enemy into a left and a right piece. Their rigidbodies are looked up on first use
 * because Init is empty. Reset freezes both pieces, returns them to their parent's origin and
 * hides the object for pooling. Explode shows the object, enables physics and pushes each piece
 * with a random force taken from inspector ranges.
 */
using UnityEngine;

public class EnemySplitHumanDefault : EnemySplit
{

    public Transform splitPieceLeft;
    public Transform splitPieceRight;
    public SplitType splitType;

    public Vector3 forceDirectionMin;
    public Vector3 forceDirectionMax;

    public Vector2 yPosRange;

    private Rigidbody rigidbodyLeft;
    private Rigidbody rigidbodyRight;

    public override void Init()
    {
        
    }

    //deactivated, for object pooling
    public override void Reset()
    {
        // Lazy lookup, so Reset works even if it runs before any Explode.
        if (rigidbodyLeft == null || rigidbodyRight == null)
        {
            AssignRigidbodies();
        }

        ToggleRigidbodies(rigidbodyLeft, false);
        ToggleRigidbodies(rigidbodyRight, false);
        ResetSplitPiece(splitPieceLeft);
        ResetSplitPiece(splitPieceRight);

        this.gameObject.SetActive(false);
    }


    public override void Explode()
    {
        this.gameObject.SetActive(true);

        if(rigidbodyLeft == null || rigidbodyRight == null)
        {
            AssignRigidbodies();
        }

        ToggleRigidbodies(rigidbodyRight, true);
        ToggleRigidbodies(rigidbodyLeft, true);

        ApplyForceToRigidbodies(rigidbodyRight, false);
        ApplyForceToRigidbodies(rigidbodyLeft, true);
    }

    private void AssignRigidbodies()
    {
        rigidbodyLeft = splitPieceLeft.GetComponent<Rigidbody>();
        rigidbodyRight = splitPieceRight.GetComponent<Rigidbody>();
    }

    private void ToggleRigidbodies(Rigidbody rigidbodyToToggle, bool usePhysics)
    {
        rigidbodyToToggle.isKinematic = !usePhysics;
        rigidbodyToToggle.useGravity = usePhysics;
    }
    
    private void ResetSplitPiece(Transform pieceToReset)
    {
        // Pieces always return to local zero, so they must rest at their parent's origin in the
        // prefab.
        pieceToReset.localPosition = Vector3.zero;
        pieceToReset.localRotation = Quaternion.Euler(Vector3.zero);
    }

    /// <summary>
    /// Each force component is drawn on its own between the min and max vectors, and x is negated
    /// for the right piece. Example: an x range of 100 to 200 with a draw of 150 gives the left
    /// piece +150 and the right piece -150.
    /// </summary>
    private void ApplyForceToRigidbodies(Rigidbody rigidbodyToForce, bool isLeft)
    {
        float x = Random.Range(forceDirectionMin.x, forceDirectionMax.x);
        float y = Random.Range(forceDirectionMin.y, forceDirectionMax.y);
        float z = Random.Range(forceDirectionMin.z, forceDirectionMax.z);

        float yPos = Random.Range(yPosRange.x, yPosRange.y);

        if (!isLeft)
        {
            x *= -1f;
        }

        Vector3 forceDirection = new Vector3(x, y, z);
        // Force is applied at a point raised by yPos above this object's position, so the height
        // of the push varies with each explosion.
        rigidbodyToForce.AddForceAtPosition(forceDirection, transform.position + new Vector3(0f, yPos, 0f));
    }
}
