/*
 * On-screen control button that shows its pressed state by swapping sprites, using separate
 * sprites when colorblind mode is on, and can pulse with a label for the tutorial or be dimmed.
 * UpdatePressed remembers the last state, so sprites change only on transitions.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ControlsButton : MonoBehaviour 
{
    public Text text;
    public Image image;

    public Sprite buttonPressed;
    public Sprite buttonNotPressed;

    public Sprite buttonPressedColorblind;
    public Sprite buttonNotPressedColorblind;

    RectTransform rectTransform;

    Color initialColor;

    bool pressed;

	void Awake () 
    {
        if(!rectTransform) init();
	}

    void init()
    {
        rectTransform = GetComponent<RectTransform>();
        initialColor = image.color;
    }

    public void ShowTutorial()
    {
        ResetButton();
        Vector3 punchValue = new Vector3(0, 0.2f, 0);
        // Loops forever (-1) until ResetButton kills the tween and restores a scale of 1.
        rectTransform.DOPunchScale(punchValue, 0.5f, 1, 1f).SetLoops(-1);
        text.gameObject.SetActive(true);
    }

    public void GreyOut()
    {
        ResetButton();
        var color = initialColor;
        // Dims the button to a quarter of the original colour's opacity.
        color.a = 0.25f;
        image.color = color;
    }

    public void ResetButton()
    {
        // This may run before Awake, so the RectTransform and the image's original colour are
        // fetched on first use.
        if(!rectTransform)
        {
            init();
        }
        rectTransform.DOKill();
        rectTransform.localScale = Vector3.one;
        text.gameObject.SetActive(false);
        image.color = initialColor;
    }

    public void PressButton()
    {
        if(GlobalSettings.colorblindMode > 0)
        {
            this.image.sprite = buttonPressedColorblind;
        }
        else
            this.image.sprite = buttonPressed;
    }

    public void StopPressingButton()
    {
        if (GlobalSettings.colorblindMode > 0)
        {
            this.image.sprite = buttonNotPressedColorblind;
        }
        else
            this.image.sprite = buttonNotPressed;
    }

    public void UpdatePressed(bool isPressed)
    {
        if (isPressed)
        {
            if (!pressed)
            {
                PressButton();
            }
        }
        else
        {
            if(pressed)
            {
                StopPressingButton();
            }
        }

        pressed = isPressed;
    }
	
}
