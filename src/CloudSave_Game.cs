using UnityEngine;

public class CloudSave_Game
{
    /// <summary>
    /// The player's saved cloud-save setting.
    /// </summary>
    public static bool IsCloudEnabled()
    {
        return PlayerPrefs.GetInt("CloudSave_Enabled") != 0;
    }
}
