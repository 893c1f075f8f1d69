/*
 * Runs one match: the round timer, the players keyed by network id, the end-of-match results, and
 * a small protocol for joining an online match. Every packet carries a 2-byte sender id and a
 * 4-byte action before its payload. To join, a client asks and the server answers with a free
 * rotation slot and the remaining time. The client then sends out its weapons, stats and name, and
 * each receiver creates that player and replies with its own data. Other actions are passed to the
 * sending player's controller.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnionUltils;
using Random = UnityEngine.Random;
using System;

public class PlayerManager : MonoBehaviour
{
    [Header("General")]
    public string TAG = "PlayerManager";
    static PlayerManager instance;

    bool isGame = true;

    public PlayerController enemyPlayer;
    Dictionary<ushort, PlayerController> playersCollection = new Dictionary<ushort, PlayerController>();
    /// <summary>
    /// Rotation slots still free to hand out. Awake fills it with 1, 2 and 3, answers and joins
    /// take slots from it, and a killed player's slot is returned to it.
    /// </summary>
    List<int> freQ = new List<int>();

    [Header("Game Process")]
    public PlayerController mainPlayer;
    public Transform mainBody;
    public Text TimeOut;
    [Header("Time Game")]
    public int timeGame = 180;
    public int timeToRestart = 20;
    /// <summary>
    /// Counts down the match and, once the match ends, the wait before a restart.
    /// </summary>
    int currentTime = 180;

    [Header("Final Game")]
    public CardFiller finalFiller;
    public Text timerRestart;
    public Text infoLable;
    public GameObject prisePlane;
    public Text getShelCount;

    public GameObject botComplate;
    public Text nameBot;

    WaitForSeconds waitOneSecond = new WaitForSeconds(1);

    void Awake()
    {
        // Only the first manager is kept. A duplicate removes its component and returns before it
        // subscribes to network data.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
            return;
        }

        currentTime = timeGame;
        if (NetworkingUnion.IsOnline) UniversalAnalytics.StartMultiGame();
        else UniversalAnalytics.StartSingleGame();

        mainPlayer.playerData.nickName = NetworkingUnion.Instance.NetworkName;

        // The local player is in the list too, so it is counted in the results and in the
        // end-of-match check.
        playersCollection.Add(mainPlayer.ID, mainPlayer);
        NetworkingUnion.Instance.onDataRecieved += GetData;

        if (!NetworkingUnion.IsOnline)
        {
            //Если оффлайн игра, то инициализировать ботов.
            GameObject bot = Instantiate(enemyPlayer.gameObject);
            // The offline opponent is placed at the origin, turned by Universal.q180, named after
            // the current bot with 100 hp, and put in slot 1.
            bot.transform.position = Vector3.zero;
            bot.transform.rotation = Universal.q180;
            PlayerController p = bot.GetComponent<PlayerController>();
            p.hud.SetData(UniversalData.CurrentBot.GetName, 100);
            p.myQ = 1;
            p.hud.SetLayer(p.myQ);
            playersCollection.Add(p.ID, p);
        }
        else if (!NetworkingUnion.IsServer)
        {
            // A client waits one second before asking the server for a slot.
            StartCoroutine(waitStart());
        }

        for (int i = 1; i < 4; i++)
        {
            freQ.Add(i);
        }
        StartCoroutine(SecondTime());
    }
    IEnumerator SecondTime()
    {
        // Each run waits one second, updates the active timer and then starts itself again, so it
        // keeps ticking for the life of the object.
        yield return waitOneSecond;
        if (isGame)
        {
            if (currentTime > 0)
            {
                currentTime--;
                // Shows minutes and zero-padded seconds, so 125 is shown as 2:05.
                TimeOut.text = string.Format("{0}:{1:00}", currentTime / 60, currentTime % 60);
            }
            else
            {
                // Online the label reads Restart and offline it reads EndGame. Final then clears
                // isGame, so this branch runs only once.
                SetFinalTextInfo(NetworkingUnion.IsOnline);
                Final();
            }
        }
        else
        {
            if (currentTime > 0)
            {
                currentTime--;
                timerRestart.text = string.Format("{0}:{1:00}", currentTime / 60, currentTime % 60);
            }
            else
            {
                // A restart needs an online match with someone besides the local player; otherwise
                // the menu is loaded.
                if (playersCollection.Count > 1 && NetworkingUnion.IsOnline)
                {
                    RestartGame();
                    currentTime = timeGame;
                    isGame = true;
                }
                else
                {
                    LoadControl.StartLoad_Menu();
                }
            }
        }
        StartCoroutine(SecondTime());
    }
    void Final()
    {
        finalFiller.INC_Card();
        Menu_Manager.SHOW_RESULTS();
        foreach (var item in playersCollection)
        {
            item.Value.Off();
        }

        SimplePlayersData[] simplePlayersDatas = GetDatPlayers;

        // Sorted by SimplePlayersData's own ordering, and the local player's position in that
        // order sets the reward.
        Array.Sort(simplePlayersDatas);
        SimplePlayersData main = mainPlayer.playerData;
        UniversalData.AddFinalResults(main.points, main.kills, main.deads);
        AchiveManager.Final(mainPlayer.playerData);

        for (int i = 0; i < simplePlayersDatas.Length; i++)
        {
            // The local player is found by nickname, and its position i is passed as the rank. For
            // example, with three players and i equal to 1, CalculateMyMoney receives 3 and 1.
            if (simplePlayersDatas[i].nickName == mainPlayer.playerData.nickName)
            {
                int count = UniversalData.CalculateMyMoney(simplePlayersDatas.Length, i);
                UniversalData.AddMoney(count);
                prisePlane.SetActive(true);
                getShelCount.text = Universal.Translate("WinText")+ " " + count; 
                // The bot panel appears only in an offline match, when the local player is first
                // after the sort and BotComplate returns true for the current bot.
                if (!NetworkingUnion.IsOnline && i == 0 && UniversalData.BotComplate(UniversalData.CurrentBot.id))
                {
                    botComplate.SetActive(true);
                    nameBot.text = UniversalData.CurrentBot.GetName;
                }
            }
        }
        isGame = false;
        // From here on, the timer counts the restart delay instead of the match.
        currentTime = timeToRestart;
    }
    void RestartGame()
    {
        Menu_Manager.SHOW_MAIN();
        prisePlane.SetActive(false);
        foreach (var item in playersCollection)
        {
            item.Value.Reset();
        }
    }

    void OnDestroy()
    {
        NetworkingUnion.Instance.onDataRecieved -= GetData;
    }

    #region Methods
    public static PlayerController GetMainPlayer
    {
        get
        { return instance.mainPlayer; }
    }
    public static SimplePlayersData GetMainData
    {
        get { return instance.mainPlayer.playerData; }
    }
    public static PlayerController GetPlayerFromID(ushort id)
    {
        if (instance.playersCollection.ContainsKey(id))
        {
            return instance.playersCollection[id];
        }
        else
            return null;
    }
    public static Transform getMainTransform
    {
        get
        { return instance.mainBody; }
    }

    public static void KILL_PLAYER(ushort id)
    {
        instance.KillPlayer(id);
    }
    public void KillPlayer(ushort id)
    {
        // The killed player's slot goes back to the free list before its entry is removed.
        instance.freQ.Add(instance.playersCollection[id].myQ);
        Destroy(instance.playersCollection[id].gameObject);
        instance.playersCollection.Remove(id);
        // With one player or none left, the match ends with the EndGame text.
        if (instance.playersCollection.Count <= 1)
        {
            instance.SetFinalTextInfo(false);
            instance.Final();
        }
    }
    void SetFinalTextInfo(bool restart)
    {
        if (restart)
        {
            infoLable.text = Universal.Translate("Restart");
        }
        else
        {
            infoLable.text = Universal.Translate("EndGame");
        }
    }
    public static List<PlayerController> GET_PLAYERS_LIST
    {
        get { return instance.GetPlayersList; }
    }
    public List<PlayerController> GetPlayersList
    {
        get { return playersCollection.Values.ToList(); }
    }

    #endregion
    #region Network Actions
    void SendAsk()
    {
        SendData(gameAction.ask, new byte[0], true);
    }
    void SendAnswer(ushort ID_to)
    {
        // Payload layout: the target id in bytes 0 to 1, the slot in bytes 2 to 5 and the
        // remaining time in bytes 6 to 9.
        byte[] data = new byte[10];
        int index = 0;

        ID_to.ToByte().CopyTo(data, index);
        index += 2;

        freQ[0].ToByte().CopyTo(data, index);
        // Taken at once, so a second ask before this player's data arrives gets another slot.
        freQ.RemoveAt(0);
        index += 4;

        currentTime.ToByte().CopyTo(data, index);

        SendData(gameAction.answer, data, true);
    }
    bool IsSlot(int q)
    {
        return q >= 0 && q < Universal.SpauteRotation.Count();
    }
    bool IsWeapon(int w)
    {
        return w >= 0 && w < WeaponsAsset.Collection.Length;
    }
    void ReadAnswer(byte[] data, int index)
    {
        // index points at the slot, and the remaining time follows 4 bytes later so the client's
        // timer matches the server's.
        int q = data.ToInt(index);
        if (!IsSlot(q))
        {
            return;
        }
        mainPlayer.myQ = q;
        index += 4;
        currentTime = data.ToInt(index);

        // The local player's rotation and HUD layer follow the slot it was given.
        mainPlayer.transform.rotation = Universal.SpauteRotation[mainPlayer.myQ];
        mainPlayer.GetHUD.SetLayer(mainPlayer.myQ);
    }
    void SendMy()
    {
        // Seven 4-byte ints followed by the name's bytes.
        byte[] name = NetworkingUnion.Instance.NetworkName.ToByte();
        // With a 5-byte name, the payload is 28 + 5 = 33 bytes.
        byte[] data = new byte[(4 * 7 ) + name.Length];
        int index = 0;
        ((int)UniversalData.LeftWeapon).ToByte().CopyTo(data, index);
        index += 4;
        ((int)UniversalData.RightWeapon).ToByte().CopyTo(data, index);
        index += 4;
        mainPlayer.playerData.hp.ToByte().CopyTo(data, index);
        index += 4;
        mainPlayer.myQ.ToByte().CopyTo(data, index);
        index += 4;
        mainPlayer.playerData.points.ToByte().CopyTo(data, index);
        index += 4;
        mainPlayer.playerData.kills.ToByte().CopyTo(data, index);
        index += 4;
        mainPlayer.playerData.deads.ToByte().CopyTo(data, index);
        index += 4;
        name.CopyTo(data, index);

        SendData(gameAction.inicialization, data, true);
    }
    void CreateInemy(ushort callerPlayer, byte[] data, int index)
    {
        // Fields are read in the same order that SendMy writes them, and the name takes the rest
        // of the payload.
        int dataLeftWeapon = data.ToInt(index);
        index += 4;
        int dataRightWeapon = data.ToInt(index);
        index += 4;
        int dataHP = data.ToInt(index);
        index += 4;
        int dataMyQ = data.ToInt(index);
        index += 4;
        int dataPoints = data.ToInt(index);
        index += 4;
        int dataKills = data.ToInt(index);
        index += 4;
        int dataDeads = data.ToInt(index);
        index += 4;
        string dataName = data.ToString(index);

        // Data whose slot or weapon index is out of range creates no player.
        if (!IsSlot(dataMyQ) || !IsWeapon(dataLeftWeapon) || !IsWeapon(dataRightWeapon))
        {
            return;
        }

        GameObject bot = Instantiate(enemyPlayer.gameObject);
        bot.transform.position = Vector3.zero;

        bot.transform.rotation = Universal.SpauteRotation[dataMyQ];
        PlayerController p = bot.GetComponent<PlayerController>();
        p.playerData.points = dataPoints;
        p.playerData.kills = dataKills;
        p.playerData.deads = dataDeads;

        p.myQ = dataMyQ;

        p.hud.SetData(dataName, dataHP);
        p.hud.SetLayer(dataMyQ);
        p.gun.SetGunParams(dataLeftWeapon, dataRightWeapon);
        // The sender's header id becomes this controller's id and its key in the player list.
        p.ID = callerPlayer;

        playersCollection.Add(callerPlayer, p);
        // Marks the joining player's slot as taken, so the server does not hand it out again.
        freQ.Remove(dataMyQ);
    }

    IEnumerator waitStart()
    {
        yield return new WaitForSeconds(1);
        SendAsk();
    }

    public static SimplePlayersData[] GetDatPlayers
    {
        // The order follows the dictionary's enumeration, and Final sorts this copy before using
        // it.
        get { return instance.playersCollection.Select(x => x.Value.playerData).ToArray(); }
    }
    public static ushort GET_MAIN_PLAYER_ID
    {
        get { return instance.mainPlayer.ID; }
    }
    void GetData(string tag, bool isRel, string userID, byte[] data)
    {
        if (tag != TAG)
        {
            return;
        }
        // Six bytes is the minimum: 2 for the sender id and 4 for the action.
        if (data == null || data.Length < 6)
        {
            return;
        }
        int index = 0;
        ushort id = data.ToUshort(index);
        index += 2;
        gameAction giveAction = (gameAction)data.ToInt(index);
        index += 4;

        switch (giveAction)
        {
            case gameAction.ask:
                if (NetworkingUnion.IsServer)
                    SendAnswer(id);
                break;
            case gameAction.answer:
                {
                    // The answer payload is 10 bytes, so the whole packet must be at least 16
                    // bytes long.
                    if (data.Length < index + 10)
                    {
                        break;
                    }
                    ushort idTarget = data.ToUshort(index);
                    // Only the client whose id matches the target applies the answer and then
                    // announces itself.
                    if (idTarget == mainPlayer.ID)
                    {
                        index += 2;
                        if (!IsSlot(data.ToInt(index)))
                        {
                            break;
                        }
                        ReadAnswer(data, index);
                        SendMy();
                    }
                }
                break;
            case gameAction.inicialization:
                {
                    // The seven stats need 28 bytes after the header, so a shorter packet is
                    // ignored.
                    if (data.Length < index + 4 * 7)
                    {
                        break;
                    }
                    // Only an unknown sender is created and answered with the local data. Data
                    // from a known sender is ignored, and that ends the exchange: A announces
                    // itself, B creates A and replies, A creates B and replies, and B already
                    // knows A, so it stops.
                    if (!playersCollection.ContainsKey(id))
                    {
                        CreateInemy(id, data, index);

                        SendMy();
                    }
                }
                break;
            default:
                if (playersCollection.ContainsKey(id))
                {
                    // Other actions go to the sender's controller, with index at the start of the
                    // payload. Actions from unknown ids are dropped.
                    playersCollection[id].Action(giveAction, data, index);
                }
                break;
        }
    }
    public static void SendData(gameAction action, byte[] data, bool reliable)
    {
        int index = 0;
        // Header: the local player's id in bytes 0 to 1 and the action in bytes 2 to 5, followed
        // by the payload. An empty payload gives a 6-byte packet.
        byte[] sum = new byte[6 + data.Length];
        GET_MAIN_PLAYER_ID.ToByte().CopyTo(sum, index);
        index += 2;
        ((int)action).ToByte().CopyTo(sum, index);
        index += 4;
        data.CopyTo(sum, index);
        NetworkingUnion.Instance.SendData(instance.TAG, reliable, sum);
    }
    #endregion
}
