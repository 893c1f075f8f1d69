// Stand-in for the Oculus Platform SDK (Oculus.Platform). Requests complete on a following frame,
// when the frame pump runs the callbacks, never inside the call.
// - Entitlements: always refuses (the licence check stays in force).
// - Users: the logged-in user is the one the host set (PlatformStandIn.LoggedInUser); none is an error.
// - Leaderboards and Achievements: a small working replacement of the platform's server, in memory.
// - IAP (billing): the host's products; no purchases; a checkout ends unpaid with an error, unless a
//   test's own call (PlatformStandIn.PayNextCheckout) makes the next one pay.
// - Matchmaking, Rooms, Net (a game's server): plain. Enqueue2 succeeds and finds nobody; a found
//   match, incoming packets and peer changes come only from whoever plays the remote side, through
//   PlatformStandIn; sent packets are kept there for it to read.
using System;
using System.Collections.Generic;
using System.Linq;
using Oculus.Platform.Models;

namespace Oculus.Platform.Models
{
    public class Error
    {
        public int Code { get; internal set; }
        public string Message { get; internal set; }
    }

    public class User
    {
        public ulong ID;
        public string OculusID;
        public string ImageURL;
    }

    public class UserList : List<User> { }

    public class Room
    {
        public ulong ID;
        public User OwnerOptional;
        public UserList UsersOptional = new UserList();
    }

    public class LeaderboardEntry
    {
        public User User { get; internal set; }
        public long Score { get; internal set; }
        public byte[] ExtraData { get; internal set; }
    }
    public class LeaderboardEntryList : List<LeaderboardEntry> { }

    public class AchievementDefinition { public string Name { get; internal set; } }
    public class AchievementDefinitionList : List<AchievementDefinition> { }
    public class AchievementProgress
    {
        public string Name { get; internal set; }
        public bool IsUnlocked { get; internal set; }
    }
    public class AchievementProgressList : List<AchievementProgress> { }
    public class AchievementUpdate { }

    public class Product
    {
        public string Sku;
        public string Name;
        public string FormattedPrice;
    }
    public class ProductList : List<Product> { }
    public class Purchase { public string Sku { get; internal set; } }
    public class PurchaseList : List<Purchase> { }

    public class NetworkingPeer
    {
        public ulong ID { get; internal set; }
        public PeerConnectionState State { get; internal set; }
    }

    public class MatchmakingEnqueueResult { }
}

namespace Oculus.Platform
{
    public enum LeaderboardFilterType { None }
    public enum LeaderboardStartAt { Top, CenteredOnViewer }
    public enum SendPolicy { Unreliable, Reliable }
    public enum PeerConnectionState { Unknown, Connected, Timeout, Closed }

    public class Message
    {
        internal Error error;
        public delegate void Callback(Message message);
        public bool IsError { get { return error != null; } }
        public Error GetError() { return error; }
    }

    public class Message<T> : Message
    {
        public new delegate void Callback(Message<T> message);
        public T Data { get; internal set; }
        public ProductList GetProductList() { return Data as ProductList; }
        public Purchase GetPurchase() { return Data as Purchase; }
    }

    public class Request
    {
        internal Message.Callback callback;
        public Request OnComplete(Message.Callback callback)
        {
            this.callback = callback;
            return this;
        }
    }

    public class Request<T> : Request
    {
        internal Message<T>.Callback typed;
        public Request<T> OnComplete(Message<T>.Callback callback)
        {
            typed = callback;
            return this;
        }
    }

    /// <summary>The SDK's callback pump: run once a frame by the frame pump.</summary>
    internal static class Callbacks
    {
        static List<Action> queue = new List<Action>();

        internal static void Add(Action deliver) { queue.Add(deliver); }

        internal static void Run()
        {
            List<Action> due = queue;
            queue = new List<Action>();
            foreach (Action deliver in due) UnityEngine.StandIn.Guard(deliver);
        }

