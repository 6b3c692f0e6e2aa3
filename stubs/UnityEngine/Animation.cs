// Stand-in for the Unity engine (not the engine): the legacy Animation component plays a named clip
// for the clip's length; nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        /// <summary>Its length in seconds (in the engine it follows the clip's curves).</summary>
        public float length { get; set; }
    }

    public class Animation : Behaviour
    {
        private Dictionary<string, AnimationClip> m_Clips = new Dictionary<string, AnimationClip>();
        private AnimationClip m_Playing;
        private float m_StartTime;

        public void AddClip(AnimationClip clip, string newName) { m_Clips[newName] = clip; }

        /// <summary>Plays the clip added under that name; false, playing nothing, for an unknown name.</summary>
        public bool Play(string animation)
        {
            if (!m_Clips.TryGetValue(animation, out AnimationClip clip)) return false;
            m_Playing = clip;
            m_StartTime = Time.time;
            return true;
        }

        public bool isPlaying { get { return m_Playing != null && Time.time - m_StartTime < m_Playing.length; } }
    }
}
