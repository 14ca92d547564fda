using UnityEngine;

/// <summary>
/// The game's console log.
/// </summary>
public class DevConsole
{
    public static void Log(string text)
    {
        Debug.Log(text);
    }
}
