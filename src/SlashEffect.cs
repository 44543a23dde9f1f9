/*
 * Orients and colours a slash: Left uses leftSwipeRotation and any other direction the right one.
 * Red picks the red texture and every other colour the blue one. SetColor edits materialToSwap
 * itself, so everything using that material changes too.
 */
using UnityEngine;

public class SlashEffect : MonoBehaviour {
    public Transform slashTransform;

    public Vector3 rightSwipeRotation;
    public Vector3 leftSwipeRotation;

    public Texture redTexture;
    public Texture blueTexture;

    public Material materialToSwap;

    public void SetRotation(Direction direction) {
        if (direction == Direction.Left) {
            slashTransform.localRotation = Quaternion.Euler(leftSwipeRotation);
        } else {
            slashTransform.localRotation = Quaternion.Euler(rightSwipeRotation);
        }
    }

    public void SetColor(AttackColor color) {
        if(color == AttackColor.Red) {
            materialToSwap.mainTexture = redTexture;
        } else {
            materialToSwap.mainTexture = blueTexture;
        }
    }
}
