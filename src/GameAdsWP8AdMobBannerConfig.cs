/*
 * Serializable WP8 AdMob banner settings: unit ID, Reign gravity and AdMob ad size.
 */
using System;

[Serializable]
public class GameAdsWP8AdMobBannerConfig
{
    public string unitID = string.Empty;
    public Reign.AdGravity position;
    public Reign.WP8_AdMob_AdSize size;
}
