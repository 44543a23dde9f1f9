/*
 * Swaps the material on this object's MeshRenderer, fetching and caching the renderer on first
 * use.
 */
using UnityEngine;

public class MeshToRematerial : MonoBehaviour
{

    MeshRenderer meshRenderer;
    public void RematerialWithMaterial(Material mat)
    {
        if (!meshRenderer)
        {
            meshRenderer = GetComponent<MeshRenderer>();
        }
        meshRenderer.material = mat;
    }

}
