// Stand-in for Unity's engine: input, saved preferences, audio, application, logging and gizmos.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine;

// The host program sets the mouse position and the held buttons and keys.
public static class Input
{
    public static Vector3 mousePosition;
    public static readonly HashSet<string> buttons = new HashSet<string>();
    public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

    public static bool GetButton(string buttonName) => buttons.Contains(buttonName);
    public static bool GetKey(KeyCode key) => keys.Contains(key);
}

// Kept in PlayerPrefs.txt in the working directory, one "key=value" a line.
public static class PlayerPrefs
{
    const string file = "PlayerPrefs.txt";
    static Dictionary<string, string> prefs;

    static Dictionary<string, string> Prefs => prefs ??= File.Exists(file)
        ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
        : new Dictionary<string, string>();

    public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
    public static float GetFloat(string key, float defaultValue = 0) => Prefs.TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
    public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
    public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));

    public static void DeleteAll()
    {
        Prefs.Clear();
        Write();
    }

    /// <summary>
    /// Each Set or DeleteAll rewrites the file at once, whereas Unity writes prefs on Save or on
    /// quit.
    /// </summary>
    static void Set(string key, string value)
    {
        Prefs[key] = value;
        Write();
    }

    static void Write() => File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value));
}

public class AudioSource : Component
{
    // No sound here.
    public void Play() { }
}

public static class Application
{
    public static event Action quitting;

    /// <summary>
    /// This only raises quitting; Unity's Quit shuts the player down.
    /// </summary>
    public static void Quit() => quitting?.Invoke();
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogError(object message, Object context = null) => Console.Error.WriteLine(message);
}

// Nothing is drawn here.
public static class Gizmos
{
    public static Color color;

    public static void DrawWireCube(Vector3 center, Vector3 size) { }
}
