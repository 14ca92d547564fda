/// <summary>
/// Holds a single global MUI scale factor as a static field, 1 by default.
/// </summary>
public class MUI_data
{
    public static float scale = 1f;
}
