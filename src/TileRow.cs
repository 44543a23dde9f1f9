/*
 * Drops, cracks and re-lays one row of tiles for TileManager. DropTiles launches each tile after a
 * random delay, plays debris and dust, and a second later hands the row back to the manager's
 * pool. ActivateRow resets the tiles and moves the row into place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TileRow : MonoBehaviour {

    public SingleTile[] tiles;

    public enum RowState {Active, Dropping};
    public RowState state;

    public ParticleSystem debris;
    public ParticleSystem dust;

    float dropTime;

    Vector3 initialPosition;
    RowState initialState;

    bool particlesEnabled = true;

    void Awake () {
        initialPosition = transform.position;
        initialState = state;
    }

    public void DropTiles (float _dropTime) {
        dropTime = _dropTime;
        state = RowState.Dropping;
        for (int i = 0; i < tiles.Length; i++) {
            tiles [i].trans.DOKill ();
            // Each tile waits between 0 and dropTime seconds, so a 0.25 drop spreads over a
            // quarter second.
            float delay = Random.Range (0f, dropTime);
            Vector3 force = new Vector3 (0, -1000f, -100);
            // The starting force is replaced in both branches: tiles 0 and 3 get 300 upward, the
            // rest 400, all with -50 along z.
            if (i == 0 || i == 3) {
                force = new Vector3 (0, 300f, -50);
            } else {
                force = new Vector3 (0, 400f, -50);
            }
            if (GameManager.Instance.gameState == GameManager.GameState.cinematic) {
                // During the cinematic, the shake grows as the row nears the player: a row 40
                // units behind gives 20 / 40 = 0.5. The shake is requested once per tile.
                float normalisedDistance = 20f / (GameManager.Instance.player.trans.position.z - transform.position.z);
                GameManager.Instance.cameraFollow.CinematicScreenShake (normalisedDistance);
            }
            StartCoroutine (tiles [i].DropTileWithForceAndDelay (force, delay));
            if (particlesEnabled) {
                debris.Play ();
                dust.Play ();
            }
        }
        // After one second the row rejoins the pool; nothing here waits for the tiles to finish.
        StartCoroutine (AddRowToPool (1f));
    }

    public void CrackTiles () {
        for (int i = 0; i < tiles.Length; i++) {
            tiles [i].CrackTile ();
        }
    }

    public void ActivateRow (Vector3 mainGroundPosition) {
        state = RowState.Active;
        for (int i = 0; i < tiles.Length; i++) {
            tiles [i].ResetTile ();
        }
        transform.position = mainGroundPosition;
        dust.Clear ();
    }

    public void ResetRow () {
        for (int i = 0; i < tiles.Length; i++) {
            tiles [i].KillAnimations ();
        }
    }

    public void ResetForNewGame () {
        // Parks the row far off to the side in the Dropping state, so TileManager's Update ignores
        // it until ActivateRow.
        transform.position = new Vector3 (-1000, 0, 0);
        state = RowState.Dropping;
    }

    public IEnumerator AddRowToPool (float delay) {
        yield return new WaitForSeconds (delay);
        GameManager.Instance.tileManager.AddRowToPool (this);
    }

    public void DisableParticles () {
        particlesEnabled = false;
        debris.gameObject.SetActive (false);
        dust.gameObject.SetActive (false);
    }

}
