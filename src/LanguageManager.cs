using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts by key from Resources/Strings (lines "key=value", "\n" in a value is a line break).
/// </summary>
public static class LanguageManager
{
    private static Dictionary<string, string> _texts;

    /// <summary>
    /// The text for key, or the key itself when the file has none.
    /// </summary>
    public static string GetText(string key)
    {
        if (_texts == null)
        {
            Load();
        }

        string text;
        return _texts.TryGetValue(key, out text) ? text : key;
    }

    private static void Load()
    {
        _texts = new Dictionary<string, string>();
        var file = (TextAsset)Resources.Load("Strings", typeof(TextAsset));
        if (file == null)
        {
            Debug.Log("LanguageManager: Strings not found");
            return;
        }

        foreach (var line in file.text.Split('\n'))
        {
            var separator = line.IndexOf('=');
            if (separator <= 0 || line.StartsWith("#"))
            {
                continue;
            }
            _texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).TrimEnd('\r').Replace("\\n", "\n");
        }
    }
}
