/*
 * Serializable iAd banner settings holding only the banner's Reign gravity.
 */
using System;

[Serializable]
public class iOSiAdBannerConfig
{
    public Reign.AdGravity position;
}
