// Plain stand-in for UNet and Unity's matchmaking service: all the phones live in this one process, and the
// matchmaker is one in-process list of matches.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;

namespace UnityEngine.Networking
{
    public class NetworkWriter { }

    public class NetworkReader { }

    public class NetworkBehaviour : MonoBehaviour
    {
        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) => false;
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }
    }

    // One object for both ends: host is the phone that serves it, players what that phone gave it.
    public class NetworkConnection
    {
        public NetworkManager host;
        public readonly List<GameObject> players = new List<GameObject>();
    }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;
        public NetworkMatch matchMaker;
        public MatchInfo matchInfo;
        public List<MatchInfoSnapshot> matches = new List<MatchInfoSnapshot>();
        public string matchName = "default";
        public uint matchSize = 4;
        public NetworkConnection connection;
        internal bool hosting;

        void Awake()
        {
            singleton = this;
        }

        public void StartMatchMaker()
        {
            matchMaker = new NetworkMatch();
        }

        public void StartHost(MatchInfo info)
        {
            hosting = true;
            NetworkMatch.Find(info).host = this;
            Connect(info, this);
        }

        public void StartClient(MatchInfo info)
        {
            Connect(info, NetworkMatch.Find(info).host);
        }

        void Connect(MatchInfo info, NetworkManager host)
        {
            matchInfo = info;
            connection = new NetworkConnection { host = host };
            OnClientConnect(connection);
        }

        /// <summary>
        /// UNet's default OnServerAddPlayer spawns the player prefab; here it does nothing.
        /// </summary>
        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId) { }
        public virtual void OnClientConnect(NetworkConnection conn) { }
    }

    public static class NetworkClient
    {
        public static bool active => NetworkManager.singleton?.connection != null;
    }

    public static class NetworkServer
    {
        public static bool active => NetworkManager.singleton?.hosting == true;
        /// <summary>
        /// Opens nothing and ignores both arguments, whereas UNet's Listen starts listening on the
        /// port.
        /// </summary>
        public static bool Listen(MatchInfo matchInfo, int listenPort) => true;

        /// <summary>
        /// Only records the player on the connection; UNet also spawns the object on clients.
        /// </summary>
        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            conn.players.Add(player);
            return true;
        }
    }

    public static class ClientScene
    {
        public static bool AddPlayer(NetworkConnection readyConn, short playerControllerId)
        {
            // Runs the host's OnServerAddPlayer at once, inside this call. In UNet the client
            // sends a message, and the server handles it later.
            readyConn.host.OnServerAddPlayer(readyConn, playerControllerId);
            return true;
        }
    }
}

namespace UnityEngine.Networking.Match
{
    public delegate void DataResponseDelegate<T>(bool success, string extendedInfo, T responseData);

    public class MatchInfo
    {
        public ulong networkId;
    }

    public class MatchInfoSnapshot
    {
        public ulong networkId;
    }

    public class NetworkMatch
    {
        internal class Room
        {
            public ulong id;
            public string name, password;
            public int size, members = 1, domain;
            public bool advertise;
            public NetworkManager host;
        }

        internal static readonly List<Room> rooms = new List<Room>();

        /// <summary>
        /// Calls back before returning, as ListMatches and JoinMatch also do; Unity's matchmaker
        /// answers through web requests in a later frame.
        /// </summary>
        public void CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword, string publicClientAddress, string privateClientAddress, int eloScoreForMatch, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            var room = new Room { id = (ulong)rooms.Count + 1, name = matchName, size = (int)matchSize, advertise = matchAdvertise, password = matchPassword, domain = requestDomain };
            rooms.Add(room);
            callback(true, "", new MatchInfo { networkId = room.id });
        }

        public void ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, bool filterOutPrivateMatchesFromResults, int eloScoreTarget, int requestDomain, DataResponseDelegate<List<MatchInfoSnapshot>> callback)
        {
            var found = rooms.Where(r => r.advertise && r.domain == requestDomain && r.name.Contains(matchNameFilter) && !(filterOutPrivateMatchesFromResults && r.password != ""));
            callback(true, "", found.Skip(startPageNumber * resultPageSize).Take(resultPageSize).Select(r => new MatchInfoSnapshot { networkId = r.id }).ToList());
        }

        public void JoinMatch(ulong netId, string matchPassword, string publicClientAddress, string privateClientAddress, int eloScoreForClient, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            var room = rooms.FirstOrDefault(r => r.id == netId && r.domain == requestDomain);
            string error = room == null ? "No such match" : room.members >= room.size ? "Match is full" : room.password != matchPassword ? "Wrong password" : null;
            if (error != null)
            {
                callback(false, error, null);
                return;
            }
            room.members++;
            callback(true, "", new MatchInfo { networkId = netId });
        }

        internal static Room Find(MatchInfo info) => rooms.First(r => r.id == info.networkId);
    }
}
