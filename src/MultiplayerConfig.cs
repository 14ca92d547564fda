/// <summary>
/// Limits and defaults of the multiplayer screens.
/// </summary>
public class MultiplayerConfig
{
    public static int defaultMap = 1;
    public static int minMap = 1;
    public static int maxMap = 4;

    public static int minPlayersCount = 2;
    public static int maxPlayersCount = 8;
    public static int defaultPlayersCount = 4;

    public static int minShipsCount = 1;
    public static int maxShipsCount = 5;
    public static int defaultShipsCount = 3;

    public static eShipType[] maxShipTypes = { eShipType.Sloop, eShipType.Schooner, eShipType.Brig, eShipType.Corvette, eShipType.Frigate, eShipType.ShipOfTheLine };
    public static eShipType defaultMaxShipType = eShipType.Frigate;

    public static eMultiGameType[] gameTypes = { eMultiGameType.eMultiGameTypePvP, eMultiGameType.eMultiGameTypePvE };
    public static eMultiGameType defaultGameType = eMultiGameType.eMultiGameTypePvP;

    // A map number of 0 or more makes every quick start use that map.
    public static int useTestMap = -1;

    // Quick start choices.
    public static int[] playersCount = { 2, 4, 6, 8 };

    public static int shipsTierAllowedDifference = 1;

    public static void StartupIninitialize()
    {
        shipsTierAllowedDifference = GameConfig.GetConfigValueAsInt("ShipsTierAllowedDifference");
    }
}
