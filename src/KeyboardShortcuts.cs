public class KeyboardShortcuts
{
    public static bool active;

    /// <summary>
    /// Shortcuts are on only where a keyboard is available.
    /// </summary>
    public static void Init()
    {
        active = Platform.keyboardAvailable;
    }
}
