/*
 * Holds the text fields of one session list row: host, map, game type and limits.
 */
using System;
using UnityEngine;

using Debug = UnityEngine.Debug;

[Serializable]
public class MultiplayerSessionLine : MonoBehaviour
{
    public TextMesh host;
    public TextMesh map;
    public TextMesh gameType;
    public TextMesh playerCount;
    public TextMesh maxShipsCount;
    public TextMesh maxShipType;
}
