/// <summary>
/// A ship a player takes into the session; uid -1 marks no ship.
/// </summary>
public class MultiplayerShipInfo
{
    public eShipType type;
    public int localIndex;
    public int uid;
    public string save = string.Empty;
}
