/*
 * Checks when GameAdsController turns ads on, which ad networks start, how priority configs order
 * them, and how banners, interstitials and reward videos behave. Each test sets platform flags,
 * the Android version, purchases or config, then calls Start with preset entries such as
 * Ads_FirstTime. It then advances time with RunFrame or Wait and asserts on the controller and on
 * counts of shared EngineHost log lines.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

public class AdsTests : GameTest
{
    // Ads are on from the second day: the first run was yesterday at 23:59.
    static readonly string lateYesterday = "Ads_FirstTime=" + DateTime.Now.Date.AddMinutes(-1).ToString("s");

    // Earlier tests' controllers have registered for newer configs too: their lines are dropped.
    static void Config(params string[] extraLines)
    {
        // The extra lines are joined with newlines and placed after the bundled GameConfig text,
        // so they come after the asset's own lines for the same key.
        GameConfig.OnConfigDownloaded(Resources.Load<TextAsset>("GameConfig").text + string.Join("\n", extraLines));
        EngineHost.log.Clear();
    }

    /// <summary>
    /// With no stored Ads_FirstTime, this run counts as the first day. The date is written and no
    /// banner is made, yet AppLovin and AdinCube are each initialized once.
    /// </summary>
    [Fact]
    public void FirstRunStoresTheDateAndKeepsAdsOffButRewardNetworksStart()
    {
        Start();
        EngineHost.RunFrame(EngineHost.frameTime);

        Assert.False(GameAdsController.AdsAreActive());
        Assert.Equal(DateTime.Now.Date, DateTime.Parse(PlayerPrefs.GetString("Ads_FirstTime")).Date);
        Assert.Equal(1, Logged("Ads: AppLovin.InitializeSdk"));
        Assert.Equal(1, Logged("Ads: AdinCube.SetAndroidAppKey"));
        Assert.Equal(0, Logged("Ads: Creating banner 1"));
    }

    /// <summary>
    /// "today" stores 00:00:01 of the current day, which is still the first day. "noAds" and
    /// "removed" use the previous day but turn ads off by platform flag or by the purchased
    /// remove-ads product. Only "yesterday" activates ads and builds banner 1. AppLovin starts in
    /// every row, and AdinCube only from SDK 11.
    /// </summary>
    [Theory]
    [InlineData("yesterday", 30, true)]
    [InlineData("today", 10, false)]
    [InlineData("noAds", 30, false)]
    [InlineData("removed", 10, false)]
    public void LaterRunsHaveAdsUnlessItIsTheFirstDayOrAdsAreOff(string run, int sdk, bool active)
    {
        SetAndroidVersion(sdk);
        Platform.noAds = run == "noAds";
        Reign.InAppPurchaseManager.SetPurchasedForTest(Player.removeAdsProductID, run == "removed");
        Start(run == "today" ? "Ads_FirstTime=" + DateTime.Now.Date.AddSeconds(1).ToString("s") : lateYesterday);
        EngineHost.RunFrame(EngineHost.frameTime);

        Assert.Equal(active, GameAdsController.AdsAreActive());
        Assert.Equal(active ? 1 : 0, Logged("Ads: Creating banner 1"));
        Assert.Equal(1, Logged("Ads: AppLovin.InitializeSdk"));
        Assert.Equal(sdk >= 11 ? 1 : 0, Logged("Ads: AdinCube.SetAndroidAppKey"));
        // The predicate needs a RewardPriorityConfig line whose mention of AdinCube matches the
        // SDK check: with SDK 30 it lists AdinCube, and with SDK 10 it doesn't.
        Assert.Contains(EngineHost.log, line => line.StartsWith("RewardPriorityConfig") && line.Contains("AdinCube") == sdk >= 11);
    }

    /// <summary>
    /// With reward ads off on the first day, neither network is initialized even after five
    /// seconds.
    /// </summary>
    [Fact]
    public void WithoutWatchAdRewardsNoNetworkStartsOnTheFirstDayAndNoVideoLoads()
    {
        Platform.noRewardAds = true;
        Start();
        EngineHost.Wait(5);

        Assert.Equal(0, Logged("Ads: AppLovin.InitializeSdk"));
        Assert.Equal(0, Logged("Ads: AdinCube.SetAndroidAppKey"));
        Assert.False(GameAdsController.IsAvailableRewardVideoAd());
    }

    /// <summary>
    /// Under de-DE, the "de" interstitial lines override the "*" line, and of those the later "de 1
    /// 2" decides the logged order. Banner and reward lists come from "*" lines. The finally block
    /// restores the previous culture for the other tests.
    /// </summary>
    [Fact]
    public void PriorityListsTakeTheLastLineOfTheLanguageByWeightAndANewerConfigRedraws()
    {
        var culture = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
        try {
            Config("InterstitialPriorityConfig=* 100 0 0", "InterstitialPriorityConfig=de 0 100 0", "InterstitialPriorityConfig=de 1 2",
                "BannerPriorityConfig=* 0 100 0", "RewardPriorityConfig=* 100 0 100");
            Start(lateYesterday);
            EngineHost.RunFrame(EngineHost.frameTime);
            Assert.Equal(1, Logged("InterstitialPriorityConfig  AppLovin AdinCube Reign"));
            Assert.Equal(1, Logged("BannerPriorityConfig  AdinCube Reign"));
            Assert.Equal(1, Logged("RewardPriorityConfig  AdinCube AppLovin"));
            Assert.Equal(1, Logged("Ads: -> AdinCube.Banner.Show"));

            // This test's controller registered last, so its lines come last.
            GameConfig.OnConfigDownloaded("InterstitialPriorityConfig=fr 0 100 0");
            // The newer download has only an fr line and no "*" lines, so the redrawn interstitial
            // and banner lists keep only Reign and the reward list is empty.
            Assert.Equal(new[] { "InterstitialPriorityConfig  Reign", "BannerPriorityConfig  Reign", "RewardPriorityConfig " },
                EngineHost.log.GetRange(EngineHost.log.Count - 3, 3));
        } finally {
            CultureInfo.CurrentUICulture = culture;
        }
    }

    /// <summary>
    /// On SDK 10 the banner is Reign's. The counts are cumulative: banner-off, then the cloud-save
    /// scene, each hide it, and start plus banner-on each show it, so both counts reach two.
    /// </summary>
    [Fact]
    public void BannerShowsInTheStartSceneAndMainMenuButNotInBannerOffRegionsOrLaterScenes()
    {
        SetAndroidVersion(10);
        Start(lateYesterday);
        EngineHost.RunFrame(EngineHost.frameTime);
        Assert.Equal(1, Logged("Ads: -> adReignBanner1.Visible = true"));

        EngineHost.Wait(3);
        Run("ads banner-off", "wait 0.1");
        Assert.Equal(1, Logged("Ads: -> adReignBanner1.Visible = false"));
        Run("ads banner-on", "wait 0.1");
        Assert.Equal(2, Logged("Ads: -> adReignBanner1.Visible = true"));
        EngineHost.LoadLevel(CloudSave_Config.cloudSaveSceneName);
        Run("wait 0.1");
        Assert.Equal(2, Logged("Ads: -> adReignBanner1.Visible = false"));
    }

    /// <summary>
    /// With half-second frames, the interstitial preloads through AppLovin only and is ready by
    /// eleven seconds, but ShowFullScreen still refuses it. After 121 seconds in all it shows and
    /// the banner hides while it plays. Once it is closed, CanShowNextFullScreenAd(true) is false
    /// again.
    /// </summary>
    [Fact]
    public void InterstitialLoadsByPriorityAndShowsAfterTheGapWhileTheBannerHides()
    {
        SetAndroidVersion(10);
        Config("InterstitialPriorityConfig=* 0 100 0");
        EngineHost.frameTime = 0.5f;
        Start(lateYesterday);
        EngineHost.Wait(11);
        Assert.Equal(1, Logged("Ads: - AppLovin.PreloadInterstitial"));
        Assert.Equal(0, Logged("Ads: - adReignInterstitial1.Cache"));
        Assert.True(GameAdsController.IsFullScreenReady());
        Assert.False(GameAdsController.ShowFullScreen(true));

        EngineHost.Wait(110);
        Assert.False(GameAdsController.CanShowNextFullScreenAd(false));
        Assert.True(GameAdsController.ShowFullScreen(true));
        EngineHost.RunFrame(EngineHost.frameTime);
        Assert.True(GameAdsController.IsShowingInterstitialNow());
        Assert.Equal(1, Logged("Ads: -> adReignBanner1.Visible = false"));
        Run("ads close");
        Assert.False(GameAdsController.IsShowingInterstitialNow());
        Assert.False(GameAdsController.CanShowNextFullScreenAd(true));
    }

    /// <summary>
    /// The first Reign cache attempt fails under no-fill. Restoring the fill doesn't make the ad
    /// ready; the second Cache call comes only at a later step, within the next 45 seconds.
    /// </summary>
    [Fact]
    public void AReignInterstitialThatFailedToCacheIsCachedAgainAtTheNextStep()
    {
        SetAndroidVersion(10);
        Config("InterstitialPriorityConfig=* 100 0 0");
        EngineHost.frameTime = 0.5f;
        Run("ads no-fill");
        Start(lateYesterday);
        EngineHost.Wait(11);
        Run("ads fill");
        Assert.False(GameAdsController.IsFullScreenReady());
        EngineHost.Wait(45);
        Assert.Equal(2, Logged("Ads: - adReignInterstitial1.Cache"));
        Assert.True(GameAdsController.IsFullScreenReady());
    }

    /// <summary>
    /// The first trip ad is refused at 299 seconds and accepted at 301. After it closes, another
    /// 300 seconds aren't enough and 600 are, so the next gap lies between those two values.
    /// </summary>
    [Fact]
    public void TripInterstitialWaitsTheFirstTripGapThenTheLongerNextGap()
    {
        SetAndroidVersion(10);
        EngineHost.frameTime = 0.5f;
        Start(lateYesterday);
        EngineHost.Wait(299);
        Assert.False(GameAdsController.ShowTripFullScreen());
        EngineHost.Wait(2);
        Assert.True(GameAdsController.ShowTripFullScreen());
        Run("wait 1", "ads close");

        EngineHost.Wait(300);
        Assert.False(GameAdsController.ShowTripFullScreen());
        EngineHost.Wait(300);
        Assert.True(GameAdsController.ShowTripFullScreen());
        Run("wait 1", "ads close");
    }

    /// <summary>
    /// The reward command approves one video with the parameter gold and then closes it. A second
    /// REWARDAPPROVED sent straight to the controller object must not call back again.
    /// </summary>
    [Fact]
    public void RewardVideoCallsBackOnceWithItsParameterOnApproval()
    {
        SetAndroidVersion(10);
        Start();
        EngineHost.Wait(5);
        Run("ads reward gold", "ads close");

        Assert.Equal(1, Logged("Reward callback: gold"));
        Assert.Equal(AppLovin.rewardAmount, GameIAPShop.appLovinRewardInfoValue);
        GameObject.Find("GameAdsController").SendMessage("onAppLovinEventReceived", "REWARDAPPROVED");
        Assert.Equal(1, Logged("Reward callback: gold"));
        Assert.False(GameAdsController.IsAvailableRewardVideoAd());
    }

    /// <summary>
    /// Starting from 3, only a positive number in the second field replaces the shop value, and
    /// 12.7 becomes 12. A word, a missing third field or 0 each leave 3.
    /// </summary>
    [Theory]
    [InlineData("REWARDINFOAPPROVED|12.7|coins", 12)]
    [InlineData("REWARDINFOAPPROVED|many|coins", 3)]
    [InlineData("REWARDINFOAPPROVED|12", 3)]
    [InlineData("REWARDINFOAPPROVED|0|coins", 3)]
    public void AppLovinRewardInfoReachesTheShopOnlyAsAPositiveNumber(string appLovinEvent, int value)
    {
        Start();
        EngineHost.RunFrame(EngineHost.frameTime);
        GameIAPShop.appLovinRewardInfoValue = 3;
        GameObject.Find("GameAdsController").SendMessage("onAppLovinEventReceived", appLovinEvent);

        Assert.Equal(value, GameIAPShop.appLovinRewardInfoValue);
    }

    /// <summary>
    /// Removing ads mid-run hides the banner at once, and over 200 seconds no interstitial loads or
    /// shows, while reward videos still pay out.
    /// </summary>
    [Fact]
    public void RemovedAdsHideTheBannerAndStopInterstitialsWhileRewardVideosGoOn()
    {
        SetAndroidVersion(10);
        EngineHost.frameTime = 0.5f;
        Start(lateYesterday);
        EngineHost.Wait(3);
        Run("ads removed");
        Assert.Equal(1, Logged("Ads: -> adReignBanner1.Visible = false"));

        EngineHost.Wait(200);
        Assert.False(GameAdsController.ShowFullScreen(false));
        Assert.Equal(0, Logged("Ads: - AppLovin.PreloadInterstitial") + Logged("Ads: - adReignInterstitial1.Cache"));
        Run("ads reward gold", "ads close");
        Assert.Equal(1, Logged("Reward callback: gold"));
    }
}
