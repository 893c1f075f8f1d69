/*
 * Wraps the Oculus Platform SDK in static members for a Unity game: a start-up entitlement check,
 * sign-in, a score leaderboard, profile save data, in-app purchases, a one-time free coin grant,
 * achievements, and a championship board with a one-time bonus. Each public Start_ method sends an
 * asynchronous platform request and reports the result through a static event on a later callback,
 * so callers subscribe before calling. Most requests do nothing, or report failure, until
 * Start_Authenticate has succeeded and set the shared signed-in flag. Several features keep their
 * data in the extra bytes of a leaderboard entry, or in whether an entry exists at all. Values
 * such as the viewer's championship position and pending bonus amounts are held in static fields
 * between calls, so the calls must run in order.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using UnityEngine;
using Oculus.Platform;
using Oculus.Platform.Models;
using UnionUltils;

public class UniversalSocial
{
	#region Core
	/// <summary>
	/// Set only after a successful logged-in-user query, and nothing here resets it, so sign-in
	/// completes at most once per run.
	/// </summary>
	private static bool autetificated = false;

	/// <summary>
	/// Cache for IsTester: -1 means not yet known and 1 means tester.
	/// </summary>
	private static int TESTER = -1;
	private static string LeaderBoard_ID_WIN = "NEW_LEADERBOARD";

	public delegate void authenticate(bool _success);
	public static event authenticate SuccessAuthenticate = null;

	/// <summary>
	/// Starts the platform core and checks that the user is entitled to the app. On an entitlement
	/// error it reports to analytics and quits the application. The check is sent right after
	/// AsyncInitialize without waiting for it, and nothing happens if the core is already
	/// initialized.
	/// </summary>
	public static void CoreINC()
	{
		if (!Core.IsInitialized())
		{
			Core.AsyncInitialize();
			Entitlements.IsUserEntitledToApplication().OnComplete(delegate (Message msg)
			{
				if (msg.IsError)
				{
					Debug.Log("!!!  WARNING APPLICATION NOT VERIFICATED !!!");
					UniversalAnalytics.Falsification();

					UnityEngine.Application.Quit();
				}
				else
				{
					Debug.Log("%  VERIFICATION COMPLETE  %");
				}
			});
		}
	}

	/// <summary>
	/// After a success, the cached flag makes this raise SuccessAuthenticate(true) at once.
	/// Otherwise the logged-in user is requested and FirstDataLoaded raises the event. A failed
	/// attempt leaves the flag false, so a later call tries again.
	/// </summary>
	public static void Start_Authenticate()
	{
		if (!autetificated)
			Users.GetLoggedInUser().OnComplete(FirstDataLoaded);
		else
		{
			if (SuccessAuthenticate != null) SuccessAuthenticate(true);
		}
	}

	private static void FirstDataLoaded(Message<User> data)
	{
		if (data.IsError)
		{
			if (SuccessAuthenticate != null) SuccessAuthenticate(false);
			Debug.Log("<<< Error load user accaunt: " + data.GetError().Message + " >>>");
		}
		else
		{
			// CurrentUser.ID is what the leaderboard loaders compare entries against to find the
			// viewer's own row.
			autetificated = true;

			CurrentUser.ID = data.Data.ID;
			CurrentUser.UserName = data.Data.OculusID;
			CurrentUser.ImageUrl = data.Data.ImageURL;

			if (SuccessAuthenticate != null) SuccessAuthenticate(true);
		}
	}

	public static bool UserConnectToSocial
	{
		get
		{
			return autetificated;
		}
	}

	#endregion Core

	public static bool IsTester
	{
		get
		{
			// While the user name is still null, the result is false and nothing is cached, so a
			// read after sign-in checks again. A name without "test_" also leaves the cache at -1
			// and is checked on every read.
			if (TESTER == -1)
			{
				if (CurrentUser.UserName==null)
				{
					return false;
				}
				if (CurrentUser.UserName.Contains("test_"))
				{
					TESTER = 1;
				}
			}
			return TESTER == 1;
		}
	}

	#region Таблица лидеров

	public delegate void loadLaederBoard(UserCompact[] data, bool succes);  //Таблица и результат
	public static event loadLaederBoard LoadedLaederBoard = null;

	/// <summary>
	/// FromTop chooses whether the page starts at rank one or is centred on the viewer, and
	/// couuntRow is the number of entries requested. ComplateLoad handles the answer, and
	/// LoadedLaederBoard fires once the table is ready. When the user is not signed in, it fires at
	/// once with null and false.
	/// </summary>
	public static void Start_LoadLeaderBoard(int couuntRow, bool FromTop)
	{
		if (!UserConnectToSocial)
		{
			if (LoadedLaederBoard != null) LoadedLaederBoard(null, false);
		}
		else
		{
			Leaderboards.GetEntries(LeaderBoard_ID_WIN, couuntRow, LeaderboardFilterType.None, FromTop ? LeaderboardStartAt.Top : LeaderboardStartAt.CenteredOnViewer).
			OnComplete(ComplateLoad);

		}
	}

	private static void ComplateLoad(Message<LeaderboardEntryList> msg)
	{
		if (msg.IsError)
		{
			// Error code 12074 is answered by writing a zero score with zero kills and deaths for
			// the viewer, with override set, before failure is reported. The event then carries
			// whatever usersTable holds from an earlier load, or null.
			if (msg.GetError().Code == 12074)
			{
				Start_PostRecord(0, 0, 0, true);
			}
			else
			{
				Universal.ErrorMesage("Error [load leaderboard main]", msg.GetError());
			}

			EVENTS(false);
			return;
		}
		LeaderboardEntryList lel = msg.Data;

		// Each load builds a new list, and EVENTS copies it into an array for listeners.
		usersTable = new List<UserCompact>();
		// An empty board reports failure with an empty table and seeds the viewer with a zero
		// entry.
		if (lel.Count==0)
		{
			EVENTS(false);
			Start_PostRecord(0, 0, 0, true);
			return;
		}

		bool myIn;
	
		bool viewerFound = false;
		// If the viewer is not among the fetched rows, the last row is left out and the viewer's
		// own entry is fetched instead, which LoadMe appends. A page of 10 then shows 9 top rows
		// plus the viewer. If the viewer is found, every row is added and the event fires here;
		// otherwise it fires from LoadMe.
		for (int i = 0; i < lel.Count; i++)
		{
			myIn = lel[i].User.ID == CurrentUser.ID;
			UserCompact uc = UniParser(lel[i],myIn);
			if (myIn)
			{
				// The viewer's row also goes to UniversalData, both here and in LoadMe.
				UniversalData.SetData(uc);
			}
			viewerFound |= myIn;
			if (i == lel.Count - 1 && !viewerFound)
			{
				Leaderboards.GetEntries(LeaderBoard_ID_WIN, 1, LeaderboardFilterType.None, LeaderboardStartAt.CenteredOnViewer).
					OnComplete(LoadMe);
			}
			else
			{
				usersTable.Add(uc);
			}
		}

		if (viewerFound)
		{
			EVENTS(true);
		}
	}

	private static void LoadMe(Message<LeaderboardEntryList> msg)
	{ 

		if (msg.IsError)
		{ 
			if (msg.GetError().Code == 12074)
			{
				Start_PostRecord(0, 0, 0, true);
			}
			else
			{
				Universal.ErrorMesage("Error [Load my]", msg.GetError());
			}
			EVENTS(false);

			return;
		}


		UserCompact myItem;
		// The viewer has no entry, so a placeholder row built from the user name is shown and a
		// zero entry is written without override.
		if (msg.Data.Count==0)
		{
			myItem = new UserCompact(CurrentUser.UserName, true);
			Start_PostRecord(0, 0, 0, false);
		}
		else
		{
			LeaderboardEntry lScore = msg.Data[0];
			myItem = UniParser(lScore,true);
			UniversalData.SetData(myItem);
		}
		usersTable.Add(myItem);
		EVENTS(true);
	}

	/// <summary>
	/// Both load paths end here. The table is copied, so listeners cannot change usersTable through
	/// the array they receive.
	/// </summary>
	private static void EVENTS(bool succes)
	{
		if (LoadedLaederBoard != null) LoadedLaederBoard(GetUsersTble(usersTable), succes);
	}

	/// <summary>
	/// ExtraData holds two 32-bit ints in the layout written by Start_PostRecord and
	/// Start_PostChampionShip: kills at byte 0 and deaths at byte 4, in BitConverter's machine byte
	/// order. A missing or short array makes a read throw, and that value falls back to 0, so a
	/// 4-byte array keeps its kills and reads deaths as 0. The score is cast to int.
	/// </summary>
	private static UserCompact UniParser(LeaderboardEntry lScore, bool _itsMy)
	{
		int _kill;

		try
		{
			_kill = BitConverter.ToInt32(lScore.ExtraData, 0);
		}
		catch
		{
			Debug.Log("--->> ERROR PARSE: " + lScore.User.OculusID + "  _kil");
			_kill = 0;
		}

		int _dead;
		try
		{
			_dead = BitConverter.ToInt32(lScore.ExtraData, 4);
		}
		catch
		{
			Debug.Log("--->> ERROR PARSE: " + lScore.User.OculusID + "  _dea");
			_dead = 0;
		}

		UserCompact userc = new UserCompact(lScore.User.OculusID, (int)lScore.Score, _kill, _dead, (_itsMy));

		return userc;
	}

	//---------------------------------------------------------EXTRA DATA-----------------------

	public delegate void postRecordScore(bool succes);
	public static event postRecordScore PostedRecordScore = null;

	public static void Start_PostRecord(int points, int newKills, int newDeads, bool overrideData)
	{
		// When the user is not signed in, this returns without raising PostedRecordScore.
		if (!UserConnectToSocial)
		{
			return;
		}

		// Eight bytes: newKills at offset 0 and newDeads at offset 4, the layout UniParser reads
		// back.
		byte[] bytes = new byte[8];
		BitConverter.GetBytes(
			newKills).
			CopyTo(bytes, 0);
		BitConverter.GetBytes(newDeads).CopyTo(bytes, 4);

		// The points arrive already in hundreds, as UniversalData keeps them, and are written as
		// they are.
		Leaderboards.WriteEntry(LeaderBoard_ID_WIN, points, bytes, overrideData).OnComplete(delegate (Message<bool> msg)
		{
			if (msg.IsError)
			{ 
				Debug.Log("[ Write record error : " + msg.GetError().Message + " ]");
				if (PostedRecordScore != null) PostedRecordScore(false);
			}
			else
			{
				if (PostedRecordScore != null) PostedRecordScore(true);
			}
		});
	}

	#endregion Таблица лидеров

	private static List<UserCompact> usersTable;
	/// <summary>
	/// Returns null for a null list and an array copy otherwise, so listeners get null if no load
	/// has built the list yet.
	/// </summary>
	public static UserCompact[] GetUsersTble(List<UserCompact> tab)
	{
		if (tab==null)
		{
			return null;
		}

		UserCompact[] outTab = new UserCompact[tab.Count];

		tab.CopyTo(outTab, 0);
		return outTab;
	}

	#region ----------------------------------Read/Write GameData------------------------
	/// <summary>
	/// Profile data lives in the extra bytes of the viewer's entry on this leaderboard, and the
	/// score written with it is always 0.
	/// </summary>
	private static string TOTAL_DATA_API = "USER_DATA";
	public delegate void read_save_Data(bool success);
	public static event read_save_Data ReadingData;

	/// <summary>
	/// Reads the viewer's single entry. On error code 12074, or when there is no entry, the current
	/// UniversalData profile is written out to create one and ReadingData reports false. Otherwise
	/// the bytes are converted from offset 0 into a ProfileSaveData and handed to UniversalData.
	/// When the user is not signed in, nothing is raised.
	/// </summary>
	public static void Start_ReadData()
	{
		if (!UserConnectToSocial)
		{
			return;
		}


		Leaderboards.GetEntries(
			TOTAL_DATA_API, 1, LeaderboardFilterType.None,
			LeaderboardStartAt.CenteredOnViewer).
			OnComplete(delegate (Message<LeaderboardEntryList> msg)
			{
				if (msg.IsError)
				{
					Universal.ErrorMesage("Error [Load USER_DATA]:", msg.GetError());

					if (msg.GetError().Code == 12074)
					{
						Start_SaveData(true);
					}
					if (ReadingData != null) ReadingData(false);

					return;
				}

				if (msg.Data.Count == 0)
				{
					Debug.Log("READ DATA >> msg.Data.Count = 0");
					Start_SaveData(true);
					if (ReadingData != null) ReadingData(false);
				}
				else
				{
					ProfileSaveData PSD = msg.Data[0].ExtraData.ToCustom<ProfileSaveData>(0);
					UniversalData.SetData(PSD);

					if (ReadingData != null) ReadingData(true);
				}

			});

	}

	/// <summary>
	/// Serializes the current UniversalData profile and writes it over the viewer's entry with
	/// override set. Errors are only logged, and no event is raised.
	/// </summary>
	public static void Start_SaveData(bool owerload)
	{
		if (!UserConnectToSocial)
		{
			return;
		}

		byte[] _extraData = UniversalData.GetData().ToByte<ProfileSaveData>();
		Leaderboards.WriteEntry(TOTAL_DATA_API,
		0, _extraData, true).OnComplete(delegate (Message<bool> msg)
		{
			if (msg.IsError)
			{
				Debug.Log("[ PostData <" + TOTAL_DATA_API + "> error : " + msg.GetError().Message + " Code: " + msg.GetError().Code + " ]");
			}
		});
	}

	#endregion----------------------------------Read/Write GameData------------------------

	#region Покупки

	public delegate void IAPDelegate(bool succes);
	public static event IAPDelegate Loaded_IAP = null;

	public delegate void IAP_PayDelegate(bool succes, int points, int errorCode);
	public static event IAP_PayDelegate ComplateBuy = null;

	/// <summary>
	/// The three SKUs, in the order that the index-based getters and StartBuyProduct use. An index
	/// outside 0 to 2 throws.
	/// </summary>
	private static string[] levels_pen = new string[]{
		"0_monets",
        "1_monets",
        "2_monets" };
	private delegate string MethodDelegate();

	/// <summary>
	/// Coin amount and price for each SKU. The amounts 50, 100 and 150 are defaults until
	/// StartLoad_IAP_List replaces them with values taken from the store names.
	/// </summary>
	private static Dictionary<string, ProductCompact> WeaponsAssetCollection = new Dictionary<string, ProductCompact>{

		{levels_pen[0], new ProductCompact () { addPoints=50} },
		{levels_pen[1], new ProductCompact () { addPoints=100} },
		{levels_pen[2], new ProductCompact () { addPoints=150}}
			};


	public static ProductCompact GetProduct(int index)
	{
		return WeaponsAssetCollection[levels_pen[index]];
	}

	public static int ProductCount
	{
		get
		{

			return WeaponsAssetCollection.Count;
		}
	}

	public static string GetPrice(int index)
	{
		return WeaponsAssetCollection[levels_pen[index]].fPrice;
	}

	/// <summary>
	/// Loaded_IAP(true) is raised right away because the collection already exists, and again when
	/// store data arrives, so listeners may see it twice.
	/// </summary>
	public static void StartLoad_IAP_List()
	{
		if (WeaponsAssetCollection != null)
		{
			if (Loaded_IAP != null) Loaded_IAP(true);
		}

		IAP.GetProductsBySKU(levels_pen).OnComplete(
		delegate (Message<ProductList> data)
		{
			if (data.IsError)
			{
				Universal.ErrorMesage("IAP LOAD ERROR", data.GetError());
				Loaded_IAP(false);
			}
			else
			{
				// Each returned product updates its price text and its coin amount. GetPoints
				// parses the amount from the product name, with the current amount as the
				// fallback.
				foreach (var weapPrice in data.GetProductList())
				{
					WeaponsAssetCollection[weapPrice.Sku].fPrice = weapPrice.FormattedPrice;
					WeaponsAssetCollection[weapPrice.Sku].addPoints = GetPoints(weapPrice.Name, WeaponsAssetCollection[weapPrice.Sku].addPoints);

				}
				if (Loaded_IAP != null) Loaded_IAP(true);
			}

		});

		//Оплата неотработанаых товаров
		//---------------------------------------Использовать неотработанные покупки---------
		IAP.GetViewerPurchases().OnComplete(delegate (Message<PurchaseList> data)
		{
			if (data.IsError) return;
			// Purchases the viewer still owns are consumed here and their coins are added straight
			// to UniversalData, so a purchase whose consume step never finished is still paid out.
			foreach (Purchase p in data.Data)
			{
				IAP.ConsumePurchase(p.Sku).OnComplete(
					delegate (Message msg)
					{
						if (msg.IsError)
						{
							Universal.ErrorMesage("IAP ERROR USE PRODUCT", msg.GetError());
						}
						else
						{
							Debug.Log("[ USE IAP FOR RELOAD: " + p.Sku + " ]");
							UniversalData.AddMoney(WeaponsAssetCollection[p.Sku].addPoints);
						}
					});

			}
		});
		//------------------------------Конец! использовать неотработанные покупки---------
	}

	/// <summary>
	/// Runs checkout, then records analytics, then consumes the purchase; ComplateBuy carries the
	/// coin amount only after the consume succeeds. This path does not add money itself, so the
	/// listener must, unlike the recovery path in StartLoad_IAP_List. On failure, ComplateBuy gets
	/// 0 coins and the platform error code.
	/// </summary>
	public static void StartBuyProduct(int index)
	{
		IAP.LaunchCheckoutFlow(levels_pen[index]).OnComplete(delegate (Message<Purchase> data)
		{
			if (data.IsError)
			{
				Universal.ErrorMesage("IAP ERROR BUY PRODUCT", data.GetError());
				ComplateBuy(false, 0, data.GetError().Code);
			}
			else
			{
				string SKU = levels_pen[index];
				Debug.Log("SKU = " + data.GetPurchase().Sku);

				UniversalAnalytics.BuyProdyct( SKU, WeaponsAssetCollection[SKU].fPrice);

				IAP.ConsumePurchase(SKU).OnComplete(
					delegate (Message msg)
					{
						if (msg.IsError)
						{
							Universal.ErrorMesage("IAP ERROR USE PRODUCT", msg.GetError());
							ComplateBuy(false, 0, msg.GetError().Code);

						}
						else
						{
							if (ComplateBuy != null) ComplateBuy(true, WeaponsAssetCollection[SKU].addPoints, 0);
						}
					});


			}
		});
	}

	private static int GetPoints(string messge, int defVal)
	{
		//format #
		Regex regex = new Regex(@"\d+");
		// Takes the first run of digits that is not exactly "1". For a name like "1 pack of 250
		// coins" the matches are 1 and 250, so 250 is returned. A name with no other digits
		// returns defVal.
		MatchCollection matches = regex.Matches(messge);

		int outPoints = defVal;

		foreach (Match m in matches)
		{
			if (m.Value != "1")
			{
				outPoints = Convert.ToInt32(m.Value);
				break;
			}
		}
		return outPoints;
	}
	#endregion Покупки

	#region FreeMoney

	public delegate void loadFreeMoneysAndAddCoint(bool canUse, int price);

	public static event loadFreeMoneysAndAddCoint LoadedFreeMonye = null;
	public static event loadFreeMoneysAndAddCoint UsedFreeMoney = null;

	private static string[] freeMoneyAII = new string[] { "FREE_MONEY" };
	private static string[] MONEY_COUNT_SKU = new string[] { "free_money_count" };
	private static string USE_MONEY_INFO = "FREE_MONEY_USE";

	private static int addPoints = 0;

	/// <summary>
	/// Runs a chain of checks. The FREE_MONEY achievement definition must exist; then Load_Use
	/// checks that the viewer has no entry on FREE_MONEY_USE; then LoadCount reads the amount from
	/// the free_money_count product name. Any failed step raises LoadedFreeMonye(false, 0).
	/// </summary>
	public static void Start_LoadFreeMoney()
	{

		if (!UserConnectToSocial)
		{
			Debug.LogError("<Start_LoadFreeMoney> Not connected to social");

			if (LoadedFreeMonye != null) LoadedFreeMonye(false, 0);
			return;
		}
		Oculus.Platform.Achievements.GetDefinitionsByName(freeMoneyAII).OnComplete(
		delegate (Message<AchievementDefinitionList> data)
		{
			if (data.IsError)
			{
				Universal.ErrorMesage("Get free money ERROR", data.GetError());
				if (LoadedFreeMonye != null) LoadedFreeMonye(false, 0);
			}
			else
			{
				if (data.Data.Count == 0)
				{
					if (LoadedFreeMonye != null) LoadedFreeMonye(false, 0);
				}
				else
				{
					Load_Use();
				}
			}
		}
		);
	}

	private static void Load_Use()
	{
		Leaderboards.GetEntries(
			USE_MONEY_INFO, 1, LeaderboardFilterType.None,
			LeaderboardStartAt.CenteredOnViewer).
			OnComplete(delegate (Message<LeaderboardEntryList> msg)
			{
				if (msg.IsError)
				{
					if (msg.GetError().Code == 12074)
					{
						Debug.Log("msg.GetError().Code == 12074");
						LoadCount();
					}
					else
					{
						Universal.ErrorMesage("Error [Load_Use]", msg.GetError());
						if (LoadedFreeMonye != null) LoadedFreeMonye(false, 0);
					}
				}
				else
				{
					// An existing entry means the grant was already taken through
					// Start_PostUseFreeMonets.
					if (msg.Data.Count == 0)
					{
						LoadCount();
					}
					else
					{
						if (LoadedFreeMonye != null) LoadedFreeMonye(false, 0);
					}
				}
			});
	}

	private static void LoadCount()
	{
		IAP.GetProductsBySKU(MONEY_COUNT_SKU).OnComplete(
		delegate (Message<ProductList> data)
		{
			if (data.IsError)
			{
				Universal.ErrorMesage("MONEY_COUNT_SKU", data.GetError());
				if (LoadedFreeMonye != null) LoadedFreeMonye(false, 0);
			}
			else
			{
				// The amount is kept in addPoints for Start_PostUseFreeMonets, and a name without
				// a usable number gives 0.
				addPoints = GetPoints(data.GetProductList()[0].Name, 0);
				if (LoadedFreeMonye != null) LoadedFreeMonye(true, addPoints);
			}

		});
	}

	/// <summary>
	/// Marks the grant as used by writing score 1 to FREE_MONEY_USE, which makes later Load_Use
	/// calls refuse it. It then reports the amount saved by LoadCount and clears it, so a call
	/// without a prior successful load reports 0 coins.
	/// </summary>
	public static void Start_PostUseFreeMonets()
	{
		if (UserConnectToSocial)
		{
			Leaderboards.WriteEntry(USE_MONEY_INFO,
				1, null, true).OnComplete(delegate (Message<bool> msg)
				{
					if (msg.IsError)
					{
				Debug.Log("[ Start_PostUseFreeMonets : " + msg.GetError().Message + " ]");
						if (UsedFreeMoney != null) UsedFreeMoney(false, 0);
					}
					else
					{
						if (UsedFreeMoney != null) UsedFreeMoney(true, addPoints);
						addPoints = 0;
					}
				});
		}
		else
		{
			Debug.LogError("<Start_PostUseFreeMonets> Not connected to cocial");
			if (UsedFreeMoney != null) UsedFreeMoney(false, 0);

		}

	}

	#endregion FreeMoney

	#region Achievements
	public delegate void loadAchievements(bool succes);

	public static event loadAchievements LoadedAchievements = null;


	/// <summary>
	/// Built once, on the first load, from AchiveAndLeaders.GetAchivie and keyed by API name; it
	/// stays null until then.
	/// </summary>
	private static Dictionary<string, DataAchive> Achive = null;

	/// <summary>
	/// The order here sets the index that GetAchive(int) uses.
	/// </summary>
	private static string[] AII = new string[] {

		AchiveAndLeaders.achievement_Welcome,
		AchiveAndLeaders.achievement_Profi,
		AchiveAndLeaders.achievement_Diligent,
		AchiveAndLeaders.achievement_Straight,
		AchiveAndLeaders.achievement_Champion
	};

	public static void Start_LoadAchievements()
	{
		if (!UserConnectToSocial)
		{
			Debug.LogError("<Start_LoadAchievements> Not connected to social");
			if (LoadedAchievements != null) LoadedAchievements(false);
			return;
		}

		if (Achive == null)
		{

			Achive = new Dictionary<string, DataAchive>();
			foreach (DataAchive DA in AchiveAndLeaders.GetAchivie)
			{
				Achive.Add(DA.APIName, DA);
			}
		}


		Achievements.GetProgressByName(AII).OnComplete(
		delegate (Message<AchievementProgressList> data)
		{
			if (data.IsError)
			{
				Universal.ErrorMesage("GetProgressByName ERROR", data.GetError());
				if (LoadedAchievements != null) LoadedAchievements(false);

			}
			else
			{

				// Only achievements in the returned progress list are updated, and each returned
				// name must be a key in Achive.
				for (var I = 0; I < data.Data.Count; I++)
				{

					Debug.Log("Achive complated --> " + data.Data[I].Name);
					Achive[data.Data[I].Name].Complate = data.Data[I].IsUnlocked;
				}
				if (LoadedAchievements != null) LoadedAchievements(true);

			}
		}
		);
	}

	public static void Start_PostAchive(string ID)
	{

		if (UserConnectToSocial)
		{

			Achievements.Unlock(ID).OnComplete(delegate (Message<AchievementUpdate> msg)
			{
				if (msg.IsError)
				{
					Universal.ErrorMesage("PostAchive ERROR", msg.GetError());
				}
			});
		}
		else
		{
			Debug.LogError("<Start_PostAchive> Not connected to cocial");
		}

	}
	//--------------------------public Connect-----------

	public static DataAchive GetAchive(int index)
	{
		// Requires Start_LoadAchievements to have built Achive first.
		return Achive[AII[index]];
	}

	public static DataAchive GetAchive(string ID)
	{
		return Achive[ID];
	}

	/// <summary>
	/// Returns true while achievements are not loaded or the entry is null, so an unloaded state
	/// counts as completed.
	/// </summary>
	public static bool ComplatedAchive(string id)
	{
		if (Achive != null)
		{
			if (Achive[id] != null)
			{
				return Achive[id].Complate;
			}
		}
		return true;
	}
	#endregion Achievements

	#region Championat

	public delegate void SimpleBool(bool succes);
	public delegate void SimpleVoid();
	public delegate void BonusCollection(int[] bonus);

	public static event SimpleBool Championat = null;
	public static event SimpleBool ChampionatFinal = null;
	public static event loadLaederBoard LoadedChampionship = null;
	public static event BonusCollection LoadedBonusChampionship = null;

	public static event SimpleBool UseChampionatBonus = null;



	/// <summary>
	/// Like FREE_MONEY, these achievement names act as switches: the championship is on when its
	/// definition exists.
	/// </summary>
	private static string[] Championship = new string[] { "CHAMPION_START" };

	private static string[] ChampionshipFinal = new string[] { "CHAMPION_FINAL" };
	private static string[] ChampionshipBonus = new string[] { "championship_bonus" };

	private static string LB_ID_Bonus = "CHAMPIONSHIP_LEADERS";
	private static string LB_ID_UseBonus = "CHAMPIONSHIP_GET_BONUS";

	/// <summary>
	/// Sets UniversalData.championat from whether CHAMPION_START is defined, then raises
	/// Championat. On error, or when the user is not signed in, nothing is raised.
	/// </summary>
	public static void Start_LoadChampionat()
	{
		if (!UserConnectToSocial)
		{
			Debug.Log("<Start_Loadchampionat> Not connected to social");
			return;
		}

		Oculus.Platform.Achievements.GetDefinitionsByName(Championship).OnComplete(
		delegate (Message<AchievementDefinitionList> data)
		{
			if (data.IsError)
			{
				Universal.ErrorMesage("Get info championat Error", data.GetError());
			}
			else
			{
				YesNochampionat(data.Data.Count != 0);
			}
		}
		);
	}

	/// <summary>
	/// Zero-based row of the viewer on the championship board, set by ComplateLoadChampionship and
	/// -1 until then. When the viewer is outside the fetched page, it holds the last row's index.
	/// </summary>
	private static int MyPoseInchampionat = -1;
	private static int AddchampionatBonus = 0;

	private static void YesNochampionat(bool val)
	{
		UniversalData.championat = val;

		if (Championat != null) Championat(val);
	}

	/// <summary>
	/// Reads the bonus amount for each place from the championship_bonus product name and stores
	/// the viewer's amount in AddchampionatBonus, which GetchampionatBonus later pays. The board
	/// must load first so that MyPoseInchampionat is set. With position 2 and the name
	/// "500|300|100", the bonus is 100; a position past the end of the list leaves the stored
	/// amount unchanged.
	/// </summary>
	public static void LoadChampionatBonus()
	{
		IAP.GetProductsBySKU(ChampionshipBonus).OnComplete(delegate (Message<ProductList> data)
		{
			if (data.IsError)
			{
				Universal.ErrorMesage("Championship Bonus", data.GetError());
			}
			else
			{
				int[] getPoints = GetsChampionPoints(data.GetProductList()[0].Name, 0);

				if (MyPoseInchampionat != -1)
				{
					if (MyPoseInchampionat < getPoints.Length)
					{
						AddchampionatBonus = getPoints[MyPoseInchampionat];

					}

				}
				if (LoadedBonusChampionship != null) LoadedBonusChampionship(getPoints);

			}
		});
	}
	/// <summary>
	/// Splits on '|' and drops empty pieces. A piece that is not a number becomes defVal, so
	/// "300|x|100" with defVal 0 gives 300, 0, 100.
	/// </summary>
	private static int[] GetsChampionPoints(string messge, int defVal)
	{
		//format 1|2|3
		string[] getPointsText = messge.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
		int[] getPoints = new int[getPointsText.Length];

		for (int i = 0; i < getPointsText.Length; i++)
		{
			try
			{
				getPoints[i] = Convert.ToInt32(getPointsText[i]);
			}
			catch
			{
				getPoints[i] = defVal;
			}
		}

		return getPoints;
	}

	/// <summary>
	/// When CHAMPION_FINAL is defined, raises ChampionatFinal(true) and goes on to the one-time
	/// bonus check; otherwise nothing is raised.
	/// </summary>
	public static void Start_LoadChampionatFinal()
	{
		if (!UserConnectToSocial)
		{
			Debug.Log("<Start_LoadChampionatFinal> Not connected to social");
			return;
		}

		Oculus.Platform.Achievements.GetDefinitionsByName(ChampionshipFinal).OnComplete(
		delegate (Message<AchievementDefinitionList> data)
		{
			if (data.IsError)
			{
				Universal.ErrorMesage("Get info championat final Error", data.GetError());
			}
			else
			{
				if (data.Data.Count != 0)
				{
					if (ChampionatFinal != null) ChampionatFinal(true);

					Load_UseChampionBonus();
				}
			}
		}
		);
	}
	/// <summary>
	/// An entry on CHAMPIONSHIP_GET_BONUS marks the bonus as taken: with one,
	/// UseChampionatBonus(true) fires with no coins, and with none, GetchampionatBonus pays out. On
	/// error code 12074, false is reported before the payout attempt, so listeners may get two
	/// results.
	/// </summary>
	public static void Load_UseChampionBonus()
	{
		Leaderboards.GetEntries(
			LB_ID_UseBonus, 1, LeaderboardFilterType.None,
			LeaderboardStartAt.CenteredOnViewer).
			OnComplete(delegate (Message<LeaderboardEntryList> msg)
			{
				if (msg.IsError)
				{
					if (msg.GetError().Code == 12074)
					{
				ChampBonus(false);
						GetchampionatBonus();
					}
					else
					{
						Universal.ErrorMesage("Error [Load_Use]", msg.GetError());
				ChampBonus(false);
					}
				}
				else
				{
					if (msg.Data.Count == 0)
					{
						GetchampionatBonus();
					}
					else
					{
						ChampBonus(true);
					}
				}
			});
	}

	/// <summary>
	/// Writes the marker entry first and adds the coins only after that succeeds. It then clears
	/// the amount, so a second payout adds 0.
	/// </summary>
	private static void GetchampionatBonus()
	{
		Leaderboards.WriteEntry(LB_ID_UseBonus,
		1, null, true).OnComplete(delegate (Message<bool> data)
		{
			if (data.IsError)
			{
				Universal.ErrorMesage("Start_PostGetChampionBonus", data.GetError());
				ChampBonus(false);
			}
			else
			{

				UniversalData.AddMoney(AddchampionatBonus);
				AddchampionatBonus = 0;
				ChampBonus(true);

			}
		});

	}
	private static void ChampBonus(bool val)
	{
		if (UseChampionatBonus != null) UseChampionatBonus(val);
	}

    #endregion Championat

    #region Championat  Maneger --- ФИНАЛ

    /// <summary>
    /// Rows for the championship board, rebuilt on each load in the same way as usersTable.
    /// </summary>
    private static List<UserCompact> bonusTable;

	public static void Start_LoadChampionshipBoard(int couuntRow)
	{
		if (!UserConnectToSocial)
		{
			EVENT_SH(false);
		}
		else
		{
			Leaderboards.GetEntries(LB_ID_Bonus, couuntRow, LeaderboardFilterType.None, LeaderboardStartAt.Top).
			OnComplete(ComplateLoadChampionship);

		}
	}

	private static void ComplateLoadChampionship(Message<LeaderboardEntryList> msg)
	{
		if (msg.IsError)
		{
			if (msg.GetError().Code == 12074)
			{
				Start_PostChampionShip(0, 0, 0);
			}
			else
			{
				Universal.ErrorMesage("Error [load championship]", msg.GetError());
			}

			EVENT_SH(false);
			return;
		}

		LeaderboardEntryList lel = msg.Data;

		bonusTable = new List<UserCompact>();
		// An empty board shows only a placeholder for the viewer, zeroes the viewer's championship
		// stats in UniversalData, reports success and seeds a zero entry.
		if (lel.Count == 0)
		{
			bonusTable.Add(new UserCompact(CurrentUser.UserName, true));

			UniversalData.userChampionshipPoints = 0;
			UniversalData.userChampionshipKills = 0;
			UniversalData.userChampionshipDeads = 0;
			EVENT_SH(true);

			Start_PostChampionShip(0, 0, 0);

			return;
		}

		bool myIn;

		bool viewerFound = false;
		// Uses the same row scheme as ComplateLoad. A found viewer row fills the championship
		// stats and the position. If the viewer is missing, the last row is replaced by the
		// viewer's own entry, which LoadMeChampionship fetches.
		for (int i = 0; i < lel.Count; i++)
		{
			myIn = lel[i].User.ID == CurrentUser.ID;
			UserCompact uc = UniParser(lel[i], myIn);
			if (myIn)
			{
				UniversalData.userChampionshipKills = uc.kills;
				UniversalData.userChampionshipDeads = uc.deads;
				UniversalData.userChampionshipPoints = uc.points;
				MyPoseInchampionat = i;
			}

			viewerFound = viewerFound || myIn;
			if (i == lel.Count - 1 && !viewerFound)
			{
				MyPoseInchampionat = i;
				Leaderboards.GetEntries(LB_ID_Bonus, 1, LeaderboardFilterType.None, LeaderboardStartAt.CenteredOnViewer).
					OnComplete(LoadMeChampionship);
			}
			else
			{
				bonusTable.Add(uc);
			}
		}

		if (viewerFound)
		{
			EVENT_SH(true);
		}
	}

	private static void LoadMeChampionship(Message<LeaderboardEntryList> msg)
	{
		if (msg.IsError)
		{
			if (msg.GetError().Code == 12074)
			{
				Start_PostChampionShip(0, 0, 0);
			}
			else
			{
				Universal.ErrorMesage("Error [Load my championship]", msg.GetError());
			}
			EVENT_SH(false);

			return;
		}


		UserCompact myItem;
		if (msg.Data.Count == 0)
		{
			myItem = new UserCompact(CurrentUser.UserName, true);
			Start_PostChampionShip(0, 0, 0);
		}
		else
		{
			LeaderboardEntry lScore = msg.Data[0];
			myItem = UniParser(lScore, true);
		}
		// Only points are copied here; kills and deaths in UniversalData keep their earlier
		// values.
		UniversalData.userChampionshipPoints = myItem.points;
		bonusTable.Add(myItem);
		EVENT_SH(true);
	}
	private static void EVENT_SH(bool succes)
	{
		if (LoadedChampionship != null) LoadedChampionship(GetUsersTble(bonusTable), succes);

	}
	/// <summary>
	/// Unlike Start_PostRecord, this does not check sign-in, and always overrides the stored
	/// entry.
	/// </summary>
	public static void Start_PostChampionShip(int points, int kills, int deads)
	{
		// Uses the same eight-byte kills and deaths layout as Start_PostRecord.
		byte[] bytes = new byte[8];
		BitConverter.GetBytes(kills).
			CopyTo(bytes, 0);
		BitConverter.GetBytes(deads).CopyTo(bytes, 4);

		Leaderboards.WriteEntry(LB_ID_Bonus, points, bytes, true).OnComplete(delegate (Message<bool> msg)
		{
			if (msg.IsError)
			{ 
				Universal.ErrorMesage("Write record championat error", msg.GetError());
			}
		});

	}

	#endregion Galobal Bonus
}
