/*
 * Holds static flags that pick the build's store and platform and turn off shop, ads and test
 * features, plus a cached lookup of the Android SDK level; derived flags are computed once from
 * the flags declared above them.
 */
using UnityEngine;
using System.Security;

public class Platform : UnityEngine.Object {

    public static bool amazonAppstore = false;
    public static bool amazonUnderground = false;
    /// <summary>
    /// Static fields initialize in textual order, so this takes the two Amazon flags once; setting
    /// them later does not update it.
    /// </summary>
    public static bool amazon = amazonAppstore || amazonUnderground;
    public static bool androidAppsClub = false;
    public static bool android = true;
    /// <summary>
    /// With the defaults, amazon and androidAppsClub are both false, so this is true.
    /// </summary>
    public static bool google = !amazon && !androidAppsClub;
    public static bool winStore = false;
    public static bool winPhone = false;
    public static bool winStandalone = false;
    public static bool iOS = false;
    public static bool macOsStandalone = false;
    public static bool linuxStandalone = false;
    public static bool steam = false;

    public static bool keyboardAvailable {
        get {
            return false;
        }
    }

    public static bool mouseAvailable {
        get {
            return UnityEngine.Input.mousePresent;
        }
    }

    public static bool noIAPshop = amazonUnderground || androidAppsClub;
    public static bool noAds = amazonUnderground || androidAppsClub;
    public static bool noRewardAds = amazonUnderground || androidAppsClub;
    public static bool testScreenshotsActive = false;
    /// <summary>
    /// Follows testScreenshotsActive only as it stood at initialization.
    /// </summary>
    public static bool testScreenshotsMobilesScale = testScreenshotsActive;
    public static bool testScreenshotsNoTripHours = testScreenshotsActive;
    public static bool testVersionWithoutSaves = false;

#region android
    /// <summary>
    /// -1 means the SDK level has not been read yet.
    /// </summary>
    protected static int androidVersionCached = -1;

    public static int GetAndroidVersion() {
        if (androidVersionCached != -1)
          return androidVersionCached;

        // Reads Build.VERSION.SDK_INT through JNI, and using disposes the Java class handle
        // afterwards.
        using (AndroidJavaClass version = new AndroidJavaClass("android.os.Build$VERSION")) {
            int sdk = version.GetStatic<int>("SDK_INT");
            androidVersionCached = sdk;
            return sdk;
        }
    }
#endregion
}
