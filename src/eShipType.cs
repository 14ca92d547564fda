/// <summary>
/// Ship classes, smallest first.
/// </summary>
public enum eShipType
{
    Sloop,
    Schooner,
    Brig,
    Corvette,
    Frigate,
    ShipOfTheLine,
}
