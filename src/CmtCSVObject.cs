/*
 * Holds the result of CmtCSVParser.Parse: the cleaned header names and one CmtCSVEntry per data
 * row, with index and lookup helpers that forward to the entries.
 */
using System.Text;
using System.Collections.Generic;

public class CmtCSVObject
{
    /// <summary>
    /// Header names in column order, without the marker column or empty headers.
    /// </summary>
    public List<string> m_header;
    public List<CmtCSVEntry> m_entry;

    #region Constructor
    public CmtCSVObject()
    {
        m_header = new List<string>();
        m_entry = new List<CmtCSVEntry>();
    }
    #endregion

    #region Accessor
    public List<CmtCSVEntry> Entry { get { return m_entry; } }
    #endregion

    #region Get Method
    public List<string> GetHeaders()
    {
        return m_header;
    }

    public CmtCSVEntry GetEntry(int idx)
    {
        return m_entry[idx];
    }

    public CmtCSVEntry GetEntry(string value, string header)
    {
        for (int i = 0; i < m_entry.Count; ++i)
        {
            CmtCSVEntry entry = m_entry[i];
            // Linear scan returning the first match; since empty cells read as null, a null value
            // matches the first row with an empty or missing cell.
            if (value == entry.GetString(header))
                return entry;
        }
        return null;
    }

    public string GetString(int entry, string header)
    {
        return m_entry[entry].GetString(header);
    }

    public float GetFloat(int entry, string header)
    {
        return m_entry[entry].GetFloat(header);
    }

    public int GetInt(int entry, string header)
    {
        return m_entry[entry].GetInt(header);
    }
    #endregion
}
