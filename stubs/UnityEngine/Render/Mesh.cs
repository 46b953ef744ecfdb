// Stand-in for the Unity engine's Mesh, MeshFilter and CombineInstance (not the engine): mesh data in memory,
// and a real CombineMeshes.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct CombineInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        /// <summary>Creates an empty mesh when none is set.</summary>
        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null)
                {
                    sharedMesh = new Mesh();
                }
                return sharedMesh;
            }
            set { sharedMesh = value; }
        }
    }

    public class Mesh : Object
    {
        private Vector3[] mVertices = new Vector3[0];
        private Vector2[] mUv = new Vector2[0];
        private Color[] mColors = new Color[0];
        private List<int[]> mSubMeshes = new List<int[]> { new int[0] };

        public Vector3[] vertices { get { return (Vector3[])mVertices.Clone(); } set { mVertices = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])mUv.Clone(); } set { mUv = (Vector2[])value.Clone(); } }
        public Color[] colors { get { return (Color[])mColors.Clone(); } set { mColors = (Color[])value.Clone(); } }
        public int vertexCount { get { return mVertices.Length; } }

        /// <summary>All sub-meshes' triangles; setting makes one sub-mesh.</summary>
        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                foreach (int[] t in mSubMeshes)
                {
                    all.AddRange(t);
                }
                return all.ToArray();
            }
            set
            {
                mSubMeshes = new List<int[]> { (int[])value.Clone() };
            }
        }

        public int subMeshCount
        {
            get { return mSubMeshes.Count; }
            set
            {
                while (mSubMeshes.Count < value) mSubMeshes.Add(new int[0]);
                if (value >= 1 && mSubMeshes.Count > value) mSubMeshes.RemoveRange(value, mSubMeshes.Count - value);
            }
        }

        public int[] GetTriangles(int submesh)
        {
            return (int[])mSubMeshes[submesh].Clone();
        }

        public void SetTriangles(int[] triangles, int submesh)
        {
            subMeshCount = System.Math.Max(subMeshCount, submesh + 1);
            mSubMeshes[submesh] = (int[])triangles.Clone();
        }

        public void Clear()
        {
            mVertices = new Vector3[0];
            mUv = new Vector2[0];
            mColors = new Color[0];
            mSubMeshes = new List<int[]> { new int[0] };
        }

        /// <summary>
        /// Appends every instance's vertices (moved by its matrix when useMatrices) and the triangles of its
        /// subMeshIndex, offset to the appended vertices; one sub-mesh in all, or one per instance.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true, bool hasLightmapData = false)
        {
            List<Vector3> vertices = new List<Vector3>();
            List<Vector2> uv = new List<Vector2>();
            List<Color> colors = new List<Color>();
            List<int[]> subMeshes = new List<int[]>();
            List<int> merged = new List<int>();
            bool anyUv = false, anyColors = false;
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null)
                {
                    continue;
                }
                int offset = vertices.Count;
                Mesh m = ci.mesh;
                foreach (Vector3 v in m.mVertices)
                {
                    vertices.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
                }
                for (int i = 0; i < m.mVertices.Length; i++)
                {
                    uv.Add(i < m.mUv.Length ? m.mUv[i] : Vector2.zero);
                    colors.Add(i < m.mColors.Length ? m.mColors[i] : Color.white);
                }
                anyUv |= m.mUv.Length > 0;
                anyColors |= m.mColors.Length > 0;
                int[] source = ci.subMeshIndex < m.mSubMeshes.Count ? m.mSubMeshes[ci.subMeshIndex] : new int[0];
                int[] shifted = new int[source.Length];
                for (int i = 0; i < source.Length; i++)
                {
                    shifted[i] = source[i] + offset;
                }
                merged.AddRange(shifted);
                subMeshes.Add(shifted);
            }
            mVertices = vertices.ToArray();
            mUv = anyUv ? uv.ToArray() : new Vector2[0];
            mColors = anyColors ? colors.ToArray() : new Color[0];
            mSubMeshes = mergeSubMeshes || subMeshes.Count == 0 ? new List<int[]> { merged.ToArray() } : subMeshes;
        }
    }
}
