/*
 * Serializable WP8 Microsoft Advertising banner settings: application ID, unit ID, Reign gravity
 * and ad size.
 */
using System;

[Serializable]
public class GameAdsWP8MicrosoftBannerConfig
{
    public string applicationID = string.Empty;
    public string unitID = string.Empty;
    public Reign.AdGravity position;
    public Reign.WP8_MicrosoftAdvertising_AdSize size;
}
