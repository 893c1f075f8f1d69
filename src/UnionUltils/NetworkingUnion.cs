using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;



public class NetworkingUnion : MonoBehaviour
{
    static NetworkingUnion instance;
    int playerID;
    int timeGameSearch;//время поиска игры
    bool gameSearch;
    Coroutine waitSearch;
    int onlinePlayersCount;

    bool isOnline;
    bool isLocalGame;

    [SerializeField, Tooltip("When you pick some netType, define instantly added to project. GPGS enable only for androidBuild")]
    NetSDKType netType;

    //-----UNITY OFFLINE SETTINGS
    [SerializeField, Header("UnityTools")] UnityMatchMakerManager unityGameManager;
    
    UnityListener unityListener;
    [SerializeField] GameObject unityPlayerPrefab;
    [SerializeField] SocketsDiscovery socketDiscovery;

    OculusPlatformListener oculusListener;
    [Tooltip("Time value in seconds"), SerializeField] int timeMoveToGame = 20;


    [SerializeField, Header("MessageSendTags")] string[] Tags;
    Dictionary<string, byte> tagString;
    Dictionary<byte, string> tagByte;


    [ SerializeField,Header("OculusTools")]

    string OculusPoolX4 = "NORMAL_POOL";
    [SerializeField]
    string OculusPoolX3 = "HERO_RATING";

    UnityEngine.WaitForSeconds waitOneSecond = new WaitForSeconds(1);
    UnityEngine.WaitForSeconds waitQuack = new WaitForSeconds(0.4f);

    bool connected = false;

    bool joinSuccess = false;

    public delegate void MesRecieve(string tag, bool isRel, string userID, byte[] data);
    public delegate void SimpleStrindDelegate(string userID);
    public delegate void TimeSearchUpdate(int timeSeconds);
    public delegate void UserAction();




    #region PublicData
    public string NetworkName
    {
        get
        {
            return oculusListener.OculusName;
        }
    }




    /// <summary>
    /// Проверка является ли текущий игрок сервером
    /// </summary>
    public static bool IsServer
    {
        // Outside an online game every player counts as the server. Online, only player number 1
        // does, and the listener assigns 1 to the room owner.
        get
        {
            if (!Instance.isOnline) return true;
            return Instance.playerID == 1;
        }
    }
    /// <summary>
    /// Число подключенных к игре игроков
    /// </summary>
    public int PlayersCount
    {
        get
        {
            return onlinePlayersCount;
        }
    }
    /// <summary>
    /// Сейчас ли проходит игра.
    /// </summary>
    public static bool IsOnline
    {
        get
        {
            return Instance.isOnline;
        }

    }
    /// <summary>
    /// Является ли игра локальной?
    /// </summary>
    public static bool IsLocal
    {
        get
        {
            return Instance.isLocalGame;
        }
    }

