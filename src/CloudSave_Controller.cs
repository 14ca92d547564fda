using UnityEngine;

public class CloudSave_Controller
{
    /// <summary>
    /// The start scene goes on to the cloud storage scene when cloud saving is on.
    /// </summary>
    public static bool WillOpenCloudStorageScene()
    {
        return Application.loadedLevelName == LoadingLevel.levelStart && CloudSave_Game.IsCloudEnabled();
    }
}
