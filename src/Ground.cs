/*
 * Recycles ground pieces along z while the game is playing. Once the player is more than 120 units
 * past a piece, the piece moves 300 units forward. Its rare objects are shown on one placement out
 * of every frequencyOfRareObjects plus one. Each frame, any active rare object within 45 units of
 * the camera starts fading. ResetGround returns the piece to the position recorded in Awake.
 */
using UnityEngine;

public class Ground : MonoBehaviour
{
    
    #region vars

    public Vector3 initialPosition;
    private int repositionCount = 0;
    public int frequencyOfRareObjects;
    public RareObject[] rareObjects;
    public int sortingOrder = 0;

    #endregion

    private void Awake()
    {
        initialPosition = transform.position;
    }

    private void Update()
    {
        if(GameManager.Instance.gameState == GameManager.GameState.playing)
        {
            if (GameManager.Instance.player.trans.position.z > (transform.position.z + 120f))
            {
                RepositionGround();
            }
        }

        // The fade check runs every frame, whatever the game state.
        for(int i = 0; i < rareObjects.Length; i++)
        {
            if (rareObjects[i].gameObject.activeSelf)
            {
                if(GameManager.Instance.GetDistanceFromCamera(rareObjects[i].transform.position.z) < 45f)
                {
                    rareObjects[i].FadeMaterial();
                }
            }
        }
    }

    public void ResetGround()
    {
        transform.position = initialPosition;
    }

    private void RepositionGround()
    {
        if (GameManager.Instance.gameState == GameManager.GameState.gameOver) return;
        



        //player has crossed this ground piece -  move it forward
        repositionCount += 1;
        // Example with frequency 3: repositions 1 and 2 change nothing, 3 shows the rare objects,
        // and 4 hides them and resets the count, so they appear once in every four placements.
        if (repositionCount == frequencyOfRareObjects)
        {
            ToggleRareObjects(true);
        }else if(repositionCount == frequencyOfRareObjects + 1)
        {
            ToggleRareObjects(false);
            repositionCount = 0;
        }

        // Moves the piece 300 units forward, ahead of the pieces still in front of the player.
        transform.position += new Vector3(0, 0, 300f);       
    }

    private void ToggleRareObjects(bool on)
    {
        if (rareObjects.Length > 0)
        {
            for (int i = 0; i < rareObjects.Length; i++)
            {
                rareObjects[i].gameObject.SetActive(on);
                // Each toggle also resets the material, so objects faded earlier appear unfaded
                // when they are shown again.
                rareObjects[i].ResetMaterial();
            }
        }
    }
    
}
