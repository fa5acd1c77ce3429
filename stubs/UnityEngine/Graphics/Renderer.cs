// Stand-in for Unity's Renderer and MeshRenderer (engine stand-in, written for this project; not
// Unity's code). Nothing is drawn; a renderer holds its materials and knows its world bounds.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        // Materials this renderer cloned for itself (not carried by a copy, as in Unity).
        readonly HashSet<Material> owned = new HashSet<Material>();

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        Material[] Slots => m_Materials ?? (m_Materials = new Material[0]);

        Material Own(int i)
        {
            Material m = Slots[i];
            if (m == null || owned.Contains(m)) return m;
            m = new Material(m) { name = m.name + " (Instance)" };
            owned.Add(m);
            return m_Materials[i] = m;
        }

        public Material sharedMaterial
        {
            get => Slots.Length > 0 ? Slots[0] : null;
            set { if (Slots.Length == 0) m_Materials = new[] { value }; else m_Materials[0] = value; }
        }

        // The renderer's own copy of the first material, cloned from the shared one on first read.
        public Material material
        {
            get => Slots.Length > 0 ? Own(0) : null;
            set => sharedMaterial = value;
        }

        public Material[] sharedMaterials
        {
            get => (Material[])Slots.Clone();
            set => m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
        }

        public Material[] materials
        {
            get { for (int i = 0; i < Slots.Length; i++) Own(i); return (Material[])m_Materials.Clone(); }
            set => sharedMaterials = value;
        }

        // The world box around the mesh's box corners, as placed by the transform.
        public virtual Bounds bounds
        {
            get
            {
                Mesh mesh = GetComponent<MeshFilter>()?.sharedMesh;
                return mesh == null ? new Bounds(transform.position, Vector3.zero) : WorldBounds(transform, mesh.bounds);
            }
        }

        internal static Bounds WorldBounds(Transform t, Bounds local)
        {
            Vector3 mn = local.min, mx = local.max;
            Bounds b = new Bounds(t.TransformPoint(mn), Vector3.zero);
            for (int i = 1; i < 8; i++)
                b.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? mx.x : mn.x, (i & 2) != 0 ? mx.y : mn.y, (i & 4) != 0 ? mx.z : mn.z)));
            return b;
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
