/*
 * Serializable Android AdMob banner settings: unit ID, Reign gravity and AdMob ad size.
 */
using System;

[Serializable]
public class AndroidAdMobBannerConfig
{
    public string unitID = string.Empty;
    public Reign.AdGravity position;
    public Reign.Android_AdMob_AdSize size;
}
