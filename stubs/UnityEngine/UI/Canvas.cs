// Stand-in for Unity's Canvas (engine stand-in, written for this project; not Unity's code).
// Nothing is drawn: a Canvas only marks the root of a UI panel.
namespace UnityEngine
{
    public class Canvas : Behaviour { }
}
