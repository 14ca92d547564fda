/*
 * Serializable WinRT Microsoft Advertising banner settings: application and unit IDs, both empty
 * by default, plus gravity and size.
 */
using System;

[Serializable]
public class GameAdsWinRTMicrosoftBannerConfig
{
    public string applicationID = string.Empty;
    public string unitID = string.Empty;
    public Reign.AdGravity position;
    public Reign.WinRT_MicrosoftAdvertising_AdSize size;
}
