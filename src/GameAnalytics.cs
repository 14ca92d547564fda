/// <summary>
/// Writes each analytics event to DevConsole.Log as one line, with category, action, label and
/// value joined by spaces.
/// </summary>
public class GameAnalytics
{
    public static void LogAnalyticsEvent(string category, string action, string label, int value)
    {
        DevConsole.Log("Analytics: " + category + " " + action + " " + label + " " + value);
    }
}
