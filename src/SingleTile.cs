/*
 * Records a tile's starting local position, rotation and scale so the tile can be cracked, dropped
 * with physics and later restored. Dropping makes the Rigidbody dynamic; KillAnimations and
 * ResetTile make it kinematic again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SingleTile : MonoBehaviour
{
    private Vector3 initialLocalPosition;
    private Quaternion initialLocalRotation;
    private Vector3 initialScale;

    private Rigidbody rb;

    public Transform trans;

    private void Awake() {
        trans = transform;

        rb = GetComponent<Rigidbody>();

        initialLocalPosition = trans.localPosition;
        initialLocalRotation = trans.localRotation;
        initialScale = trans.localScale;
    }

    public void ResetTile() {
        KillAnimations();

        trans.localPosition = initialLocalPosition;
        trans.localRotation = initialLocalRotation;

        trans.localScale = initialScale;
    }

    /// <summary>
    /// Parks the tile far away in world space. ResetTile then puts it back at its local start, so
    /// the park only sticks when this is called on its own.
    /// </summary>
    public void KillAnimations() {
        rb.isKinematic = true;
        rb.useGravity = false;

        transform.DOKill();

        transform.position = new Vector3(-1000f, -1000f, -1000f);
    }

    public void DropTileWithForce(Vector3 force) {
        rb.isKinematic = false;
        rb.useGravity = true;

        trans.localScale = initialScale * 0.95f;

        // Applying the force 10 units above the pivot also tips the tile over.
        rb.AddForceAtPosition(force, trans.position + new Vector3(0f, 10f, 0f));
    }

    /// <summary>
    /// The random yaw adds to the current rotation, so repeated cracks build up until ResetTile.
    /// </summary>
    public void CrackTile() {
        trans.localScale = initialScale * 0.98f;
        float randomRotate = Random.Range(-5f, 5f);
        trans.Rotate(new Vector3(0f, randomRotate, 0f));
    }

    /// <summary>
    /// A coroutine, so it runs only when the caller passes it to StartCoroutine.
    /// </summary>
    public IEnumerator DropTileWithForceAndDelay(Vector3 force, float delay) {
        yield return new WaitForSeconds(delay);
        DropTileWithForce(force);
    }
}
