/*
 * Drives the main-menu multiplayer screens through scripted taps, drags and simulated remote
 * peers. It covers creating a session, browsing and joining hosts, the lobby's teams and
 * readiness, and starting or leaving. Remote hosts come from "remote-host" commands and are kept
 * in Commands.remotes, so a test can also drive them directly. Assertions read UI text and active
 * or enabled state, MultiplayerGame.instance, and the master list from MatchmakingService.
 */
using System.Linq;
using Example;
using HomeNet;
using UnityEngine;
using Xunit;

public class MultiplayerTests : GameTest
{
    /// <summary>
    /// The saved map, player count and ship type are out of range and show clamped, which disables
    /// both Next arrows. Tapping MaxPlayersNext raises the player count from 3 to 4, and Create
    /// saves that 4 while hosting on the master list.
    /// </summary>
    [Fact]
    public void CreateSessionShowsSavedChoicesClampedAndHostsOnTheMasterList()
    {
        MainMenu("Net_Config_Map=9", "Net_Config_MaxPlayers=3", "Net_Config_MaxShipType=99");
        Run("tap CreateSession");

        Assert.Equal("Harbour", Text("MapValue"));
        Assert.Equal("3", Text("MaxPlayersValue"));
        Assert.Equal("3", Text("MaxShipsValue"));
        Assert.Equal("Ship of the line", Text("MaxShipTypeValue"));
        Assert.False(Enabled("MapNext"));
        Assert.False(Enabled("MaxShipTypeNext"));
        Run("tap MaxPlayersNext", "tap GameTypeNext", "tap Create");
        Assert.True(Active("LobbyScreen"));
        Assert.True(MultiplayerGame.instance.IsServer());
        // Assert.Single also proves that exactly one host was registered.
        Assert.Equal(new[] { "Captain", "4,4,3,5,1" }, Assert.Single(MatchmakingService.GetMasterList()).customParams);
        Assert.Equal(4, PlayerPrefs.GetInt("Net_Config_MaxPlayers"));
    }

    /// <summary>
    /// Four MapNext taps go from Open Sea to Harbour, the last map. Back discards that unsaved
    /// choice, so reopening shows Open Sea again and nothing was hosted.
    /// </summary>
    [Fact]
    public void CreateSessionArrowsStopAtTheLimitsAndBackDropsUnsavedChoices()
    {
        MainMenu();
        Run("tap CreateSession");
        Assert.Equal("Open Sea", Text("MapValue"));
        Assert.Equal("Frigate", Text("MaxShipTypeValue"));
        Assert.False(Enabled("MapPrev"));

        Run("tap MapNext", "tap MapNext", "tap MapNext", "tap MapNext");
        Assert.Equal("Harbour", Text("MapValue"));
        Assert.False(Enabled("MapNext"));
        Assert.True(Enabled("MapPrev"));
        Run("tap Back");
        Assert.True(Active("StartScreen"));
        Run("tap CreateSession");
        Assert.Equal("Open Sea", Text("MapValue"));
        Assert.Empty(MatchmakingService.GetMasterList());
    }

    /// <summary>
    /// The host named Full has a limit of one player, which its own host fills, so only the ten
    /// other hosts are listed. Eight lines are visible at once, so the list can scroll two steps,
    /// and ScrollDown disables at Host3. Player1 is the host, because the local player takes row 0.
    /// </summary>
    [Fact]
    public void SessionsListShowsHostsWithRoomInAScrollingWindowAndATapJoins()
    {
        MainMenu();
        Run("remote-host Full 1 1 1 Sloop PvP");
        for (var i = 1; i <= 10; i++)
            Run("remote-host Host" + i + " 2 4 3 Brig PvP");
        Run("tap JoinSession");

        Assert.Equal(8, EngineHost.objects.Count(go => go.name == "SessionLine(Clone)" && go.activeInHierarchy));
        Assert.Equal("Host: Host1", Text("Host"));
        Assert.Equal("Map: Archipelago", Text("Map"));
        Assert.Equal("Game: Team battle", Text("GameType"));
        Assert.Equal("Players: 1/4", Text("Players"));
        Assert.Equal("Ships: 3", Text("Ships"));
        Assert.Equal("Max ship: Brig", Text("MaxShipType"));
        Assert.False(Enabled("ScrollUp"));
        Run("drag 20 1");
        Assert.Equal("Host: Host2", Text("Host"));
        Run("hold ScrollDown 1");
        Assert.Equal("Host: Host3", Text("Host"));
        Assert.False(Enabled("ScrollDown"));
        Run("hold ScrollUp 1", "tap SessionLine(Clone)#2");
        Assert.True(Active("LobbyScreen"));
        Assert.False(MultiplayerGame.instance.IsServer());
        Assert.Equal("Host2", Text("Player1"));
    }

