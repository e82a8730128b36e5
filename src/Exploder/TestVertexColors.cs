/*
 * Overwrites the vertex colours of this object's mesh with blue, one colour per vertex, so the
 * colour array matches the vertex count.
 */
using UnityEngine;

namespace Exploder
{
    public class TestVertexColors : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            Mesh m = GetComponent<MeshFilter>().mesh;

            Vector3[] vcs = m.vertices;
            Color32[] newcs = new Color32[vcs.Length];
            for (int i = 0; i < vcs.Length; i++)
            {
                newcs[i] = Color.blue;
            }
            m.colors32 = newcs;
        }
    }
}
