/*
 * Builds the Start and MainMenu scenes in code and registers them with EngineHost under the
 * LoadingLevel names. Small helpers create a named GameObject under an optional parent, add a
 * TextMesh, or add an MUI_Button (or a subclass) wired to a target component, a message name and
 * an optional int parameter. BuildMainMenu creates the sea, then one MultiplayerSession whose
 * screens are children of the menu root. Every screen and widget is stored in the fields the menu
 * scripts read, and widget names are what Commands.Find searches for.
 */
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The game's scenes, built and wired as the inspector would: Start (StartApplication,
    /// GameAdsController) and MainMenu (the sea, the multiplayer menu with its screens).
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// These counts size the arrays below: lobbyRows for the lobby's per-player arrays,
        /// shipLines for the ship texts, and otherSessionButtons for the wait screen's session
        /// buttons.
        /// </summary>
        public const int lobbyRows = 8;
        public const int shipLines = 8;
        public const int otherSessionButtons = 3;

        /// <summary>
        /// Builders are keyed by the LoadingLevel name strings; only these two levels get a builder
        /// from this class.
        /// </summary>
        public static void Register()
        {
            EngineHost.RegisterScene(LoadingLevel.levelStart, BuildStart);
            EngineHost.RegisterScene(LoadingLevel.levelMainMenu, BuildMainMenu);
        }

        /// <summary>
        /// The parent is set before the position, so y is a world position. SetActive(false) on a
        /// screen makes all its children inactive in the hierarchy, which keeps them out of
        /// Commands.Find.
        /// </summary>
        static GameObject Node(string name, GameObject parent, bool active = true, float y = 0)
        {
            var go = new GameObject(name);
            if (parent != null)
                go.transform.parent = parent.transform;
            go.transform.position = new Vector3(0, y, 0);
            go.SetActive(active);
            return go;
        }

        static TextMesh Text(string name, GameObject parent, string text = "", float y = 0)
        {
            var mesh = Node(name, parent, true, y).AddComponent<TextMesh>();
            mesh.text = text;
            return mesh;
        }

        /// <summary>
        /// T is MUI_Button or a subclass such as CloudSave_Checkbox. The target is stored as its
        /// GameObject, and param and useParam are stored exactly as given.
        /// </summary>
        static T Widget<T>(GameObject go, Component target, string function, int param = 0, bool useParam = false) where T : MUI_Button, new()
        {
            var button = go.AddComponent<T>();
            button.target = target.gameObject;
            button.function = function;
            button.param = param;
            button.useParam = useParam;
            return button;
        }

        /// <summary>
        /// Creates an active node carrying a plain button with no parameter.
        /// </summary>
        static GameObject Button(string name, GameObject parent, Component target, string function)
        {
            return Widget<MUI_Button>(Node(name, parent), target, function).gameObject;
        }

        // A value with its previous and next arrows, which send function with -1 and 1.
        static TextMesh Arrows(Component screen, string name, string function, out GameObject prev, out GameObject next)
        {
            // Prev and Next are children of the screen, not of the value text. For example, "Map"
            // gives MapPrev, MapNext and MapValue side by side under the screen.
            prev = Widget<MUI_Button>(Node(name + "Prev", screen.gameObject), screen, function, -1, true).gameObject;
            next = Widget<MUI_Button>(Node(name + "Next", screen.gameObject), screen, function, 1, true).gameObject;
            return Text(name + "Value", screen.gameObject);
        }

        static void BuildStart()
        {
            // StartApplication sits on a root node. Its loading text is active, and the Steam
            // window starts inactive with its text and Confirm button inside it.
            var app = Node("StartApplication", null).AddComponent<StartApplication>();
            app.loadingText = Text("LoadingText", app.gameObject, "Loading...").gameObject;
            app.steamNotInitializedWindow = Node("SteamWindow", app.gameObject, false);
            Text("SteamWindowText", app.steamNotInitializedWindow, "Steam is not running.");
            Button("Confirm", app.steamNotInitializedWindow, app, "OnClickConfirmSteamNotInitialized");
            // The ads controller is a separate root node with its AdinCube app key set.
            Node("GameAdsController", null).AddComponent<GameAdsController>().adinCubeAppKey = "example-app-key";
        }

        static void BuildMainMenu()
        {
            // Sets the colours, fog range and sun node for MainMenuSeaSetup; in this scene
            // Commands.Show prints the shader globals.
            var sea = Node("MainMenuSea", null).AddComponent<MainMenuSeaSetup>();
            sea.colorLight = new Color(1f, 0.95f, 0.8f);
            sea.colorSky = new Color(0.4f, 0.6f, 0.9f);
            sea.colorSkySun = new Color(1f, 0.85f, 0.6f);
            sea.colorWater = new Color(0.05f, 0.25f, 0.4f);
            sea.colorHorizon = new Color(0.7f, 0.8f, 0.9f);
            sea.colorHorizonSun = new Color(1f, 0.9f, 0.75f);
            sea.fogStart = 20;
            sea.fogEnd = 120;
            // Turned 45 degrees down about the x axis.
            sea.sunLight = Node("Sun", sea.gameObject);
            sea.sunLight.transform.rotation = new Quaternion(0.3826834f, 0, 0, 0.9238795f);

            var menu = Node("MultiplayerMenu", null);
            // The session component lives on the menu root, which every screen below hangs from.
            var session = menu.AddComponent<MultiplayerSession>();

            // The start screen is the only screen created active, so its buttons are the first
            // ones Find can reach.
            session.startScreen = Node("StartScreen", menu);
            Button("QuickStart", session.startScreen, session, "OnSelectQuickStart");
            Button("CreateSession", session.startScreen, session, "OnSelectCreateSession");
            Button("JoinSession", session.startScreen, session, "OnJoinSession");

            var create = Node("CreateSessionScreen", menu, false).AddComponent<MultiplayerCreateSessionScreen>();
            create.session = session;
            session.createSessionScreen = create.gameObject;
            // Each Arrows call fills the screen's value, previous and next fields through its out
            // arguments.
            create.mapValue = Arrows(create, "Map", "OnScrollMap", out create.mapPrev, out create.mapNext);
            create.maxPlayersCntValue = Arrows(create, "MaxPlayers", "OnScrollMaxPlayers", out create.maxPlayersCntPrev, out create.maxPlayersCntNext);
            create.maxShipsCntValue = Arrows(create, "MaxShips", "OnScrollMaxShips", out create.maxShipsCntPrev, out create.maxShipsCntNext);
            create.maxShipTypeValue = Arrows(create, "MaxShipType", "OnScrollMaxShipType", out create.maxShipTypePrev, out create.maxShipTypeNext);
            create.gameTypeValue = Arrows(create, "GameType", "OnScrollGameType", out create.gameTypePrev, out create.gameTypeNext);
            Button("Create", create.gameObject, create, "OnCreateSession");
            Button("Back", create.gameObject, create, "OnBack");

            // The template line of the sessions list, with nextLine one line spacing below it.
            var list = Node("SessionsListScreen", menu, false).AddComponent<MultiplayerSessionsListScreen>();
            list.session = session;
            session.sessionsListScreen = list.gameObject;
            // firstLine at y 1 and nextLine at 0.9 give a line spacing of 0.1, and the line's
            // texts share the line's y.
            list.firstLine = Node("SessionLine", list.gameObject, true, 1f);
            list.firstLine.AddComponent<BoxCollider>();
            // The whole line is one button sending OnClickLine to the list screen, with a
            // BoxCollider on the same node.
            Widget<MUI_Button>(list.firstLine, list, "OnClickLine");
            var line = list.firstLine.AddComponent<MultiplayerSessionLine>();
            line.host = Text("Host", list.firstLine, "", 1f);
            line.map = Text("Map", list.firstLine, "", 1f);
            line.gameType = Text("GameType", list.firstLine, "", 1f);
            line.playerCount = Text("Players", list.firstLine, "", 1f);
            line.maxShipsCount = Text("Ships", list.firstLine, "", 1f);
            line.maxShipType = Text("MaxShipType", list.firstLine, "", 1f);
            list.nextLine = Node("NextLine", list.gameObject, true, 0.9f);
            // Both scroll buttons are wired with an empty function name and are stored for the
            // list screen's own use.
            list.buttonScrollUp = Button("ScrollUp", list.gameObject, list, string.Empty);
            list.buttonScrollDown = Button("ScrollDown", list.gameObject, list, string.Empty);
            list.infoNoSession = Text("InfoNoSession", list.gameObject, "No session found.").gameObject;
            list.buttonSearchAgain = Button("SearchAgain", list.gameObject, list, "OnSearchAgain");
            Button("Back", list.gameObject, list, "OnBack");

            var lobby = Node("LobbyScreen", menu, false).AddComponent<MultiplayerLaunchSessionScreen>();
            lobby.session = session;
            session.launchSessionScreen = lobby.gameObject;
            // The four parallel arrays have lobbyRows entries each. Row i's team buttons pass i as
            // their parameter, so TeamB3 sends OnClickTeamB with 3.
            lobby.playersTexts = new TextMesh[lobbyRows];
            lobby.playersShipsTexts = new TextMesh[lobbyRows];
            lobby.playersTeamAButtons = new GameObject[lobbyRows];
            lobby.playersTeamBButtons = new GameObject[lobbyRows];
            for (var i = 0; i < lobbyRows; i++) {
                lobby.playersTexts[i] = Text("Player" + i, lobby.gameObject);
                lobby.playersShipsTexts[i] = Text("PlayerShips" + i, lobby.gameObject);
                lobby.playersTeamAButtons[i] = Widget<MUI_Button>(Node("TeamA" + i, lobby.gameObject), lobby, "OnClickTeamA", i, true).gameObject;
                lobby.playersTeamBButtons[i] = Widget<MUI_Button>(Node("TeamB" + i, lobby.gameObject), lobby, "OnClickTeamB", i, true).gameObject;
            }
            lobby.selectShipsButton = Button("SelectShips", lobby.gameObject, lobby, "OnSelectShips");
            lobby.startButton = Button("Start", lobby.gameObject, lobby, "OnStart");
            // The ready control is a CloudSave_Checkbox, so Show prints it with [x] or [ ].
            lobby.readyCheckbox = Widget<CloudSave_Checkbox>(Node("Ready", lobby.gameObject), lobby, "OnReady");
            Button("Back", lobby.gameObject, lobby, "OnBack");

            var quick = Node("QuickStartScreen", menu, false).AddComponent<MultiplayerQuickStartScreen>();
            quick.session = session;
            session.quickStartScreen = quick.gameObject;
            quick.selectedShipButton = Button("SelectedShip", quick.gameObject, quick, "OnSelectShip");
            // The ship name text is a child of the SelectedShip button node.
            quick.selectedShipName = Text("SelectedShipName", quick.selectedShipButton);
            quick.playersCntValue = Arrows(quick, "Players", "OnScrollPlayersCount", out quick.playersCntPrev, out quick.playersCntNext);
            quick.gameTypeValue = Arrows(quick, "GameType", "OnScrollGameType", out quick.gameTypePrev, out quick.gameTypeNext);
            quick.lanOnlyCheckbox = Widget<CloudSave_Checkbox>(Node("LanOnly", quick.gameObject), quick, "OnSwitchLanOnlyGame");
            // The name input is a bare MUI_InputText, whose text the type command sets directly.
            quick.playerNameInput = Node("PlayerName", quick.gameObject).AddComponent<MUI_InputText>();
            Button("Start", quick.gameObject, quick, "OnStartGame");
            Button("CargoShop", quick.gameObject, quick, "OnSelectCargoShop");
            Button("Back", quick.gameObject, quick, "OnBack");

            var wait = Node("WaitForStartScreen", menu, false).AddComponent<MultiplayerWaitForStartScreen>();
            wait.session = session;
            session.waitForStartScreen = wait.gameObject;
            wait.textSession = Text("SessionText", wait.gameObject);
            wait.textTips = Text("Tips", wait.gameObject);
            wait.sessionsButtonsTexts = new TextMesh[otherSessionButtons];
            for (var i = 0; i < otherSessionButtons; i++)
                wait.sessionsButtonsTexts[i] = Text("OtherSessionText" + i, Button("OtherSession" + i, wait.gameObject, wait, "OnJoinOtherSession"));
            Button("Back", wait.gameObject, wait, "OnBack");

            var select = Node("SelectShipsScreen", menu, false).AddComponent<MultiplayerSelectShipsScreen>();
            select.session = session;
            // The select screen holds a reference to the quick start screen as well as to the
            // session.
            select.quickStartScreen = quick;
            session.selectShipsScreen = select.gameObject;
            select.shipsTexts = new TextMesh[shipLines];
            for (var i = 0; i < shipLines; i++)
                select.shipsTexts[i] = Text("ShipText" + i, Widget<MUI_Button>(Node("Ship" + i, select.gameObject), select, "OnClickShip", i, true).gameObject);
            Button("Back", select.gameObject, select, "OnBack");

            // The cargo shop is outside these scripts: a blank screen.
            session.cargoShopScreen = Node("CargoShopScreen", menu, false);

            // The message window starts inactive; its OK button sends OnCloseMessage to the
            // session.
            session.messageWindow = Node("MessageWindow", menu, false);
            session.messageText = Text("MessageText", session.messageWindow);
            Button("OK", session.messageWindow, session, "OnCloseMessage");
        }
    }
}