    /// <summary>
    /// The earlier list load and Ann's departure come before the hosts counted here. The host
    /// without parameters logs one error and is skipped. The Late host appears only at the next
    /// refresh within five seconds, along with ScrollDown, and Host1's departure moves Host2 to the
    /// first line.
    /// </summary>
    [Fact]
    public void SessionsListSkipsBadHostsAndShowsTheDownButtonForANewHiddenSession()
    {
        MainMenu();
        Run("remote-host Ann 2 4 3 Brig PvP", "tap JoinSession", "tap Back", "remote-leave Ann", "remote-host Bad");
        for (var i = 1; i <= 7; i++)
            Run("remote-host Host" + i + " 2 4 3 Brig PvP");
        Run("tap JoinSession");

        Assert.Equal(1, Logged("Error: Invalid customParams in host"));
        Assert.Equal(7, EngineHost.objects.Count(go => go.name == "SessionLine(Clone)" && go.activeInHierarchy));
        Assert.False(Active("ScrollDown"));
        Run("remote-host Late 2 4 3 Brig PvP", "wait 5");
        Assert.True(Active("ScrollDown"));
        Run("remote-leave Host1", "wait 5");
        Assert.Equal("Host: Host2", Text("Host"));
        Run("tap SessionLine(Clone)");
        Assert.Equal("Host2", Text("Player1"));
    }

    [Fact]
    public void EmptySessionsListOffersSearchAgainAndBack()
    {
        MainMenu();
        Run("tap JoinSession");
        Assert.True(Active("InfoNoSession"));
        Assert.True(Active("SearchAgain"));

        Run("remote-host Ann 2 4 3 Brig PvP", "tap SearchAgain");
        Assert.False(Active("InfoNoSession"));
        Assert.Equal("Host: Ann", Text("Host"));
        Run("tap Back");
        Assert.True(Active("StartScreen"));
    }

    /// <summary>
    /// The list is loaded before the refusal arises, so the line is still tappable. Bob fills Ann's
    /// two places, Ann starts her game, or Ann leaves.
    /// </summary>
    [Theory]
    [InlineData("full", "The session is full.")]
    [InlineData("started", "The game of this session has already started.")]
    [InlineData("gone", "The session is no longer there.")]
    public void RefusedJoinShowsAMessageAndLeavesNoSession(string reason, string message)
    {
        MainMenu();
        Run("remote-host Ann 2 2 3 Brig PvP", "tap JoinSession");
        SessionDestroyCause refusal;
        if (reason == "full")
            Commands.remotes["Bob"] = GameSession.JoinSession(Commands.remotes["Ann"].Info, out refusal);
        else if (reason == "started")
            Commands.remotes["Ann"].StartSession();
        else
            Run("remote-leave Ann");
        Run("tap SessionLine(Clone)");

        Assert.Equal(message, Text("MessageText"));
        // Unity's bool conversion on an object is false when the object is null or destroyed, so
        // this asserts that no game remains.
        Assert.False(MultiplayerGame.instance);
        Assert.False(Active("LobbyScreen"));
    }

    /// <summary>
    /// Bob's repeated Brig is grouped as "2x Brig", and only three rows are active. A joiner has no
    /// Start button. When the host leaves, the client returns to the start screen with a message.
    /// </summary>
    [Fact]
    public void LobbyRowsPutTheLocalPlayerFirstAndFollowOtherPlayers()
    {
        MainMenu();
        Run("remote-host Ann 2 4 3 Frigate PvP", "tap JoinSession", "tap SessionLine(Clone)", "remote-join Bob Brig Frigate Brig", "remote-ready Bob");

        Assert.Equal("Captain", Text("Player0"));
        Assert.Equal("Ann", Text("Player1"));
        Assert.Equal("Bob (ready)", Text("Player2"));
        Assert.Equal("Ships: 2x Brig, Frigate", Text("PlayerShips2"));
        Assert.False(Active("Player3"));
        Assert.False(Active("Start"));
        Assert.True(Active("TeamB0"));
        Assert.True(Active("TeamA2"));
        Run("remote-leave Bob");
        Assert.False(Active("Player2"));
        Run("remote-leave Ann");
        Assert.True(Active("StartScreen"));
        Assert.Equal("The host has left the session.", Text("MessageText"));
    }

