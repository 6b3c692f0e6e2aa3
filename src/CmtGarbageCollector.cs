/*
 * Calls GC.Collect from Run on frames whose frame count is a multiple of Frequency, for example
 * frames 15, 30 and 45 at the default of 15.
 */
using System;

using UnityEngine;

public class CmtGarbageCollector
{
    /// <summary>
    /// How often do we do GC
    /// </summary>
    protected float mGCFrequency = 15;

    public float Frequency
    {
        get { return mGCFrequency; }
        set { mGCFrequency = value; }
    }

    public void Init()
    { }
    
    public void Term()
    { }

    public void Begin()
    { }

    public void End()
    { }

    public void Run()
    {
        // With a Frequency of zero, the float remainder is NaN and never equals zero, so no
        // collection runs.
        if ( Time.frameCount % mGCFrequency == 0)
        { 
            GC.Collect();
        }
    }
}