    public static NetworkingUnion Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<NetworkingUnion>();
            return instance;
        }
    }

    /// <summary>
    /// Событие вызывается когда нужно обновлять время поиска
    /// </summary>
    public event TimeSearchUpdate onTimeSearchUpdate;

    /// <summary>
    /// Событие вызывается когда из сети пришли данные
    /// </summary>
    public event MesRecieve onDataRecieved;

    /// <summary>
    /// Событие вызывается когда подключается игрок
    /// </summary>
    public event SimpleStrindDelegate onClientConnect;
    /// <summary>
    /// Событие вызывается когда игрок выходит из боя
    /// </summary>
    public event SimpleStrindDelegate onClientDisconnect;
    /// <summary>
    /// Событие вызывается когда этот игрок присоединится к комнате
    /// </summary>
    public event UserAction onUserJoinRoom;

    /// <summary>
    /// Событие вызывается когда истекло время поиска , нужно запускать оффлайновую игру
    /// </summary>
    public event UserAction onLoadOflineScene;
    #endregion
    #region LifeCicle
    void Awake()
    {
        instance = this;

        tagString = new Dictionary<string, byte>();
        tagByte = new Dictionary<byte, string>();
        // Tag bytes start at 1 because 0 is what SendData writes for a tag missing from the table.
        // A duplicate tag throws on Add, and past 255 tags the byte cast wraps around and collides
        // with earlier entries.
        for (int a = 0; a < Tags.Length; a++)
        {
            tagString.Add(Tags[a], (byte)(a + 1));
            tagByte.Add((byte)(a + 1), Tags[a]);
        }
    }
    /// <summary>
    /// The channel index follows the order of these Add calls (0 reliable sequenced, 1 unreliable,
    /// 2 unreliable sequenced, 3 all-cost delivery), so changing the order changes which channel
    /// each index means.
    /// </summary>
    void Start()
    {
        unityGameManager.playerPrefab = unityPlayerPrefab;
        unityGameManager.channels.Clear();
        unityGameManager.channels.Add(QosType.ReliableSequenced);
        unityGameManager.channels.Add(QosType.Unreliable);
        unityGameManager.channels.Add(QosType.UnreliableSequenced);
        unityGameManager.channels.Add(QosType.AllCostDelivery);

        UnityListener.onDataRecieved += DataRecieve;
        unityGameManager.onUserConnected += ClientConnect;
        unityGameManager.onUserDisconnected += ClientDisconnect;

        unityGameManager.onGameFound += JoinRoom;

        // The listener is created here and not in Awake, so NetworkName and any use of
        // oculusListener before Start finds it null.
        oculusListener = this.gameObject.AddComponent<OculusPlatformListener>();
        oculusListener.onMessageRecieve += DataRecieve;
        oculusListener.onPeerConnected += ClientConnect;
        oculusListener.onPeerDisconnected += ClientDisconnect;
        oculusListener.onGameFound += JoinRoom;

    }

    /// <summary>
    /// Runs once per second while a search is active: it reports the current count first, so
    /// listeners see 0 at once, then waits one second and increments. It restarts itself only while
    /// gameSearch is true, so clearing the flag stops it at the next tick; CancelSearch stops it at
    /// once, so a search started within that second runs alone.
    /// </summary>
    IEnumerator WaitSearch()
    {

        if(onTimeSearchUpdate!=null)
            onTimeSearchUpdate(timeGameSearch);
        yield return waitOneSecond;


        timeGameSearch++;
        if (gameSearch)
        {
            // The offline fallback fires only when the count equals timeMoveToGame exactly (20 by
            // default), so it is raised once per search and the search keeps running afterwards.
            if (timeGameSearch == timeMoveToGame&&onLoadOflineScene!=null)
                onLoadOflineScene();

         
                waitSearch = StartCoroutine(WaitSearch());


           
        }
    }

    /// <summary>
    /// Возвращает текущее количество секунд
    /// </summary>
    public int GetCurrentSeconds
    {
        get
        {
            return timeGameSearch;
        }
    }

    /// <summary>
    /// Прекратить поиск игры
    /// </summary>
    public void CancelSearch()
    {
        timeGameSearch = 0;
        gameSearch = false;
        if (waitSearch != null) StopCoroutine(waitSearch);
        Oculus.Platform.Matchmaking.Cancel();
    }

  
    void OnDestroy()
    {
        UnityListener.onDataRecieved -= DataRecieve;
        unityGameManager.onUserConnected -= ClientConnect;
        unityGameManager.onUserDisconnected -= ClientDisconnect;
        unityGameManager.onGameFound -= JoinRoom;

        oculusListener.onMessageRecieve -= DataRecieve;
        oculusListener.onPeerConnected -= ClientConnect;
        oculusListener.onPeerDisconnected -= ClientDisconnect;
        oculusListener.onGameFound -= JoinRoom;

    }

    #endregion


    #region PublicMethods

    public void StartMatchMaking( int playersCount)
    {

        isLocalGame = false;
            timeGameSearch = 0;
            gameSearch = true;
            waitSearch = StartCoroutine(WaitSearch());

      
        if (isLocalGame)
        {
            unityGameManager.StartMatchMaker();
            uint size = (uint)(playersCount);
            unityGameManager.matchSize = size;
            StartCoroutine(QuickGameSearch());
        }
        else
        {
            oculusListener.StartOculusMatchMaking(playersCount, OculusPoolX4);
        }


    }

    public void StartLocalGame()
    {
        KillAllGame();
        timeGameSearch = 0;
        gameSearch = true;
        waitSearch = StartCoroutine(WaitSearch());
        isLocalGame = true;
        socketDiscovery.StartLocalGame();
    }
    /// <summary>
    /// Убить все игровые компоненты
    /// </summary>
    public void KillAllGame()
    {
        timeGameSearch = 0;
        gameSearch = false;
        isLocalGame = false;
        isOnline = false;
        CancelSearch();
        onlinePlayersCount = 0;
        socketDiscovery.StopListening();
        socketDiscovery.StopBroadcasting();
        socketDiscovery.StopLocalGame();
        unityGameManager.StopClient();
        unityGameManager.StopServer();
        unityGameManager.StopHost();
        var destroys = FindObjectsOfType<UnityListener>();

        foreach (var a in destroys)
        {
            Destroy(a);
        }
    }

    /// <summary>
    /// Отправка произвольного тэга на другие устройства в зависимости от выбранного алгоритма передачи
    /// </summary>
    public void SendData( string tag, bool reliableChannel, byte[] data)
    {
        byte tagByte;
        if (tagString.ContainsKey(tag))
            tagByte = tagString[tag];
        else tagByte = 0;
        // Wire frame is one tag byte followed by the payload, so 3 data bytes go out as 4. An
        // unknown tag is sent as 0, which no receiver maps back to a name, so that message is
        // dropped on arrival.
        byte[] mainBody = new byte[data.Length + 1];
        mainBody[0] = tagByte;
        data.CopyTo(mainBody, 1);
        if (isLocalGame)
        {
            UnityListener.SendData(reliableChannel, mainBody);
        }
        else
        {
            oculusListener.SendData(mainBody, reliableChannel);
        }

    }

    /// <summary>
    /// Выйти из комнаты
    /// </summary>
    public void LeaveGame()
    {
        isOnline = false;

        if (isLocalGame)
        {
            KillAllGame();
        }
        else
        {
            oculusListener.LeaveGame();
        }
        isLocalGame = false;

    }


   

    #endregion

    #region Receivers
    void DataRecieve(bool isRel, string userID, byte[] data)
    {
        // Strips the leading tag byte. An empty packet gives a length of -1 here and throws, so
        // every sender must include the tag byte.
        byte[] temp = new byte[data.Length - 1];
        Array.Copy(data, 1, temp, 0, data.Length - 1);

        // Messages whose tag byte is not in the table, including 0, are discarded silently.
        if (tagByte.ContainsKey(data[0]))
        {
            if(onDataRecieved!=null)
                onDataRecieved(tagByte[data[0]], isRel, userID, temp);
        }
    }

    #endregion

    /// <summary>
    /// Listeners are told about the disconnect before the game is torn down, while the session
    /// state still exists.
    /// </summary>
    private void ClientDisconnect(string user)
    {
        if(onClientDisconnect!=null)
            onClientDisconnect(user);

        onlinePlayersCount--;
        KillAllGame();
    }

    private void ClientConnect(string user)
    {
        onlinePlayersCount++;
        if (onClientConnect!=null)
            onClientConnect(user);
    }


    /// <summary>
    /// Counts this player into onlinePlayersCount, and clearing gameSearch ends the WaitSearch loop
    /// at its next tick.
    /// </summary>
    void JoinRoom(int playerNumber)
    {
        StopCoroutine(WaitSearch());
        gameSearch = false;
        playerID = playerNumber;
        if (onUserJoinRoom != null)
            onUserJoinRoom();
        onlinePlayersCount++;
        isOnline = true;
    }

    /// <summary>
    /// Метод для локальной игры. После нахождения игроков вызывает JoinRoom
    /// </summary>
    IEnumerator QuickGameSearch()
    {
        JoinRoom(2);
        yield break;
        StopAllCoroutines();
        while (unityGameManager.matches.Count == 0)
        {
            unityGameManager.GetMatches("match", unityGameManager.OnMatchList);
            yield return Universal.oneSec;
        }
        
        foreach (var match in unityGameManager.matches)
        {
            Debug.Log(match.name);
           
            if (match.name == "match")
            {
                connected = false;
                unityGameManager.JoinMatch(match.networkId, "password", MatchJoinedInfo);
                while (!connected) yield return Universal.oneSec;

                if (joinSuccess)
                {
                    Debug.Log("SUCCESS: " + unityGameManager.matchInfo.address);
                    JoinRoom(2);
                    yield break;
                }
                else
                {
                    Debug.Log("match!=host" + (match.name != "match").ToString());
                    Debug.Log("match.currentSize == unityGameManager.match.currentSize" + (match.currentSize == unityGameManager.matchSize));
                    Debug.Log("match.maxSize == unityGameManager.match.maxSize" + (match.maxSize == unityGameManager.matchSize));
                    Debug.Log("Failure");
                }
            }

        }

    }

    /// <summary>
    /// Setting connected releases the wait loop in QuickGameSearch, and joinSuccess then picks the
    /// branch.
    /// </summary>
    void MatchJoinedInfo(bool success, string extend, MatchInfo info)
    {
        connected = true;
        joinSuccess = success;
    }



}


