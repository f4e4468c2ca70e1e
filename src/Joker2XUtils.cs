/*
 * Formats a chip count as short text with K or M suffixes.
 */
using System;
using UnityEngine;
public class Joker2XUtils
{
    /// <summary>
    /// A million or more becomes millions, e.g. 2000000 gives "2M" and 2345678 is cut to two
    /// decimals, "2.34M"; a thousand or more becomes thousands, e.g. 5000 gives "5K" and 1234 gives
    /// "1.234K", since that branch multiplies and divides by 100 without truncating; smaller values
    /// print as they are.
    /// </summary>
    public static string FormatChip(float chip)
    {
        int thousand = 1000;
        int million = 1000000;

        string text = string.Empty;

        if (chip >= million)
        {
            float result = chip / million;
            if (chip % million == 0) 
            {
                text = string.Empty + result.ToString("F0") + "M";
            }
            else
            {
                text = string.Empty + (int)(result * 100)/100f + "M";
            }
            
        }
        else if (chip >= thousand)
        {
            float result = chip / thousand;
            if (chip % thousand == 0)
            {
                text = string.Empty + result.ToString("F0") + "K";
            }
            else
            {
                text = string.Empty + ((result * 100) / 100)  + "K";
            }
        }
        else
        {
            text = string.Empty + chip + string.Empty;
        }
        text.Replace(".0", string.Empty);
        return text;
    }


}
