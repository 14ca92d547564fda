// Stand-in for the AdinCube SDK's Unity plugin: behaves like test ad units, which load at once.
// A shown full-screen ad stays up until the host closes it; a reward video completes before it
// hides.
using System;

public static class AdinCube
{
    class TestUnit
    {
        bool ready;
        public bool shown;

        public void Load(Action loaded)
        {
            ready = true;
            loaded?.Invoke();
        }

        public bool IsReady()
        {
            return ready;
        }

        public void Show(Action shownEvent)
        {
            if (!ready)
                return;
            ready = false;
            shown = true;
            shownEvent?.Invoke();
        }
    }

    static readonly TestUnit interstitialUnit = new TestUnit(), rewardedUnit = new TestUnit();

    /// <summary>
    /// The key is ignored in this stub, whereas the real plugin passes it on to the native AdinCube
    /// SDK.
    /// </summary>
    public static void SetAndroidAppKey(string appKey)
    {
    }

    public static class Interstitial
    {
        public static void Init() { interstitialUnit.Load(AdinCubeInterstitialEventManager.OnAdCached); }
        public static bool IsReady() { return interstitialUnit.IsReady(); }
        public static void Show() { interstitialUnit.Show(AdinCubeInterstitialEventManager.OnAdShown); }
    }

    public static class Banner
    {
        public enum Size { BannerSize_320x50 }
        public enum Position { BannerPosition_TOP }

        public static void Show(Size size, Position position)
        {
            AdinCubeBannerEventManager.OnAdShown?.Invoke();
        }

        public static void Hide()
        {
        }
    }

    public static class Rewarded
    {
        public static void Fetch() { rewardedUnit.Load(AdinCubeRewardedEventManager.OnAdFetched); }
        public static bool IsReady() { return rewardedUnit.IsReady(); }
        public static void Show() { rewardedUnit.Show(AdinCubeRewardedEventManager.OnAdShown); }
    }

    // The player closes the full-screen ad that is up.
    public static void CloseShown()
    {
        if (interstitialUnit.shown)
            AdinCubeInterstitialEventManager.OnAdHidden?.Invoke();
        if (rewardedUnit.shown) {
            AdinCubeRewardedEventManager.OnAdCompleted?.Invoke();
            AdinCubeRewardedEventManager.OnAdHidden?.Invoke();
        }
        interstitialUnit.shown = rewardedUnit.shown = false;
    }
}

public static class AdinCubeInterstitialEventManager
{
    public static Action OnAdCached, OnAdShown, OnAdClicked, OnAdHidden;
    public static Action<string> OnError;
}

public static class AdinCubeBannerEventManager
{
    public static Action OnAdShown, OnAdClicked;
    public static Action<string> OnError;
}

public static class AdinCubeRewardedEventManager
{
    public static Action OnAdCompleted, OnAdFetched, OnAdShown, OnAdClicked, OnAdHidden;
    public static Action<string> OnError;
}
