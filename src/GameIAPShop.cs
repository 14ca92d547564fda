public class GameIAPShop
{
    // The reward amount of AppLovin's reward videos, as AppLovin reports it.
    public static int appLovinRewardInfoValue;

    public static bool IsWatchAdvertisementRewardPossible()
    {
        return !Platform.noRewardAds;
    }

    public static void OnReceivedAppLovinRewardInfoValue(int val)
    {
        appLovinRewardInfoValue = val;
    }
}
