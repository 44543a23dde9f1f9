/*
 * Swaps one material slot of this object's MeshRenderer between a normal and a colorblind material
 * whenever UIManager raises its colorblind-mode event, and applies the current mode each time the
 * object is enabled.
 */
using UnityEngine;

public class ColorblindMesh : MonoBehaviour 
{
    private MeshRenderer meshRenderer;
    public Material materialNormal;
    public Material materColorblind;
    public bool shouldChangeOutline = false;

    private int currentColorblindMode;

    void OnEnable()
    {
        UIManager.OnColorblindModeChange += ChangeMaterial;
        ChangeMaterial(GlobalSettings.colorblindMode);
    }

    void OnDisable()
    {
        UIManager.OnColorblindModeChange -= ChangeMaterial;
    }

    private void Init()
    {
        meshRenderer = GetComponent<MeshRenderer>();
    }

    public void ChangeMaterial(int _mode)
    {
        // currentColorblindMode starts at 0, so a call with mode 0 before any change returns here
        // and leaves the authored material in place.
        if(_mode == currentColorblindMode)
        {
            return;
        }

        currentColorblindMode = _mode;

        if(!meshRenderer)
        {
            Init();
        }

        Material[] materialsInMesh = meshRenderer.sharedMaterials;
        int indexOfMaterial = 0;
        if(materialsInMesh.Length >0)
        {
            // Picks the last slot holding either managed material; if no slot does, slot 0 is
            // replaced.
            for(int i = 0; i < materialsInMesh.Length; i++)
            {
                if(materialsInMesh[i] == materColorblind || materialsInMesh[i] == materialNormal)
                {
                    indexOfMaterial = i;
                }
            }
        }

        if(_mode >0)
        {
            materialsInMesh[indexOfMaterial] = materColorblind;
        }
        else
        {
            materialsInMesh[indexOfMaterial]= materialNormal;
        }

        meshRenderer.sharedMaterials = materialsInMesh;

        if(shouldChangeOutline)
        {
            // The outline colour follows GlobalSettings rather than _mode and is written to the
            // colorblind material itself, so every renderer using that material changes too: black
            // for mode 1, white for mode 2.
            if(GlobalSettings.colorblindMode == 1 )
            {
                materColorblind.SetColor("_OutlineColor", Color.black);
            }
            else if(GlobalSettings.colorblindMode == 2)
            {
                materColorblind.SetColor("_OutlineColor", Color.white);
            }
        }
    }



}
