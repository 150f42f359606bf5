/*
 * Static helpers that parse numbers with a fallback, read hex colours and join values into one
 * string.
 */
using System;
using UnityEngine;

public class UtilTools
{
    public static int IntParse(string s, int fallback)
    {
        int value;
        // Null, blank, non-numeric or out-of-range text gives fallback. For example, "12" gives 12
        // and "1.5" gives fallback.
        if (int.TryParse(s, out value))
        {
            return value;
        }
        return fallback;
    }

    /// <summary>
    /// 0 when the text is not a number.
    /// </summary>
    public static long LongParse(string s)
    {
        long value;
        if (long.TryParse(s, out value))
        {
            return value;
        }
        return 0;
    }

    /// <summary>
    /// "RRGGBB" in hex to an opaque colour.
    /// </summary>
    public static Color ParseColor(string hex)
    {
        // Reads characters 0-1, 2-3 and 4-5 as bytes. For example, "FF8000" gives 1, 0.502 and 0.
        // A leading # or text shorter than six characters throws.
        float r = Convert.ToInt32(hex.Substring(0, 2), 16) / 255f;
        float g = Convert.ToInt32(hex.Substring(2, 2), 16) / 255f;
        float b = Convert.ToInt32(hex.Substring(4, 2), 16) / 255f;
        return new Color(r, g, b, 1f);
    }

    public static string StringBuilder(params object[] args)
    {
        // Each argument's ToString is joined in order, and a null argument adds nothing.
        return string.Concat(args);
    }
}
