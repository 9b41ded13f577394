/*
 * Sends the savegame's typed reads, writes and deletes straight to PlayerPrefs, one key per value;
 * a read of a missing key returns the caller's default.
 */
using UnityEngine;

/// <summary>
/// The savegame's key-value store, kept through PlayerPrefs. This build keeps no cloud copy, so a
/// cloud read gives the local value.
/// </summary>
public class SaveStore
{
    public bool GetBool(string key, bool defaultValue, bool cloud)
    {
        // Bools are kept as ints, so any nonzero stored int reads true; a missing key with default
        // true reads 1, so true.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    public void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public int GetInt(string key, int defaultValue, bool cloud)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public float GetFloat(string key, float defaultValue, bool cloud)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    public void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public string GetString(string key, string defaultValue, bool cloud)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public void DeleteKey(string key)
    {
        // After a delete the next read gives the caller's default, so a cleared board's stars read
        // back as "000".
        PlayerPrefs.DeleteKey(key);
    }
}
