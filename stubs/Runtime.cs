// Stand-in for Unity's runtime: a clock that the frames advance, input, the application, the log,
// resources, and PlayerPrefs kept in a file.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine;

public static class Time
{
    internal static float now;

    public static float time { get { return now; } }
    public static float deltaTime { get { return Engine.frameTime; } }
    /// <summary>
    /// Frame time here, not wall-clock time as in Unity.
    /// </summary>
    public static float realtimeSinceStartup { get { return now; } }
    public static float timeSinceLevelLoad { get { return now; } }
}

public enum KeyCode
{
    Escape
}

public enum TouchPhase
{
    Began
}

public struct Touch
{
    public Vector2 position;
    public int fingerId;
    public TouchPhase phase;
}

/// <summary>
/// Set by the example for one frame.
/// </summary>
public static class Input
{
    public static Touch[] touches = new Touch[0];
    public static KeyCode? keyDown;

    public static bool GetKeyDown(KeyCode key)
    {
        return keyDown == key;
    }
}

public enum SystemLanguage
{
    English,
    Unknown
}

public static class Application
{
    public static event Action quitting;

    public static SystemLanguage systemLanguage
    {
        get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "en" ? SystemLanguage.English : SystemLanguage.Unknown; }
    }

    /// <summary>
    /// Only raises quitting; unlike Unity, the process keeps running.
    /// </summary>
    public static void Quit()
    {
        if (quitting != null) quitting();
    }
}

public static class Debug
{
    public static void Log(object message)
    {
        Console.WriteLine(message);
    }

    public static void DrawRay(Vector3 start, Vector3 direction)
    {
    }
}

public class TextAsset : Object
{
    public string text;
}

public static class Resources
{
    public static Object Load(string path)
    {
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
        return File.Exists(file) ? new TextAsset { text = File.ReadAllText(file) } : null;
    }
}

public static class PlayerPrefs
{
    public static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playerprefs");

    public static int GetInt(string key, int defaultValue)
    {
        string file = Path.Combine(path, key);
        return File.Exists(file) ? int.Parse(File.ReadAllText(file)) : defaultValue;
    }

    public static void SetInt(string key, int value)
    {
        Directory.CreateDirectory(path);
        File.WriteAllText(Path.Combine(path, key), value.ToString());
    }

    /// <summary>
    /// Empty, as SetInt already writes each key to its own file; Unity's Save writes unsaved prefs
    /// to disk.
    /// </summary>
    public static void Save()
    {
    }
}
