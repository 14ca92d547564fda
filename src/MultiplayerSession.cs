using System;
using System.Collections.Generic;
using HomeNet;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// The multiplayer menu: shows one screen at a time, hosts, lists, joins and leaves sessions, and
/// runs the quick start search.
/// </summary>
[Serializable]
public class MultiplayerSession : MonoBehaviour
{
    public static MultiplayerSession instance;

    public GameObject startScreen;
    public GameObject createSessionScreen;
    public GameObject sessionsListScreen;
    public GameObject launchSessionScreen;
    public GameObject quickStartScreen;
    public GameObject waitForStartScreen;
    public GameObject selectShipsScreen;
    public GameObject cargoShopScreen;
    public GameObject messageWindow;
    public TextMesh messageText;

    // Seconds between two requests of the master list while a screen shows it.
    public float hostsListRefreshTime = 5f;
    // Seconds the quick start waits for sessions on the LAN to answer.
    public float lanSearchTime = 1f;

    // The master list session that the ship selection joins, or -1.
    [NonSerialized]
    [HideInInspector]
    public int otherSessionIdx = -1;

    protected GameSession netSession;
    protected MultiplayerGameConfig gameConfig;
    // The local player's name and ship, and the quick start's choices.
    protected MultiplayerGameConfig playerConfig;
    protected bool quickStart;
    protected SessionState state;
    protected float stateStartTime;
    protected NetSessionInfo restartSession;
    protected List<NetSessionInfo> hostsFromMaster;
    protected float nextHostsListTime;

    public virtual void Awake()
    {
        instance = this;
    }

    public virtual void OnDestroy()
    {
        LeaveSession();
        if (instance == this)
            instance = null;
    }

    public virtual void Update()
    {
        if ((sessionsListScreen.activeSelf || waitForStartScreen.activeSelf) && Time.time >= nextHostsListTime)
            RequestHostsFromMaster();

        SessionDestroyCause refusal;
        if (state == SessionState.searchingLanSession && Time.time - stateStartTime >= lanSearchTime)
        {
            if (!JoinMatchingSession(MatchmakingService.GetLanList()))
            {
                if (playerConfig.onlyLANSession)
                    HostQuickStartSession();
                else
                    SetState(SessionState.waitingForSessionsListFromMaster);
            }
        }
        else if (state == SessionState.waitingForSessionsListFromMaster)
        {
            RequestHostsFromMaster();
            if (!JoinMatchingSession(hostsFromMaster))
                HostQuickStartSession();
        }
        else if (state == SessionState.restarting && !Join(restartSession, out refusal))
        {
            ShowScreen(quickStartScreen);
            ShowMessage(Trl.Get("tNetSessionDestroyed_" + refusal));
        }

        // A quick start server starts by itself once its players count is reached.
        if (quickStart && MultiplayerGame.instance && MultiplayerGame.instance.IsServer() && MultiplayerGame.instance.GetPlayers().Count >= gameConfig.playersCount)
            MultiplayerGame.instance.StartGame();
    }

    protected virtual void SetState(SessionState newState)
    {
        state = newState;
        stateStartTime = Time.time;
    }

    public virtual SessionState GetCurrentSessionState()
    {
        return state;
    }

    public virtual MultiplayerGameConfig GetGameConfig()
    {
        return gameConfig;
    }

    public virtual List<NetSessionInfo> GetListHostsFromMaster()
    {
        return hostsFromMaster;
    }

    protected virtual void RequestHostsFromMaster()
    {
        nextHostsListTime = Time.time + hostsListRefreshTime;
        hostsFromMaster = MatchmakingService.GetMasterList();
        // Our own session is not one to join.
        if (netSession != null)
            hostsFromMaster.RemoveAll(h => h.hostAddress == netSession.Info.hostAddress);
    }

    protected virtual void ShowScreen(GameObject screen)
    {
        foreach (var s in new[] { startScreen, createSessionScreen, sessionsListScreen, launchSessionScreen, quickStartScreen, waitForStartScreen, selectShipsScreen, cargoShopScreen })
            s.SetActive(false);
        screen.SetActive(true);
    }

    protected virtual void ShowMessage(string text)
    {
        messageText.text = text;
        messageWindow.SetActive(true);
    }

