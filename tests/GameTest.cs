using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs the program as the example joins it: the example's scenes and commands, from a
/// prefs file of its own, with the device's defaults.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string prefsFile = Path.GetTempFileName();

    class Device : Platform
    {
        public static void ForgetAndroidVersion()
        {
            androidVersionCached = -1;
        }
    }

    protected GameTest()
    {
        EngineHost.Reset();
        EngineHost.frameTime = 1f / 30;
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
        Platform.steam = Platform.noAds = Platform.noRewardAds = false;
        TouchScreenKeyboard.isSupported = true;
        Reign.InAppPurchaseManager.SetPurchasedForTest(Player.removeAdsProductID, false);
        SetAndroidVersion(30);
        Scenes.Register();
    }

    protected static void SetAndroidVersion(int sdk)
    {
        AndroidJavaClass.device["android.os.Build$VERSION.SDK_INT"] = sdk;
        Device.ForgetAndroidVersion();
    }

    // Loads the start scene, as the program does, from a prefs file of these lines.
    protected void Start(params string[] prefs)
    {
        File.WriteAllLines(prefsFile, prefs);
        EngineHost.LoadLevel(LoadingLevel.levelStart);
    }

    // The start scene goes on to the main menu within three seconds.
    protected void MainMenu(params string[] prefs)
    {
        Start(prefs);
        EngineHost.Wait(3);
        Assert.Equal(LoadingLevel.levelMainMenu, Application.loadedLevelName);
    }

    protected static void Run(params string[] commands)
    {
        foreach (var command in commands)
            Commands.Execute(command);
    }

    protected static string Text(string name)
    {
        return Commands.Find(name).GetComponent<TextMesh>().text;
    }

    protected static bool Active(string name)
    {
        return EngineHost.objects.Any(go => go.name == name && go.activeInHierarchy);
    }

    protected static bool Enabled(string name)
    {
        return Commands.Find(name).GetComponent<MUI_Button>().buttonEnabled;
    }

    protected static int Logged(string line)
    {
        return EngineHost.log.Count(l => l == line);
    }

    public void Dispose()
    {
        foreach (var session in Commands.remotes.Values)
            session.Destroy();
        Commands.remotes.Clear();
        GameConfig.OnConfigDownloaded(Resources.Load<TextAsset>("GameConfig").text);
        EngineHost.Reset();
        File.Delete(prefsFile);
    }
}