namespace UnionUltils
{
    /// <summary>
    /// Класс для приведения типов по всей программе
    /// </summary>
    public static class NetworkingUnionUltils
    {
        /// <summary>
        /// Байт код для векторного класса
        /// </summary>
        public static byte[] ToByte(this Vector3 vect)
        {
            byte[] data = new byte[Universal.FLOAT_SIZE_x3];
            BitConverter.GetBytes(vect.x).CopyTo(data, 0);
            BitConverter.GetBytes(vect.y).CopyTo(data, 4);
            BitConverter.GetBytes(vect.z).CopyTo(data, 8);
            return data;
        }

        /// <summary>
        /// Перевод массива битов в вектор
        /// </summary>
        public static Vector3 ToVector(this byte[] data, int position)
        {
            Vector3 res = new Vector3();
            res.x = BitConverter.ToSingle(data, position);
            res.y = BitConverter.ToSingle(data, position + 4);
            res.z = BitConverter.ToSingle(data, position + 8);
            return res;
        }
        /// <summary>
        /// Перевод кватерниона в массив битов
        /// </summary>
        public static byte[] ToByte(this Quaternion quat)
        {
            return ToByte(quat.eulerAngles);
        }

        /// <summary>
        /// Перевод массива битов в кватернион
        /// </summary>
        public static Quaternion ToQuaternion(this byte[] data, int position)
        {
            return Quaternion.Euler(ToVector(data, position));
        }
        /// <summary>
        /// Преобразование строки в массив битов
        /// </summary>
        public static byte[] ToByte(this string st)
        {
            return Encoding.UTF8.GetBytes(st);
        }
        /// <summary>
        /// Преобразование массива битов в строку начиная с определенной позиции в битах
        /// </summary>
        public static string ToString(this byte[] data, int position)
        {
            return Encoding.UTF8.GetString(data, position, data.Length - position);
        }
        /// <summary>
        /// Преобразование массива битов в строку определенной длины начиная с определенной позиции в битах
        /// </summary>
        public static string ToString(this byte[] data, int startPos, int count)
        {
            return Encoding.UTF8.GetString(data, startPos, count);
        }
        /// <summary>
        /// Преобразование массива векторов в массив битов
        /// </summary>
        public static byte[] ToByte(this Vector3[] VA, int arrayLength)
        {
            byte[] data = new byte[Universal.FLOAT_SIZE_x3 * arrayLength];

            for (int a = 0; a < arrayLength; a++)
            {
                VA[a].ToByte().CopyTo(data, a * Universal.FLOAT_SIZE_x3);
            }

            return data;
        }
        /// <summary>
        /// Преобразование массива битов в массив векторов
        /// </summary>
        public static Vector3[] ToVectorArray(byte[] data, int position, int numberOfElements)
        {
            Vector3[] VA = new Vector3[numberOfElements];
            for (int a = 0; a < numberOfElements; a++)
            {
                VA[a] = data.ToVector(position + Universal.FLOAT_SIZE_x3 * a);
            }
            return VA;
        }
        /// <summary>
        /// Преобразование массива кватернионов в массив битов
        /// </summary>
        public static byte[] ToByte(Quaternion[] QA, int arrayLength)
        {
            byte[] data = new byte[Universal.FLOAT_SIZE_x3 * arrayLength];

            for (int a = 0; a < arrayLength; a++)
            {
                QA[a].ToByte().CopyTo(data, a * Universal.FLOAT_SIZE_x3);
            }
            return data;
        }
        /// <summary>
        /// Преобразование массива битов в массив кватернионов
        /// </summary>
        public static Quaternion[] ToQuaternionArray(byte[] data, int position, int numberOfElements)
        {
            Quaternion[] QA = new Quaternion[numberOfElements];
            for (int a = 0; a < numberOfElements; a++)
            {
                QA[a] = data.ToQuaternion(position + Universal.FLOAT_SIZE_x3 * a);
            }
            return QA;
        }
        /// <summary>
        /// Перевод битового массива в Int32-значение начиная с определенной позиции в битах
        /// </summary>
        public static int ToInt(this byte[] data, int position)
        {
            return BitConverter.ToInt32(data, position);

        }

