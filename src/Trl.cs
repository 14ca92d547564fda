/*
 * Looks up translated strings by key, loading the Translations text asset on first use and caching
 * it in a static dictionary for later calls.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Translated texts by key, from Resources/Translations.txt (key=value lines).
/// </summary>
public class Trl
{
    static Dictionary<string, string> texts;

    // A missing key shows as itself.
    public static string Get(string key)
    {
        if (texts == null)
            texts = Resources.Load<TextAsset>("Translations").text.Split('\n').Where(line => line.Contains('='))
                .ToDictionary(line => line.Substring(0, line.IndexOf('=')), line => line.Substring(line.IndexOf('=') + 1).TrimEnd('\r'));
        string text;
        return texts.TryGetValue(key, out text) ? text : key;
    }

    public static string GetFormat(string key, params string[] args)
    {
        // For a missing key, the key itself becomes the format string.
        return string.Format(Get(key), args);
    }

    public static string GetSystemLanguageID()
    {
        // Gives the current UI culture's two-letter ISO code, such as "en".
        return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
    }
}
