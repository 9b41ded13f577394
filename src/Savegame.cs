/*
 * Saves objects by reflection. Each public instance field of type bool, int, float or string
 * becomes one SaveStore key, made of a prefix plus the field name, and fields of any other type
 * are skipped. Load replaces the global objects with new ones, and their constructor values act as
 * defaults for missing keys. Save writes Options and the GoalManager back, so both globals must be
 * non-null before it is called.
 */
using System.Reflection;
using UnityEngine;

/// <summary>
/// Loads and saves the options ("o." keys), the goal counters ("g." keys) and, on pause and
/// quit, the board in progress ("s.s." keys, written by the board).
/// </summary>
public class Savegame
{
    public SaveStore save = new SaveStore();

    public void Load(bool fromCloud, bool withGoals)
    {
        Globals.TheOptions = new Options();
        // For example, MusicVolume is read from "o.MusicVolume", with 1.0 as the fallback when
        // that key is missing.
        ReadFields(Globals.TheOptions, "o.", fromCloud);
        // Without withGoals, the existing Globals.TheGoalManager is kept unchanged.
        if (withGoals)
        {
            Globals.TheGoalManager = new GoalManager();
            ReadFields(Globals.TheGoalManager, "g.", fromCloud);
        }
    }

    /// <summary>
    /// flush writes the store to disk at once; saveBoard also stores the board in progress.
    /// </summary>
    public void Save(bool flush = false, bool saveBoard = false)
    {
        WriteFields(Globals.TheOptions, "o.");
        WriteFields(Globals.TheGoalManager, "g.");
        if (saveBoard)
        {
            // The board writes its own keys into the same store, so flushing below also covers
            // them.
            SceneMain.Instance.TheBoard.Save(save);
        }
        if (flush)
        {
            PlayerPrefs.Save();
        }
    }

    private void ReadFields(object target, string prefix, bool fromCloud)
    {
        foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            string key = prefix + field.Name;
            // The current value, which is the constructor default, is what the store returns when
            // the key is absent.
            object current = field.GetValue(target);
            if (field.FieldType == typeof(bool))
                field.SetValue(target, save.GetBool(key, (bool)current, fromCloud));
            else if (field.FieldType == typeof(int))
                field.SetValue(target, save.GetInt(key, (int)current, fromCloud));
            else if (field.FieldType == typeof(float))
                field.SetValue(target, save.GetFloat(key, (float)current, fromCloud));
            else if (field.FieldType == typeof(string))
                field.SetValue(target, save.GetString(key, (string)current, fromCloud));
        }
    }

    private void WriteFields(object target, string prefix)
    {
        foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            string key = prefix + field.Name;
            object value = field.GetValue(target);
            if (field.FieldType == typeof(bool))
                save.SetBool(key, (bool)value);
            else if (field.FieldType == typeof(int))
                save.SetInt(key, (int)value);
            else if (field.FieldType == typeof(float))
                save.SetFloat(key, (float)value);
            else if (field.FieldType == typeof(string))
                save.SetString(key, (string)value);
        }
    }
}
