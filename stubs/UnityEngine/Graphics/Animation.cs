// Stand-in for Unity's legacy Animation and AnimationClip (engine stand-in, written for this
// project; not Unity's code). Clip data and which clip plays; nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public bool legacy;
        public float length;
        public WrapMode wrapMode;
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public WrapMode wrapMode;
        [SerializeField] List<AnimationClip> m_Clips = new List<AnimationClip>();
        [SerializeField] List<string> m_Names = new List<string>();
        AnimationClip playing;

        // Adds (or replaces) the clip under the name; a clip that has another name is copied.
        public void AddClip(AnimationClip c, string newName)
        {
            if (c.name != newName) { c = Instantiate(c); c.name = newName; }
            int i = m_Names.IndexOf(newName);
            if (i >= 0) m_Clips[i] = c;
            else { m_Names.Add(newName); m_Clips.Add(c); }
        }

        public AnimationClip GetClip(string name)
        {
            int i = m_Names.IndexOf(name);
            return i >= 0 ? m_Clips[i] : null;
        }

        // Only legacy clips can play on this component, as in Unity.
        public bool Play() => Begin(clip);
        public bool Play(string animation) => Begin(GetClip(animation));

        bool Begin(AnimationClip c)
        {
            if (c == null || !c.legacy) return false;
            playing = c;
            return true;
        }
    }
}
