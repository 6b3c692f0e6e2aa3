// Stand-in for the Unity engine (not the engine): audio keeps its state; nothing is heard.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>Plays for its clip's length (for ever when looped); muted or not, it plays.</summary>
    public class AudioSource : Behaviour
    {
        private AudioClip m_Clip;
        private bool m_Playing;
        private float m_StartTime;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public bool mute { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float time { get { return m_Playing ? Time.time - m_StartTime : 0f; } }

        public bool isPlaying
        {
            get { return m_Playing && m_Clip != null && (loop || Time.time - m_StartTime < m_Clip.length); }
        }

        public void Play() { if (m_Clip == null) return; m_Playing = true; m_StartTime = Time.time; }
        public void Stop() { m_Playing = false; }
        public void Pause() { m_Playing = false; }
    }
}
