/*
 * Wraps Oculus Platform entitlement, matchmaking, peer networking and packet I/O in a component
 * that survives scene loads, and reports results through C# events. Start registers the platform
 * callbacks and starts an entitlement check. That check chains into fetching the logged-in user,
 * whose Oculus ID is stored for later owner checks. StartOculusMatchMaking enqueues the player; a
 * match-found notification then joins the room, stores RoomID, assigns a player number and fires
 * onGameFound. Update drains incoming packets every frame into onMessageRecieve, and SendData and
 * LeaveGame act on the current room.
 */
using UnityEngine;


//NORMAL_POOL or HERO_RATING



public class OculusPlatformListener : MonoBehaviour {


    /// <summary>
    /// Событие вызывается когда данные поступают из сети
    /// </summary>
    public event MessageGet onMessageRecieve;

    /// <summary>
    /// Событие вызывается когда подключается другой игрок
    /// </summary>
    public event PeersActivityHandler onPeerConnected;


    /// <summary>
    /// Событие вызывается когда кто то выходит из комнаты
    /// </summary>
    public event PlayerActivityHandler onPlayerDisconnected;
    /// <summary>
    /// Событие вызывается когда найдена игра
    /// </summary>
    public event PlayerActivityHandler onGameFound;
    /// <summary>
    /// Событие вызывается когда соединение с другим игроком закрыто
    /// </summary>
    public event PeersActivityHandler onPeerDisconnected;

    /// <summary>
    /// Stays null until GetLoggedInUserCallback succeeds; OculusName and the room owner comparison
    /// both read it.
    /// </summary>
    string myOculusID;
    /// <summary>
    /// Set only by a successful room join and read by Disconnect and LeaveGame; it stays zero
    /// before any join.
    /// </summary>
    ulong RoomID;

    #region delegates
    public delegate void PeersActivityHandler(string userID);
    public delegate void MessageGet(bool isRel, string userID, byte[] data);
    /// <summary>
    /// userNum is 1 for the room owner and 2 for anyone else; Disconnect passes 0.
    /// </summary>
    public delegate void PlayerActivityHandler(int userNum);

    #endregion


    #region PublicData
    public string OculusName
    {
        get
        {
            return myOculusID;
        }
    }
    #endregion




    #region LifeCicle

    void Awake () {
        // Keeps this object and the platform callbacks bound to its methods alive across scene
        // changes.
        DontDestroyOnLoad(this.gameObject);
    }


    void Disconnect()
    {
        Oculus.Platform.Rooms.Leave(RoomID);

        if(onPlayerDisconnected!=null)
            onPlayerDisconnected(0);
    }


    /// <summary>
    /// Поиск игры в пуле pool_name
    /// </summary>
    public void StartOculusMatchMaking(int usersCount ,string pool_name)
    {

        Debug.Log("Oculus startMatchmaking with poolName: " + pool_name);
        Oculus.Platform.MatchmakingOptions queueOptions = new Oculus.Platform.MatchmakingOptions();
        // The requested player count becomes the maximum size of any room that matchmaking
        // creates.
        queueOptions.SetCreateRoomMaxUsers((uint)usersCount);
        // The enqueue result is only logged; a found match arrives later through the notification
        // registered in Start.
        Oculus.Platform.Matchmaking.Enqueue2(pool_name, queueOptions).OnComplete(MatchmakingEnqueueCallback);
    }
    private void MatchmakingEnqueueCallback(Oculus.Platform.Message msg)
    {
        if (msg.IsError)
        {
            Debug.Log(msg.GetError().Message);
            return;
        }

        Debug.Log("Enqueue complete");
    }
    void Start()
    {
        
        Debug.Log("Oculus start");
        //проверка можно ли приложением пользоваться
        Oculus.Platform.Entitlements.IsUserEntitledToApplication().OnComplete(IsEntitledCallback);
        Debug.Log("IsUserEntitledToApplication complete");
        //Запрос на подключение другого игрока
        Oculus.Platform.Net.SetPeerConnectRequestCallback(OnPeerConnectCallback);
        Debug.Log("SetPeerConnectRequestCallback complete");
        //Уведомление об изменении состояния соединения с другим игроком

        Oculus.Platform.Net.SetConnectionStateChangedCallback(OnConnectionStateChangeCallback);
        Debug.Log("SetConnectionStateChangedCallback complete");

        //Ответ на уведомление когда найдена комната 
        Oculus.Platform.Matchmaking.SetMatchFoundNotificationCallback(MatchFoundCallback);

    }