        internal static Message<T> Ok<T>(T data) { return new Message<T> { Data = data }; }
        internal static Message<T> Fail<T>(int code, string text) { return new Message<T> { error = new Error { Code = code, Message = text } }; }

        internal static Request<T> Ask<T>(Func<Message<T>> answer)
        {
            var request = new Request<T>();
            Add(() =>
            {
                Message<T> message = answer();
                if (request.typed != null) request.typed(message);
                else if (request.callback != null) request.callback(message);
            });
            return request;
        }

        internal static Request Ask(Func<Message> answer)
        {
            var request = new Request();
            Add(() =>
            {
                Message message = answer();
                if (request.callback != null) request.callback(message);
            });
            return request;
        }

        internal static Message<T> Signed<T>(Func<User, Message<T>> answer)
        {
            User user = PlatformStandIn.LoggedInUser;
            return user == null ? Fail<T>(1, "No user is logged in") : answer(user);
        }
    }

    /// <summary>The stand-in's own: what the platform's dashboard and servers hold, and the remote side.</summary>
    public static class PlatformStandIn
    {
        public static User LoggedInUser;
        public static List<Product> Products = new List<Product>();
        public static HashSet<string> AchievementDefinitions = new HashSet<string>();
        /// <summary>Packets the game sent to the current room, for the remote side to read.</summary>
        public static List<Packet> Sent = new List<Packet>();

        internal static Dictionary<string, List<LeaderboardEntry>> boards = new Dictionary<string, List<LeaderboardEntry>>();
        internal static HashSet<string> unlocked = new HashSet<string>();
        internal static Dictionary<ulong, Room> rooms = new Dictionary<ulong, Room>();
        internal static Queue<Packet> incoming = new Queue<Packet>();
        internal static Message<Room>.Callback matchFound;
        internal static Message<NetworkingPeer>.Callback peerConnect, peerState;
        internal static bool payNext;

        /// <summary>Writes another user's row on a leaderboard, as the server holds it.</summary>
        public static void AddEntry(string leaderboard, User user, long score, byte[] extraData)
        {
            Leaderboards.Write(leaderboard, user, score, extraData, true);
        }

        /// <summary>Only a test's own call: the next checkout is paid.</summary>
        public static void PayNextCheckout() { payNext = true; }

        public static void FindMatch(Room room)
        {
            rooms[room.ID] = room;
            Callbacks.Add(() => { if (matchFound != null) matchFound(Callbacks.Ok(room)); });
        }

        public static void ConnectPeer(ulong peerId) { PeerEvent(peerConnect, peerId, PeerConnectionState.Connected); }
        public static void ChangePeerState(ulong peerId, PeerConnectionState state) { PeerEvent(peerState, peerId, state); }

        static void PeerEvent(Message<NetworkingPeer>.Callback callback, ulong peerId, PeerConnectionState state)
        {
            var peer = new NetworkingPeer { ID = peerId, State = state };
            Callbacks.Add(() => { if (callback != null) callback(Callbacks.Ok(peer)); });
        }

        public static void ReceivePacket(ulong senderId, byte[] data, SendPolicy policy)
        {
            incoming.Enqueue(new Packet(senderId, data, policy));
        }
    }

    public class Packet
    {
        readonly byte[] data;
        internal Packet(ulong sender, byte[] data, SendPolicy policy)
        {
            SenderID = sender;
            this.data = (byte[])data.Clone();
            Policy = policy;
        }
        public ulong SenderID { get; }
        public SendPolicy Policy { get; }
        public ulong Size { get { return (ulong)data.Length; } }
        public ulong ReadBytes(byte[] destination)
        {
            Array.Copy(data, destination, Math.Min(data.Length, destination.Length));
            return Size;
        }
    }

