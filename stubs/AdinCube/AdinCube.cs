// Stand-in for the AdinCube SDK's Unity plugin: behaves like test ad units, which load at once.
// A shown full-screen ad stays up until the host closes it; a reward video completes before it
// hides.
using System;

public static class AdinCube
{
    static bool interstitialShown, rewardedShown;

    public static void SetAndroidAppKey(string appKey)
    {
    }

    public static class Interstitial
    {
        static bool ready;

        public static void Init()
        {
            ready = true;
            AdinCubeInterstitialEventManager.OnAdCached?.Invoke();
        }

        public static bool IsReady()
        {
            return ready;
        }

        public static void Show()
        {
            if (!ready)
                return;
            ready = false;
            interstitialShown = true;
            AdinCubeInterstitialEventManager.OnAdShown?.Invoke();
        }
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
        static bool ready;

        public static void Fetch()
        {
            ready = true;
            AdinCubeRewardedEventManager.OnAdFetched?.Invoke();
        }

        public static bool IsReady()
        {
            return ready;
        }

        public static void Show()
        {
            if (!ready)
                return;
            ready = false;
            rewardedShown = true;
            AdinCubeRewardedEventManager.OnAdShown?.Invoke();
        }
    }

    // The player closes the full-screen ad that is up.
    public static void CloseShown()
    {
        if (interstitialShown)
            AdinCubeInterstitialEventManager.OnAdHidden?.Invoke();
        if (rewardedShown) {
            AdinCubeRewardedEventManager.OnAdCompleted?.Invoke();
            AdinCubeRewardedEventManager.OnAdHidden?.Invoke();
        }
        interstitialShown = rewardedShown = false;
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
