/*
 * Builds an ordered subtitle list by parsing CSV text and converting each row into a
 * CmtSubtitleEntry.
 */
using UnityEngine;
using System;

public class CmtSubtitleData
{
    public CmtSubtitleData()
    {
        SubList = new System.Collections.Generic.List<CmtSubtitleEntry>();
    }



    public System.Collections.Generic.List<CmtSubtitleEntry> SubList
    {
        get;
        set;
    }



    public static CmtSubtitleData ParseSubs(string subs)
    {
        CmtSubtitleData subData = new CmtSubtitleData();

        CmtCSVObject csvData = CmtCSVParser.Parse(subs);
        if (csvData != null)
        {
            for (int i = 0; i < csvData.Entry.Count; i++)
            {
                // A row that fails to convert is logged with its zero-based index and the
                // exception is rethrown, so one bad row aborts the whole parse; if the CSV parser
                // returns null, an empty list comes back instead.
                try
                {
                    CmtSubtitleEntry entry = CmtSubtitleEntry.ParseCSV(csvData.Entry[i]);
                    subData.SubList.Add(entry);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("Parse error in line : " + i + " : " + e);
                    throw e;
                }
            }
        }
        return subData;
    }
}
