/*
 * Tests the quick-start screen: restoring and saving its choices, filtering the player name, and
 * matchmaking. Matchmaking tries a matching LAN session first, then the master list, and otherwise
 * hosts. The wait screen counts joined players, offers other sessions for a while, and starts a
 * full session by itself. The shared fleet gives each test the same ships with Fury active.
 */
using System.Linq;
using Example;
using HomeNet;
using UnityEngine;
using Xunit;

public class QuickStartTests : GameTest
{
    // Fury, a frigate (tier 3), is the active ship.
    const string fleet = "Player_Ships=1:0:0:Swallow;2:4:1:Fury;3:6:0:Titan;4:2:0:Wanderer";

    static string PlayerName
    {
        get { return Commands.Find("PlayerName").GetComponent<MUI_InputText>().text; }
    }

    static string HostName
    {
        get { return MultiplayerGame.instance.GetPlayers().First().name; }
    }

    /// <summary>
    /// NetConfig_SelectedShip holds the first field of a Player_Ships entry, so 3 selects Titan.
    /// </summary>
    [Fact]
    public void QuickStartScreenOpensWithTheSavedChoices()
    {
        MainMenu(fleet, "NetConfig_PlayersCount=6", "NetConfig_GameType=1", "NetConfig_OnlyLANSession=1", "NetConfig_SelectedShip=3", "Player_NetName=Jack");
        Run("tap QuickStart");

        Assert.Equal("Titan - Ship of the line", Text("SelectedShipName"));
        Assert.Equal("6 vs 6", Text("PlayersValue"));
        Assert.Equal("Against the computer", Text("GameTypeValue"));
        Assert.True(Commands.Find("LanOnly").GetComponent<CloudSave_Checkbox>().isChecked);
        Assert.Equal("Jack", PlayerName);
        Run("tap CargoShop");
        Assert.True(Active("CargoShopScreen"));
    }

    /// <summary>
    /// The player count 5, game type 7 and ship 99 are invalid, so they fall back to 2 vs 2, Team
    /// battle and the active ship Fury.
    /// </summary>
    [Fact]
    public void InvalidSavedChoicesFallBackToTheDefaultsAndTheActiveShip()
    {
        MainMenu(fleet, "NetConfig_PlayersCount=5", "NetConfig_GameType=7", "NetConfig_SelectedShip=99");
        Run("tap QuickStart");

        Assert.Equal("Fury - Frigate", Text("SelectedShipName"));
        Assert.Equal("2 vs 2", Text("PlayersValue"));
        Assert.Equal("Team battle", Text("GameTypeValue"));
        Assert.Equal("Captain", PlayerName);
        Run("tap Back");
        Assert.True(Active("StartScreen"));
    }

    /// <summary>
    /// The expected texts show the arrows wrapping, and a game-type change also resets the players
    /// choice. GameTypePrev from Team battle wraps to the type saved as 1. Tapping Ship3 selects
    /// Wanderer, saved by its first field 4.
    /// </summary>
    [Fact]
    public void ArrowsWrapAroundAndStartSavesTheChoices()
    {
        MainMenu(fleet);
        Run("tap QuickStart", "tap PlayersPrev", "tap PlayersPrev");
        Assert.Equal("4 vs 4", Text("PlayersValue"));
        Run("tap GameTypePrev");
        Assert.Equal("8 vs 8", Text("PlayersValue"));
        Run("tap PlayersNext", "tap SelectedShip");
        Assert.Equal("[x] Fury - Frigate", Text("ShipText1"));

        Run("tap Ship3", "tap Back", "tap LanOnly", "type PlayerName Jack Sparrow The Third", "tap Start");
        Assert.True(Active("WaitForStartScreen"));
        // The typed name is cut to its first 16 characters.
        Assert.Equal("Jack Sparrow The", Player.netName);
        Assert.Equal(2, PlayerPrefs.GetInt("NetConfig_PlayersCount"));
        Assert.Equal(1, PlayerPrefs.GetInt("NetConfig_GameType"));
        Assert.Equal(1, PlayerPrefs.GetInt("NetConfig_OnlyLANSession"));
        Assert.Equal(4, PlayerPrefs.GetInt("NetConfig_SelectedShip"));
        // Field 3 of a ship's colon-separated save string is its name.
        Assert.Equal("Wanderer", MultiplayerSession.instance.GetGameConfig().localPlayerShip.save.Split(':')[3]);
    }

