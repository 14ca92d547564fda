// Stand-in for the Reign plugin's ads (Reign.AdManager, Reign.InterstitialAdManager): behaves like
// test ad units. Units are created and load at once, unless the host sets no fill; a shown
// interstitial stays up until the host closes it, as the player's tap on its close button would.
using System;

namespace Reign
{
    public enum AdAPIs { EditorTestAd, MicrosoftAdvertising, AdMob, iAd, AmazonAds }
    public enum InterstitialAdAPIs { MicrosoftAdvertising, AdMob, Amazon }
    public enum AdGravity { Top_Center }
    public enum AdEvents { CreationError }
    public enum InterstitialAdEvents { Cached, AdShown, CachingError, Dismissed, UserLeftApplication }
    public enum WinRT_MicrosoftAdvertising_AdSize { }
    public enum WP8_MicrosoftAdvertising_AdSize { }
    public enum WP8_AdMob_AdSize { }
    public enum iOS_AdMob_AdSize { }
    public enum Android_AdMob_AdSize { }
    public enum Android_AmazonAds_AdSize { }

    public class AdDesc
    {
        public bool Testing, Visible, UseClassicGUI, GUIOverrideEnabled;
        public Action<AdEvents, string> EventCallback;
        public int UnityUI_SortIndex, Editor_FixedWidthOverride, Editor_FixedHeightOverride;
        public AdAPIs Editor_AdAPI, WinRT_AdAPI, WP8_AdAPI, iOS_AdAPI, Android_AdAPI;
        public AdGravity Editor_AdGravity, Editor_MillennialMediaAdvertising_AdGravity, WinRT_MicrosoftAdvertising_AdGravity,
            WP8_MicrosoftAdvertising_AdGravity, WP8_AdMob_AdGravity, iOS_iAd_AdGravity, iOS_AdMob_AdGravity,
            Android_AdMob_AdGravity, Android_AmazonAds_AdGravity;
        public string Editor_MillennialMediaAdvertising_APID, WinRT_MicrosoftAdvertising_ApplicationID, WinRT_MicrosoftAdvertising_UnitID,
            WP8_MicrosoftAdvertising_ApplicationID, WP8_MicrosoftAdvertising_UnitID, WP8_AdMob_UnitID, iOS_AdMob_UnitID,
            Android_AdMob_UnitID, Android_AmazonAds_ApplicationKey;
        public WinRT_MicrosoftAdvertising_AdSize WinRT_MicrosoftAdvertising_AdSize;
        public WP8_MicrosoftAdvertising_AdSize WP8_MicrosoftAdvertising_AdSize;
        public WP8_AdMob_AdSize WP8_AdMob_AdSize;
        public iOS_AdMob_AdSize iOS_AdMob_AdSize;
        public Android_AdMob_AdSize Android_AdMob_AdSize;
        public Android_AmazonAds_AdSize Android_AmazonAds_AdSize;
    }

    public class Ad
    {
        public bool Visible { get; set; }
    }

    public static class AdManager
    {
        public static Ad CreateAd(AdDesc desc, Action<bool> createdCallback)
        {
            // Only Visible is read from the description; the unit IDs, APIs, gravity and sizes are
            // ignored, and CreationError is never raised, whatever the IDs hold.
            var ad = new Ad { Visible = desc.Visible };
            createdCallback(true);
            return ad;
        }
    }

    public class InterstitialAdDesc
    {
        public bool Testing, UseClassicGUI, GUIOverrideEnabled;
        public Action<InterstitialAdEvents, string> EventCallback;
        public int UnityUI_SortIndex;
        public InterstitialAdAPIs WinRT_AdAPI, WP8_AdAPI, iOS_AdAPI, Android_AdAPI;
        public string WP8_AdMob_UnitID, iOS_AdMob_UnitID, Android_AdMob_UnitID, Android_Amazon_ApplicationKey;
    }

    public class InterstitialAd
    {
        static InterstitialAd shown;
        readonly InterstitialAdDesc desc;
        bool cached;

        internal InterstitialAd(InterstitialAdDesc desc)
        {
            this.desc = desc;
        }

        // The network has no ad for the units: each Cache fails until this is cleared.
        public static bool noFill;

        public void Cache()
        {
            // No request is made: caching succeeds at once and raises Cached inside this call,
            // unless noFill is set.
            if (noFill) {
                desc.EventCallback(InterstitialAdEvents.CachingError, "No fill");
                return;
            }
            cached = true;
            desc.EventCallback(InterstitialAdEvents.Cached, string.Empty);
        }

        public void Show()
        {
            if (!cached)
                return;
            cached = false;
            // Only one interstitial is tracked as shown, so showing another replaces it here, and
            // the replaced one never gets Dismissed.
            shown = this;
            desc.EventCallback(InterstitialAdEvents.AdShown, string.Empty);
        }

        // The player closes the interstitial that is up.
        public static void CloseShown()
        {
            var ad = shown;
            shown = null;
            ad?.desc.EventCallback(InterstitialAdEvents.Dismissed, string.Empty);
        }
    }

    public static class InterstitialAdManager
    {
        public static InterstitialAd CreateAd(InterstitialAdDesc desc, Action<bool> createdCallback)
        {
            var ad = new InterstitialAd(desc);
            createdCallback(true);
            return ad;
        }
    }
}
