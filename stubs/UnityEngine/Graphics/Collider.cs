// Stand-in for Unity's Collider and BoxCollider (engine stand-in, written for this project; not
// Unity's code). Shape data and world bounds; there is no physics.
namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool isTrigger;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds => Renderer.WorldBounds(transform, new Bounds(center, size));
    }
}
