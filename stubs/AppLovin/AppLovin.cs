// Stand-in for the AppLovin SDK's Unity plugin: behaves like test ad units, which load at once.
// Events go, at the next frame as native messages do, as onAppLovinEventReceived to the listener
// object. A shown ad stays up until the host closes it; a reward video approves its reward (with
// the unit's reward amount) before it hides.
using UnityEngine;

public static class AppLovin
{
    public static int rewardAmount = 10;
    static string listenerName = string.Empty;
    static bool interstitialLoaded, rewardedLoaded, interstitialShown, rewardedShown;

    public static void InitializeSdk()
    {
    }

    public static void SetUnityAdListener(string gameObjectName)
    {
        listenerName = gameObjectName;
    }

    public static void PreloadInterstitial()
    {
        interstitialLoaded = true;
        Send("LOADED");
    }

    public static void ShowInterstitial()
    {
        Show(ref interstitialLoaded, ref interstitialShown);
    }

    public static void LoadRewardedInterstitial()
    {
        rewardedLoaded = true;
    }

    public static bool IsIncentInterstitialReady()
    {
        return rewardedLoaded;
    }

    public static void ShowRewardedInterstitial()
    {
        Show(ref rewardedLoaded, ref rewardedShown);
    }

    static void Show(ref bool loaded, ref bool shown)
    {
        if (!loaded)
            return;
        loaded = false;
        shown = true;
        Send("DISPLAYED");
    }

    // The player closes the ad that is up.
    public static void CloseShown()
    {
        if (rewardedShown) {
            Send("REWARDINFOAPPROVED|" + rewardAmount + "|coins");
            Send("REWARDAPPROVED");
        }
        if (rewardedShown || interstitialShown)
            Send("HIDDEN");
        rewardedShown = interstitialShown = false;
    }

    static void Send(string appLovinEvent)
    {
        EngineHost.SendNativeMessage(listenerName, "onAppLovinEventReceived", appLovinEvent);
    }
}
