using UnityEngine;
using DG.Tweening;

/// <summary>
/// Every UI element carries one: scales in on Show, out on Hide, and can pulse while shown.
/// All tweens run on unscaled time, so they also play while the game is paused (timeScale 0).
/// </summary>
public class UIObject : MonoBehaviour {

	const float showDuration = 0.25f;
	const float hideDuration = 0.2f;
	const float pulseDuration = 0.5f;
	const float pulseScale = 1.1f;

	bool initialized;
	Vector3 originalScale;

	bool shown;
	bool scalingIn;
	bool shouldPulse;


	void Awake() {
		init();
	}

	/// <summary>
	/// Also called lazily from Show/Hide/Pulse, since those can run before Awake on an inactive object.
	/// </summary>
	void init() {
		if (initialized) return;
		initialized = true;
		originalScale = transform.localScale;
		shown = gameObject.activeSelf;
	}


	#region Public Methods ###################################################

	public void Show() {
		Show(0, false);
	}

	/// <summary>
	/// Activates the element now at scale 0 and scales it in after the delay; with pulse it starts
	/// pulsing once scaled in.
	/// </summary>
	public void Show(float delay, bool pulse) {
		init();
		// Kills a running hide too, so its completion can't deactivate the element shown now.
		transform.DOKill();

		shown = true;
		scalingIn = true;
		shouldPulse = pulse;

		gameObject.SetActive(true);
		transform.localScale = Vector3.zero;
		transform.DOScale(originalScale, showDuration).SetDelay(delay).SetEase(Ease.OutBack).SetUpdate(true).OnComplete(OnShown);
	}

	/// <summary>
	/// Scales the element out to 0 after the delay, then deactivates it when asked.
	/// </summary>
	public void Hide(float delay, bool deactivate) {
		init();
		transform.DOKill();

		shown = false;
		scalingIn = false;

		Tweener tween = transform.DOScale(Vector3.zero, hideDuration).SetDelay(delay).SetEase(Ease.InSine).SetUpdate(true);

		if (deactivate) {
			tween.OnComplete(Deactivate);
		}
	}

	/// <summary>
	/// While the element scales in, the pulse starts once it is in; a hidden element does not pulse.
	/// </summary>
	public void Pulse() {
		init();
		shouldPulse = true;

		if (shown && !scalingIn) {
			transform.DOKill();
			StartPulse();
		}
	}

	/// <summary>
	/// Restores the original scale; a running scale-in carries on without pulsing, a hide is left alone.
	/// </summary>
	public void StopPulse() {
		init();
		shouldPulse = false;

		if (shown && !scalingIn) {
			transform.DOKill();
			transform.localScale = originalScale;
		}
	}

	#endregion //End Public Methods-----------


	#region Private Methods ###################################################

	void OnShown() {
		scalingIn = false;

		if (shouldPulse) {
			StartPulse();
		}
	}

	void StartPulse() {
		transform.localScale = originalScale;
		transform.DOScale(originalScale * pulseScale, pulseDuration).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);
	}

	void Deactivate() {
		gameObject.SetActive(false);
	}

	#endregion //End Private Methods-----------

}