    /// <summary>
    /// Where a touch keyboard exists, a refused name is replaced by the default while it is typed,
    /// and a message is shown.
    /// </summary>
    [Fact]
    public void BadNameIsReplacedWhileTypingWhereATouchKeyboardExists()
    {
        MainMenu();
        Run("tap QuickStart", "type PlayerName Big Idiot");

        Assert.Equal("Captain", PlayerName);
        Assert.Equal("This name is not allowed. Please choose another one.", Text("MessageText"));
    }

    /// <summary>
    /// Without a touch keyboard the name is kept as typed. Only Start checks it, resets it and
    /// stays on the screen, before any choice is saved.
    /// </summary>
    [Fact]
    public void WithoutATouchKeyboardABadNameIsRefusedAtStartAndNothingIsSaved()
    {
        TouchScreenKeyboard.isSupported = false;
        MainMenu();
        Run("tap QuickStart", "type PlayerName MORONIC");
        Assert.Equal("MORONIC", PlayerName);

        Run("tap Start");
        Assert.Equal("Captain", PlayerName);
        Assert.True(Active("MessageWindow"));
        Assert.True(Active("QuickStartScreen"));
        Assert.False(PlayerPrefs.HasKey("NetConfig_PlayersCount"));
    }

    /// <summary>
    /// The LAN host is searched for first and joined within 1.1 seconds, although the master host
    /// matches too.
    /// </summary>
    [Fact]
    public void QuickStartJoinsAMatchingLanSessionBeforeTheMasterList()
    {
        MainMenu(fleet);
        Run("remote-host Master 1 4 1 Frigate PvP", "remote-host Lan 1 4 1 Corvette PvP lan", "tap QuickStart", "tap Start");
        Assert.Equal(SessionState.searchingLanSession, MultiplayerSession.instance.GetCurrentSessionState());
        Assert.StartsWith("Frigate (tier 3), Team battle, 2 vs 2\nSearching for sessions", Text("SessionText"));

        Run("wait 1.1");
        Assert.Equal("Lan", HostName);
        Assert.False(MultiplayerGame.instance.IsServer());
    }

    /// <summary>
    /// A session is joined only when its game type and player count match and its ship tier is
    /// close enough: a Brig matches, but a Sloop doesn't. Otherwise the local player hosts on the
    /// master list under its own name.
    /// </summary>
    [Theory]
    [InlineData("1 4 1 Brig PvP", true)]
    [InlineData("1 4 1 Frigate PvE", false)]
    [InlineData("1 6 1 Frigate PvP", false)]
    [InlineData("1 4 1 Sloop PvP", false)]
    public void QuickStartJoinsAMasterSessionOfTheSameTypeCountAndTierElseHosts(string settings, bool joins)
    {
        MainMenu(fleet);
        Run("remote-host Other " + settings, "tap QuickStart", "tap Start", "wait 1.2");

        Assert.Equal(joins, HostName == "Other");
        Assert.Equal(!joins, MatchmakingService.GetMasterList().Any(h => h.customParams[0] == "Captain"));
    }

    /// <summary>
    /// Bob fills the only matching session, so the quick start hosts instead. With LanOnly it
    /// appears only on the LAN list, after Other.
    /// </summary>
    [Fact]
    public void FullSessionsAreNotJoinedAndALanOnlyQuickStartHostsOnTheLan()
    {
        MainMenu(fleet);
        Run("remote-host Other 1 2 1 Frigate PvP lan", "tap QuickStart", "tap PlayersPrev", "tap LanOnly");
        SessionDestroyCause refusal;
        Commands.remotes["Bob"] = GameSession.JoinSession(Commands.remotes["Other"].Info, out refusal);
        Run("tap Start", "wait 1.2");

        Assert.True(MultiplayerGame.instance.IsServer());
        Assert.Empty(MatchmakingService.GetMasterList());
        Assert.Equal(new[] { "Other", "Captain" }, MatchmakingService.GetLanList().Select(h => h.customParams[0]));
    }

