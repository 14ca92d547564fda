/// <summary>
/// A session's settings, with the local player's name and ship.
/// </summary>
public class MultiplayerGameConfig
{
    public int map;
    public int playersCount;
    public int maxShipsCount;
    public eShipType maxShipType;
    public eMultiGameType gameType;
    public bool onlyLANSession;
    public string localPlayerName = string.Empty;
    public MultiplayerShipInfo localPlayerShip;
}
