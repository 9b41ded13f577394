using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the example host does, in a fresh state: every static field of the game, the
/// stand-ins and the host is set back as at process start, and the saved data goes to a new folder.
/// </summary>
public static class TestGame
{
    public static List<string> Logs = new List<string>();

    private static Dictionary<FieldInfo, object> initial;

    /// <summary>Fresh statics and an empty data folder; returns the folder.</summary>
    public static string Reset()
    {
        if (Host.Server != null)
            Host.Server.Dispose();
        if (initial == null)
        {
            initial = new Dictionary<FieldInfo, object>();
            foreach (Assembly assembly in new[] { typeof(SceneMain).Assembly, typeof(Engine).Assembly, typeof(Host).Assembly })
            {
                foreach (Type type in assembly.GetTypes())
                {
                    // A type with its own static constructor is left alone: reading it would run that.
                    bool ownConstructor = type.TypeInitializer != null && (type.Attributes & TypeAttributes.BeforeFieldInit) == 0;
                    if (type.ContainsGenericParameters || type.Name.Contains("<") || ownConstructor)
                        continue;
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!field.IsLiteral && !field.IsInitOnly)
                            initial[field] = field.GetValue(null);
                    }
                }
            }
        }
        // A collection starts empty again; any other value is put back as it was.
        foreach (KeyValuePair<FieldInfo, object> kv in initial)
        {
            object value = kv.Value;
            if (value != null && value.GetType().Namespace == "System.Collections.Generic")
                value = Activator.CreateInstance(value.GetType());
            kv.Key.SetValue(null, value);
        }
        string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Engine.DataPath = data;
        // Requests go to a closed port on this machine unless a test serves them.
        WWW.ServerOverride = "http://127.0.0.1:9";
        Logs = new List<string>();
        Engine.LogHandler = (condition, stack, type) => Logs.Add(type + ": " + condition);
        return data;
    }

    /// <summary>Starts the game with the example's options, in a fresh state.</summary>
    public static void Start(params string[] args)
    {
        string data = Reset();
        Host.Start(args.Concat(new[] { "--data", data }).ToArray());
    }

    /// <summary>Quits and starts again on the same saved data, as a later launch.</summary>
    public static void Restart(params string[] args)
    {
        string data = Engine.DataPath;
        Host.Run("quit");
        Reset();
        Host.Start(args.Concat(new[] { "--data", data }).ToArray());
    }

    public static string Run(params string[] lines)
    {
        string output = string.Empty;
        foreach (string line in lines)
            output += Host.Run(line);
        return output;
    }

    public static SceneMain Main
    {
        get { return SceneMain.Instance; }
    }

    /// <summary>Plays the current board's free matching pairs by taps, up to count pairs.</summary>
    public static void PlayPairs(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Norvitia.Tile[] pair = Main.TheBoard.FindFreePair();
            if (pair == null)
                return;
            Tap(pair[0]);
            Tap(pair[1]);
            Host.Run("wait 0.3");
        }
    }

    public static void Tap(Component c)
    {
        Vector3 p = Main.CameraGame.WorldToScreenPoint(c.transform.position);
        Host.Run(FormattableString.Invariant($"tap {p.x} {p.y}"));
    }

    /// <summary>
    /// A copy of the server stand-in's files in a new folder, for --serve; the reports are
    /// written beside it.
    /// </summary>
    public static string ServedCopy()
    {
        string source = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(source, "stubs", "server")))
            source = Path.GetDirectoryName(source);
        source = Path.Combine(source, "stubs", "server");
        string copy = Path.Combine(Path.GetTempPath(), "game-served-" + Guid.NewGuid().ToString("N"), "server");
        foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(copy, Path.GetRelativePath(source, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        return copy;
    }

    public static bool Logged(string text)
    {
        return Logs.Any(l => l.Contains(text));
    }

    public static void NoExceptions()
    {
        Assert.DoesNotContain(Logs, l => l.StartsWith("Exception"));
    }
}
