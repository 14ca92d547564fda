/// <summary>
/// A ship model, by its type ID.
/// </summary>
public class ShipData
{
    public eShipType type;

    /// <summary>
    /// Entries are looked up by position in this array, not by their type field.
    /// </summary>
    static readonly ShipData[] models =
    {
        new ShipData { type = eShipType.Sloop },
        new ShipData { type = eShipType.Schooner },
        new ShipData { type = eShipType.Brig },
        new ShipData { type = eShipType.Corvette },
        new ShipData { type = eShipType.Frigate },
        new ShipData { type = eShipType.Frigate },
        new ShipData { type = eShipType.ShipOfTheLine },
    };

    // Indexed by eShipType.
    public static int[] tier = { 1, 1, 2, 2, 3, 4 };

    /// <summary>
    /// typeID indexes models directly, so a value outside 0 to 6 throws IndexOutOfRangeException.
    /// </summary>
    public static ShipData Get(int typeID)
    {
        return models[typeID];
    }
}
