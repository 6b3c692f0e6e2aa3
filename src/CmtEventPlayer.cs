/*
 * Advances a playback position in seconds each frame while it is playing and not paused. Play,
 * Pause and Stop only switch the two flags, and Stop also rewinds the position to zero.
 */
using UnityEngine;

public class CmtEventPlayer : MonoBehaviour
{
    protected float m_playbackPos;

    protected bool m_initialized = false;

    protected bool m_playing = false;
    protected bool m_paused = false;

    protected static CmtEventPlayer m_instance = null;

    public void Init()
    {
        if(m_initialized) return;

        m_initialized = true;
    }

    public void Update()
    {
        Run();
    }

    public void Run()
    {
        if(m_playing && !m_paused)
        {
            // Time.deltaTime is the time since the previous frame, so after three frames of 0.02 s
            // the position reads 0.06.
            m_playbackPos += Time.deltaTime;
        }
    }

    public void Play()
    {
        m_playing = true;
        m_paused = false;
    }

    public void Pause()
    {
        m_paused = true;
    }

    public void Stop()
    {
        m_playing = false;
        m_paused = false;
        m_playbackPos = 0.0f;
    }

}
