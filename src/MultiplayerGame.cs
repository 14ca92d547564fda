/*
 * Keeps this peer's list of players in step with a HomeNet GameSession, where each player is
 * stored as a data string under its network number. Init must run first: it stores the session and
 * config, subscribes to Changed, and writes the local player. Setters change a player taken from
 * the current list and write it back to the session. The list itself refreshes only when Changed
 * fires, which then tells the lobby screen and loads the battle level once after the session has
 * started.
 */
using System;
using System.Collections.Generic;
using HomeNet;
using UnityEngine;

/// <summary>
/// The session's game as this peer sees it: the players, built from the session's player data.
/// Every change refreshes the lobby; once the session is started every peer loads the battle.
/// </summary>
public class MultiplayerGame : MonoBehaviour
{
    /// <summary>
    /// Set by the latest Awake and cleared only by that same object on destroy, so destroying an
    /// older object leaves a newer instance in place.
    /// </summary>
    public static MultiplayerGame instance;

    [NonSerialized]
    [HideInInspector]
    public GameSession netSession;

    protected MultiplayerGameConfig gameConfig;
    protected List<MultiplayerPlayer> players = new List<MultiplayerPlayer>();
    protected bool battleLoaded;

    public virtual void Awake()
    {
        instance = this;
    }

    public virtual void OnDestroy()
    {
        // netSession is still null if Init never ran, hence the check.
        if (netSession != null)
            netSession.Changed -= OnSessionChanged;
        if (instance == this)
            instance = null;
    }

    /// <summary>
    /// Announces the local player in the session: the config's name and ship, on the smaller team.
    /// </summary>
    public virtual void Init(GameSession session, MultiplayerGameConfig config)
    {
        netSession = session;
        gameConfig = config;
        netSession.Changed += OnSessionChanged;
        // The team is chosen from the players already written in the session, before this player's
        // own data exists.
        var local = new MultiplayerPlayer { networkNum = session.LocalPlayerNum, name = config.localPlayerName, team = GetTeamForNewPlayer(ReadPlayers(session)) };
        // A missing ship, or one with a negative uid, leaves the selection empty.
        if (config.localPlayerShip != null && config.localPlayerShip.uid >= 0)
            local.selectedShips.Add(config.localPlayerShip);
        SetPlayerData(local);
    }

    // Players whose data has not arrived yet are left out.
    public static List<MultiplayerPlayer> ReadPlayers(GameSession session)
    {
        var list = new List<MultiplayerPlayer>();
        foreach (var num in session.Players)
            if (session.GetPlayerData(num).Length > 0)
                list.Add(MultiplayerPlayer.FromDataString(num, session.GetPlayerData(num)));
        return list;
    }

    public static MultiplayerTeam GetTeamForNewPlayer(List<MultiplayerPlayer> players)
    {
        // TeamB is chosen only when it has strictly fewer players than TeamA. For example, A 2 and
        // B 1 gives TeamB, while A 1 and B 1, or an empty list, gives TeamA.
        return players.FindAll(p => p.team == MultiplayerTeam.TeamB).Count < players.FindAll(p => p.team == MultiplayerTeam.TeamA).Count
            ? MultiplayerTeam.TeamB : MultiplayerTeam.TeamA;
    }

    protected virtual void OnSessionChanged()
    {
        // The list is replaced with a fresh read, so player objects returned earlier by GetPlayers
        // or GetLocalPlayer no longer reflect the session.
        players = ReadPlayers(netSession);
        // battleLoaded stops later changes from loading the battle level a second time.
        if (netSession.Started && !battleLoaded)
        {
            battleLoaded = true;
            Application.LoadLevel(LoadingLevel.levelMultiplayer);
        }
        // The lobby is told only while a MultiplayerSession exists.
        if (MultiplayerSession.instance)
            MultiplayerSession.instance.launchSessionScreen.SendMessage("OnGameChangedPlayers", SendMessageOptions.DontRequireReceiver);
    }

    public virtual List<MultiplayerPlayer> GetPlayers()
    {
        return players;
    }

    public virtual MultiplayerPlayer GetLocalPlayer()
    {
        // Gives null while the list holds no player with this peer's number, for example before
        // the first Changed after Init.
        return players.Find(p => p.networkNum == LocalPlayerNum());
    }

    public virtual int LocalPlayerNum()
    {
        return netSession.LocalPlayerNum;
    }

    public virtual bool IsServer()
    {
        return netSession.Role == NetRole.Server;
    }

    public virtual MultiplayerGameConfig GetGameConfig()
    {
        return gameConfig;
    }

    public virtual bool IsLocalPlayerReady()
    {
        return GetLocalPlayer() != null && GetLocalPlayer().isReady;
    }

    public virtual void SetLocalPlayerReady(bool ready)
    {
        // If the local player is not in the list, local is null and the next line throws;
        // IsLocalPlayerReady checks for that case, but these setters do not.
        var local = GetLocalPlayer();
        local.isReady = ready;
        SetPlayerData(local);
    }

    public virtual int GetLocalPlayerSelectedShipsCount()
    {
        return GetLocalPlayer().selectedShips.Count;
    }

    public virtual void SetLocalPlayerSelectedShips(List<MultiplayerShipInfo> ships)
    {
        var local = GetLocalPlayer();
        local.selectedShips = ships;
        SetPlayerData(local);
    }

    public virtual void SetLocalPlayerTeam(MultiplayerTeam team)
    {
        SetPlayerTeam(LocalPlayerNum(), team);
    }

    // Only the server changes another player's team.
    public virtual void SetPlayerTeam(int networkNum, MultiplayerTeam team)
    {
        var player = players.Find(p => p.networkNum == networkNum);
        // Unknown numbers are ignored, and a non-server peer may change only its own team.
        if (player == null || (!IsServer() && networkNum != LocalPlayerNum()))
            return;
        player.team = team;
        SetPlayerData(player);
    }

    protected virtual void SetPlayerData(MultiplayerPlayer player)
    {
        netSession.SetPlayerData(player.networkNum, player.GetDataString());
    }

    public virtual bool AreAllPlayersReady()
    {
        // Gives true for an empty list.
        return players.TrueForAll(p => p.isReady);
    }

    public virtual int CountPlayersInTeam(MultiplayerTeam team)
    {
        return players.FindAll(p => p.team == team).Count;
    }

    /// <summary>
    /// The server closes the session to new players and marks it started.
    /// </summary>
    public virtual void StartGame()
    {
        // Calls from a client, or after the session has started, do nothing; every peer then loads
        // the battle from OnSessionChanged.
        if (IsServer() && !netSession.Started)
            netSession.StartSession();
    }
}
