/*
 * Checks the menu's account features against PlatformStandIn's users, leaderboards, achievements
 * and products. Tests seed entries or definitions and load the menu, then read the built rows and
 * texts. They also query the same leaderboards through the Oculus Platform API to see what the
 * game wrote back. Entries, Unlock and Unlocked each issue a platform request and step one frame,
 * so its callback has run before they return. Totals packs kills and deaths as two BitConverter
 * ints, which the rows show as win and lose counts, and Private reaches non-public static parsers
 * of UniversalSocial through reflection.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using CompleteProject;
using Oculus.Platform;
using Oculus.Platform.Models;
using UnionUltils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The menu's account side on the Oculus Platform stand-in.</summary>
    public class PlatformTests : World
    {
        static readonly User Player = new User { ID = 1001, OculusID = "Player_One" };

        /// <summary>
        /// Returns the entries delivered on that frame, or null if the callback did not run.
        /// </summary>
        static LeaderboardEntryList Entries(string board, LeaderboardStartAt at, int count)
        {
            LeaderboardEntryList list = null;
            Leaderboards.GetEntries(board, count, LeaderboardFilterType.None, at).OnComplete(m => list = m.Data);
            StandIn.Frame();
            return list;
        }

        /// <summary>
        /// Eight bytes: kills, then deaths, each in BitConverter's native byte order.
        /// </summary>
        static byte[] Totals(int kills, int deads) { return BitConverter.GetBytes(kills).Concat(BitConverter.GetBytes(deads)).ToArray(); }

        /// <summary>
        /// User i gets ID i, score 100·i, i kills and 2·i deaths. With a count of 10, the top entry
        /// is Other_10 with 1000, 10 and 20.
        /// </summary>
        static void Others(string board, int count)
        {
            for (int i = 1; i <= count; i++)
                PlatformStandIn.AddEntry(board, new User { ID = (ulong)i, OculusID = "Other_" + i }, 100 * i, Totals(i, 2 * i));
        }

        static ItemScoreBoard[] Rows(Component board)
        {
            // Children without an ItemScoreBoard are skipped, so only real rows are counted.
            return Enumerable.Range(0, board.transform.childCount).Select(i => board.transform.GetChild(i).GetComponent<ItemScoreBoard>()).Where(r => r != null).ToArray();
        }

        [Fact]
        public void SigningInShowsTheNameAvatarAndCoinsAndTheCloudProfileComesBack()
        {
            // A 16×8 PNG is served as the avatar; its width of 16 shows that the downloaded image
            // was used.
            byte[] png = new Texture2D(16, 8).EncodeToPNG();
            // Binding to port 0 lets the OS pick a free port, which is released again so that
            // HttpListener can claim it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using (var http = new HttpListener())
            {
                http.Prefixes.Add("http://127.0.0.1:" + port + "/");
                http.Start();
                // Answers a single request with the PNG and closes the response.
                Task.Run(async () =>
                {
                    HttpListenerContext c = await http.GetContextAsync();
                    c.Response.ContentType = "image/png";
                    await c.Response.OutputStream.WriteAsync(png, 0, png.Length);
                    c.Response.Close();
                });
                PlatformStandIn.LoggedInUser = new User { ID = 1001, OculusID = "Player_One", ImageURL = "http://127.0.0.1:" + port + "/avatar.png" };
                Menu();
                UserAccaunt account = GameObject.FindObjectOfType<UserAccaunt>();
                Assert.Equal("Player_One", account.NickName.text);
                Assert.Null(account.NickName.GetComponent<LocalizationScript>());
                Assert.Equal("5", account._m_score.text);
                // The avatar arrives over a real HTTP request, so the wait uses real time rather
                // than Run.
                UntilReal(() => account.Avatar.sprite != null);
                Assert.Equal(16, account.Avatar.sprite.texture.width);
            }

            // The viewer's USER_DATA entry stores the profile as a ProfileSaveData in its extra
            // data, starting with 5 coins.
            Assert.Equal(5, Entries("USER_DATA", LeaderboardStartAt.CenteredOnViewer, 1)[0].ExtraData.ToCustom<ProfileSaveData>(0).money);
            // Adding 95 coins, buying weapon 3 and completing Bot_10 each update the cloud entry,
            // which is then kept as raw bytes.
            UniversalData.AddMoney(95);
            UniversalData.BuyWeapon(3);
            UniversalData.BotComplate(BotsID.Bot_10);
            StandIn.Frame();
            byte[] cloud = Entries("USER_DATA", LeaderboardStartAt.CenteredOnViewer, 1)[0].ExtraData;

            // With the local prefs deleted and the cloud entry put back, the profile must come
            // from the cloud. The 40 asserted is the 100 coins held before the purchase, less
            // weapon 3's price.
            System.IO.File.Delete(StandIn.PlayerPrefsPath);
            Restart();
            PlatformStandIn.AddEntry("USER_DATA", Player, 0, cloud);
            Menu();
            Assert.Equal("40", GameObject.FindObjectOfType<UserAccaunt>()._m_score.text);
            Assert.True(UniversalData.HaveWeapon(3));
            // Bot_9 is in the reback state after Bot_10's completion. The profile saved again
            // carries the same money and bot tree.
            Assert.Equal(ActionState.reback, UniversalData.GetBots.GetBotState(BotsID.Bot_9));
            ProfileSaveData saved = Entries("USER_DATA", LeaderboardStartAt.CenteredOnViewer, 1)[0].ExtraData.ToCustom<ProfileSaveData>(0);
            Assert.Equal(40, saved.money);
            Assert.Equal(ActionState.reback, BooleanTree.ToData(saved.botsComplate).GetBotState(BotsID.Bot_9));
        }
    
        [Fact]
        public void TheLeaderboardShowsTheTopAndTheUserLast()
        {
            // Ten others score 100 to 1000, and the player scores 50 with 3 kills and 4 deaths.
            Others("NEW_LEADERBOARD", 10);
            PlatformStandIn.AddEntry("NEW_LEADERBOARD", Player, 50, Totals(3, 4));
            Menu();
            ScoreBoard board = GameObject.FindObjectOfType<ScoreBoard>();
            ItemScoreBoard[] rows = Rows(board);
            Assert.Equal(board.LoadItems, rows.Length);
            // There are LoadItems rows: the top seven in score order, then the player's own row
            // last, even though 50 ranks below all of them.
            Assert.Equal(new[] { "Other_10", "Other_9", "Other_8", "Other_7", "Other_6", "Other_5", "Other_4", "Player_One" }, rows.Select(r => r._name.text));
            Assert.Equal(new[] { "10", "20" }, new[] { rows[0]._winCount.text, rows[0]._loseCount.text });
            Assert.True(rows.Last().IsMy);
            Assert.Equal(rows.Last().MyColor, rows.Last().Background.color);
            Assert.NotEqual(rows[0].MyColor, rows[0].Background.color);
            // The player's deaths come from the entry's extra data, where Totals(3, 4) holds 4.
            Assert.Equal(4, UniversalData.UsersDeads);

            // AddFinalResults writes back a new board score: 50 becomes 71, which the rebuilt menu
            // shows as 71 x100.
            UniversalData.AddFinalResults(2166, 2, 1);
            StandIn.Frame();
            Assert.Equal(71, Entries("NEW_LEADERBOARD", LeaderboardStartAt.CenteredOnViewer, 1)[0].Score);
            MenuAgain();
            Assert.Equal("71 x100", Rows(GameObject.FindObjectOfType<ScoreBoard>()).Last()._winRate.text);
            Assert.Equal(71, UniversalData.UsersPoint);
        }

        [Fact]
        public void WithoutSignInTheLocalTableShowsTheUsersTotals()
        {
            // Without a signed-in user the board is built locally: three fixed rows plus a You row
            // made from the saved points, kills and deaths.
            PlayerPrefs.SetInt("Users_Points", 45);
            PlayerPrefs.SetInt("Users_Kills", 7);
            PlayerPrefs.SetInt("Users_Deads", 3);
            Behind();
            PlatformStandIn.LoggedInUser = null;
            Load("Menu");
            Until(() => Rows(GameObject.FindObjectOfType<ScoreBoard>()).Length > 0, 2);
            ItemScoreBoard[] rows = Rows(GameObject.FindObjectOfType<ScoreBoard>());
            Assert.Equal(new[] { "Fruit master", "Sharp eye", "You", "Beginner" }, rows.Select(r => r._name.text));
            Assert.Equal(new[] { "90 x100", "300", "120" }, new[] { rows[0]._winRate.text, rows[0]._winCount.text, rows[0]._loseCount.text });
            // The You row sits third and shows 45 x100, 7 and 3 from the prefs set above.
            Assert.Equal(new[] { "45 x100", "7", "3" }, new[] { rows[2]._winRate.text, rows[2]._winCount.text, rows[2]._loseCount.text });
            Assert.True(rows[2].IsMy);
        }

        /// <summary>
        /// Unlocks by name and steps one frame, so the unlock is recorded before the test goes on.
        /// </summary>
        static void Unlock(string name)
        {
            Achievements.Unlock(name);
            StandIn.Frame();
        }

        /// <summary>
        /// Reads the IsUnlocked flag of the single name asked for, and stays false if no reply came
        /// within the frame.
        /// </summary>
        static bool Unlocked(string name)
        {
            bool unlocked = false;
            Achievements.GetProgressByName(new[] { name }).OnComplete(m => unlocked = m.Data[0].IsUnlocked);
            StandIn.Frame();
            return unlocked;
        }

        [Fact]
        public void AchievementsAreMarkedAndAMatchUnlocksEachNewOneOnce()
        {
            // The achievement is unlocked on the platform before the menu loads, so only
            // Professional of the five items is coloured as complete.
            Example.Assets.Settings.Inicializate();
            Example.Scenes.Dashboard();
            Unlock(AchiveAndLeaders.achievement_Profi);
            Menu();
            AchiveItem[] items = Enumerable.Range(0, GameObject.FindObjectOfType<AchiveBoard>().Mother.childCount)
                .Select(i => GameObject.FindObjectOfType<AchiveBoard>().Mother.GetChild(i).GetComponent<AchiveItem>()).ToArray();
            Assert.Equal(new[] { "Welcome", "Professional", "Diligent", "Straight", "Champion" }, items.Select(i => i.Title.text));
            Assert.Equal(new[] { false, true, false, false, false }, items.Select(i => i.BaseFon.color == i.Complate));

            // With 50 saved kills and a match of 30 points and 10 kills, Final pops up exactly the
            // newly earned Welcome, Diligent and Straight. It unlocks Diligent on the platform but
            // not Champion.
            PlayerPrefs.SetInt("Users_Kills", 50);
            var data = new SimplePlayersData { points = 30, kills = 10 };
            UniversalData.CurrentBot = Bots.Collection(BotsID.Bot_1);
            Load("Game");
            Transform popups = GameObject.FindObjectOfType<AchiveManager>().SpauneAchive;
            AchiveManager.Final(data);
            StandIn.Frame();
            Assert.Equal(new[] { "Welcome", "Diligent", "Straight" }, Enumerable.Range(0, popups.childCount).Select(i => popups.GetChild(i).GetComponent<AchiveItem>().Title.text));
            Assert.True(Unlocked(AchiveAndLeaders.achievement_Diligent));
            Assert.False(Unlocked(AchiveAndLeaders.achievement_Champion));

            // Back in the menu, the board's loader is hidden after a second. A second game with
            // the same result pops nothing, since those achievements are already unlocked.
            Menu_Manager.instance.LoadMenu();
            Until(() => StandIn.ActiveScene == "Menu");
            Run(1);
            Assert.False(GameObject.FindObjectOfType<AchiveBoard>().Loader.activeSelf);
            Load("Game");
            popups = GameObject.FindObjectOfType<AchiveManager>().SpauneAchive;
            AchiveManager.Final(data);
            Assert.Equal(0, popups.childCount);
        }

        [Fact]
        public void TheChampionshipBoardLoadsWhileItRuns()
        {
            Example.Assets.Settings.Inicializate();
            // With CHAMPION_START defined, the championship is running. The board fills to
            // LoadItems rows with the player last, one start news item appears, and no bonus is
            // paid, leaving 5 coins.
            PlatformStandIn.AchievementDefinitions.Add("CHAMPION_START");
            Others("CHAMPIONSHIP_LEADERS", 8);
            Menu();
            SpecialScoreBoard board = GameObject.FindObjectOfType<UserAccaunt>().ChampionatsScoreBoard;
            Assert.Equal(board.LoadItems, Rows(board).Length);
            Assert.Equal("Player_One", Rows(board).Last()._name.text);
            Assert.Equal(1, GameObject.FindObjectOfType<UserAccaunt>().MotherNews.childCount);
            Assert.Equal("ChampionStartNews(Clone)", GameObject.FindObjectOfType<UserAccaunt>().MotherNews.GetChild(0).name);
            // These are the bonus counts for the first three places: 500, 300 and 100.
            Assert.Equal(new[] { "500", "300", "100" }, board.bonusPack.Select(p => p.Count.text));
            Assert.False(board.IsFinal);
            Assert.Equal(5, UniversalData.TotalMoney);

            // At 2000 the player leads the board, and AddFinalResults then adds 2206 to reach
            // 4206.
            PlatformStandIn.AddEntry("CHAMPIONSHIP_LEADERS", Player, 2000, Totals(5, 1));
            MenuAgain();
            Assert.Equal("Player_One", Rows(GameObject.FindObjectOfType<UserAccaunt>().ChampionatsScoreBoard)[0]._name.text);
            UniversalData.AddFinalResults(2206, 3, 1);
            StandIn.Frame();
            Assert.Equal(4206, Entries("CHAMPIONSHIP_LEADERS", LeaderboardStartAt.CenteredOnViewer, 1)[0].Score);
        }

        [Fact]
        public void TheChampionshipFinalColoursTheWinnersAndPaysTheBonusOnce()
        {
            Example.Assets.Settings.Inicializate();
            // With CHAMPION_FINAL defined, the board is final. Four others at 100 to 400 and the
            // player at 350 put the player second.
            PlatformStandIn.AchievementDefinitions.Add("CHAMPION_FINAL");
            Others("CHAMPIONSHIP_LEADERS", 4);
            PlatformStandIn.AddEntry("CHAMPIONSHIP_LEADERS", Player, 350, Totals(5, 1));
            Menu();
            UserAccaunt account = GameObject.FindObjectOfType<UserAccaunt>();
            SpecialScoreBoard board = account.ChampionatsScoreBoard;
            ItemScoreBoard[] rows = Rows(board);
            Assert.Equal(new[] { "Other_4", "Player_One", "Other_3", "Other_2", "Other_1" }, rows.Select(r => r._name.text));
            // The first three rows get the winner colour, and the player's marker sits on row 1 in
            // the used-bonus colour. The 305 coins are the starting 5 plus 300 for second place.
            Assert.Equal(new[] { true, true, true, false, false }, rows.Select(r => r.Background.color == board.WinSelect));
            Assert.True(board.SelectMyWin.gameObject.activeSelf);
            Assert.Equal(rows[1].transform.localPosition, board.SelectMyWin.localPosition);
            Assert.Equal(board.UseBonuse, board.SelectMyWinIma.color);
            Assert.Equal("ChampionFinishNews(Clone)", account.MotherNews.GetChild(0).name);
            Assert.Equal(305, UniversalData.TotalMoney);

            // Playing a game and returning reloads the menu. The coins stay at 305, so the bonus
            // is paid only once.
            UniversalData.CurrentBot = Bots.Collection(BotsID.Bot_1);
            Menu_Manager.instance.StartGame();
            Until(() => StandIn.ActiveScene == "Game");
            Load("Menu");
            Run(1);
            Assert.Equal(305, UniversalData.TotalMoney);
        }

        [Fact]
        public void FreeCoinsAreOfferedAndTakenOnce()
        {
            Example.Assets.Settings.Inicializate();
            // FREE_MONEY offers 25 coins. Taking them shows the wait marker, and after one frame
            // gives 5 + 25 = 30 and hides the offer. A second take adds nothing, and the offer
            // stays hidden after a menu reload.
            PlatformStandIn.AchievementDefinitions.Add("FREE_MONEY");
            Menu();
            UserAccaunt account = GameObject.FindObjectOfType<UserAccaunt>();
            Assert.True(account.FullFree.activeSelf);
            Assert.Equal("Free 25 coins", account.moneyVal.text);
            account.GetFreeMonets();
            Assert.True(account.Wait.activeSelf);
            StandIn.Frame();
            Assert.Equal(30, UniversalData.TotalMoney);
            Assert.Equal("30", account._m_score.text);
            Assert.False(account.FullFree.activeSelf);
            account.GetFreeMonets();
            StandIn.Frame();
            Assert.Equal(30, UniversalData.TotalMoney);

            MenuAgain();
            Assert.False(GameObject.FindObjectOfType<UserAccaunt>().FullFree.activeSelf);
        }

        [Fact]
        public void TheMarketShowsThePacksAndEndsUnpaidUnlessTheTestPays()
        {
            Open(Menu(), "Market");
            Market market = GameObject.FindObjectOfType<Market>();
            // Each label pairs a pack's coin count with its price.
            Assert.Equal(new[] { "Buy 50 coins for $0.99", "Buy 100 coins for $1.99", "Buy 150 coins for $2.99" },
                new[] { market.product_0_level.text, market.product_1_level.text, market.product_2_level.text });
            Assert.Contains("Analytics event: Market Visit", Log.ToString());

            // An unpaid checkout reports a cancel with a red icon. One frame later the title
            // label's green channel is under 0.1, and the coins stay at 5.
            market.Buy_Product(0);
            StandIn.Frame();
            Assert.Equal("You cancelled your purchase", market.Message.text);
            Assert.Equal(market.redCol, market.ICON.color);
            StandIn.Frame();
            Assert.True(market.Title.LabelImage.color.g < 0.1f);
            Assert.Equal(5, UniversalData.TotalMoney);

            // Removing the 1_monets product makes the second pack's purchase fail with error code
            // 2.
            PlatformStandIn.Products.RemoveAll(p => p.Sku == "1_monets");
            market.Buy_Product(1);
            StandIn.Frame();
            Assert.Equal("Error. Code: 2", market.Message.text);
            Assert.Equal(5, UniversalData.TotalMoney);

            // PayNextCheckout lets the next checkout succeed: the 150-coin pack takes 5 up to 155,
            // both in the data and on the account label.
            PlatformStandIn.PayNextCheckout();
            market.Buy_Product(2);
            Run(0.1f);
            Assert.Equal("Purchase complete!", market.Message.text);
            Assert.Equal(155, UniversalData.TotalMoney);
            Assert.Equal("155", GameObject.FindObjectOfType<UserAccaunt>()._m_score.text);
        }

        static T Private<T>(string method, params object[] args)
        {
            // Looks the method up by name among the non-public statics. A wrong name makes
            // GetMethod return null, so the call throws.
            return (T)typeof(UniversalSocial).GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, args);
        }

        [Fact]
        public void PlatformTextsAreReadWithTheirFallbacks()
        {
            // GetPoints takes the number out of the text, or else returns the fallback: 250 from
            // the pack text, 7 when there is no number.
            Assert.Equal(250, Private<int>("GetPoints", "1 pack of 250 coins", 7));
            Assert.Equal(7, Private<int>("GetPoints", "1 pack", 7));
            // GetsChampionPoints splits on '|' and puts the fallback, 0 here, wherever a part is
            // not a number.
            Assert.Equal(new[] { 500, 0, 100 }, Private<int[]>("GetsChampionPoints", "500|lots|100", 0));

            CurrentUser.UserName = "Player_One";
            Assert.False(UniversalSocial.IsTester);
            CurrentUser.UserName = "test_Player";
            Assert.True(UniversalSocial.IsTester);
            CurrentUser.UserName = "Player_One";
            // Once a test_ name has been seen, IsTester stays true even after the name changes
            // back.
            Assert.True(UniversalSocial.IsTester);
        }
}
}
