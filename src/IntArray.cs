/*
 * Wraps int arrays so Unity can serialize nested tables, and parses those tables from delimited
 * text. In the text, '|' separates levels and ',' separates entries. IntArray2 further splits each
 * entry on ';' into its own int list.
 */
using UnityEngine;
using System;

[Serializable]
public class IntArray
{
    public int[] array;

    public IntArray(int[] arr)
    {
        array = arr;
    }

    /// <summary>
    /// There is no bounds check, so a level outside the array throws.
    /// </summary>
    public int GetValue(int level)
    {
        return array[level];
    }

	public static IntArray[] ConvertStringData(string data)
	{
		string[] levelDatas = data.Split('|');

		// The last '|' segment is always dropped. For example, "1,2|3|" gives two rows, [1,2] and
		// [3], while "1,2|3" gives only [1,2].
		IntArray[] converts = new IntArray[levelDatas.Length - 1];

		for (int i = 0; i < converts.Length; i++)
		{
			string[] tokenDatas = levelDatas[i].Split(',');
			int[] numbers = new int[tokenDatas.Length];

			for (int j = 0; j < numbers.Length; j++)
			{
				// int.Parse throws on an empty or non-numeric token, such as the one produced by
				// ",,".
				numbers[j] = int.Parse(tokenDatas[j]);
			}

			converts[i] = new IntArray(numbers);

		}
		return converts;
	}
}

[Serializable]
public class IntArray2
{
    public IntArray[] array;

    public IntArray2(IntArray[] arr)
    {
        array = arr;
    }

    public int[] GetValue(int level)
    {
        IntArray temp = array[level];
        return temp.array;
    }

	public static IntArray2[] ConvertStringData2(string data)
	{
		string[] levelDatas = data.Split('|');

		// The same trailing segment is dropped here. For example, "1;2,3|" yields one entry
		// holding [[1,2],[3]].
		IntArray2[] toReturns = new IntArray2[levelDatas.Length - 1];
		for (int i = 0; i < toReturns.Length; i++)
		{
			string[] tokenDatas = levelDatas[i].Split(',');

			string[] numbDatas;

			IntArray[] converts = new IntArray[tokenDatas.Length];

			for (int j = 0; j < tokenDatas.Length; j++)
			{

				numbDatas = tokenDatas[j].Split(';');

				int[] numbers = new int[numbDatas.Length];

				for (int k = 0; k < numbDatas.Length; k++)
				{
					numbers[k] = int.Parse(numbDatas[k]);
				}

				converts[j] = new IntArray(numbers);
			}

			toReturns[i] = new IntArray2(converts);
		
		}
		return toReturns;
	}
}
