/*
 * Checks the start scene: values read at Awake, the timed load of the main menu or the cloud-save
 * scene, the Steam window, the menu sea's shader globals, and the platform's cached Android
 * version and input flags.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    /// <summary>
    /// Awake resets the tier difference to 1 and reads unset checks as false. The main menu loads
    /// between 2.4 and 2.7 seconds.
    /// </summary>
    [Fact]
    public void AwakeReadsSavedValuesAndStartLoadsTheMainMenuAfterTheAdsWait()
    {
        MultiplayerConfig.shipsTierAllowedDifference = 5;
        Start("Check_music=1", "Slider_volumeMusic=0.5");

        Assert.True(AntiCheat.checks[(int)eCheck.music]);
        Assert.False(AntiCheat.checks[(int)eCheck.rain]);
        Assert.Equal(0.5f, AntiCheat.sliders[(int)eSlider.volumeMusic]);
        Assert.Equal(1, MultiplayerConfig.shipsTierAllowedDifference);
        Assert.False(KeyboardShortcuts.active);
        EngineHost.Wait(2.4f);
        Assert.Equal(LoadingLevel.levelStart, Application.loadedLevelName);
        EngineHost.Wait(0.3f);
        Assert.Equal(new[] { "Start", "MainMenu" }, EngineHost.levelsLoaded);
    }

    /// <summary>
    /// Eleven frames leave the Start level loaded, and the twelfth loads the cloud-save scene.
    /// </summary>
    [Fact]
    public void WithoutAdsCloudSavingLoadsTheCloudSaveSceneAfterTenFrames()
    {
        Platform.noAds = true;
        Start("CloudSave_Enabled=1");

        for (var i = 0; i < 11; i++)
            EngineHost.RunFrame(EngineHost.frameTime);
        Assert.Equal(LoadingLevel.levelStart, Application.loadedLevelName);
        EngineHost.RunFrame(EngineHost.frameTime);
        Assert.Equal(CloudSave_Config.cloudSaveSceneName, Application.loadedLevelName);
    }

    /// <summary>
    /// Without Steam, only the Start level is ever loaded, and a quit is requested only by Confirm.
    /// </summary>
    [Fact]
    public void SteamBuildWithoutSteamShowsTheWindowLoadsNothingAndConfirmQuits()
    {
        Platform.steam = true;
        Start();
        EngineHost.Wait(5);

        Assert.False(Active("LoadingText"));
        Assert.True(Active("SteamWindow"));
        Assert.Equal(new[] { "Start" }, EngineHost.levelsLoaded);
        Assert.False(EngineHost.quitRequested);
        Run("tap Confirm");
        Assert.True(EngineHost.quitRequested);
    }

    /// <summary>
    /// The sun direction is the unit vector at 45 degrees, checked to three decimals.
    /// </summary>
    [Fact]
    public void MainMenuSeaSetsTheShaderGlobals()
    {
        MainMenu();

        var sea = GameObject.Find("MainMenuSea").GetComponent<MainMenuSeaSetup>();
        Assert.Equal(sea.colorWater, Shader.GetGlobalColor("_ColorWater"));
        Assert.Equal(sea.colorHorizonSun, Shader.GetGlobalColor("_ColorFogSun"));
        Assert.Equal(20f, Shader.GetGlobalFloat("_FogStart"));
        Assert.Equal(100f, Shader.GetGlobalFloat("_FogLength"));
        Assert.Equal(100f, Shader.GetGlobalFloat("_FogHeight"));
        var sun = Shader.GetGlobalVector("_SunDir");
        Assert.Equal(-0.7071f, sun.y, 3);
        Assert.Equal(0.7071f, sun.z, 3);
    }

    /// <summary>
    /// The Android version is read once and cached, so a later device change is ignored. The mouse
    /// flag follows Input.mousePresent on every read.
    /// </summary>
    [Fact]
    public void PlatformCachesTheAndroidVersionAndReadsTheMouse()
    {
        SetAndroidVersion(21);
        Assert.Equal(21, Platform.GetAndroidVersion());
        AndroidJavaClass.device["android.os.Build$VERSION.SDK_INT"] = 30;
        Assert.Equal(21, Platform.GetAndroidVersion());

        Input.mousePresent = true;
        Assert.True(Platform.mouseAvailable);
        Input.mousePresent = false;
        Assert.False(Platform.mouseAvailable);
        Assert.False(Platform.keyboardAvailable);
    }
}
