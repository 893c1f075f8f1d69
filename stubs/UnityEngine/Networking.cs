// Stand-in for Unity's UNet (UnityEngine.Networking), plain: no transport. StartHost runs the hooks
// in the order UNet calls them for a host (OnStartServer, then OnClientConnect, whose base readies
// the host's own client and adds its player: OnServerAddPlayer, whose base spawns playerPrefab as
// the local player). StartClient connects nobody, as towards an address where no UNet server
// answers. The Stop* calls run their hooks. A [Command] or [ClientRpc] is a plain call, so on the
// host a Command runs on the host and a ClientRpc on the host's own client. The matchmaker answers
// that no relay is here.
using System;
using System.Collections.Generic;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking
{
    public enum QosType { Reliable, Unreliable, UnreliableSequenced, ReliableSequenced, AllCostDelivery }

    [AttributeUsage(AttributeTargets.Method)] public sealed class CommandAttribute : Attribute { public int channel; }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ClientRpcAttribute : Attribute { public int channel; }

    public struct NetworkInstanceId
    {
        public uint Value { get; }
        public NetworkInstanceId(uint value) { Value = value; }
    }

    public class NetworkConnection
    {
        public int connectionId;
        public readonly List<PlayerController> playerControllers = new List<PlayerController>();
    }

    public class PlayerController
    {
        public short playerControllerId;
        public GameObject gameObject;
    }

    public class NetworkIdentity : Behaviour
    {
        public NetworkInstanceId netId { get; internal set; }
        public bool isServer { get; internal set; }
        public bool isLocalPlayer { get; internal set; }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        NetworkIdentity Identity { get { return GetComponent<NetworkIdentity>(); } }
        public bool isServer { get { return Identity != null && Identity.isServer; } }
        public bool isLocalPlayer { get { return Identity != null && Identity.isLocalPlayer; } }
        public NetworkInstanceId netId { get { return Identity == null ? default(NetworkInstanceId) : Identity.netId; } }
    }

    public static class NetworkServer
    {
        public static void Destroy(GameObject obj) { Object.Destroy(obj); }
    }

    public class NetworkManager : MonoBehaviour
    {
        public GameObject playerPrefab;
        public List<QosType> channels = new List<QosType>();
        public uint matchSize = 4;
        public List<MatchInfoSnapshot> matches = new List<MatchInfoSnapshot>();
        public MatchInfo matchInfo;
        public string networkAddress = "localhost";

        static uint nextNetId = 1;
        bool server, client, clientReady;
        NetworkConnection hostConnection;

        public int numPlayers { get; private set; }
        public bool isNetworkActive { get { return server || client; } }

        public void StartHost()
        {
            if (server || client) return;
            server = client = true;
            OnStartServer();
            hostConnection = new NetworkConnection();
            OnClientConnect(hostConnection);
        }

        /// <summary>
        /// No hook runs here, and isNetworkActive stays true until StopClient; UNet calls
        /// OnClientDisconnect once a connection attempt fails.
        /// </summary>
        public void StartClient() { client = true; }
        public void StartMatchMaker() { }

        public void StopHost()
        {
            if (!server) return;
            OnStopHost();
            StopServer();
            StopClient();
        }

        public void StopServer()
        {
            if (!server) return;
            OnStopServer();
            server = false;
            if (hostConnection != null)
                foreach (PlayerController player in hostConnection.playerControllers.ToArray()) OnServerRemovePlayer(hostConnection, player);
            hostConnection = null;
        }

        public void StopClient()
        {
            client = clientReady = false;
        }

        public void GetMatches(string name, NetworkMatch.DataResponseDelegate<List<MatchInfoSnapshot>> callback)
        {
            callback(false, "No relay server is here", null);
        }

        public void JoinMatch(NetworkID netId, string password, NetworkMatch.DataResponseDelegate<MatchInfo> callback)
        {
            callback(false, "No relay server is here", null);
        }

        public virtual void OnStartServer() { }
        public virtual void OnStopServer() { }
        public virtual void OnStopHost() { }
        public virtual void OnClientSceneChanged(NetworkConnection conn) { }
        public virtual void OnServerDisconnect(NetworkConnection conn) { }
        public virtual void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo) { }
        public virtual void OnMatchList(bool success, string extendedInfo, List<MatchInfoSnapshot> matchList)
        {
            if (success) matches = matchList;
        }

        public virtual void OnClientConnect(NetworkConnection conn)
        {
            if (clientReady) return;
            clientReady = true;
            // Here the host's player is added unconditionally; Unity's base OnClientConnect adds
            // it only when autoCreatePlayer is set.
            if (server && conn == hostConnection) OnServerAddPlayer(conn, 0);
        }

        public virtual void OnClientDisconnect(NetworkConnection conn) { StopClient(); }

        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            GameObject player = Instantiate(playerPrefab);
            // A prefab without a NetworkIdentity gets one added here, and a null playerPrefab is
            // not checked; Unity logs an error in either case and adds no player.
            NetworkIdentity identity = player.GetComponent<NetworkIdentity>() ?? player.AddComponent<NetworkIdentity>();
            identity.netId = new NetworkInstanceId(nextNetId++);
            identity.isServer = true;
            identity.isLocalPlayer = conn == hostConnection;
            conn.playerControllers.Add(new PlayerController { playerControllerId = playerControllerId, gameObject = player });
            numPlayers++;
        }

        public virtual void OnServerRemovePlayer(NetworkConnection conn, PlayerController player)
        {
            conn.playerControllers.Remove(player);
            if (player.gameObject != null) NetworkServer.Destroy(player.gameObject);
            numPlayers--;
        }
    }
}

namespace UnityEngine.Networking.Types
{
    public enum NetworkID : ulong { Invalid = ulong.MaxValue }
}

namespace UnityEngine.Networking.Match
{
    public class MatchInfo
    {
        public string address;
        public NetworkID networkId;
    }

    public class MatchInfoSnapshot
    {
        public string name;
        public NetworkID networkId;
        public int currentSize, maxSize;
    }

    public class NetworkMatch
    {
        public delegate void DataResponseDelegate<T>(bool success, string extendedInfo, T responseData);
    }
}
