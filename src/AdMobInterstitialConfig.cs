/*
 * Serializable settings for an AdMob interstitial unit, with an empty unit ID by default.
 */
using System;

[Serializable]
public class AdMobInterstitialConfig
{
    public string unitID = string.Empty;
}
