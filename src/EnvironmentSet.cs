/*
 * Names one environment and lists the ground pieces it owns.
 */
using UnityEngine;

public class EnvironmentSet : MonoBehaviour
{

    public EnvironmentName environmentName;
    public Ground[] groundPieces;
}