    /// <summary>
    /// As a client, only the local row's team button is enabled, so tapping TeamA1 does nothing and
    /// TeamB0 moves the local player to team A. Ready stays unchecked until ships are chosen, and
    /// once the player is ready the team can't be switched.
    /// </summary>
    [Fact]
    public void PlayerSwitchesOnlyItsOwnTeamNeedsShipsToBeReadyAndNotWhileReady()
    {
        MainMenu();
        Run("remote-host Ann 2 4 3 Frigate PvP", "tap JoinSession", "tap SessionLine(Clone)");
        Assert.False(Enabled("TeamA1"));
        Run("tap TeamA1", "tap TeamB0");
        Assert.True(Active("TeamA1"));
        Assert.True(Active("TeamA0"));

        Run("tap Ready");
        Assert.False(Commands.Find("Ready").GetComponent<CloudSave_Checkbox>().isChecked);
        Assert.False(MultiplayerGame.instance.IsLocalPlayerReady());
        Run("tap SelectShips", "tap Ship0", "tap Back", "tap Ready", "tap TeamA0");
        Assert.True(MultiplayerGame.instance.IsLocalPlayerReady());
        Assert.True(Active("TeamA0"));
        Assert.Equal(1, Logged("Error: BroadcastMessage StartBlinkTime has no receiver!"));

        // As the server of a later session, every row's team can be switched.
        Run("tap Back", "remote-leave Ann", "tap CreateSession", "tap Create", "remote-join Bob Brig", "tap TeamB1");
        Assert.True(Active("TeamA1"));
    }

    /// <summary>
    /// Start is refused while Bob isn't ready. It is refused again once TeamB1 moves Bob into team
    /// A with the host, since team B is then empty. Moving him back lets the level load, after
    /// which Carl's join is refused.
    /// </summary>
    [Fact]
    public void ServerStartsOnlyWithAllReadyAndBothTeamsFilledThenTakesNoNewPlayers()
    {
        MainMenu();
        Run("tap CreateSession", "tap Create", "remote-join Bob Brig", "tap SelectShips", "tap Ship0", "tap Back", "tap Ready", "tap Start");
        Assert.Equal(1, Logged("Error: SendMessage StartBlinkTime has no receiver!"));

        Run("remote-ready Bob", "tap TeamB1", "tap Start");
        Assert.True(Active("TeamA1"));
        Assert.DoesNotContain(LoadingLevel.levelMultiplayer, EngineHost.levelsLoaded);
        Run("tap TeamA1", "tap Start", "remote-join Carl Sloop");
        Assert.Contains(LoadingLevel.levelMultiplayer, EngineHost.levelsLoaded);
        Assert.Equal(1, Logged("remote Carl refused: JoinSessionFailedNewPlayersDisabled"));
    }

    /// <summary>
    /// The server leaving empties Bob's player list and removes its host from the master list.
    /// </summary>
    [Fact]
    public void ServerBackLeavesAndEndsThePlayersSessions()
    {
        MainMenu();
        Run("tap CreateSession", "tap Create", "remote-join Bob Brig", "tap Back");

        Assert.True(Active("StartScreen"));
        Assert.False(MultiplayerGame.instance);
        Assert.Empty(Commands.remotes["Bob"].Players);
        Assert.Empty(MatchmakingService.GetMasterList());
    }

    /// <summary>
    /// Under the default limits of three ships of at most Frigate type, Titan and Gull stay
    /// unchecked. Untoggling Ship1 leaves Swallow and Swift, which the lobby lists by type.
    /// </summary>
    [Fact]
    public void SelectShipsTogglesShipsUpToTheMaxCountAndType()
    {
        MainMenu("Player_Ships=1:0:1:Swallow;2:2:0:Wanderer;3:3:0:Swift;4:6:0:Titan;5:1:0:Gull");
        Run("tap CreateSession", "tap Create", "tap SelectShips", "tap Ship3", "tap Ship0", "tap Ship1", "tap Ship2", "tap Ship4");

        Assert.Equal("[ ] Titan - Ship of the line", Text("ShipText3"));
        Assert.Equal("[ ] Gull - Schooner", Text("ShipText4"));
        Assert.Equal(3, MultiplayerGame.instance.GetLocalPlayerSelectedShipsCount());
        Run("tap Ship1", "tap Back");
        Assert.True(Active("LobbyScreen"));
        Assert.Equal("Ships: Sloop, Corvette", Text("PlayerShips0"));
    }
}