    public virtual void OnCloseMessage()
    {
        messageWindow.SetActive(false);
    }

    public virtual void ShowInappropriatePlayerNameMessage()
    {
        ShowMessage(Trl.Get("tNetInappropriatePlayerName"));
    }

    /// <summary>
    /// False when the name holds a word of Resources/BadWords.txt, in any case.
    /// </summary>
    public static bool FilterBadWordPlayerName(string playerName)
    {
        foreach (var word in Resources.Load<TextAsset>("BadWords").text.Split('\n'))
            if (word.Trim().Length > 0 && playerName.ToLowerInvariant().Contains(word.Trim().ToLowerInvariant()))
                return false;
        return true;
    }

    public virtual void OnSelectQuickStart()
    {
        ShowScreen(quickStartScreen);
    }

    public virtual void OnSelectCreateSession()
    {
        ShowScreen(createSessionScreen);
    }

    public virtual void OnJoinSession()
    {
        RequestHostsFromMaster();
        ShowScreen(sessionsListScreen);
    }

    public virtual void OnSelectShip()
    {
        ShowScreen(selectShipsScreen);
    }

    public virtual void OnSelectCargoShop()
    {
        ShowScreen(cargoShopScreen);
    }

    /// <summary>
    /// Hosts the session, on the master list unless it is LAN only. A quick start hosts with the
    /// quick start's player and waits; otherwise the lobby opens.
    /// </summary>
    public virtual void CreateSession(int map, int maxPlayers, int maxShips, eShipType maxShipType, eMultiGameType gameType, bool quickStart)
    {
        LeaveSession();
        this.quickStart = quickStart;
        gameConfig = quickStart ? playerConfig : NewPlayerConfig();
        gameConfig.map = map;
        gameConfig.playersCount = maxPlayers;
        gameConfig.maxShipsCount = maxShips;
        gameConfig.maxShipType = maxShipType;
        gameConfig.gameType = gameType;
        var customParams = new[] { gameConfig.localPlayerName, map + "," + maxPlayers + "," + maxShips + "," + (int)maxShipType + "," + (int)gameType };
        EnterSession(GameSession.HostSession(customParams, maxPlayers, !gameConfig.onlyLANSession));
        ShowScreen(quickStart ? waitForStartScreen : launchSessionScreen);
    }

    // The saved net name, or the default name, with no ship yet.
    protected virtual MultiplayerGameConfig NewPlayerConfig()
    {
        var name = Player.netName.Length > 0 ? Player.netName : Trl.Get("tNetDefaultPlayerName");
        return new MultiplayerGameConfig { localPlayerName = name, localPlayerShip = new MultiplayerShipInfo { uid = -1 } };
    }

    // customParams[1]: map, players count, max ships count, ship type, game type. The ship type is
    // the host's ship in a quick start session.
    public virtual MultiplayerGameConfig GetSessionConfigFromCustomParams(string customParams)
    {
        var fields = customParams.Split(',');
        var config = new MultiplayerGameConfig();
        config.map = UnityBuiltins.parseInt(fields[0]);
        config.playersCount = UnityBuiltins.parseInt(fields[1]);
        config.maxShipsCount = UnityBuiltins.parseInt(fields[2]);
        config.maxShipType = (eShipType)UnityBuiltins.parseInt(fields[3]);
        config.gameType = (eMultiGameType)UnityBuiltins.parseInt(fields[4]);
        config.localPlayerShip = new MultiplayerShipInfo { type = config.maxShipType };
        return config;
    }

    public virtual void JoinToSession(NetSessionInfo info)
    {
        SessionDestroyCause refusal;
        quickStart = false;
        playerConfig = NewPlayerConfig();
        if (Join(info, out refusal))
            ShowScreen(launchSessionScreen);
        else
            ShowMessage(Trl.Get("tNetSessionDestroyed_" + refusal));
    }

