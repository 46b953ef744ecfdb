// Stand-in for the Unity engine's Mesh, MeshFilter and CombineInstance (not the engine): a mesh keeps its
// vertices; CombineMeshes appends the instances' vertices.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Mesh : Object
    {
        private Vector3[] mVertices = new Vector3[0];

        public Vector3[] vertices { set { mVertices = (Vector3[])value.Clone(); } }
        public int vertexCount { get { return mVertices.Length; } }

        /// <summary>Every instance's vertices, moved by its matrix when useMatrices.</summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            List<Vector3> vertices = new List<Vector3>();
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh != null)
                {
                    foreach (Vector3 v in ci.mesh.mVertices)
                    {
                        vertices.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
                    }
                }
            }
            mVertices = vertices.ToArray();
        }
    }
}
