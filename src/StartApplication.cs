/*
 * Boots the app: Awake runs three initializers, then Start waits a frame, halts on a Steam error
 * window when needed, pauses, and loads the cloud-save scene or the main menu.
 */
using UnityEngine;
using System.Collections;

public class StartApplication : MonoBehaviour
{
	public GameObject loadingText;
	public GameObject steamNotInitializedWindow;

	public virtual void Awake ()
	{
		AntiCheat.Initialize ();
		MultiplayerConfig.StartupIninitialize ();
		KeyboardShortcuts.Init ();
	}
	
	public virtual IEnumerator Start ()
	{
		yield return null;

		if (Platform.steam && !SteamManager.Initialized) {
			loadingText.SetActive (false);
			steamNotInitializedWindow.SetActive (true);
			yield break;
		}

		// Android builds with ads wait 2.5 seconds; all others wait ten frames.
		if (Platform.android && !Platform.noAds)
			yield return new WaitForSeconds (2.5f);
		else
			for (int i = 0; i < 10; ++i)
				yield return null;

		if (CloudSave_Game.IsCloudEnabled ())
			Application.LoadLevel (CloudSave_Config.cloudSaveSceneName);
		else
			Application.LoadLevel (LoadingLevel.levelMainMenu);
	}

	public virtual void OnClickConfirmSteamNotInitialized ()
	{
		Application.Quit ();
	}
}
