/*
 * Holds one static colorblind mode value shared across the game, starting at 0.
 */
using UnityEngine;
using UnityEngine.UI;


public class GlobalSettings : MonoBehaviour {

	public static int colorblindMode = 0;

}
