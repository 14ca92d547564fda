// Stand-in for the HomeNet networking library: an in-process network with no sockets. It keeps the
// hosted sessions, lists them on the matchmaking (master server) list or the LAN list, and plays the
// other machines too: their sessions are made with the same calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HomeNet
{
    public enum NetRole { Server, Player }

    public class NetSessionInfo
    {
        public string hostAddress;
        public string[] customParams;
        public int playersCount;
        public int maxPlayersCount;
    }

    public static class MatchmakingService
    {
        // Sessions registered on the master server that still take new players.
        public static List<NetSessionInfo> GetMasterList()
        {
            return GameSession.List(true);
        }

        // Sessions hosted on the LAN only that still take new players.
        public static List<NetSessionInfo> GetLanList()
        {
            return GameSession.List(false);
        }
    }

    /// <summary>
    /// One machine's end of a session: the server's or a player's. The session carries one data
    /// string per player number and a started flag; every change raises Changed on each end.
    /// </summary>
    public class GameSession
    {
        class Hosted
        {
            public NetSessionInfo info;
            public bool onMaster, started;
            public int nextPlayerNum = 1;
            public readonly List<GameSession> ends = new List<GameSession>();
            public readonly SortedDictionary<int, string> data = new SortedDictionary<int, string>();
        }

        static readonly List<Hosted> hosted = new List<Hosted>();
        static int nextAddress = 1;
        Hosted session;

        public NetRole Role { get; private set; }
        public int LocalPlayerNum { get; private set; }
        public event Action Changed;
        public event Action<SessionDestroyCause> Destroyed;

        public NetSessionInfo Info { get { return session?.info; } }
        public bool Started { get { return session != null && session.started; } }
        public int[] Players { get { return session == null ? new int[0] : session.data.Keys.ToArray(); } }

        internal static List<NetSessionInfo> List(bool onMaster)
        {
            return hosted.Where(h => h.onMaster == onMaster && !h.started)
                .Select(h => new NetSessionInfo { hostAddress = h.info.hostAddress, customParams = h.info.customParams,
                    playersCount = h.info.playersCount, maxPlayersCount = h.info.maxPlayersCount })
                .ToList();
        }

        public static GameSession HostSession(string[] customParams, int maxPlayers, bool registerOnMaster)
        {
            var h = new Hosted { onMaster = registerOnMaster, info = new NetSessionInfo {
                hostAddress = "session-" + nextAddress++, customParams = customParams, maxPlayersCount = maxPlayers } };
            hosted.Add(h);
            return Enter(h, NetRole.Server);
        }

        /// <summary>
        /// Returns null, with the reason in refusal, when the session is gone, started or full.
        /// </summary>
        public static GameSession JoinSession(NetSessionInfo info, out SessionDestroyCause refusal)
        {
            var h = hosted.Find(s => s.info.hostAddress == info.hostAddress);
            refusal = h == null ? SessionDestroyCause.JoinSessionFailedTimeout
                : h.started ? SessionDestroyCause.JoinSessionFailedNewPlayersDisabled
                : SessionDestroyCause.JoinSessionFailedMaxPlayersInSession;
            if (h == null || h.started || h.ends.Count >= h.info.maxPlayersCount)
                return null;
            return Enter(h, NetRole.Player);
        }

        static GameSession Enter(Hosted h, NetRole role)
        {
            var end = new GameSession { session = h, Role = role, LocalPlayerNum = h.nextPlayerNum++ };
            h.ends.Add(end);
            h.data[end.LocalPlayerNum] = string.Empty;
            h.info.playersCount = h.ends.Count;
            Notify(h);
            return end;
        }

        public string GetPlayerData(int playerNum)
        {
            string value;
            return session != null && session.data.TryGetValue(playerNum, out value) ? value : string.Empty;
        }

        // A player sets its own data; the server any player's.
        public void SetPlayerData(int playerNum, string value)
        {
            if (session == null || !session.data.ContainsKey(playerNum) || (Role != NetRole.Server && playerNum != LocalPlayerNum))
                return;
            session.data[playerNum] = value;
            Notify(session);
        }

        // The server takes no new players from now on and marks the session started.
        public void StartSession()
        {
            if (session == null || Role != NetRole.Server)
                return;
            session.started = true;
            Notify(session);
        }

        // Leaves the session; the server's leaving ends it for every player.
        public void Destroy()
        {
            var h = session;
            if (h == null)
                return;
            session = null;
            h.ends.Remove(this);
            h.data.Remove(LocalPlayerNum);
            h.info.playersCount = h.ends.Count;
            if (Role != NetRole.Server) {
                Notify(h);
                return;
            }
            hosted.Remove(h);
            foreach (var end in h.ends.ToList()) {
                end.session = null;
                end.Destroyed?.Invoke(SessionDestroyCause.ServerDisconnected);
            }
        }

        static void Notify(Hosted h)
        {
            foreach (var end in h.ends.ToList())
                end.Changed?.Invoke();
        }
    }
}