        /// <summary>
        /// Перевод битового массива в Bool-значение начиная с определенной позиции в битах
        /// </summary>
        public static bool ToBool(this byte[] data, int position)
        {
            return BitConverter.ToBoolean(data, position);
        }

        /// <summary>
        /// Перевод boolean в битовый массив 
        /// </summary>
        public static byte[] ToByte(this bool val)
        {
            return BitConverter.GetBytes(val);
        }



        /// <summary>
        /// Перевод битового массива в Single-значение начиная с определенной позиции в битах
        /// </summary>
        public static float ToFloat(this byte[] data, int position)
        {
            return System.BitConverter.ToSingle(data, position);

        }

        /// <summary>
        /// Преобразовать Single-значение в битовый массив
        /// </summary>
        public static byte[] ToByte(this float integer)
        {
            return BitConverter.GetBytes(integer);
        }

        /// <summary>
        /// Преобразовать Int32-значение в битовый массив
        /// </summary>
        public static byte[] ToByte(this int integer)
        {
            return BitConverter.GetBytes(integer);
        }

        /// <summary>
        /// Перевод битового массива в ushort-значение начиная с определенной позиции в битах
        /// </summary>
        public static ushort ToUshort(this byte[] data, int position)
        {
            return BitConverter.ToUInt16(data, position);

        }
        /// <summary>
        /// Преобразовать ushort-значение в битовый массив
        /// </summary>
        public static byte[] ToByte(this ushort integer)
        {
            return BitConverter.GetBytes(integer);
        }

        /// <summary>
        /// Перевод любого класса в тип byte[]
        /// </summary>
        public static byte[] ToByte<T>(this T customData)
        {
            string js = JsonUtility.ToJson(customData);
            return ToByte(js);
        }

        /// <summary>
        /// Перевод из массива битов в любой класс
        /// </summary>
        public static T ToCustom<T>(this byte[] customData, int position) where T : new()
        {

            string convert = ToString(customData, position);
            try
            {
                return JsonUtility.FromJson<T>(convert);
            }
            catch (Exception ex)
            {
                Debug.Log("byte >> ToCustom Error:" + ex.Message);
                return new T();
            }
        }


    }
}
