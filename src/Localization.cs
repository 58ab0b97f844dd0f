using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the device's language's strings, key=value a line, from Resources/Localization, or else
/// English's.
/// </summary>
public static class Localization
{
    internal static Dictionary<string, string> strings = new Dictionary<string, string>();

    public static void Init()
    {
        TextAsset asset = (Resources.Load("Localization/" + Application.systemLanguage) ?? Resources.Load("Localization/English")) as TextAsset;
        foreach (string line in asset.text.Split('\n'))
        {
            string[] pair = line.TrimEnd('\r').Split('=', 2);
            if (pair.Length == 2)
            {
                strings[pair[0]] = pair[1];
            }
        }
    }
}

public static class L
{
    /// <summary>
    /// The string for the key, or the key itself when there is none.
    /// </summary>
    public static string _(string key)
    {
        string value;
        return Localization.strings.TryGetValue(key, out value) ? value : key;
    }
}
