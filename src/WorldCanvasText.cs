/*
 * Shows a world-space text label at a fixed point or following a transform each frame; Animate
 * floats it up and shrinks it to zero, then hides it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class WorldCanvasText : MonoBehaviour
{

    private Text text;
    private Transform trans;

    private Transform transformToFollow;

    void Awake()
    {
        text = GetComponent<Text>();
        trans = transform;
        gameObject.SetActive(false);
    }

    public void SetTransformToFollow(Transform t, string message)
    {
        ActivateAndReset();
        transformToFollow = t;
        text.text = message;
    }

    public void SetPositionAndShow(Vector3 position, string message)
    {
        ActivateAndReset();
        transformToFollow = null;
        trans.position = position;
        gameObject.SetActive(true);
        text.text = message;
    }

    void Update()
    {
        // Unity's bool check is false for a destroyed transform, so following just stops.
        if (transformToFollow)
        {
            trans.position = transformToFollow.position;
        }
    }

    public void Animate()
    {
        // Moves to world Y of 5, not by 5.
        trans.DOMoveY(5f, 0.5f).SetDelay(0.1f);
        trans.DOScale(new Vector3(0f, 0f, 0f), 0.25f).SetDelay(1f).OnComplete(Deactivate);
    }

    void Deactivate()
    {
        gameObject.SetActive(false);
    }

    void ActivateAndReset()
    {
        gameObject.SetActive(true);
        // Kills an earlier Animate so its shrink and hide don't hit the reused label.
        trans.DOKill();
        trans.localScale = Vector3.one;
    }
}
