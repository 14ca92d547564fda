using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists the player's ships available for multiplayer. In the lobby a tap toggles a ship into the
/// local player's ships; for quick start it chooses the quick start's ship; before joining another
/// session it takes a ship within that session's tier and joins.
/// </summary>
[Serializable]
public class MultiplayerSelectShipsScreen : MonoBehaviour
{
    public MultiplayerSession session;
    public MultiplayerQuickStartScreen quickStartScreen;
    // One text per line, each on its line's button, whose param is the line index.
    public TextMesh[] shipsTexts;

    protected Manifest[] manifests;

    public virtual void OnEnable()
    {
        manifests = Player.GetShipsManifestsAvailableForMultiplayer();
        UpdateLines();
    }

    protected virtual eShipType GetShipType(int idx)
    {
        return ShipData.Get(manifests[idx].typeID).type;
    }

    protected virtual bool IsInLobby()
    {
        return session.otherSessionIdx < 0 && MultiplayerGame.instance && MultiplayerGame.instance.GetLocalPlayer() != null;
    }

    public virtual void UpdateLines()
    {
        for (var i = 0; i < shipsTexts.Length; i++)
        {
            shipsTexts[i].transform.parent.gameObject.SetActive(i < manifests.Length);
            if (i >= manifests.Length)
                continue;
            var selected = IsInLobby() ? MultiplayerGame.instance.GetLocalPlayer().selectedShips.Exists(s => s.uid == manifests[i].uid)
                : session.otherSessionIdx < 0 && quickStartScreen.IsShipSelected(GetShipType(i), i);
            shipsTexts[i].text = (selected ? "[x] " : "[ ] ") + manifests[i].myName + " - " + Trl.Get("tShipType_" + Enum.GetName(typeof(eShipType), GetShipType(i)));
        }
    }

    public virtual void OnClickShip(int idx)
    {
        if (idx < 0 || idx >= manifests.Length)
            return;
        if (session.otherSessionIdx >= 0)
        {
            var hosts = session.GetListHostsFromMaster();
            var config = session.GetSessionConfigFromCustomParams(hosts[session.otherSessionIdx].customParams[1]);
            if (Mathf.Abs(ShipData.tier[(int)config.localPlayerShip.type] - ShipData.tier[(int)GetShipType(idx)]) > MultiplayerConfig.shipsTierAllowedDifference)
                return;
            quickStartScreen.SetSelectedShip(true, manifests[idx], idx);
            session.OnRestartAndJoinOtherSession(session.otherSessionIdx, true);
            return;
        }
        if (!IsInLobby())
            quickStartScreen.SetSelectedShip(true, manifests[idx], idx);
        else
        {
            // Toggles the ship; one is added only up to the session's max ships count and max ship type.
            var gameConfig = MultiplayerGame.instance.GetGameConfig();
            var ships = new List<MultiplayerShipInfo>(MultiplayerGame.instance.GetLocalPlayer().selectedShips);
            var found = ships.FindIndex(s => s.uid == manifests[idx].uid);
            if (found >= 0)
                ships.RemoveAt(found);
            else if (ships.Count < gameConfig.maxShipsCount && GetShipType(idx) <= gameConfig.maxShipType)
                ships.Add(new MultiplayerShipInfo { type = GetShipType(idx), localIndex = idx, uid = manifests[idx].uid, save = manifests[idx].GetSaveString() });
            else
                return;
            MultiplayerGame.instance.SetLocalPlayerSelectedShips(ships);
        }
        UpdateLines();
    }

    public virtual void OnBack()
    {
        session.OnBackFromSelectShipsScreen();
    }
}
