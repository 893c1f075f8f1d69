/*
 * Global helpers, analytics reporting and the saved player profile for the game, all kept in
 * static state. Universal holds shared rotations plus small int and string extension helpers.
 * UniversalAnalytics sends custom events unless the user is a tester, and times matches and
 * sessions through static start timestamps. UniversalData keeps money, owned and selected weapons,
 * lifetime stats and bot progress in PlayerPrefs, caches the weapon flags and the bot tree on
 * first read, and pushes each save on to UniversalSocial. BooleanTree mirrors the bot graph as
 * TreeItem nodes with a per-bot ActionState, stores itself as JSON and rebuilds its lookup table
 * and parent links on load.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;
using SmartLocalization;

public static class Universal
{

    /// <summary>
    /// Byte size of three 4-byte floats, for example one Vector3.
    /// </summary>
    public static int FLOAT_SIZE_x3 = 12;
    public static Quaternion q180 = Quaternion.Euler(0, 180, 0);
    public static Quaternion q0 = Quaternion.Euler(0, 0, 0);
    public static Quaternion q90 = Quaternion.Euler(0, 90, 0);
    public static Quaternion q_90 = Quaternion.Euler(0, -90, 0);
    /// <summary>
    /// Indexed yaw rotations around the Y axis: 0 is identity, 1 a half turn, 2 is -90 degrees and
    /// 3 is +90 degrees.
    /// </summary>
    public static Quaternion[] SpauteRotation = new Quaternion[] { q0, q180, q_90, q90 };
    /// <summary>
    /// One shared one-second wait that can be yielded repeatedly without creating a new object each
    /// time.
    /// </summary>
    public static WaitForSeconds oneSec = new WaitForSeconds(1);

    /// <summary>
    /// Decodes an ID stored in the negative range back to its index: -1 gives 0 and -5 gives 4.
    /// Non-negative IDs pass through unchanged, so for negative input this undoes Revers.
    /// </summary>
    public static int Invers(this int ID)
    {
        if (ID < 0) return -ID - 1;
        else return ID;
    }
    public static int Revers(this int ID)
    {
        // Always maps x to -x-1, the bitwise complement: 0 becomes -1 and 3 becomes -4, and
        // applying it twice returns the original value.
        return -ID - 1;
    }
    /// <summary>
    /// Truncates to the first maxLenght characters and then appends "...", so the result is
    /// maxLenght+3 long: "abcdef" with 3 gives "abc...". Shorter or equal input comes back as is.
    /// Null input throws on Length.
    /// </summary>
    public static string CutText(this string inPut, int maxLenght)
    {
        if (inPut.Length > maxLenght)
        {
            return inPut.Substring(0, maxLenght) + "...";
        }
        else
        {
            return inPut;
        }
    }
    public static string Translate(this string inPut)
    {
        // The input is a localization key, not display text; the value comes from the currently
        // loaded language.
        return SmartLocalization.LanguageManager.Instance.GetTextValue(inPut);
    }
    public static void ErrorMesage(string prefix, Oculus.Platform.Models.Error erro)
    {
        // Logged at normal log level as "[ Error: prefix: message Code: code ]".
        Debug.Log("[ Error: " + prefix + ": " + erro.Message + " Code: " + erro.Code + " ]");
    }
}
public static class UniversalAnalytics
{

    public static string s_ControllerUse = "Play with Controller";
    public static string s_StartFree = "Start single game";
    public static string s_StartMulti = "Start multiplayer game";
    public static string s_FullTimeInGame = "Full time in Game";
    public static string s_TimeInGame = "Time in match";
    public static string s_RecordScore = "Record Score";
    public static string s_UI_MarketVisit = "Market Visit";
    public static string s_BuyBroduct = "BuyBroduct";
    public static string s_Falsification = "Falsification";

    /// <summary>
    /// Latched by the first EndGame that gets past the tester check, so the full-session event goes
    /// out at most once per run of the app.
    /// </summary>
    private static bool sender;
    /// <summary>
    /// Set by StartGame and read by EndGame; if StartGame has not run, the span is measured from
    /// DateTime's default value.
    /// </summary>
    private static System.DateTime timeStartApp;
    /// <summary>
    /// Set by StartSingleGame or StartMultiGame and read by EndFly, so a match needs one of those
    /// calls before EndFly.
    /// </summary>
    private static System.DateTime timeStartFly;

    public static void ControllerConnect()
    {
        // Every event sender here returns early for testers, so tester sessions produce no
        // analytics.
        if (UniversalSocial.IsTester) return;
        Analytics.CustomEvent(s_ControllerUse);
    }
    public static void PlayWhithOpponent()
    {
        if (!UniversalSocial.IsTester) Analytics.CustomEvent("Play with opponent");
    }
    public static void StartSingleGame()
    {
        if (UniversalSocial.IsTester) return;
        timeStartFly = System.DateTime.Now;
        string commonEvent = UniversalAnalytics.s_StartFree;

        Dictionary<string, object> _parameters = new Dictionary<string, object>();
        // Labels of the weapons currently selected for each hand are sent with the start event.
        _parameters.Add("R_Weapon", WeaponsAsset.GetRightWeapon.Lable);
        _parameters.Add("L_Weapon", WeaponsAsset.GetLeftWeapon.Lable);
        Analytics.CustomEvent(commonEvent, _parameters);

        // A separate event with no parameters is sent when the body sensor initialized.
        if (UniversalSettings.Sensor) Analytics.CustomEvent("VicoVR");
    }

    public static void StartMultiGame()
    {
        if (UniversalSocial.IsTester) return;
        timeStartFly = System.DateTime.Now;
        string commonEvent = UniversalAnalytics.s_StartMulti;

        Dictionary<string, object> _parameters = new Dictionary<string, object>();
        // The local and matchmaking flags are complements, so exactly one of them is 1.
        _parameters.Add("Local game", NetworkingUnion.IsLocal ? 1 : 0);
        _parameters.Add("Matchmaking", NetworkingUnion.IsLocal ? 0 : 1);
        _parameters.Add("VicoVR", UniversalSettings.Sensor ? 1 : 0);

        Analytics.CustomEvent(commonEvent, _parameters);
    }
    public static void EndFly()
    {
        if (UniversalSocial.IsTester) return;
        // Duration since the last match start; for example, 90 seconds is reported as 1.5 minutes
        // and 90 seconds.
        System.TimeSpan val = (System.DateTime.Now - timeStartFly);
        string commonEvent = UniversalAnalytics.s_TimeInGame;

        Dictionary<string, object> _parameters = new Dictionary<string, object>();
        _parameters.Add("Total Minutes", val.TotalMinutes);
        _parameters.Add("Total Secundes", val.TotalSeconds);
        Analytics.CustomEvent(commonEvent, _parameters);
    }
    public static void StartGame()
    {
        // Records the session start for every user, testers included, because only the sending
        // side is guarded.
        timeStartApp = System.DateTime.Now;
    }
    public static void EndGame()
    {
        if (UniversalSocial.IsTester || sender) return;
        // Set before the event is built, so a second call returns early even if this one is still
        // sending.
        sender = true;

        System.TimeSpan val = (System.DateTime.Now - timeStartApp);
        string commonEvent = UniversalAnalytics.s_FullTimeInGame;

        Dictionary<string, object> _parameters = new Dictionary<string, object>();
        _parameters.Add("Total Minutes", val.TotalMinutes);
        _parameters.Add("Total Secundes", val.TotalSeconds);
        Analytics.CustomEvent(commonEvent, _parameters);
    }
    public static void MarketVisit()
    {
        if (UniversalSocial.IsTester) return;
        Analytics.CustomEvent(s_UI_MarketVisit);
    }
    public static void Falsification()
    {
        if (UniversalSocial.IsTester) return;
        Analytics.CustomEvent(s_Falsification);
    }
    public static void BuyProdyct(string SKU, string price)
    {
        if (UniversalSocial.IsTester) return;
        string eventName = s_BuyBroduct;

        Dictionary<string, object> _parameters = new Dictionary<string, object>();
        _parameters.Add("SKU", SKU);
        _parameters.Add("Price ", price);

        Analytics.CustomEvent(eventName, _parameters);
        Analytics.Transaction(SKU, new System.Decimal(1), "USD");
    }
    public static void Buy_Weapon(WeaponItem val)
    {
        if (UniversalSocial.IsTester) return;
        string eventName = "Buy [weapon]";

        Dictionary<string, object> _parameters = new Dictionary<string, object>();
        _parameters.Add("Wapon name", val.Lable);
        Analytics.CustomEvent(eventName, _parameters);
    }


}


public static class UniversalData
{
    public static NetworkMode networkMode = NetworkMode.Offline;
    public static bool InfinityGame { get; set; }
    public static Bot CurrentBot { get; set; }
    /// <summary>
    /// While true, AddFinalResults also adds each match to the championship totals below and posts
    /// them.
    /// </summary>
    public static bool championat = false;
    public static long userChampionshipPoints = 0;
    public static long userChampionshipKills = 0;
    public static long userChampionshipDeads = 0;
    /// <summary>
    /// Cached balance. Purchases and AddMoney work on this value, and only RemoveMoney, TotalMoney
    /// and SetData refresh it from the "Money" key, whose default is 5.
    /// </summary>
    private static int money = 0;
    private static string currentLanguage = "en";
    /// <summary>
    /// One character per weapon index, where '1' means owned; by default indices 0 and 1 are owned,
    /// and the length sets weaponCount.
    /// </summary>
    private static string defaultWeapon = "1100000000000000000000000000000";
    public static int weaponCount { get { return defaultWeapon.Length; } }
    private static System.Text.StringBuilder builder = new System.Text.StringBuilder();
    /// <summary>
    /// Keys run 0..Count-1 without gaps, as ReadWeapons builds them, which lets the loops index the
    /// dictionary by the counter.
    /// </summary>
    private static Dictionary<int, bool> playerWeapons;
    private static BooleanTree bootsTree;

    public static string UserWeaponToString(bool deault)
    {
        // With true, the default string is returned without touching storage or the cache.
        if (deault) return defaultWeapon;
        if (playerWeapons == null) ReadWeapons();
        // The shared builder is cleared before reuse; SetWeapon uses the same buffer.
        builder.Remove(0, builder.Length);
        for (int i = 0; i < playerWeapons.Count; i++)
        {
            builder.Append(playerWeapons[i] ? "1" : "0");
        }
        return builder.ToString();
    }
    public static bool HaveWeapon(int ID)
    {
        if (playerWeapons == null) ReadWeapons();
        // Indices past the stored string count as not owned. A negative ID is not a key and throws
        // on the lookup below.
        if (ID >= playerWeapons.Count) return false;
        return playerWeapons[ID];
    }
    /// <summary>
    /// Replaces the cache with the stored string, or the default one; any character other than '1'
    /// counts as not owned.
    /// </summary>
    private static void ReadWeapons()
    {
        playerWeapons = new Dictionary<int, bool>();
        string weaponStr = PlayerPrefs.GetString("UsersWeapon", defaultWeapon);
        for (int i = 0; i < weaponStr.Length; i++)
        {
            playerWeapons.Add(i, weaponStr[i] == '1');
        }
    }
    /// <summary>
    /// Checks the cached balance against the catalogue price, then deducts it, marks the weapon as
    /// owned, saves locally and remotely, and reports the purchase.
    /// </summary>
    public static bool BuyWeapon(int itemID)
    {
        WeaponItem item = WeaponsAsset.Collection[itemID];
        // The balance may drop to exactly zero: a balance of 10 with a price of 10 is accepted,
        // and 9 is refused.
        if (money - item.price >= 0)
        {
            RemoveMoney(item.price);
            SetWeapon(itemID);
            Save();
            UniversalAnalytics.Buy_Weapon(item);
            return true;
        }
        return false;
    }
    public static bool BuyRandomWeapons(int price, int itemID)
    {
        if (money - price >= 0)
        {
            RemoveMoney(price);
            SetWeapon(itemID);
            Save();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Out-of-range IDs are ignored. Otherwise the whole ownership string is rewritten, so the
    /// stored value always matches the cache.
    /// </summary>
    private static void SetWeapon(int ID)
    {
        if (playerWeapons == null) ReadWeapons();
        if (ID >= playerWeapons.Count) return;
        playerWeapons[ID] = true;
        builder.Remove(0, builder.Length);
        for (int i = 0; i < playerWeapons.Count; i++)
        {
            builder.Append(playerWeapons[i] ? "1" : "0");
        }
        PlayerPrefs.SetString("UsersWeapon", builder.ToString());
    }
    public static string CodeLanguage
    {
        get
        {
            // Re-read from storage on every access, defaulting to "en", so a value set elsewhere
            // is picked up.
            currentLanguage = PlayerPrefs.GetString("language", "en");
            return currentLanguage;
        }
        set
        {
            currentLanguage = value;
            PlayerPrefs.SetString("language", currentLanguage);
            PlayerPrefs.Save();
        }
    }
    public static WeaponType RightWeapon
    {
        // When nothing is stored, the hand defaults to Pistol; the setter saves at once.
        get { return (WeaponType)PlayerPrefs.GetInt("RightWeapon", ((int)WeaponType.Pistol)); }
        set
        {
            PlayerPrefs.SetInt("RightWeapon", (int)value);
            PlayerPrefs.Save();
        }
    }
    public static WeaponType LeftWeapon
    {
        get { return (WeaponType)PlayerPrefs.GetInt("LeftWeapon", ((int)WeaponType.Pistol)); }
        set
        {
            PlayerPrefs.SetInt("LeftWeapon", (int)value);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// Loaded lazily and then cached. The first access with no stored tree builds one from the Bots
    /// asset and saves it both locally and remotely.
    /// </summary>
    public static BooleanTree GetBots
    {
        get
        {
            if (bootsTree == null)
            {
                string bootsString = PlayerPrefs.GetString("BotsTree", null);
                if (bootsString == null || bootsString == string.Empty)
                {
                    bootsTree = new BooleanTree(Bots.Instance);
                    PlayerPrefs.SetString("BotsTree", bootsTree.ToString());
                    Save();
                }
                else
                    bootsTree = BooleanTree.ToData(bootsString);
            }
            return bootsTree;
        }
    }
    public static bool BotComplate(BotsID number)
    {
        // Returns true only when this bot was open but not yet completed; the whole tree is then
        // stored again, with any bots it unlocked.
        bool isBonusWin = GetBots.ComplateBot(number);
        PlayerPrefs.SetString("BotsTree", GetBots.ToString());
        Save();
        return isBonusWin;
    }
    public static void Save()
    {
        PlayerPrefs.Save();
        UniversalSocial.Start_SaveData(true);
    }
    //---------------------------------
    private static readonly int[] PriseCollectionX4 = new int[] { 7, 5, 3, 1 };
    private static readonly int[] PriseCollectionX3 = new int[] { 6, 3, 1 };
    private static readonly int[] PriseCollectionX2 = new int[] { 5, 1 };
    public static bool MoneyPackBuy(int price)
    {
        if (money - price >= 0)
        {
            RemoveMoney(price);
            Save();
            return true;
        }
        return false;
    }
    public static void RemoveMoney(int val)
    {
        // Reloads the stored balance before subtracting and does not save; callers such as
        // BuyWeapon call Save afterwards.
        money = PlayerPrefs.GetInt("Money", 5);
        money -= val;
        PlayerPrefs.SetInt("Money", money);
    }
    public static void AddFinalResults(int points, int kills, int deads)
    {
        if (UniversalSocial.IsTester) return;
        int totalPoints = PlayerPrefs.GetInt("Users_Points", 0);
        // Match points are scaled down by integer division before they are added to the lifetime
        // total: 250 adds 2 and 99 adds 0.
        totalPoints += points / 100;
        PlayerPrefs.SetInt("Users_Points", totalPoints);

        int totalKills = PlayerPrefs.GetInt("Users_Kills", 0);
        totalKills += kills;
        PlayerPrefs.SetInt("Users_Kills", totalKills);

        int totalDeads = PlayerPrefs.GetInt("Users_Deads", 0);
        totalDeads += deads;
        PlayerPrefs.SetInt("Users_Deads", totalDeads);
        PlayerPrefs.Save();

        UniversalSocial.Start_PostRecord(totalPoints, totalKills, totalDeads, true);

        if (UniversalData.championat)
        {
            UniversalData.userChampionshipKills += kills;
            UniversalData.userChampionshipDeads += deads;
            // Championship points are added unscaled, and the long totals are cast to int when
            // posted.
            UniversalData.userChampionshipPoints += points;
            UniversalSocial.Start_PostChampionShip((int)UniversalData.userChampionshipPoints,
                                     (int)UniversalData.userChampionshipKills,
                                     (int)UniversalData.userChampionshipDeads);
        }
    }
    public static int UsersPoint { get { return PlayerPrefs.GetInt("Users_Points", 0); } }
    public static int UsersKills { get { return PlayerPrefs.GetInt("Users_Kills", 0); } }
    public static int UsersDeads { get { return PlayerPrefs.GetInt("Users_Deads", 0); } }
    public static int TotalMoney { get { money = PlayerPrefs.GetInt("Money", 5); return money; } }
    public static void AddMoney(int value)
    {
        // Adds to the cached balance rather than the stored one, then writes and saves it.
        money += value;
        PlayerPrefs.SetInt("Money", money);
        Save();
    }
    /// <summary>
    /// Reward for finishing position myPos, counted from 0: with 4 players, second place (myPos 1)
    /// gets 5 and last place gets 1. Any other player count gives 1, and a position beyond the
    /// array throws.
    /// </summary>
    public static int CalculateMyMoney(int playersCount, int myPos)
    {
        switch (playersCount)
        {
            case (int)MatcMakingProperties.PlayerCount.x2: return PriseCollectionX2[myPos];
            case (int)MatcMakingProperties.PlayerCount.x3: return PriseCollectionX3[myPos];
            case (int)MatcMakingProperties.PlayerCount.x4: return PriseCollectionX4[myPos];
            default: return 1;
        }
    }
    //-----------------------------
    public static void SetData(ProfileSaveData data)
    {
        // money
        money = data.money;
        // The restored balance replaces both the cache and the stored value.
        PlayerPrefs.SetInt("Money", money);
        // weapons
        PlayerPrefs.SetString("UsersWeapon", data.collectionWeapon);
        // Reloads the ownership cache from the restored string.
        ReadWeapons();
        // filter
        if (LeftWeapon == WeaponType.Pistol && RightWeapon == WeaponType.Pistol)
        {
            // Restored hand choices are applied only while both hands still hold the Pistol
            // default, so a local choice is kept.
            LeftWeapon = (WeaponType)data.leftWeapon;
            RightWeapon = (WeaponType)data.rightWeapon;
        }
        // bot timeline
        PlayerPrefs.SetString("BotsTree", data.botsComplate);
        // Re-read like the weapons, so the cached tree (and the save below) is the restored one.
        bootsTree = null;
        bootsTree = GetBots;

        // Saves and also pushes the restored profile back to UniversalSocial.
        Save();
    }
    public static ProfileSaveData GetData()
    {
        ProfileSaveData data = new ProfileSaveData()
        {
            money = money,
            leftWeapon = (int)LeftWeapon,
            rightWeapon = (int)RightWeapon,
            collectionWeapon = UserWeaponToString(false)
        };

        string bootsString = PlayerPrefs.GetString("BotsTree", null);
        // If nothing is stored, a fresh tree from the Bots asset is exported instead; a stored tree
        // that was never loaded is read first.
        if (bootsString == null || bootsString == string.Empty) bootsTree = new BooleanTree(Bots.Instance);
        data.botsComplate = GetBots.ToString();

        return data;
    }
    //-----------------------------
    public static void SetData(UserCompact item)
    {
        // Overwrites the lifetime stats with the given values and saves only locally, without a
        // remote save.
        PlayerPrefs.SetInt("Users_Points", item.points);
        PlayerPrefs.SetInt("Users_Kills", item.kills);
        PlayerPrefs.SetInt("Users_Deads", item.deads);
        PlayerPrefs.Save();
    }
}
/// <summary>
/// JSON-backed progress tree of bots. Only main and its nested next lists are written, so the
/// lookup table and the parent links are rebuilt after loading.
/// </summary>
[System.Serializable]
public class BooleanTree
{
    [SerializeField]
    private TreeItem main;
    /// <summary>
    /// Maps each BotsID to its first node, for direct state lookups without walking the tree.
    /// </summary>
    private System.Collections.Hashtable botTable;

    /// <summary>
    /// Copies the bot graph starting at data.Main; leaves start open and every other node starts as
    /// none.
    /// </summary>
    public BooleanTree(Bots data)
    {
        main = new TreeItem();
        // set key
        main.botId = data.Main.id;
        main.next = new List<TreeItem>();
        botTable = new System.Collections.Hashtable();
        botTable.Add(main.botId, main);
        Fill(data.Main, main);
    }
    public System.Collections.Hashtable BotHashTable
    {
        get
        {
            return botTable;
        }
    }
    public ActionState GetBotState(BotsID botId)
    {
        // An ID that is not in the table yields null and throws on .val.
        return (botTable[botId] as TreeItem).val;
    }
    public bool ComplateBot(BotsID id)
    {
        // States: none is locked, reback is open and not completed, forward is completed.
        bool haveWin = false;
        if (botTable.ContainsKey(id))
        {
            if (main.botId == id)
            {
                // The root reports a win only when it was open; completing it again returns false.
                if (main.val == ActionState.reback) haveWin = true;
                main.val = ActionState.forward;
            }
            else haveWin = ReOpenBots(main, id, false);
        }
        else
            Debug.Log("Bot hash table: Key Not have");

        return haveWin;
    }
    /// <summary>
    /// Walks the whole subtree, marks the target as completed if it was open, and opens any locked
    /// node whose direct children are all completed. Example: root A with leaves B and C.
    /// Completing B returns true and A stays locked; completing C opens A; completing A returns
    /// true.
    /// </summary>
    private bool ReOpenBots(TreeItem parent, BotsID targetId, bool haveWin)
    {
        bool valOpend = true;
        for (int i = 0; i < parent.next.Count; i++)
        {
            if (parent.next[i].botId == targetId && parent.next[i].val == ActionState.reback)
            {
                parent.next[i].val = ActionState.forward;
                haveWin = true;
            }
            // The check reads the child's state before recursing into it, so a child opened during
            // that recursion still counts as not completed.
            if (parent.next[i].val != ActionState.forward) valOpend = false;
            haveWin = ReOpenBots(parent.next[i], targetId, haveWin);
        }
        if (valOpend && parent.val == ActionState.none)
        {
            parent.val = ActionState.reback;
        }
        return haveWin;
    }
    /// <summary>
    /// Restores the non-serialized parent links and fills the table after JSON loading; when IDs
    /// repeat, the first node found stays in the table.
    /// </summary>
    private void FillParent(TreeItem parent)
    {
        for (int i = 0; i < parent.next.Count; i++)
        {
            if (!botTable.ContainsKey(parent.next[i].botId)) botTable.Add(parent.next[i].botId, parent.next[i]);
            parent.next[i].parent = parent;
            FillParent(parent.next[i]);
        }
    }
    public void Fill(Bot CurrentBot, TreeItem currentParent)
    {
        // Builds one TreeItem for each child bot, depth first.
        for (int i = 0; i < CurrentBot.next.Count; i++)
        {
            TreeItem item = new TreeItem();
            item.botId = CurrentBot.next[i].id;
            item.next = new List<TreeItem>();
            // parent
            item.parent = currentParent;
            // is val
            if (CurrentBot.next[i].next.Count < 1) item.val = ActionState.reback;
            // When a bot appears more than once in the graph, every copy goes into the tree but
            // only the first is put in the table.
            if (!botTable.ContainsKey(item.botId))
                botTable.Add(item.botId, item);
            // feel next next
            currentParent.next.Add(item);
            if (CurrentBot.next[i].next.Count != 0)
            {
                Fill(CurrentBot.next[i], item);
            }
        }
    }
    public override string ToString()
    {
        // Uses Unity's JSON serializer, so only main and its nested fields appear in the output.
        return JsonUtility.ToJson(this);
    }
    public static BooleanTree ToData(string data)
    {
        BooleanTree item = JsonUtility.FromJson<BooleanTree>(data);
        // The table is not serialized, so it is rebuilt here, with the root first and then
        // FillParent.
        item.botTable = new System.Collections.Hashtable();
        item.botTable.Add(item.main.botId, item.main);
        item.FillParent(item.main);
        return item;
    }
}
[System.Serializable]
public class TreeItem
{
    public BotsID botId;
    [System.NonSerialized]
    public TreeItem parent;
    public List<TreeItem> next;
    public ActionState val = ActionState.none;
}
[System.Serializable]
public class UniversalSettings : ScriptableObject
{
    [SerializeField]
    private WeaponsAsset WeaponsAssetLink = null;
    [SerializeField]
    private Bots botsLink = null;
    [SerializeField]
    private AchiveAndLeaders achiveLink = null;

    public modesGame mode = modesGame.Phone;
    public enum modesGame
    {
        Sensor,
        Phone,
        unknow
    }
    private static bool Ini = false;
    public static bool INI
    {
        get { return Ini; }
        set
        {
            Ini = true;
        }
    }
    /// <summary>
    /// Only the first call registers this asset and initializes the linked assets, which must be
    /// set in the inspector; later calls do nothing.
    /// </summary>
    public void Inicializate()
    {
        if (instance == null)
        {
            instance = this;
            WeaponsAssetLink.INC();
            achiveLink.INC();
            botsLink.INC();
        }
    }
    public static bool Sensor
    {
        get
        {
            // True only when the sensor loader reached INIT_OK; OnlyPhone is its exact negation.
            return NuitrackLoader.initState == NuitrackInitState.INIT_OK;
        }
    }
    public static bool OnlyPhone
    {
        get
        {
            return NuitrackLoader.initState != NuitrackInitState.INIT_OK;
        }
    }
    private static UniversalSettings instance = null;
}
