// Stand-in for Unity's LineRenderer (engine stand-in, written for this project; not Unity's code).
// Holds the line's points, widths and colours; nothing is drawn.
using System;

namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = { Vector3.zero, Vector3.forward };
        public float startWidth = 1f;
        public float endWidth = 1f;
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public bool useWorldSpace = true;
        public bool loop;

        Vector3[] Points => m_Positions ?? (m_Positions = new Vector3[0]);

        public int positionCount
        {
            get => Points.Length;
            set { Vector3[] p = Points; Array.Resize(ref p, Math.Max(0, value)); m_Positions = p; }
        }

        public void SetPosition(int index, Vector3 position) { Points[index] = position; }
        public Vector3 GetPosition(int index) => Points[index];

        public override Bounds bounds
        {
            get
            {
                if (Points.Length == 0) return new Bounds(transform.position, Vector3.zero);
                Bounds b = new Bounds(World(0), Vector3.zero);
                for (int i = 1; i < Points.Length; i++) b.Encapsulate(World(i));
                b.Expand(Math.Max(startWidth, endWidth));
                return b;
            }
        }

        Vector3 World(int i) => useWorldSpace ? Points[i] : transform.TransformPoint(Points[i]);
    }
}
