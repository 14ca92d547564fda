/*
 * Serializable Amazon banner settings: application key, Reign gravity and Amazon ad size.
 */
using System;

[Serializable]
public class AmazonBannerConfig
{
    public string applicationKey = string.Empty;
    public Reign.AdGravity position;
    public Reign.Android_AmazonAds_AdSize size;
}
