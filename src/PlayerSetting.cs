/*
 * Thin wrapper over PlayerPrefs that stores bools as 1 or 0. The getters return def when the key
 * is absent.
 */
using UnityEngine;

public static class PlayerSetting
{
    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value? 1 : 0);
    }

    public static bool GetBool(string key, bool def = false)
    {
        if (PlayerPrefs.HasKey(key))
        {
            // Any positive stored int reads as true, so a key written with SetInt(key, 5) gives
            // GetBool true; 0 or negative gives false.
            return PlayerPrefs.GetInt(key) > 0;
        }
        return def;
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static int GetInt(string key, int def = 0)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetInt(key);
        }
        return def;
    }
}
