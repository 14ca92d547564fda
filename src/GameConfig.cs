using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Config values by key (a key may repeat): the defaults of Resources/GameConfig.txt until the
/// config server sends a newer config text.
/// </summary>
public class GameConfig
{
    static string[] lines;
    static readonly List<Action> downloadedCallbacks = new List<Action>();

    public static string[] GetConfigValues(string key)
    {
        if (lines == null)
            lines = Resources.Load<TextAsset>("GameConfig").text.Split('\n');
        return lines.Where(line => line.StartsWith(key + "=")).Select(line => line.Substring(key.Length + 1).TrimEnd('\r')).ToArray();
    }

    // The first value of the key; 0 when it is missing.
    public static int GetConfigValueAsInt(string key)
    {
        int value;
        var values = GetConfigValues(key);
        return values.Length > 0 && int.TryParse(values[0], out value) ? value : 0;
    }

    public static void RegisterConfigValuesDownloadedCallback(Action callback)
    {
        downloadedCallbacks.Add(callback);
    }

    /// <summary>
    /// A newer config text arrived: it replaces the values, then the registered callbacks run.
    /// </summary>
    public static void OnConfigDownloaded(string text)
    {
        lines = text.Split('\n');
        foreach (var callback in downloadedCallbacks.ToList())
            callback();
    }
}
