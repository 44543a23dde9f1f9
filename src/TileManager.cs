/*
 * Keeps a line of tile rows ahead of a moving marker. Each time the marker passes an active row,
 * that row drops, the row after it cracks, and a pooled row is laid at mainGround, which then
 * steps 5 units forward along z. Dropped rows come back to tileRowPool through TileRow's delayed
 * coroutine. Tweens move the marker for the opening cinematic and the start of play, with a rumble
 * sound faded alongside.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TileManager : MonoBehaviour {

    public Transform mainGround;
    public Transform tileMarker;

    public float tileMarkerCinematicEndZ;
    public float tileMarkerGameplayZ;

    public Vector3 gameplayPosition;

    public AudioSource floorRumbleSource;

    TileRow[] allRows;

    public List<TileRow> activeTileRows = new List<TileRow>();
    public List<TileRow> tileRowPool = new List<TileRow>();
    /// <summary>
    /// Rows passed this frame. They are removed after the loop so indices stay valid while
    /// iterating.
    /// </summary>
    private List<TileRow> tileRowsToRemove = new List<TileRow>(); 

    void Awake () {
        allRows = tileRowPool.ToArray ();
    }

    void Update () {
        if (GameManager.Instance.gameState != GameManager.GameState.playing && GameManager.Instance.gameState != GameManager.GameState.cinematic) return;
        for (int i = 0; i < activeTileRows.Count; i++) {
            if (activeTileRows [i].state == TileRow.RowState.Active) {
                if (tileMarker.position.z > activeTileRows [i].transform.position.z) {
                    activeTileRows [i].DropTiles (0.25f);
                    tileRowsToRemove.Add (activeTileRows [i]);
                    // Rows are added in laying order, so i + 1 is the row just ahead of the one
                    // dropping.
                    if (activeTileRows.Count > i + 1) {
                        activeTileRows [i+1].CrackTiles ();
                    }
                    GetNewTileRow ();
                }
            }
        }

        for (int i = 0; i < tileRowsToRemove.Count; i++) {
            activeTileRows.Remove (tileRowsToRemove [i]);
        }
        tileRowsToRemove.Clear ();

    }

    void GetNewTileRow () {
        if (tileRowPool.Count > 0) {
            TileRow newRow = tileRowPool [0];
            tileRowPool.Remove (newRow);
            newRow.ActivateRow (mainGround.position);
            activeTileRows.Add (newRow);
            // Example: with mainGround at z 100, the row goes to 100 and the next one to 105.
            mainGround.position = mainGround.position + new Vector3 (0, 0, 5);
        } else {
            Debug.Log ("Not enough tile rows in pool");
        }
    }

    public void ResetForNewGame(bool firstGame) {
        // The first game keeps mainGround where it is; later games move it back to
        // gameplayPosition before laying rows.
        if (!firstGame) {
            mainGround.position = gameplayPosition;
        }
        for (int i = 0; i < activeTileRows.Count; i++) {
            AddRowToPool (activeTileRows [i]);
        }
        activeTileRows.Clear ();

        // Parks every pooled row, then lays three fresh ones.
        for (int i = 0; i < tileRowPool.Count; i++) {
            tileRowPool [i].ResetForNewGame ();
        }
        for (int i = 0; i < 3; i++) {
            GetNewTileRow ();
        }
    }

    public void PlayCinematic () {
        // Tweens the marker over 3 seconds; FinishCinematic runs when it arrives.
        tileMarker.DOMoveZ(tileMarkerCinematicEndZ, 3f, false).SetEase(Ease.InSine).OnComplete (FinishCinematic);
        StartFloorRumble (false);
    }

    void FinishCinematic () {
        StopFloorRumble (false);
        GameManager.Instance.cameraFollow.MoveToGameplayPosition ();
    }

    public void MoveTileMarkerForGameplay () {
        StartFloorRumble (true);
        // Kills any running marker tween, such as the cinematic one, so the two moves do not
        // fight. This target is a local z, unlike the world z of the cinematic.
        tileMarker.transform.DOKill();
        tileMarker.DOLocalMoveZ (tileMarkerGameplayZ, 1f, false).SetEase (Ease.InSine);
    }

    public void SkipCinematic () {
        StopFloorRumble (false);
        tileMarker.DOKill ();
        // Jumps the marker straight to the cinematic's end point, then resets the rows.
        Vector3 newPosition = tileMarker.position;
        newPosition.z = tileMarkerCinematicEndZ;
        tileMarker.position = newPosition;
        ResetForNewGame (false);
    }

    public void AddRowToPool (TileRow tileRow) {
        tileRowPool.Add (tileRow);
        // Marked Dropping so that Update skips it.
        tileRow.state = TileRow.RowState.Dropping;
    }

    public void StopFloorRumble (bool fade) {
        if (fade) {
            floorRumbleSource.DOFade (0f, 0.5f);
        } else {
            floorRumbleSource.volume = 0f;
        }
    }

    public void StartFloorRumble(bool fade) {
        if (fade) {
            floorRumbleSource.DOFade (1f, 0.5f);
        } else {
            floorRumbleSource.volume = 1f;
        }
    }

    public void DisableTileCrumbleParticles () {
        // Uses the Awake snapshot, so rows in either list are reached.
        for (int i = 0; i < allRows.Length; i++) {
            allRows [i].DisableParticles ();
        }
    }

}
