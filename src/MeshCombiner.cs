using UnityEngine;


[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class MeshCombiner : MonoBehaviour
{
    /// <summary>
    /// Merges every child mesh into this object's mesh, then hides the sources so they are not
    /// drawn twice.
    /// </summary>
    void Start()
    {
        //combine all our our mesh filters
        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
        CombineInstance[] combine = new CombineInstance[meshFilters.Length];
         
        for(int x=0; x < meshFilters.Length;x++)
        {
            combine[x].mesh = meshFilters[x].sharedMesh;
            // Each child's placement relative to this object is baked into the combined vertices.
            combine[x].transform = transform.worldToLocalMatrix * meshFilters[x].transform.localToWorldMatrix;
            meshFilters[x].gameObject.active=false;
        }

        transform.GetComponent<MeshFilter>().mesh = new Mesh();
        transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
        transform.gameObject.active=true;
    }
}
