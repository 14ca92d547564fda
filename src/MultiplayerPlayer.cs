using System.Collections.Generic;

/// <summary>
/// One player of the session, carried as that player's data string in the session.
/// </summary>
public class MultiplayerPlayer
{
    public int networkNum;
    public string name = string.Empty;
    public MultiplayerTeam team;
    public bool isReady;
    public List<MultiplayerShipInfo> selectedShips = new List<MultiplayerShipInfo>();

    // Lines: name, team, ready, then one line per ship: type, local index, uid, save string.
    public virtual string GetDataString()
    {
        var data = name + "\n" + (int)team + "\n" + (isReady ? 1 : 0);
        foreach (var ship in selectedShips)
            data += "\n" + (int)ship.type + "," + ship.localIndex + "," + ship.uid + "," + ship.save;
        return data;
    }

    public static MultiplayerPlayer FromDataString(int networkNum, string data)
    {
        var lines = data.Split('\n');
        var player = new MultiplayerPlayer { networkNum = networkNum, name = lines[0], team = (MultiplayerTeam)int.Parse(lines[1]), isReady = lines[2] == "1" };
        for (var i = 3; i < lines.Length; i++)
        {
            var fields = lines[i].Split(new[] { ',' }, 4);
            player.selectedShips.Add(new MultiplayerShipInfo { type = (eShipType)int.Parse(fields[0]), localIndex = int.Parse(fields[1]), uid = int.Parse(fields[2]), save = fields[3] });
        }
        return player;
    }
}
