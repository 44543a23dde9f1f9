/*
 * Holds an Inspector-set sequence of attack colours and a random flag; it has no behaviour.
 */
using UnityEngine;

public class SpawnColorOrder : MonoBehaviour {
    public AttackColor[] colorOrder;

    public bool random;
}