    // Joins as playerConfig's player; a refusal leaves no session.
    protected virtual bool Join(NetSessionInfo info, out SessionDestroyCause refusal)
    {
        LeaveSession();
        SetState(SessionState.joiningToSession);
        var session = GameSession.JoinSession(info, out refusal);
        SetState(SessionState.none);
        if (session == null)
            return false;
        gameConfig = GetSessionConfigFromCustomParams(info.customParams[1]);
        gameConfig.localPlayerName = playerConfig.localPlayerName;
        gameConfig.localPlayerShip = playerConfig.localPlayerShip;
        EnterSession(session);
        return true;
    }

    protected virtual void EnterSession(GameSession session)
    {
        netSession = session;
        netSession.Destroyed += OnSessionDestroyed;
        SetState(SessionState.inSession);
        new GameObject("MultiplayerGame").AddComponent<MultiplayerGame>().Init(session, gameConfig);
    }

    protected virtual void LeaveSession()
    {
        if (MultiplayerGame.instance)
            Destroy(MultiplayerGame.instance.gameObject);
        if (netSession != null)
        {
            netSession.Destroyed -= OnSessionDestroyed;
            netSession.Destroy();
            netSession = null;
        }
        SetState(SessionState.none);
    }

    protected virtual void OnSessionDestroyed(SessionDestroyCause cause)
    {
        LeaveSession();
        ShowScreen(quickStart ? quickStartScreen : startScreen);
        ShowMessage(Trl.Get("tNetSessionDestroyed_" + cause));
    }

    /// <summary>
    /// Searches the LAN, then the master list, for a session of the same game type and players
    /// count, with room and a ship within the allowed tier difference; with none it hosts one.
    /// </summary>
    public virtual void QuickStartGame(MultiplayerGameConfig config)
    {
        LeaveSession();
        quickStart = true;
        gameConfig = playerConfig = config;
        SetState(SessionState.searchingLanSession);
        ShowScreen(waitForStartScreen);
    }

    protected virtual bool JoinMatchingSession(List<NetSessionInfo> hosts)
    {
        SessionDestroyCause refusal;
        foreach (var info in hosts)
            if (info.customParams.Length >= 2 && info.playersCount < info.maxPlayersCount)
            {
                var config = GetSessionConfigFromCustomParams(info.customParams[1]);
                if (config.gameType == playerConfig.gameType && config.playersCount == playerConfig.playersCount
                    && Mathf.Abs(ShipData.tier[(int)config.localPlayerShip.type] - ShipData.tier[(int)playerConfig.localPlayerShip.type]) <= MultiplayerConfig.shipsTierAllowedDifference
                    && Join(info, out refusal))
                    return true;
            }
        return false;
    }

    protected virtual void HostQuickStartSession()
    {
        CreateSession(playerConfig.map, playerConfig.playersCount, 1, playerConfig.localPlayerShip.type, playerConfig.gameType, true);
    }

    /// <summary>
    /// Leaves the waiting session and joins the master list session idx with the quick start's
    /// ship; shipSelected tells that the ship selection chose it.
    /// </summary>
    public virtual void OnRestartAndJoinOtherSession(int idx, bool shipSelected)
    {
        otherSessionIdx = -1;
        restartSession = hostsFromMaster[idx];
        LeaveSession();
        SetState(SessionState.restarting);
        if (shipSelected)
            ShowScreen(waitForStartScreen);
    }

    public virtual void SelectShipAndJoinOtherSession(int idx)
    {
        otherSessionIdx = idx;
        ShowScreen(selectShipsScreen);
    }

    public virtual void OnBackFromCreateSessionScreen()
    {
        ShowScreen(startScreen);
    }

    public virtual void OnBackFromSessionListScreen()
    {
        ShowScreen(startScreen);
    }

    public virtual void OnBackFromLaunchSessionScreen()
    {
        LeaveSession();
        ShowScreen(startScreen);
    }

    public virtual void OnBackFromQuickStartScreen()
    {
        ShowScreen(startScreen);
    }

    public virtual void OnBackFromWaitForStartScreen()
    {
        LeaveSession();
        ShowScreen(quickStartScreen);
    }

    public virtual void OnBackFromSelectShipsScreen()
    {
        if (otherSessionIdx >= 0)
        {
            otherSessionIdx = -1;
            ShowScreen(waitForStartScreen);
        }
        else
            ShowScreen(MultiplayerGame.instance && !quickStart ? launchSessionScreen : quickStartScreen);
    }
}
