/// <summary>
/// A ship the player owns.
/// </summary>
public class Manifest
{
    public int uid;
    public int typeID;
    public string myName = string.Empty;
    public bool activeShip;

    public Manifest()
    {
    }

    public Manifest(string save)
    {
        var fields = save.Split(new[] { ':' }, 4);
        uid = int.Parse(fields[0]);
        typeID = int.Parse(fields[1]);
        activeShip = fields[2] == "1";
        myName = fields[3];
    }

    // The name comes last, so it may hold the separator.
    public virtual string GetSaveString()
    {
        return uid + ":" + typeID + ":" + (activeShip ? 1 : 0) + ":" + myName;
    }
}
