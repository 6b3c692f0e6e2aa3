using UnityEngine;

public class CmtEventPlayer : MonoBehaviour
{
    protected float m_playbackPos;

    protected bool m_initialized = false;

    protected bool m_playing = false;
    protected bool m_paused = false;

    protected static CmtEventPlayer m_instance = null;

    /// <summary>
    /// Runs once; later calls return early.
    /// </summary>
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
            // Accumulates seconds of frame time only while playing and not paused.
            m_playbackPos += Time.deltaTime;
        }
    }

    public void Play()
    {
    }

    public void Pause()
    {
    }

    public void Stop()
    {
    }

}