    public static class Core
    {
        static bool initialized;
        public static bool IsInitialized() { return initialized; }
        /// <summary>
        /// Initialisation here is immediate and returns nothing, unlike the SDK's AsyncInitialize,
        /// which returns a request that completes later.
        /// </summary>
        public static void AsyncInitialize() { initialized = true; }
    }

    public static class Entitlements
    {
        public static Request IsUserEntitledToApplication()
        {
            return Callbacks.Ask(() => Callbacks.Fail<object>(1, "The user is not entitled to this application"));
        }
    }

    public static class Users
    {
        public static Request<User> GetLoggedInUser() { return Callbacks.Ask(() => Callbacks.Signed(u => Callbacks.Ok(u))); }
    }

    public static class Leaderboards
    {
        public static Request<LeaderboardEntryList> GetEntries(string leaderboardName, int limit, LeaderboardFilterType filter, LeaderboardStartAt startAt)
        {
            return Callbacks.Ask(() => Callbacks.Signed(user =>
            {
                List<LeaderboardEntry> rows;
                if (!PlatformStandIn.boards.TryGetValue(leaderboardName, out rows)) rows = new List<LeaderboardEntry>();
                int start = 0;
                if (startAt == LeaderboardStartAt.CenteredOnViewer)
                {
                    int mine = rows.FindIndex(e => e.User.ID == user.ID);
                    if (mine < 0) return Callbacks.Ok(new LeaderboardEntryList());
                    start = Math.Max(0, Math.Min(mine - (limit - 1) / 2, rows.Count - limit));
                }
                var list = new LeaderboardEntryList();
                list.AddRange(rows.Skip(start).Take(limit));
                return Callbacks.Ok(list);
            }));
        }

        /// <summary>The entry is kept when forced or higher than the user's last one.</summary>
        public static Request<bool> WriteEntry(string leaderboardName, long score, byte[] extraData = null, bool forceUpdate = false)
        {
            return Callbacks.Ask(() => Callbacks.Signed(user => Callbacks.Ok(Write(leaderboardName, user, score, extraData, forceUpdate))));
        }

        internal static bool Write(string board, User user, long score, byte[] extraData, bool force)
        {
            if (!PlatformStandIn.boards.TryGetValue(board, out List<LeaderboardEntry> rows))
                PlatformStandIn.boards[board] = rows = new List<LeaderboardEntry>();
            LeaderboardEntry old = rows.Find(e => e.User.ID == user.ID);
            if (old != null && !force && score <= old.Score) return false;
            rows.Remove(old);
            rows.Add(new LeaderboardEntry { User = user, Score = score, ExtraData = extraData ?? new byte[0] });
            rows.Sort((a, b) => b.Score.CompareTo(a.Score));
            return true;
        }
    }

    public static class Achievements
    {
        public static Request<AchievementDefinitionList> GetDefinitionsByName(string[] names)
        {
            return Callbacks.Ask(() =>
            {
                var list = new AchievementDefinitionList();
                foreach (string name in names)
                    if (PlatformStandIn.AchievementDefinitions.Contains(name)) list.Add(new AchievementDefinition { Name = name });
                return Callbacks.Ok(list);
            });
        }

        public static Request<AchievementProgressList> GetProgressByName(string[] names)
        {
            return Callbacks.Ask(() => Callbacks.Signed(user =>
            {
                var list = new AchievementProgressList();
                foreach (string name in names)
                    if (PlatformStandIn.AchievementDefinitions.Contains(name))
                        list.Add(new AchievementProgress { Name = name, IsUnlocked = PlatformStandIn.unlocked.Contains(user.ID + "/" + name) });
                return Callbacks.Ok(list);
            }));
        }

        public static Request<AchievementUpdate> Unlock(string name)
        {
            return Callbacks.Ask(() => Callbacks.Signed(user =>
            {
                if (!PlatformStandIn.AchievementDefinitions.Contains(name)) return Callbacks.Fail<AchievementUpdate>(2, "No achievement named " + name);
                PlatformStandIn.unlocked.Add(user.ID + "/" + name);
                return Callbacks.Ok(new AchievementUpdate());
            }));
        }
    }

