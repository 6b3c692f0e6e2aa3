/*
 * Holds one CSV data row as header-to-cell text and converts cells on demand to numbers, booleans,
 * colors, enums and vectors. Empty or missing cells read as null for strings and as 0 or false for
 * numbers and booleans, and every typed read goes through GetString. Deserialize hands the row to
 * CmtCSVParser to fill an object's members.
 */
using System.Collections.Generic;
using UnityEngine;
using prironor.util;

public class CmtCSVEntry
{
    #region Member Variables
    /// <summary>
    /// Filled directly by CmtCSVParser.Parse; a row shorter than the header stores empty strings
    /// for its missing columns.
    /// </summary>
    public Dictionary<string, string> m_item;
    #endregion

    // Constructor
    public CmtCSVEntry()
    {
        m_item = new Dictionary<string, string>();
    }

    #region Get Method
    public string[] GetHeaders()
    {
        string[] result = new string[m_item.Count];
        m_item.Keys.CopyTo(result, 0);
        return result;
    }

    public bool ContainsKey(string key)
    {
        return m_item.ContainsKey(key);
    }

    public string GetString(string key)
    {
        // A missing key and an empty cell both give null, so callers cannot tell them apart.
        if (!m_item.ContainsKey(key))
            return null;
        if (m_item[key] == string.Empty)
            return null;
        return m_item[key];
    }

    /// <summary>
    /// Empty cells read as 0; the decimal mark is a dot whatever the machine's locale.
    /// </summary>
    public float GetFloat(string key)
    {
        string value = GetString(key);
        if (value == null)
            return 0;
        return float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
    }

    public int GetInt(string key)
    {
        string value = GetString(key);
        if (value == null)
            return 0;
        // int.Parse uses the current culture and throws FormatException on text such as "1.5" or
        // "abc".
        return int.Parse(value);
    }

    public bool GetBool(string key)
    {
        string value = GetString(key);
        if (value == null)
            return false;
        // bool.Parse accepts only "True" or "False" in any case, so a cell holding "1" throws.
        return bool.Parse(value);
    }

    /// <summary>
    /// Short and long values are read as int, double values as float, then boxed as the requested type.
    /// </summary>
    public object GetValue(string key, System.Type type)
    {
        object result = null;

        // Supports fewer types than GetValue<T>: Vector3, Vector2 and any other unlisted type give
        // null, and an empty enum cell also stays null.
        if (type == typeof(int) || type == typeof(short) || type == typeof(long))
        {
            result = System.Convert.ChangeType(GetInt(key), type);
        }

        else if (type == typeof(float) || type == typeof(double))
        {
            result = System.Convert.ChangeType(GetFloat(key), type);
        }
        else if (type == typeof(string))
        {
            result = GetString(key);
        }
        else if (type == typeof(bool))
        {
            result = GetBool(key);
        }
        else if (type == typeof(Color))
        {
            result = CmtColor.ParseColor(GetString(key));
        }
        else if (type.IsEnum)
        {
            if (GetString(key) != null && GetString(key) != string.Empty)
                result = CmtCSVParser.ParseEnum(GetString(key), type);
        }

        return result;
    }


    // Value 가 null 인 경우 체크 필요
    public T GetValue<T>(string key)
    {
        object result = default(T);
        System.Type type = typeof(T);

        if (type == typeof(int) || type == typeof(short) || type == typeof(long))
        {
            result = System.Convert.ChangeType(GetInt(key), type);
        }

        else if (type == typeof(float) || type == typeof(double))
        {
            result = System.Convert.ChangeType(GetFloat(key), type);
        }
        else if (type == typeof(string))
        {
            result = GetString(key);
        }
        else if (type == typeof(bool))
        {
            result = GetBool(key);
        }
        else if (type == typeof(Color))
        {
            result = CmtColor.ParseColor(GetString(key));
        }
        else if (type.IsEnum)
        {
            if (GetString(key) != null && GetString(key) != string.Empty)
                result = CmtCSVParser.ParseEnum(GetString(key), type);
        }
        else if (type == typeof(Vector3))
        {
            result = CmtSerializer.ParseVec3(GetString(key));
        }
        else if (type == typeof(Vector2))
        {
            // The Vector2 is the parsed Vector3 with its z dropped.
            result = (Vector2)CmtSerializer.ParseVec3(GetString(key));
        }

        // For value types this turns a null result, such as an empty or unknown enum name, into
        // default(T); reference types stay null.
        if (result == null)
            result = default(T);

        return (T)result;
    }

    public T Deserialize<T>() where T : class, new()
    {
        T result = CmtCSVParser.Deserialize<T>(this);
        return result;
    }
    #endregion
}
