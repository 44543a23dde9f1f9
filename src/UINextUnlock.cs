/*
 * Displays the text from UnlockManager's next-unlock description, or hides itself when that
 * description is empty. When asked to animate, it chains three DOTween anchored-position moves
 * from start to end and then deactivates itself. While it is enabled, it listens to
 * UIManager.OnPause so a pause in mid-slide kills the tween and hides it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UINextUnlock : MonoBehaviour
{
    [SerializeField]
    private Vector2 startPosition;
    
    [SerializeField]
    private Vector2 middlePositionLeft;
    
    [SerializeField]
    private Vector2 middlePositionRight;
    
    [SerializeField]
    private Vector2 endPosition;

    [SerializeField]
    private Text descriptionText;
    
    private RectTransform rect;

    /// <summary>
    /// True only while the slide chain runs; OnPause reads it to decide whether to cut the banner
    /// short.
    /// </summary>
    private bool isAnimating = false;

    // --------------------------------------------------
    private void OnEnable()
    {
        // Subscribed only while active, so a hidden banner ignores pauses.
        UIManager.OnPause += OnPause;
    }
    
    private void OnDisable()
    {
        UIManager.OnPause -= OnPause;
    }

    // --------------------------------------------------
    public void Show(bool _animate, bool _forceShowProgress)
    {
        string description = UnlockManager.Instance.GetNextUnlockDescription(_forceShowProgress);
        
        // hide if nothing to unlock anymore
        if (description == string.Empty) 
        {
            gameObject.SetActive(false);
            return;
        }
        
        descriptionText.text = "Next Unlock:\n";
        descriptionText.text += description;

        if (!rect) 
        {
            rect = GetComponent<RectTransform>();    
        }
        
        gameObject.SetActive(true);
        
        // Killing earlier tweens stops an old chain's OnComplete from hiding the banner during a
        // new show.
        rect.DOKill();
        isAnimating = false;
        
        if (_animate)
        {
            isAnimating = true;
            
            rect.anchoredPosition = startPosition;
            
            // Timing example: 0.25s delay, 0.25s slide in, 2s drift, 0.15s slide out, so about
            // 2.65s before hiding.
            rect.DOAnchorPos(middlePositionLeft, 0.25f).SetDelay(0.25f).SetEase(Ease.Linear).OnComplete(() => {
                rect.DOAnchorPos(middlePositionRight, 2).SetEase(Ease.Linear).OnComplete(() => {
                    rect.DOAnchorPos(endPosition, 0.15f).SetEase(Ease.Linear).OnComplete(() => {
                        isAnimating = false;
                        
                        // hide after animation
                        gameObject.SetActive(false);
                    });
                });
            });
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
    
    // --------------------------------------------------
    private void OnPause()
    {
        // A banner shown without animation stays visible through a pause.
        if (isAnimating)
        {
            rect.DOKill();
            
            // hide if still animating and the tweener was killed
            gameObject.SetActive(false);
        }
    }
}
