/*
 * Provides named color constants built from 0–255 components, plus helpers to compare, interpolate
 * and parse colors from text. ParseColor feeds CSV deserialization, and its result for empty input
 * is the shared default_color, which SetDefaultColor replaces for all later calls.
 */
using UnityEngine;

public class CmtColor
{
    public static Color orange = HexColor(240, 145, 75, 255);
    public static Color purple = HexColor(255, 0, 255, 255);
    public static Color lime_green = HexColor(0, 245, 0, 255);
    public static Color slightly_off_red = HexColor(250, 20, 0, 255);
    public static Color gold = HexColor(255, 244, 92, 255);
    public static Color reddish_gray = HexColor(208, 191, 164, 255);
    public static Color bright_navy_blue = HexColor(25, 116, 210, 255);
    public static Color transparent = new Color(1f, 1f, 1f, 0f / 255f);
    public static Color white_25 = new Color(1f, 1f, 1f, 25f / 100f);
    public static Color white_50 = HexColor(255, 255, 255, 127);
    public static Color white_75 = new Color(1f, 1f, 1f, 75f / 100f);
    public static Color crimson = HexColor(240, 50, 60, 255);
    public static Color aqua_blue = HexColor(125, 205, 245, 255);
    public static Color yellowish = HexColor(250, 240, 50, 255);
    public static Color earth = HexColor(210, 190, 165, 255);
    public static Color vegetable_green = HexColor(145, 195, 30, 255);

    protected static Color default_color = Color.white;

    protected static string[] val_separators = {" ",","};

    /// <summary>
    /// Takes 0–255 integer components, not a hex string; e.g. (240, 145, 75) gives about (0.941,
    /// 0.569, 0.294, 1).
    /// </summary>
    public static Color HexColor(int r, int g, int b, int a = 255)
    {
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    public static bool Compare(Color c1, Color c2)
    {
        // Exact float equality, so colors reached by different arithmetic can compare unequal.
        if (c1.a != c2.a) return false;
        if (c1.r != c2.r) return false;
        if (c1.g != c2.g) return false;
        if (c1.b != c2.b) return false;
        return true;
    }

    public static Color Lerp(Color c1, Color c2, float value)
    {
        // value is clamped to the endpoints; e.g. 0.5 between black and white gives (0.5, 0.5,
        // 0.5, 1).
        if (value > 1f)
            return c2;
        if (value < 0)
            return c1;
        return new Color(c1.r + (c2.r - c1.r) * value, c1.g + (c2.g - c1.g) * value, c1.b + (c2.b - c1.b) * value, c1.a + (c2.a - c1.a) * value);
    }

    public static Color ParseColor(string color)
    {
        if (color == string.Empty || color == null)
            return default_color;
        // Splits on spaces and commas with empty pieces dropped, so "255, 128, 0" reads as three
        // integer values with alpha 255. Inside a CSV cell the parts need spaces, since the CSV
        // parser already splits on commas.
        string[] values = color.Split(val_separators, System.StringSplitOptions.RemoveEmptyEntries);
        int alpha = 255;
        if (values.Length == 4)
        {
            alpha = int.Parse(values[3]);
        }
        return CmtColor.HexColor(int.Parse(values[0]), int.Parse(values[1]), int.Parse(values[2]), alpha);
    }

    public static Color ParseColor(string color, float maxVal)
    {
        // Parts may be decimals here and each is divided by maxVal; e.g. maxVal 100 turns "50 50
        // 50" into (0.5, 0.5, 0.5, 1).
        string[] values = color.Split(val_separators, System.StringSplitOptions.RemoveEmptyEntries);
        float alpha = maxVal;
        if (values.Length == 4)
        {
            alpha = float.Parse(values[3], System.Globalization.CultureInfo.InvariantCulture);
        }
        return new Color(float.Parse(values[0], System.Globalization.CultureInfo.InvariantCulture) / maxVal, float.Parse(values[1], System.Globalization.CultureInfo.InvariantCulture) / maxVal, float.Parse(values[2], System.Globalization.CultureInfo.InvariantCulture) / maxVal, alpha / maxVal);
    }
        
    public static void SetDefaultColor(Color col)
    {
        default_color = col;
    }
}
