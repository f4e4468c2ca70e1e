/*
 * String helpers for null or empty checks, splitting text into characters, and removing or
 * reversing characters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class StringUtils
{
	//Verify null or empty string.
	public static bool CheckNullOrEmpty(string str)
	{
		// The return on the next line is the body of this if.
		if(str == null || str == string.Empty)
			
		return true;
		return false;
	}


    /// <summary>
    /// Returns one entry per character, except that commas, periods, colons and exclamation marks
    /// are appended to the previous entry, e.g. "Hi, yo!" gives "H", "i,", " ", "y", "o!"; a
    /// leading mark with no entry before it is dropped. Text must not be null.
    /// </summary>
    public static List<string> SplitString(string text)
    {
        List<string> results = new List<string>();

        List<char> specialCharacter = new List<char>() { ',','.',':','!'};
        for (int i = 0; i < text.Length; i++)
        {
               char currentChar = text[i];
            if (specialCharacter.Contains(currentChar))
            {
                if (results.Count > 0)
                {
                    results[results.Count - 1] += (currentChar.ToString());
                }
            }
            else
            {
                results.Add(currentChar.ToString());
            }
        }
        return results;
    }

    /// <summary>
    /// Removes only '\n', so any '\r' stays; the result is built by repeated concatenation.
    /// </summary>
    public static string RemoveEnter(string text)
    {
        string result = string.Empty;
        foreach (char item in text)
        {
            if (item != '\n')
            {
                result += item;
            }
        }
        
        return result;

    }
    /// <summary>
    /// Reverses UTF-16 code units, so surrogate pairs and combining marks come apart; null returns
    /// null.
    /// </summary>
    public static string Reverse(string text)
    {
        if (text == null) return null;
        char[] array = text.ToCharArray();
        System.Array.Reverse(array);
        return new string(array);
    }
}
