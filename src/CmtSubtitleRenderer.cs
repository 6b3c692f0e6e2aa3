
/*
 * Shows timed subtitle entries, parsed from CSV text, on one shared sprite. Init parses the text
 * once and hides the sprite. Play resets the clock to zero, and each Update while playing and not
 * paused advances the clock by the frame time in milliseconds. Advance and Seek both pass the
 * clock to Run, which shows entries whose window contains it and hides entries that have left it.
 * Run does nothing until Init has completed.
 */
using System.Collections.Generic;

using UnityEngine;

public class CmtSubtitleRenderer : MonoBehaviour
{
    [SerializeField]
    protected CmtSubtitleSprite m_subtitleSprite;

    protected List<CmtSubtitleEntry> m_listSubs;
    protected List<CmtSubtitleSprite> m_listSprite;

    protected float m_timeCurrent;
    protected bool m_playing;
    protected bool m_paused;
    protected bool m_initialized;

    #region MonoBehaviour methods

    void Start()
    {
    }

    public void OnDestroy()
    {
        Term();
    }

    void Update()
    {
        if (m_playing && !m_paused)
        {
            // Converts the frame's seconds into the millisecond units that the entry Start and End
            // values use.
            Advance(Time.deltaTime * 1000);
        }
    }

    #endregion // MonoBehaviour methods

    public void Init(string subString)
    {
        if (m_initialized)
        {
            return;
        }

        m_listSubs = new List<CmtSubtitleEntry>();

        // ParseSubs appends to m_listSubs, so the list must exist before this call.
        ParseSubs(subString);

        // The sprite stays hidden until the clock first enters an entry's window.
        m_subtitleSprite.Hide();

        m_initialized = true;
    }

    public void Term()
    { }

    /// <summary>
    /// Runs all the subs that need to be ran at this time
    /// </summary>
    /// <param name="time"></param>
    public void Run(float time)
    {
        if (!m_initialized)
        {
            return;
        }

        for (int i = 0; i < m_listSubs.Count; i++)
        {
            CmtSubtitleEntry sub = m_listSubs[i];

            // Start is inclusive and End is exclusive: for an entry spanning 1000 to 2500, a time
            // of 2500 hides it. The Playing flag keeps Show and Hide from repeating on every
            // frame.
            if (time >= sub.Start && time < sub.End)
            {
                if (!sub.Playing)
                {
                    ShowSub(sub);
                }
            }
            else
            {
                if (sub.Playing)
                {
                    HideSub(sub);
                }
            }
        }
    }

    /// <summary>
    /// Starts playback
    /// </summary>
    public void Play()
    {
        m_playing = true;
        m_paused = false;
        // Play does not call Run, so entries first update on the next Update.
        m_timeCurrent = 0;
    }

    /// <summary>
    /// Pauses or resumes playback
    /// </summary>
    /// <param name="pause"></param>
    public void SetPause(bool pause)
    {
        m_paused = pause;
    }

    /// <summary>
    /// Seeks to specified time
    /// </summary>
    /// <param name="time"></param>
    public void Seek(float time)
    {
        m_timeCurrent = time;
        // Seek works whether or not playback is running, and can move the clock backwards as well
        // as forwards.
        Run(m_timeCurrent);
    }

    /// <summary>
    /// Advances playback by deltaTime
    /// </summary>
    /// <param name="deltaTime"></param>
    public void Advance(float deltaTime)
    {
        m_timeCurrent += deltaTime;

        Run(m_timeCurrent);
    }


    public void ParseSubs(string subs)
    {
        CmtCSVObject csv = CmtCSVParser.Parse(subs);

        if (csv != null)
        {
            for (int i = 0; i < csv.Entry.Count; i++)
            {
                CmtSubtitleEntry e = CmtSubtitleEntry.ParseCSV(csv.Entry[i]);
                m_listSubs.Add(e);
            }
        }
    }

    public void ShowSub(CmtSubtitleEntry sub)
    {
        // Every entry shares the same sprite, so showing one entry replaces the text and colour of
        // any entry already showing.
        sub.Sprite = m_subtitleSprite;
        sub.Sprite.Show(sub.Text);
        sub.Sprite.Color = sub.Color;

        sub.Playing = true;
    }

    public void HideSub(CmtSubtitleEntry sub)
    {
        // The sprite is shared, so it stays up while another entry plays.
        if (!m_listSubs.Exists(other => other != sub && other.Playing))
            sub.Sprite.Hide();
        // The entry drops its sprite reference even when the sprite stays visible for another
        // entry.
        sub.Sprite = null;

        sub.Playing = false;
    }

}
