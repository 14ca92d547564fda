/// <summary>
/// Holds the cloud save scene's name as a static string that can be changed.
/// </summary>
public class CloudSave_Config
{
    public static string cloudSaveSceneName = "CloudSave";
}
