// Stand-in for Unity's Light (engine stand-in, written for this project; not Unity's code). Data only.
namespace UnityEngine
{
    public enum LightType { Spot, Directional, Point, Area }
    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public LightShadows shadows = LightShadows.None;
    }
}