    public static class IAP
    {
        public static Request<ProductList> GetProductsBySKU(string[] skus)
        {
            return Callbacks.Ask(() =>
            {
                var list = new ProductList();
                foreach (string sku in skus) list.AddRange(PlatformStandIn.Products.Where(p => p.Sku == sku));
                return Callbacks.Ok(list);
            });
        }

        public static Request<PurchaseList> GetViewerPurchases() { return Callbacks.Ask(() => Callbacks.Ok(new PurchaseList())); }

        public static Request ConsumePurchase(string sku) { return Callbacks.Ask(() => Callbacks.Ok(sku)); }

        /// <summary>Unpaid: the user cancels (code 1); an unknown product is another error (code 2).</summary>
        public static Request<Purchase> LaunchCheckoutFlow(string sku)
        {
            return Callbacks.Ask(() =>
            {
                if (!PlatformStandIn.Products.Any(p => p.Sku == sku)) return Callbacks.Fail<Purchase>(2, "Unknown product " + sku);
                if (!PlatformStandIn.payNext) return Callbacks.Fail<Purchase>(1, "The purchase was cancelled");
                PlatformStandIn.payNext = false;
                return Callbacks.Ok(new Purchase { Sku = sku });
            });
        }
    }

    public class MatchmakingOptions
    {
        /// <summary>
        /// The room size is ignored in this stub, so the option has no effect; in the SDK it sets
        /// the maximum number of users in a room the matchmaker creates.
        /// </summary>
        public void SetCreateRoomMaxUsers(uint value) { }
    }

    public static class Matchmaking
    {
        public static Request<MatchmakingEnqueueResult> Enqueue2(string pool, MatchmakingOptions matchmakingOptions)
        {
            return Callbacks.Ask(() => Callbacks.Ok(new MatchmakingEnqueueResult()));
        }

        public static Request Cancel() { return Callbacks.Ask(() => Callbacks.Ok(true)); }

        public static void SetMatchFoundNotificationCallback(Message<Room>.Callback callback) { PlatformStandIn.matchFound = callback; }

        public static Request<Room> JoinRoom(ulong roomID, bool subscribeToUpdates)
        {
            // subscribeToUpdates is ignored: this stub never sends room update notifications,
            // which the SDK delivers when subscribed.
            return Callbacks.Ask(() => PlatformStandIn.rooms.TryGetValue(roomID, out Room room)
                ? Callbacks.Ok(room) : Callbacks.Fail<Room>(3, "No room " + roomID));
        }
    }

    public static class Rooms
    {
        public static Request<Room> Leave(ulong roomID)
        {
            return Callbacks.Ask(() => PlatformStandIn.rooms.TryGetValue(roomID, out Room room)
                ? Callbacks.Ok(room) : Callbacks.Fail<Room>(3, "No room " + roomID));
        }
    }

    public static class Net
    {
        public static void SetPeerConnectRequestCallback(Message<NetworkingPeer>.Callback callback) { PlatformStandIn.peerConnect = callback; }
        public static void SetConnectionStateChangedCallback(Message<NetworkingPeer>.Callback callback) { PlatformStandIn.peerState = callback; }
        /// <summary>
        /// Does nothing in this stub; in the SDK it accepts connection requests from the current
        /// room's users.
        /// </summary>
        public static void AcceptForCurrentRoom() { }

        public static bool SendPacketToCurrentRoom(byte[] bytes, SendPolicy policy)
        {
            User me = PlatformStandIn.LoggedInUser;
            PlatformStandIn.Sent.Add(new Packet(me == null ? 0 : me.ID, bytes, policy));
            return true;
        }

        public static Packet ReadPacket() { return PlatformStandIn.incoming.Count > 0 ? PlatformStandIn.incoming.Dequeue() : null; }
    }
}
