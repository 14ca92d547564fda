using System.Linq;
using UnityEngine;

/// <summary>
/// The player's profile: net name and fleet, kept in the saved prefs.
/// </summary>
public class Player
{
    public static string removeAdsProductID = "remove_ads";

    public static string netName
    {
        get { return PlayerPrefs.GetString("Player_NetName"); }
    }

    public static void SetNetName(string name)
    {
        PlayerPrefs.SetString("Player_NetName", name);
    }

    // The fleet is saved as the ships' save strings, separated by ';'. A new profile gets one ship.
    public static Manifest[] GetShipsManifestsAvailableForMultiplayer()
    {
        if (!PlayerPrefs.HasKey("Player_Ships"))
            PlayerPrefs.SetString("Player_Ships", new Manifest { uid = 1, typeID = 0, myName = "Swallow", activeShip = true }.GetSaveString());
        return PlayerPrefs.GetString("Player_Ships").Split(';').Select(save => new Manifest(save)).ToArray();
    }

    public static Manifest FindManifestByUID(int uid)
    {
        return GetShipsManifestsAvailableForMultiplayer().FirstOrDefault(m => m.uid == uid);
    }

    public static bool HaveShipsManifestsAvailableForMultiplayerMatchingTier(int minTier, int maxTier)
    {
        return GetShipsManifestsAvailableForMultiplayer().Any(m =>
            ShipData.tier[(int)ShipData.Get(m.typeID).type] >= minTier && ShipData.tier[(int)ShipData.Get(m.typeID).type] <= maxTier);
    }

    public static bool HasRemovedAds()
    {
        return Reign.InAppPurchaseManager.IsPurchased(removeAdsProductID);
    }
}
