/*
 * Runs a script of text commands against the game inside EngineHost. Each line is split on spaces
 * and dispatched by its first word, and commands move time forward by running frames or waiting.
 * Widgets are looked up by name among the active EngineHost.objects, pressed through SendMessage
 * and MUI_Input, and printed by Show. Other machines are mimicked by extra GameSession ends kept
 * in remotes, each writing its own player's MultiplayerPlayer data string. Ads commands call
 * GameAdsController, and the close command closes whatever the ad networks have shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HomeNet;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The player's input and the other machines' part, one command a line (see the README).
    /// A widget is named by its object's name, "Name#2" for the second active one of that name.
    /// </summary>
    public static class Commands
    {
        // The other machines' ends of their sessions, by player name.
        public static readonly Dictionary<string, GameSession> remotes = new Dictionary<string, GameSession>();

        // False ends the program.
        public static bool Execute(string line)
        {
            // RemoveEmptyEntries treats a run of spaces as one separator and turns a blank line
            // into zero words, so the next check skips blank lines.
            var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return true;
            // A missing argument throws IndexOutOfRangeException and a bad number throws
            // FormatException. Both come from the words[n] and Parse calls, and Execute does not
            // catch them.
            switch (words[0]) {
            case "quit":
                return false;
            case "wait":
                EngineHost.Wait(float.Parse(words[1]));
                break;
            case "show":
                Show();
                break;
            case "tap":
                Hold(words[1], 0);
                break;
            case "hold":
                Hold(words[1], float.Parse(words[2]));
                break;
            case "drag":
                // The drag is vertical only. For example, "drag -3 10" keeps vDrag at (0,-3) for
                // ten frames, then clears the flag and the vector so later frames see no drag.
                MUI_Input.drag = true;
                MUI_Input.vDrag = new Vector2(0, float.Parse(words[1]));
                for (var i = int.Parse(words[2]); i > 0; i--)
                    EngineHost.RunFrame(EngineHost.frameTime);
                MUI_Input.drag = false;
                MUI_Input.vDrag = new Vector2();
                break;
            case "type":
                // The remaining words are joined back with single spaces and written straight into
                // the input; one frame then runs so components see the new text.
                Find(words[1]).GetComponent<MUI_InputText>().text = string.Join(" ", words.Skip(2));
                EngineHost.RunFrame(EngineHost.frameTime);
                break;
            case "remote-host":
                RemoteHost(words);
                break;
            case "remote-join":
                RemoteJoin(words[1], words.Skip(2).ToArray());
                break;
            case "remote-ready":
                // This flips the readiness rather than setting it, so giving the command twice
                // restores the first state.
                ChangeRemotePlayer(words[1], p => p.isReady = !p.isReady);
                break;
            case "remote-team":
                // Any team word other than B gives TeamA.
                ChangeRemotePlayer(words[1], p => p.team = words[2] == "B" ? MultiplayerTeam.TeamB : MultiplayerTeam.TeamA);
                break;
            case "remote-leave":
                // An unknown name throws KeyNotFoundException before anything is removed.
                remotes[words[1]].Destroy();
                remotes.Remove(words[1]);
                break;
            case "ads":
                // The second ads argument is optional and becomes an empty string when absent.
                Ads(words[1], words.Length > 2 ? words[2] : string.Empty);
                break;
            case "config":
                // The whole file is read and its text is handed over as if it had just been
                // downloaded.
                GameConfig.OnConfigDownloaded(File.ReadAllText(words[1]));
                break;
            default:
                throw new ArgumentException("unknown command " + words[0]);
            }
            return true;
        }

        public static GameObject Find(string name)
        {
            // With no '#' the first match is taken. "Ok#2" parses 2 from after the last '#' and
            // searches for "Ok", so a name containing '#' keeps everything before its last '#'.
            var nth = 1;
            if (name.Contains('#')) {
                nth = int.Parse(name.Substring(name.LastIndexOf('#') + 1));
                name = name.Substring(0, name.LastIndexOf('#'));
            }
            // Matches follow EngineHost.objects order among active objects. An nth of 0 or less
            // still gives the first match, because Skip with a negative count skips nothing.
            var found = EngineHost.objects.Where(go => go.name == name && go.activeInHierarchy).Skip(nth - 1).FirstOrDefault();
            if (found == null)
                throw new ArgumentException("no active object " + name);
            return found;
        }

        // Presses the widget, holds it for the seconds (a tap: one frame), then releases it on
        // the widget, unless the pressed object was taken away meanwhile.
        static void Hold(string name, float seconds)
        {
            // The wait is at least one frame time, so a tap of 0 seconds still runs a frame
            // between Down and Up.
            Find(name).SendMessage("Down", SendMessageOptions.DontRequireReceiver);
            EngineHost.Wait(Math.Max(seconds, EngineHost.frameTime));
            var pressed = MUI_Input.MUIObject;
            // MUIObject is cleared before Up and Tap are sent, so their handlers already see no
            // pressed object.
            MUI_Input.MUIObject = null;
            // Unity's bool conversion also treats a destroyed object as absent here.
            if (pressed) {
                pressed.SendMessage("Up", SendMessageOptions.DontRequireReceiver);
                pressed.SendMessage("Tap", SendMessageOptions.DontRequireReceiver);
            }
            // One more frame lets the game act on the Tap before the next command runs.
            EngineHost.RunFrame(EngineHost.frameTime);
        }

        static void Show()
        {
            // Objects print in EngineHost.objects order. One object can give up to three lines:
            // one as text, one as input and one as button.
            foreach (var go in EngineHost.objects.Where(go => go.activeInHierarchy)) {
                var text = go.GetComponent<TextMesh>();
                var input = go.GetComponent<MUI_InputText>();
                var button = go.GetComponent<MUI_Button>();
                var checkbox = go.GetComponent<CloudSave_Checkbox>();
                // Continuation lines of a multi-line text are indented under the value.
                if (text != null)
                    Console.WriteLine("  " + go.name + ": " + text.text.Replace("\n", "\n      "));
                if (input)
                    Console.WriteLine("  " + go.name + " (input): " + input.text);
                if (button)
                    Console.WriteLine("  [" + go.name + "]" + (checkbox ? (checkbox.isChecked ? " [x]" : " [ ]") : "") + (button.buttonEnabled ? "" : " (disabled)"));
            }
            // The sea's global shader values are printed only in the main menu scene.
            if (Application.loadedLevelName != LoadingLevel.levelMainMenu)
                return;
            Console.WriteLine("  sea: " + string.Join(", ", new[] { "_ColorSun", "_ColorSky", "_ColorSkySun", "_ColorWater", "_ColorFog", "_ColorFogSun" }
                .Select(name => name + " " + Shader.GetGlobalColor(name))));
            Console.WriteLine("  sea: " + string.Join(", ", new[] { "_FogStart", "_FogLength", "_FogHeight" }
                .Select(name => name + " " + Shader.GetGlobalFloat(name))) + ", _SunDir " + Shader.GetGlobalVector("_SunDir"));
        }

        // remote-host NAME [MAP PLAYERS SHIPS SHIPTYPE PvP|PvE [lan]]: without the settings, the
        // session has no settings in its customParams.
        static void RemoteHost(string[] words)
        {
            // Seven words give the settings. For example, "remote-host Ann 1 4 3 Brig PvP" gives
            // customParams ["Ann", "1,4,3,N,0"], where N is Brig's eShipType value and 0 is
            // eMultiGameTypePvP. The max player count is then 4, and 2 without settings.
            var settings = words.Length >= 7;
            var customParams = !settings ? new[] { words[1] } : new[] { words[1], string.Join(",", words[2], words[3], words[4],
                (int)Enum.Parse<eShipType>(words[5]), (int)Enum.Parse<eMultiGameType>("eMultiGameType" + words[6])) };
            // The last argument is true unless an eighth word, "lan", is given.
            var session = GameSession.HostSession(customParams, settings ? int.Parse(words[3]) : 2, words.Length < 8 || words[7] != "lan");
            // With settings, the remote player selects one ship of SHIPTYPE; without settings, it
            // selects none.
            Announce(words[1], session, settings ? new[] { words[5] } : new string[0]);
        }

        static void RemoteJoin(string name, string[] shipTypes)
        {
            SessionDestroyCause refusal;
            // This joins the session held by MultiplayerGame.instance, so a local game must
            // already exist. On refusal, only a log line is written and remotes is left unchanged.
            var session = GameSession.JoinSession(MultiplayerGame.instance.netSession.Info, out refusal);
            if (session == null)
                Debug.Log("remote " + name + " refused: " + refusal);
            else
                Announce(name, session, shipTypes);
        }

        // The other machine's game announces its player, as MultiplayerGame does.
        static void Announce(string name, GameSession session, string[] shipTypes)
        {
            // The team is chosen from the players already written in the session, before this
            // player's own data exists.
            var player = new MultiplayerPlayer { networkNum = session.LocalPlayerNum, name = name, team = MultiplayerGame.GetTeamForNewPlayer(MultiplayerGame.ReadPlayers(session)) };
            for (var i = 0; i < shipTypes.Length; i++)
                player.selectedShips.Add(new MultiplayerShipInfo { type = Enum.Parse<eShipType>(shipTypes[i]), localIndex = i, uid = i + 1 });
            session.SetPlayerData(session.LocalPlayerNum, player.GetDataString());
            // The remote-ready, remote-team and remote-leave commands find this session by the
            // name stored here.
            remotes[name] = session;
        }

        static void ChangeRemotePlayer(string name, Action<MultiplayerPlayer> change)
        {
            // The player this session last wrote is read back, changed, and written again as a
            // whole data string.
            var session = remotes[name];
            var player = MultiplayerPlayer.FromDataString(session.LocalPlayerNum, session.GetPlayerData(session.LocalPlayerNum));
            change(player);
            session.SetPlayerData(session.LocalPlayerNum, player.GetDataString());
        }

        static void Ads(string what, string argument)
        {
            // Each branch logs the controller's result where one is returned; fill and no-fill
            // only set Reign.InterstitialAd.noFill.
            if (what == "fullscreen")
                Debug.Log("ShowFullScreen -> " + GameAdsController.ShowFullScreen(argument == "multi"));
            else if (what == "trip")
                Debug.Log("ShowTripFullScreen -> " + GameAdsController.ShowTripFullScreen());
            else if (what == "reward")
                Debug.Log("ShowRewardVideoAd -> " + GameAdsController.ShowRewardVideoAd(new RewardCallback(), argument));
            else if (what == "banner-off")
                GameAdsController.OnEnterBannerOff();
            else if (what == "banner-on")
                GameAdsController.OnLeaveBannerOff();
            else if (what == "no-fill" || what == "fill")
                Reign.InterstitialAd.noFill = what == "no-fill";
            else if (what == "removed")
                GameAdsController.OnHasRemovedAds();
            else if (what == "close") {
                // Each network closes whatever it has shown, then one frame runs so the game can
                // react before the next command.
                Reign.InterstitialAd.CloseShown();
                AppLovin.CloseShown();
                AdinCube.CloseShown();
                EngineHost.RunFrame(EngineHost.frameTime);
            } else
                throw new ArgumentException("unknown ads command " + what);
        }

        /// <summary>
        /// This callback is passed to ShowRewardVideoAd. It logs the first argument it is called
        /// with and returns null.
        /// </summary>
        class RewardCallback : Boo.Lang.ICallable
        {
            public object Call(object[] args)
            {
                Debug.Log("Reward callback: " + args[0]);
                return null;
            }
        }
    }
}
