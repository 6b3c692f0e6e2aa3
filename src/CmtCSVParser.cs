/*
 * Turns delimited text into CmtCSVEntry rows and maps those rows onto objects, arrays, lists and
 * dictionaries. Parse takes the first line whose first cell is the data marker as the header row
 * and keeps only later lines that also start with the marker; the other helpers call Parse and
 * then read entries through CmtCSVEntry's typed getters. Deserialize matches public fields and
 * properties to columns by name or by CmtCSVHeaderAttribute and converts each by member type. The
 * separators and marker are static and settable, so a change affects every later parse in the
 * program.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class CmtCSVParser
{
    #region Constants
    /// <summary>
    /// Any of these ends a cell, with no special handling of quotes, so a comma inside a cell's
    /// text starts a new cell.
    /// </summary>
    protected static string[] s_separators = { "," ,";","\t" }; 
    /// <summary>
    /// "\r\n" is listed so Windows line endings don't leave a trailing "\r" in each line's last
    /// cell.
    /// </summary>
    protected static string[] s_lineSeparators = { "\r\n" , "\n" };
    protected static string s_dataMarker = "$";
    #endregion

    #region Accessor
    public static string[] Separators
    {
        get { return s_separators; }
        set { s_separators = value; }
    }

    public static string[] LineSeparators
    {
        get { return s_lineSeparators; }
        set { s_lineSeparators = value; }
    }

    public static string DataMarker
    {
        get { return s_dataMarker; }
        set { s_dataMarker = value; }
    }
    #endregion

    #region Parse
    public static CmtCSVObject Parse(string str)
    {
        if (str == null)
            return null;
        CmtCSVObject csvObj = new CmtCSVObject();

        string[] lines = str.Split(s_lineSeparators, StringSplitOptions.None);
        int lineStartIdx = 0;

        // Get Header
        string[] headers = null;
        // The loop's ++ also runs after the header line is found, so lineStartIdx ends one past it
        // and the data scan starts on the next line.
        for (; headers == null && lineStartIdx < lines.Length; ++lineStartIdx)
        {
            headers = lines[lineStartIdx].Split(s_separators, StringSplitOptions.None);
            if (headers[0] != s_dataMarker)
                headers = null;
        }
        if (headers == null)
            return null;

        // Column 0 holds the marker, so it is skipped here and in the data loop.
        for (int i = 1; i < headers.Length; ++i)
        {
            if (headers[i] == s_dataMarker || headers[i] == string.Empty)
                continue;
            string[] remove = { "[", "]", " " };
            for (int j = 0; j < remove.Length; ++j)
                headers[i] = headers[i].Replace(remove[j], string.Empty);
            string header = headers[i];
            csvObj.m_header.Add(header);
        }

        // 데이터 로드 시작
        for (int i = lineStartIdx; i < lines.Length; ++i)
        {
            string[] datas = lines[i].Split(s_separators, StringSplitOptions.None);
            // Lines without the marker in their first cell, such as blank or note lines, are
            // ignored.
            if (datas[0] != s_dataMarker) // 미리지정해둔 Char 가 없으면 패스
                continue;

            CmtCSVEntry csvEntry = new CmtCSVEntry();
            for (int dataIdx = 1; dataIdx < headers.Length; ++dataIdx)
            {
                string header = headers[dataIdx];
                if (header.Length <= 0)
                    continue;
                // A row shorter than the header gets an empty string for each missing column; e.g.
                // header "$,id,name" and row "$,3" store id "3" and name "".
                if (dataIdx >= datas.Length)
                {
                    if (!csvEntry.m_item.ContainsKey(header))
                        csvEntry.m_item.Add(header, string.Empty);
                    continue;
                }

                // For a repeated header name only the first column's value is kept.
                if (csvEntry.m_item.ContainsKey(header))
                {
                    Debug.Log("Duplicate header : " + header);
                    continue;
                }
                csvEntry.m_item.Add(header, datas[dataIdx]);
            }

            csvObj.m_entry.Add(csvEntry);
        }

        return csvObj;
    }

    public static List<T> ParseList<T>(string str) where T : class, new()
    {
        // Parse returns null when the text has no marker header line, so the input must contain
        // one.
        CmtCSVObject csv = Parse(str);
        List<T> info = new List<T>();
        for (int i = 0; i < csv.m_entry.Count; ++i)
        {
            T d = CmtCSVParser.Deserialize<T>(csv.Entry[i]);
            info.Add(d);
        }
        return info;
    }


    public static List<T> ExtractList<T>(string csvString, string header)
    {
        CmtCSVObject csv = CmtCSVParser.Parse(csvString);
        List<T> info = new List<T>();
        for (int i = 0; i < csv.Entry.Count; ++i)
        {
            T d = csv.Entry[i].GetValue<T>(header);
            // Only reference types can be null here, so an int list keeps 0 for empty cells while
            // a string list drops them.
            if (d == null)
                continue;
            info.Add(d);
        }

        return info;
    }

    public static Dictionary<int, TValue> ParseToDict<TValue>(string str, string keyHeader) where TValue : class, new()
    {
        Dictionary<int, TValue> dict = new Dictionary<int, TValue>();
        CmtCSVObject csv = CmtCSVParser.Parse(str);
        for (int i = 0; i < csv.Entry.Count; ++i)
        {
            TValue d = csv.Entry[i].Deserialize<TValue>();
            // An empty key cell reads as 0, and a repeated key makes Dictionary.Add throw
            // ArgumentException.
            int key = csv.Entry[i].GetInt(keyHeader);
            dict.Add(key, d);
        }

        return dict;
    }
    public static Dictionary<T, U> ParseToDict<T, U>(string str, string keyHeader) where U : class, new()
    {
        Dictionary<T, U> dict = new Dictionary<T, U>();
        CmtCSVObject csv = CmtCSVParser.Parse(str);
        for (int i = 0; i < csv.Entry.Count; ++i)
        {
            U d = csv.Entry[i].Deserialize<U>();
            // The key is read through GetValue<T>, so an empty cell gives default(T); for a string
            // key that is null, which Dictionary.Add rejects.
            T key = csv.Entry[i].GetValue<T>(keyHeader);
            dict.Add(key, d);
        }

        return dict;
    }


    public static Dictionary<int, string> ParseToDictStr(string csvTxt, string keyHeader, string valHeader)
    {
        Dictionary<int, string> dict = new Dictionary<int, string>();
        CmtCSVObject csv = CmtCSVParser.Parse(csvTxt);
        for (int i = 0; i < csv.Entry.Count; ++i)
        {
            // Empty value cells are stored as null.
            string val = csv.Entry[i].GetString(valHeader);
            int key = csv.Entry[i].GetInt(keyHeader);
            dict.Add(key, val);
        }

        return dict;
    }

    public static Dictionary<int, T> ParseToDict<T>(string csvTxt, string keyHeader, string valHeader)
    {
        Dictionary<int, T> dict = new Dictionary<int, T>();
        CmtCSVObject csv = CmtCSVParser.Parse(csvTxt);
        for (int i = 0; i < csv.Entry.Count; ++i)
        {
            T val = csv.Entry[i].GetValue<T>(valHeader);
            int key = csv.Entry[i].GetInt(keyHeader);
            dict.Add(key, val);
        }

        return dict;
    }
    #endregion

    #region Load
    public static T Deserialize<T>(CmtCSVEntry entry) where T : class, new()
    {
        // GetFields and GetProperties with no binding flags return public members only.
        FieldInfo[] fs_info = typeof(T).GetFields();
        PropertyInfo[] ps_info = typeof(T).GetProperties();

        T retValue = new T();

        for (int i = 0; i < fs_info.Length; ++i)
        {
            FieldInfo field = fs_info[i];

            // Attribute 를 찾는다
            object[] attributes = field.GetCustomAttributes(typeof(CmtCSVHeaderAttribute), true);
            // A member whose column is missing from the row is skipped and keeps whatever its
            // constructor set.
            string fieldName = null;
            // The attribute's header name replaces the member name as the column to read.
            if (attributes.Length > 0)
            {
                for (int j = 0; j < attributes.Length; ++j)
                {
                    CmtCSVHeaderAttribute attr = attributes[j] as CmtCSVHeaderAttribute;
                    fieldName = attr.Header;
                }
            }
            else
            {
                // Without the attribute the member name must match the header exactly, case
                // included.
                fieldName = field.Name;
            }

            // 매핑되는 Field 가 없을 경우 넘어감
            if (!entry.ContainsKey(fieldName))
                continue;

            // 각 형식에 맞춰 CSVEntry 에서 값 가져옴
            object value = null;
            // Supported member types are int, float, string, bool, enums, Color and arrays; any
            // other type, including double and Vector3, only logs and leaves value null.
            if (field.FieldType == typeof(int))
            {
                value = entry.GetInt(fieldName);
            }
            else if (field.FieldType == typeof(float))
            {
                value = entry.GetFloat(fieldName);
            }
            else if (field.FieldType == typeof(string))
            {
                value = entry.GetString(fieldName);
            }
            else if (field.FieldType == typeof(bool))
            {
                value = entry.GetBool(fieldName);
            }
            else if (field.FieldType.IsEnum)
            {
                string enumName = entry.GetString(fieldName);
                // An empty cell skips ParseEnum, whose Replace call needs a non-null string.
                if (enumName != null)
                {
                    value = ParseEnum(entry.GetString(fieldName), field.FieldType);
                }
            }
            else if (field.FieldType == typeof(Color))
            {
                value = CmtColor.ParseColor(entry.GetString(fieldName));
            }
            else if (field.FieldType.IsArray)
            {
                value = ParseToArray(entry, fieldName, field.FieldType);
            }
            else
            {
                Debug.Log("Unsupported type");
            }            

            // Fields are assigned even when value is null, unlike properties below, which skip a
            // null value and keep their current one.
            field.SetValue(retValue, value);
        }

        for (int i = 0; i < ps_info.Length; ++i)
        {
            PropertyInfo property = ps_info[i];

            // Attribute 를 찾는다
            object[] attributes = property.GetCustomAttributes(typeof(CmtCSVHeaderAttribute), true);
            string fieldName = null;
            if (attributes.Length > 0)
            {
                for (int j = 0; j < attributes.Length; ++j)
                {
                    CmtCSVHeaderAttribute attr = attributes[j] as CmtCSVHeaderAttribute;
                    fieldName = attr.Header;
                }
            }
            else
            {
                fieldName = property.Name;
            }

            // 매핑되는 Field 가 없을 경우 넘어감
            if (!entry.ContainsKey(fieldName))
                continue;

            // 각 형식에 맞춰 CSVEntry 에서 값 가져옴
            object value = null;
            if (property.PropertyType == typeof(int))
            {
                value = entry.GetInt(fieldName);
            }
            else if (property.PropertyType == typeof(float))
            {
                value = entry.GetFloat(fieldName);
            }
            else if (property.PropertyType == typeof(string))
            {
                value = entry.GetString(fieldName);
            }
            else if (property.PropertyType == typeof(bool))
            {
                value = entry.GetBool(fieldName);
            }
            else if (property.PropertyType.IsEnum)
            {
                string enumName = entry.GetString(fieldName);
                if (enumName != null)
                {
                    value = ParseEnum(entry.GetString(fieldName), property.PropertyType);
                }
            }
            else if (property.PropertyType == typeof(Color))
            {
                value = CmtColor.ParseColor(entry.GetString(fieldName));
            }
            else if (property.PropertyType.IsArray)
            {
                value = ParseToArray(entry, fieldName, property.PropertyType);
            }
            else
            {
                Debug.Log("Unsupported type");
            }
            if (value == null)
                continue;

            property.SetValue(retValue, value, null);
        }

        return retValue;
    }


    protected static Array ParseToArray(CmtCSVEntry csvEntry, string key, Type type)
    {
        // Collects the columns key_0, key_1, and so on, then converts each to the element type.
        // Headers are walked once in the order GetHeaders gives them and the count grows only when
        // the next expected suffix turns up, so "pos_0,pos_1,pos_2" gives three elements while
        // "pos_0,pos_2" gives one.
        int valueCnt = 0;
        string[] headers = csvEntry.GetHeaders();
        string[] valueHeaders = new string[headers.Length];
        for (int i = 0; i < headers.Length; ++i)
        {
            string newHeader = key + "_" + valueCnt;
            if (string.Compare(headers[i], newHeader) == 0)
            {
                valueHeaders[valueCnt] = newHeader;
                valueCnt++;
            }
        }
        // No key_0 column gives null, which a field takes as is and a property skips.
        if (valueCnt == 0)
            return null;
        Array retArr = Array.CreateInstance(type.GetElementType(), valueCnt);
        for (int i = 0; i < retArr.Length; ++i)
        {
            // Elements go through the non-generic GetValue, so Vector3 or other unlisted element
            // types come out null.
            retArr.SetValue(csvEntry.GetValue(valueHeaders[i], type.GetElementType()), i);
        }
        return retArr;
    }

    public static object ParseEnum(string enumName, Type type)
    {
        object result = null;
        // blank 제거
        enumName = enumName.Replace(" ", string.Empty);
        if (Enum.IsDefined(type, enumName))
        {
            result = Enum.Parse(type, enumName, true);
        }
        else
        {
            // An unknown name logs a warning and returns null rather than throwing.
            Debug.LogWarning("Parse Enum fail : No " + enumName + " in " + type);
        }

        return result;
    }
    #endregion
}
