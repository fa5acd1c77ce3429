// Stand-in for Unity's Mesh and MeshFilter (engine stand-in, written for this project; not Unity's
// code). A mesh holds its geometry and box; nothing is drawn.
using System;

namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector3[] m_Normals = new Vector3[0];
        Vector2[] m_UV = new Vector2[0];
        int[] m_Triangles = new int[0];
        Bounds m_Bounds;

        static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();

        // As in Unity, the arrays are handed out and taken in as copies.
        public Vector3[] vertices { get => Copy(m_Vertices); set { m_Vertices = Copy(value); RecalculateBounds(); } }
        public Vector3[] normals { get => Copy(m_Normals); set => m_Normals = Copy(value); }
        public Vector2[] uv { get => Copy(m_UV); set => m_UV = Copy(value); }
        public int[] triangles { get => Copy(m_Triangles); set { m_Triangles = Copy(value); RecalculateBounds(); } }
        public Bounds bounds { get => m_Bounds; set => m_Bounds = value; }

        public void Clear()
        {
            m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_UV = new Vector2[0]; m_Triangles = new int[0];
            m_Bounds = default;
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { m_Bounds = default; return; }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
            m_Bounds = b;
        }

        // Each vertex gets the sum of the (area-weighted) normals of its triangles, clockwise faces front.
        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
            {
                int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
                Vector3 f = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                n[a] += f; n[b] += f; n[c] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }
    }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        Mesh owned;

        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }

        // The filter's own copy of the shared mesh, cloned on first read, as in Unity.
        public Mesh mesh
        {
            get
            {
                if (m_Mesh != null && m_Mesh != owned)
                {
                    string n = m_Mesh.name;
                    m_Mesh = Instantiate(m_Mesh);
                    m_Mesh.name = n + " Instance";
                    owned = m_Mesh;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; owned = value; }
        }
    }
}