    /// <summary>
    /// In 2 vs 2 the host waits for three players, and the third join starts the game without a
    /// tap.
    /// </summary>
    [Fact]
    public void WaitScreenCountsJoinedPlayersAndTheFullSessionStartsByItself()
    {
        MainMenu(fleet);
        Run("tap QuickStart", "tap Start", "wait 2");
        Assert.StartsWith("Frigate (tier 3), Team battle, 2 vs 2\nWaiting for 3 more players", Text("SessionText"));

        Run("remote-join Zed Frigate", "remote-join Yan Brig", "wait 1");
        Assert.StartsWith("Frigate (tier 3), Team battle, 2 vs 2\nJoined players:\nZed - Frigate\nYan - Brig\nWaiting for one more player", Text("SessionText"));
        Assert.DoesNotContain(LoadingLevel.levelMultiplayer, EngineHost.levelsLoaded);
        Run("remote-join Xia Sloop", "wait 1");
        Assert.Contains("\nStarting the game", Text("SessionText"));
        Assert.Contains(LoadingLevel.levelMultiplayer, EngineHost.levelsLoaded);
    }

    /// <summary>
    /// Other sessions stay offered 31 seconds after Start and are gone by 33. Back ends the local
    /// host, leaving only Ann and Ben listed.
    /// </summary>
    [Fact]
    public void WaitScreenOffersOtherSessionsForTheSetTimeAndBackLeaves()
    {
        MainMenu(fleet);
        Run("remote-host Ann 2 2 1 Brig PvP", "remote-host Ben 1 6 1 ShipOfTheLine PvE", "tap QuickStart", "tap Start", "wait 2");

        Assert.Equal("Brig (tier 2), Team battle, 1 vs 1", Text("OtherSessionText0"));
        Assert.Equal("Ship of the line (tier 4), Against the computer, 6 vs 6", Text("OtherSessionText1"));
        Assert.False(Active("OtherSession2"));
        Assert.EndsWith("\n\nOther sessions are waiting for players: tap one to join it.", Text("SessionText"));
        Run("wait 29");
        Assert.True(Active("OtherSession0"));
        Run("wait 2");
        Assert.False(Active("OtherSession0"));
        Run("tap Back");
        Assert.True(Active("QuickStartScreen"));
        Assert.False(MultiplayerGame.instance);
        Assert.Equal(2, MatchmakingService.GetMasterList().Count);
    }

    [Fact]
    public void TapOnAnOtherSessionJoinsItDirectlyWhenTiersMatch()
    {
        MainMenu(fleet);
        Run("remote-host Ann 2 2 1 Brig PvP", "tap QuickStart", "tap Start", "wait 2", "tap OtherSession0", "wait 1");

        Assert.Equal("Ann", HostName);
        Assert.StartsWith("Frigate (tier 3), Team battle, 1 vs 1\nJoined players:\nAnn - Brig\nStarting the game", Text("SessionText"));
    }

    /// <summary>
    /// The Sloop session needs a ship of its tier, so tapping Titan keeps the selection open.
    /// Swallow is accepted, joins Cid and becomes the local Sloop.
    /// </summary>
    [Fact]
    public void TapOnAnOtherSessionOfAnotherTierJoinsThroughTheShipSelection()
    {
        MainMenu(fleet);
        Run("remote-host Cid 1 2 1 Sloop PvP", "tap QuickStart", "tap Start", "wait 2");
        Assert.EndsWith("tap one to choose a ship for it.", Text("SessionText"));

        Run("tap OtherSession0", "tap Ship2");
        Assert.True(Active("SelectShipsScreen"));
        Run("tap Ship0", "wait 0.1");
        Assert.True(Active("WaitForStartScreen"));
        Assert.Equal("Cid", HostName);
        Assert.Equal(eShipType.Sloop, MultiplayerGame.instance.GetLocalPlayer().selectedShips[0].type);
    }
}
