/*
 * Serializable iOS AdMob banner settings: unit ID, Reign gravity and AdMob ad size.
 */
using System;

[Serializable]
public class iOSAdMobBannerConfig
{
    public string unitID = string.Empty;
    public Reign.AdGravity position;
    public Reign.iOS_AdMob_AdSize size;
}