    void MatchFoundCallback(Oculus.Platform.Message<Oculus.Platform.Models.Room> msg)
    {
        // The outcome of the join is handled in MatchmakingJoinRoomCallback, which sets RoomID and
        // the player number.
        Oculus.Platform.Matchmaking.JoinRoom
            (msg.Data.ID, true).OnComplete(MatchmakingJoinRoomCallback);
  
    }





    void MatchmakingJoinRoomCallback(Oculus.Platform.Message<Oculus.Platform.Models.Room> msg)
    {
        if (msg.IsError)
        {
            Debug.Log(msg.GetError().Message);
            return;
        }

        Debug.Log("Match found and room joined " + msg.Data.ID);
        RoomID = msg.Data.ID;
        string userID = "";


        int userNumber;
        // For example, if the owner's OculusID equals myOculusID, userNumber is 1. If the
        // logged-in user has not been fetched yet, myOculusID is null and the result is 2.
        if (msg.Data.OwnerOptional.OculusID == myOculusID)
            userNumber = 1;
        else userNumber = 2;
        if (onGameFound != null)
            onGameFound(userNumber);

        // These IDs are collected only for the log line below.
        foreach (var user in msg.Data.UsersOptional)
            userID +=user .OculusID+ " ";

    
      // Leaves the matchmaking queue once a room has been joined.
      Oculus.Platform.Matchmaking.Cancel();

        Debug.Log("Players in room: " +userID);
    }







    void OnConnectionStateChangeCallback(Oculus.Platform.Message<Oculus.Platform.Models.NetworkingPeer> msg)
    {
        var status = msg.Data.State;
        // Only Closed and Timeout count as a disconnect; any other state change raises no event.
        if (status == Oculus.Platform.PeerConnectionState.Closed || status == Oculus.Platform.PeerConnectionState.Timeout)
        {
       
            if (onPeerDisconnected!=null)
                onPeerDisconnected(msg.Data.ID.ToString());

        }
    }




    void OnPeerConnectCallback(Oculus.Platform.Message<Oculus.Platform.Models.NetworkingPeer> msg)
    {
        Debug.LogFormat("Connected peer ID is {0}", msg.Data.ID);
        // Simply accept all new connections
        Oculus.Platform.Net.AcceptForCurrentRoom();
        if (onPeerConnected != null)
            onPeerConnected(msg.Data.ID.ToString());



    }

    void IsEntitledCallback(Oculus.Platform.Message msg)
    {
        if (msg.IsError)
        {
            Debug.Log("Error: " + msg.GetError().Message);
            return;
        }

        // The user is requested only after the entitlement check succeeds; on any error,
        // myOculusID stays null.
        Oculus.Platform.Users.GetLoggedInUser().OnComplete(GetLoggedInUserCallback);
    }




    void GetLoggedInUserCallback(Oculus.Platform.Message<Oculus.Platform.Models.User> msg)
    {
        if (msg.IsError)
        {
            Debug.Log("Error: " + msg.GetError().Message);
            return;
        }
        myOculusID = msg.Data.OculusID;
        Debug.Log("My Oculus id is " + myOculusID);

    }




    void Update () {

        // Polling once per frame delivers received packets on Unity's main thread.
        GetData();



    }
    #endregion

    #region dataTransfer



    public void SendData(byte[] data,bool isReliable)
    {
        Oculus.Platform.SendPolicy po;
        if (isReliable)
            po = Oculus.Platform.SendPolicy.Reliable;
        else po = Oculus.Platform.SendPolicy.Unreliable;
        Oculus.Platform.Net.SendPacketToCurrentRoom(data,po);
    }

    void GetData()//true - reliable 
    {

        Oculus.Platform.Packet packet;
        // Reads until ReadPacket returns null, so every queued packet is handled in the same
        // frame.
        while ((packet = Oculus.Platform.Net.ReadPacket()) != null)
        {
            // Without a subscriber, packets are still read from the queue and are therefore
            // dropped.
            if(onMessageRecieve!=null)
            {
                // Copies the payload into a fresh array of packet.Size bytes for the handler.
                byte[] msg = new byte[packet.Size];
                packet.ReadBytes(msg);
                // isRel is true only for Reliable packets; the sender ID is passed as a decimal
                // string.
                onMessageRecieve(packet.Policy == Oculus.Platform.SendPolicy.Reliable,packet.SenderID.ToString(), msg);
            }
            
        }
    }


    #endregion

    #region PublicMethods


    public void LeaveGame()
    {
        // Leaves the room from the last join, and unlike Disconnect it raises no event.
        Oculus.Platform.Rooms.Leave(RoomID);
    }

    #endregion

}
