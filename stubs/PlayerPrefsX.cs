// Stand-in for the community PlayerPrefsX script: int arrays kept in PlayerPrefs as comma-separated strings.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX
{
    public static int[] GetIntArray(string key)
    {
        string text = PlayerPrefs.GetString(key);
        if (text.Length == 0) return new int[0];
        return text.Split(',').Select(s => int.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture)).ToArray();
    }

    public static bool SetIntArray(string key, int[] values)
    {
        if (values == null) return false;
        PlayerPrefs.SetString(key, string.Join(",", values.Select(v => v.ToString(CultureInfo.InvariantCulture))));
        return true;
    }
}
