// Stand-in for the encrypted PlayerPrefs wrapper and the PlayerPrefs array helper: plain PlayerPrefs, no encryption.
using System;
using UnityEngine;

public static class ZPlayerPrefs
{
    /// <summary>
    /// Empty here: the password and salt are ignored, unlike the real wrapper, which encrypts with
    /// them.
    /// </summary>
    public static void Initialize(string password, string salt)
    {
    }

    public static bool HasKey(string key) => PlayerPrefs.HasKey(key);
    public static int GetInt(string key) => PlayerPrefs.GetInt(key);
    public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
    public static void Save() => PlayerPrefs.Save();
}

public static class PlayerPrefsX
{
    public static void SetIntArray(string key, int[] values)
    {
        PlayerPrefs.SetString(key, string.Join(",", values ?? new int[0]));
    }

    public static int[] GetIntArray(string key)
    {
        string s = PlayerPrefs.GetString(key, string.Empty);
        if (string.IsNullOrEmpty(s))
        {
            return new int[0];
        }
        return Array.ConvertAll(s.Split(','), int.Parse);
    }
}
