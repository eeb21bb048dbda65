/*
 * Stores arrays and Vector3 values in PlayerPrefs as one string whose elements are joined by a
 * separator: "|" for bool, int and float arrays, and a newline by default for strings. The setters
 * return false and write nothing for an empty array. The getters split the stored string and
 * return an empty array when the key is absent; the overloads with defaultValue and defaultSize
 * return a filled array instead. Vector3 uses the float array format.
 */
using System;
using UnityEngine;
using System.Text;

public static class PlayerPrefsX
{

    public static bool SetVector3(string key, Vector3 vector)
    {
        // For example, (1, 2.5, 0) is stored as "1|2.5|0".
        return SetFloatArray(key, new[] { vector.x, vector.y, vector.z });
    }

    public static Vector3 GetVector3(string key)
    {
        float[] floatArray = GetFloatArray(key);
        // Fewer than three stored values, including an absent key, give Vector3.zero.
        if (floatArray.Length < 3)
            return Vector3.zero;

        return new Vector3(floatArray[0], floatArray[1], floatArray[2]);
    }

    public static bool SetBoolArray(string key, params bool[] boolArray)
    {
        // An empty array returns false and leaves any existing value under the key.
        if (boolArray.Length == 0)
            return false;

        StringBuilder stringBuilder = new StringBuilder();
        // Separators go between elements and the last element is added after the loop, so {true,
        // false} becomes "True|False" with no trailing "|".
        for (int i = 0; i < boolArray.Length - 1; i++)
        {
            stringBuilder.Append(boolArray[i]).Append("|");
        }
        stringBuilder.Append(boolArray[boolArray.Length - 1]);

        try
        {
            PlayerPrefs.SetString(key, stringBuilder.ToString());
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            return false;
        }

        return true;

    }


    public static bool[] GetBoolArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            string[] stringArray = PlayerPrefs.GetString(key).Split('|');
            bool[] boolArray = new bool[stringArray.Length];
            for (int i = 0; i < stringArray.Length; i++)
            {
                // Convert.ToBoolean reads the "True" and "False" that Append wrote; any other text
                // throws FormatException.
                boolArray[i] = Convert.ToBoolean(stringArray[i]);
            }
            return boolArray;
        }
        return new bool[0];
    }

    public static bool[] GetBoolArray(string key, bool defaultValue, int defaultSize)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return GetBoolArray(key);
        }
        bool[] boolArray = new bool[defaultSize];
        for (int i = 0; i < defaultSize; i++)
        {
            boolArray[i] = defaultValue;
        }
        return boolArray;
    }


    public static bool SetIntArray(string key, params int[] intArray)
    {
        if (intArray.Length == 0)
            return false;

        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < intArray.Length - 1; i++)
        {
            stringBuilder.Append(intArray[i]).Append("|");
        }
        stringBuilder.Append(intArray[intArray.Length - 1]);

        try
        {
            PlayerPrefs.SetString(key, stringBuilder.ToString());
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            return false;
        }

        return true;
    }

    public static int[] GetIntArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            string[] stringArray = PlayerPrefs.GetString(key).Split('|');
            int[] intArray = new int[stringArray.Length];
            for (int i = 0; i < stringArray.Length; i++)
            {
                // Convert.ToInt32 throws FormatException on a part that is not a number.
                intArray[i] = Convert.ToInt32(stringArray[i]);
            }
            return intArray;
        }
        return new int[0];
    }

    public static int[] GetIntArray(string key, int defaultValue, int defaultSize)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return GetIntArray(key);
        }
        int[] intArray = new int[defaultSize];
        for (int i = 0; i < defaultSize; i++)
        {
            intArray[i] = defaultValue;
        }
        return intArray;
    }


    public static bool SetFloatArray(string key, params float[] floatArray)
    {
        if (floatArray.Length == 0)
            return false;

        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < floatArray.Length - 1; i++)
        {
            // Append and the Convert.ToSingle used on read both use the current culture's number
            // format, so values round-trip under the same culture.
            stringBuilder.Append(floatArray[i]).Append("|");
        }
        stringBuilder.Append(floatArray[floatArray.Length - 1]);

        try
        {
            PlayerPrefs.SetString(key, stringBuilder.ToString());
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            return false;
        }

        return true;
    }

    public static float[] GetFloatArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            string[] stringArray = PlayerPrefs.GetString(key).Split('|');
            float[] floatArray = new float[stringArray.Length];
            for (int i = 0; i < stringArray.Length; i++)
            {
                floatArray[i] = Convert.ToSingle(stringArray[i]);
            }
            return floatArray;
        }
        return new float[0];
    }

    public static float[] GetFloatArray(string key, float defaultValue, int defaultSize)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return GetFloatArray(key);
        }
        float[] floatArray = new float[defaultSize];
        for (int i = 0; i < defaultSize; i++)
        {
            floatArray[i] = defaultValue;
        }
        return floatArray;
    }

    /// <summary>
    /// 修复 不能存储换行符
    /// </summary>
    public static bool SetStringArray(string key, char separator, params string[] stringArray)
    {
        if (stringArray.Length == 0)
            return false;
        try
        {
            // An element that contains the separator comes back as extra elements; {"a|b"} stored
            // with '|' reads back as "a" and "b".
            PlayerPrefs.SetString(key, String.Join(separator.ToString(), stringArray));
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            return false;
        }

        return true;
    }

    public static bool SetStringArray(string key, params string[] stringArray)
    {
        // The newline separator is used, and GetStringArray(key) reads with the same newline.
        if (!SetStringArray(key, '\n', stringArray))
            return false;

        return true;
    }

    /// <summary>
    /// 修复 不能存储换行符
    /// </summary>
    public static string[] GetStringArray(string key, char separator)
    {
        if (PlayerPrefs.HasKey(key))
        {
            // Split keeps empty parts, so "a\n\nb" gives three elements, the middle one empty.
            return PlayerPrefs.GetString(key).Split(separator);
        }
        return new string[0];
    }


    public static string[] GetStringArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetString(key).Split('\n');
        }
        return new string[0];
    }

    public static string[] GetStringArray(string key, char separator, string defaultValue, int defaultSize)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetString(key).Split(separator);
        }
        // With the key absent, defaultSize copies of defaultValue are returned; a size of 0 gives
        // an empty array.
        string[] stringArray = new string[defaultSize];
        for (int i = 0; i < defaultSize; i++)
        {
            stringArray[i] = defaultValue;
        }
        return stringArray;
    }

    public static string[] GetStringArray(string key, string defaultValue, int defaultSize)
    {
        return GetStringArray(key, '\n', defaultValue, defaultSize);
    }

}
