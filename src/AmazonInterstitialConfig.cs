/*
 * Serializable Amazon interstitial settings holding only an application key, empty by default.
 */
using System;

[Serializable]
public class AmazonInterstitialConfig
{
    public string applicationKey = string.Empty;
}
