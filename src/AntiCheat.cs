using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Scanner of the checked flags and values: holds the saved value of each.
/// </summary>
public class AntiCheat
{
    public static bool[] checks = new bool[(int)eCheck.num];
    public static float[] sliders = new float[(int)eSlider.num];

    public static void Initialize()
    {
        for (var i = 0; i < (int)eCheck.num; i++)
            checks[i] = ObscuredPrefs.GetInt("Check_" + (eCheck)i) != 0;
        for (var i = 0; i < (int)eSlider.num; i++)
            sliders[i] = ObscuredPrefs.GetFloat("Slider_" + (eSlider)i);
    }
}
