/*
 * Builds one subtitle entry from a CSV row, reading its Start, End, Text and Color columns.
 */
using System.Text;

using UnityEngine;


public class CmtSubtitleEntry
{
    public float Start { get; set; }
    public float End { get; set; }
    public string Text { get; set; }
    public Color Color { get; set; }

    public bool Playing { get; set; }

    public CmtSubtitleSprite Sprite { get; set; }


    public static CmtSubtitleEntry ParseCSV(CmtCSVEntry csv)
    {
        // The times are scaled by 1000 to match the renderer's clock, which advances by
        // Time.deltaTime * 1000.
        CmtSubtitleEntry e = new CmtSubtitleEntry()
        {
            Start = CmtMath.ParseTime24(csv.GetString("Start")) * 1000,
            End = CmtMath.ParseTime24(csv.GetString("End")) * 1000,
            Text = csv.GetString("Text"),
            Color = csv.GetValue<Color>("Color")
        };

        return e;
    }
}
