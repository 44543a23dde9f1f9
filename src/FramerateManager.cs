/*
 * Holds a helper that turns off tile crumble particles through GameManager.
 */
using UnityEngine;

public class FramerateManager : MonoBehaviour {

	void Start () {
	}

    void DisableHighGraphics()
    {
        GameManager.Instance.tileManager.DisableTileCrumbleParticles();
    }
}
