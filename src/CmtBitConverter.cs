/*
 * Packs strings, Vector3 and Color values into byte arrays and reads them back from a given
 * offset, using BitConverter's machine byte order. A string takes a fixed width of one byte per
 * char, zero padded; a Vector3 takes 12 bytes and a Color 16, four per float component in x, y, z
 * and r, g, b, a order.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class CmtBitConverter
{
    #region Custom Methods
    public static byte[] GetBytes(string str, int length)
    {
        // Only the first of each char's two BitConverter bytes is kept, which is the low byte on a
        // little-endian machine, so chars above 255 lose their high byte; a longer string is cut
        // at length and a shorter one padded with zero bytes.
        byte[] bytes = new byte[length];
        for (int i = 0; i < length; ++i)
        {
            if (i >= str.Length)
                bytes[i] = BitConverter.GetBytes('\0')[0];
            else
                bytes[i] = BitConverter.GetBytes(str[i])[0];
        }
        return bytes;
    }

    public static byte[] GetBytes(Vector3 vec)
    {
        List<byte> bytes = new List<byte>();
        bytes.AddRange(BitConverter.GetBytes(vec.x));
        bytes.AddRange(BitConverter.GetBytes(vec.y));
        bytes.AddRange(BitConverter.GetBytes(vec.z));
        return bytes.ToArray();
    }

    public static byte[] GetBytes(Color color)
    {
        List<byte> bytes = new List<byte>();
        bytes.AddRange(BitConverter.GetBytes(color.r));
        bytes.AddRange(BitConverter.GetBytes(color.g));
        bytes.AddRange(BitConverter.GetBytes(color.b));
        bytes.AddRange(BitConverter.GetBytes(color.a));
        return bytes.ToArray();
    }

    public static Vector3 ToVec3(byte[] bytes, int pos)
    {
        Vector3 value = new Vector3();
        value.x = BitConverter.ToSingle(bytes, pos);
        // pos is a local copy, so the caller must advance its own offset by 12 after the call (16
        // after ToColor).
        pos += 4;
        value.y = BitConverter.ToSingle(bytes, pos);
        pos += 4;
        value.z = BitConverter.ToSingle(bytes, pos);
        pos += 4;
        return value;
    }

    public static Color ToColor(byte[] bytes, int pos)
    {
        Color value = new Color();
        value.r = BitConverter.ToSingle(bytes, pos);
        pos += 4;
        value.g = BitConverter.ToSingle(bytes, pos);
        pos += 4;
        value.b = BitConverter.ToSingle(bytes, pos);
        pos += 4;
        value.a = BitConverter.ToSingle(bytes, pos);
        pos += 4;
        return value;
    }

    public static string ToString(byte[] bytes, int pos, int length)
    {
        char[] chars = new char[length];
        int lastIdx = length;
        for (int i = 0; i < length; ++i)
        {
            // Reading stops at the first zero byte, so padding from GetBytes(string, length) is
            // dropped; e.g. bytes 'a', 'b', 0, 0 with length 4 give "ab".
            if (bytes[pos + i] == BitConverter.GetBytes('\0')[0])
            {
                lastIdx = i;
                break;
            }
            chars[i] = (char)bytes[pos + i];
        }
        string result = new string(chars, 0, lastIdx);
        return result;
    }
    #endregion
}
