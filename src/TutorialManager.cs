/*
 * Shows button highlights and instruction text for the front enemy during the first ten spawns. It
 * clears them when given null or when the tutorial ends. Showing the hazard instructions also
 * stops the camera following until they are hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour {

	public ControlsButton red;
	public ControlsButton blue;

	public GameObject instructionsLeftGO;
	public GameObject instructionsRightGO;

	public Text instructionsLeft;
	public Text instructionsRight;

	public GameObject hazardInstructions;

	public GameObject blueInstructions;
	public GameObject redInstructions;
	public Text blueInstructionsText;
	public Text redInstructionsText;

	public bool shouldShowTutorial;

	public float scaleToFloat;
	
	public AttackColor currentAttackColor;

	public void UpdateTutorial(Enemy enemy) {

		if (enemy != null) {
			
			// Recorded even when the tutorial is off.
			currentAttackColor = enemy.attackColor;

			if (shouldShowTutorial) {
				ResetButtons ();
				// Per-color instructions appear only up to spawn 4. Any color besides blue and red
				// highlights both buttons.
				if (enemy.spawnNumber < 10) {
					if (enemy.attackColor == AttackColor.Blue) {
						blue.ShowTutorial ();
						if (enemy.spawnNumber <= 4) {
							blueInstructions.SetActive (true);
						}
					} else if (enemy.attackColor == AttackColor.Red) {
						red.ShowTutorial ();
						if (enemy.spawnNumber <= 4) {
							redInstructions.SetActive (true);
						}
					} else {
						blue.ShowTutorial ();
						red.ShowTutorial ();
					}

					// Spawn 0 gets the opening line, spawns 1 to 3 a follow-up and spawn 4 a
					// closing line; later spawns keep whatever text was last set.
					if (enemy.spawnNumber == 0) {
						SetControlsInstructionsText ("tap correct color to attack next enemy");
					} else if (enemy.spawnNumber < 4) {
						SetControlsInstructionsText ("...and the next one");
					} else if (enemy.spawnNumber == 4) {
						SetControlsInstructionsText ("ok, i think you get it");
					} 

				}

			}

		} else {
			ResetButtons ();
		}

	}

	public void EndTutorial () {
		ResetButtons ();
	}

	void ResetButtons () {
		red.ResetButton ();
		blue.ResetButton ();
		instructionsRightGO.SetActive (false);
		instructionsLeftGO.SetActive (false);
		redInstructions.SetActive (false);
		blueInstructions.SetActive (false);
		ShowHazardInsturctions (false);
	}

	public void StartTutorial () {
		SpawnManager.Instance.CheckTutorialForNextEnemy ();
	}

	public void ShowHazardInsturctions (bool show) {
		if (show) {
			// Camera following is turned off while the hazard instructions show, and back on when
			// they are hidden.
			GameManager.Instance.cameraFollow.shouldBeFollowing = false;
		} else {
			GameManager.Instance.cameraFollow.shouldBeFollowing = true;
		}
		hazardInstructions.SetActive (show);
	}

	void SetControlsInstructionsText(string text) {
		redInstructionsText.text = text;
		blueInstructionsText.text = text;
	}

}
