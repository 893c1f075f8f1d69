/*
 * Drives the game's start-up, scene loading and menu panels through the World base, which resets
 * every static so each test begins from the first values. Most tests call Behind to build the kept
 * boot object and run one frame. They then change scene with Load or LoadControl's calls, advance
 * time with Run, Until or StandIn.Frame, and assert on the frame where a change must or must not
 * yet be visible. Tests that change CurrentUICulture restore it in finally, since the thread's
 * culture is not among the statics World resets.
 */
using System.Globalization;
using System.Linq;
using SmartLocalization;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The start, scene flow and menu panels, and the engine rules they rest on.</summary>
    public class SceneTests : World
    {
        /// <summary>
        /// Starts from the Loader scene itself, with no Behind call, so the licence path runs; with
        /// an es-ES device culture the loaded language must come out as es.
        /// </summary>
        [Fact]
        public void TheStartSetsUpThenQuitsOnTheRefusedLicence()
        {
            CultureInfo ui = CultureInfo.CurrentUICulture;
            CultureInfo.CurrentUICulture = new CultureInfo("es-ES");
            try
            {
                Example.Scenes.Register();
                StandIn.LoadScene("Loader");
                // Loading the Loader alone builds the game data: five weapons, the bot list and
                // five achievements exist before any frame has run.
                Assert.Equal(5, WeaponsAsset.Collection.Length);
                Assert.NotNull(Bots.Instance);
                Assert.Equal(5, AchiveAndLeaders.GetAchivie.Length);

                // Out of an hour of time, the count StandIn.Run returns must be one to three, so
                // the refusal and the quit request come within the first few frames.
                Assert.InRange(StandIn.Run(3600), 1, 3);
                Assert.True(StandIn.QuitRequested);
                Assert.Equal("es", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
                Assert.Contains("WARNING APPLICATION NOT VERIFICATED", Log.ToString());
                Assert.Contains("Analytics event: Falsification", Log.ToString());
                // The scene is still Loader, because the quit comes before any scene change.
                Assert.Equal("Loader", StandIn.ActiveScene);
            }
            finally { CultureInfo.CurrentUICulture = ui; }
        }

        /// <summary>
        /// German is not taken as the language here, so the saved ru preference must win over the
        /// device culture.
        /// </summary>
        [Fact]
        public void AnUnsupportedDeviceLanguageKeepsTheSavedOne()
        {
            CultureInfo ui = CultureInfo.CurrentUICulture;
            CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
            try
            {
                // Written before Behind so that the start reads it.
                PlayerPrefs.SetString("language", "ru");
                Behind();
                Assert.Equal("ru", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
            }
            finally { CultureInfo.CurrentUICulture = ui; }
        }

        [Fact]
        public void ScenesLoadAsynchronouslyAndKeepOnlyTheKeptObject()
        {
            GameObject kept = Behind();
            GameObject settings = GameObject.FindObjectOfType<SetStartSettings>().gameObject;
            LoadControl.StartLoad_Menu();
            StandIn.Frame();
            StandIn.Frame();
            // Two frames after StartLoad_Menu no scene is active: the old one is gone and the new
            // one not yet active, so a load spans frames.
            Assert.Null(StandIn.ActiveScene);
            // Assert.True with == is used rather than Assert.Null, because a destroyed object is
            // still a live reference and only Unity's overloaded == reports it as null.
            Assert.True(settings != null);
            Until(() => StandIn.ActiveScene == "Menu", 1);
            Assert.True(settings == null);
            Assert.True(kept != null);
            StandIn.Frame();
            Menu_Manager menu = Menu_Manager.instance;

            // A second menu load from the Menu scene must not reload it, so the same Menu_Manager
            // survives a second of frames.
            LoadControl.StartLoad_Menu();
            Run(1);
            Assert.True(menu != null);

            UniversalData.CurrentBot = Bots.Collection(BotsID.Bot_1);
            Load("Game");
            PlayerManager first = GameObject.FindObjectOfType<PlayerManager>();
            Assert.True(menu == null);
            // StartLoad_Game from the Game scene leaves the PlayerManager in place, while
            // StartLoad_GameForever reloads Game and replaces it.
            LoadControl.StartLoad_Game();
            Run(1);
            Assert.True(first != null);
            LoadControl.StartLoad_GameForever();
            Run(1);
            Assert.True(first == null);
            Assert.NotNull(GameObject.FindObjectOfType<PlayerManager>());
        }

        [Fact]
        public void TheLoaderWaitsItsScaledTimeBeforeTheMenu()
        {
            Behind();
            // LoadNextSceneTimed counts scaled time: five seconds at timeScale 0 add nothing, and
            // at scale 1 the switch comes after 2.5 seconds but within 3.5.
            StandIn.Build(() => new GameObject("Timed").AddComponent<LoadNextSceneTimed>());
            Time.timeScale = 0;
            Run(5);
            Assert.Null(StandIn.ActiveScene);
            Time.timeScale = 1;
            Run(2.5f);
            Assert.Null(StandIn.ActiveScene);
            Run(1);
            Assert.Equal("Menu", StandIn.ActiveScene);
        }

        [Fact]
        public void QuitSendsTheEndEventOnceAndStopsTheFrames()
        {
            Behind();
            LoadControl.Quit();
            LoadControl.Quit();
            // The event is counted by splitting the log on it: one occurrence gives two pieces, so
            // Length - 1 is 1 even after two Quit calls.
            Assert.Equal(1, Log.ToString().Split("Analytics event: Full time in Game").Length - 1);
            Assert.True(StandIn.QuitRequested);
            // After the quit request, no more frames run.
            Assert.Equal(0, StandIn.Run(10));
        }

        static float Alpha(Block_UI_object panel) { return panel.elemnts[0].Alpha; }

        /// <summary>Mid-fade: the elements' alphas fall from first to last, some part-way.</summary>
        static void Fading(Block_UI_object panel)
        {
            // OrderByDescending is stable, so equality with the sorted copy means the alphas never
            // rise from first to last, though ties pass; one value strictly between 0.01 and 0.99
            // shows the fade is under way.
            float[] alpha = panel.elemnts.Select(e => e.Alpha).ToArray();
            Assert.Contains(alpha, a => a > 0.01f && a < 0.99f);
            Assert.Equal(alpha.OrderByDescending(a => a), alpha);
        }
        /// <summary>
        /// A panel counts as shown once its first element's GameObject is active, whatever its
        /// alpha.
        /// </summary>
        static bool Shown(Block_UI_object panel) { return panel.elemnts[0].gameObject.activeSelf; }

        [Fact]
        public void PanelsFadeInTurnAndBackWalksTheHistory()
        {
            Behind();
            Load("Menu");
            Menu_Manager menu = Menu_Manager.instance;
            Block_UI_object main = menu.main, store = Find<Block_UI_object>("Store"), loot = Find<Block_UI_object>("Loot");
            Until(() => Ready(main));
            Assert.Equal(1f, Alpha(main));

            // StateUpdate fades the current panel out before showing the next: main loses
            // interactivity at once, is part-faded at 0.25 s, and store stays hidden until main is
            // hidden.
            menu.StateUpdate(store);
            Assert.False(main.elemnts[0].Interactive);
            Run(0.25f);
            Fading(main);
            Assert.False(Shown(store));
            Until(() => Shown(store), 1);
            Assert.False(Shown(main));
            // Store then fades in with no interactive element until the fade completes and Ready
            // holds.
            Run(0.25f);
            Fading(store);
            Assert.DoesNotContain(store.elemnts, e => e.Interactive);
            Until(() => Ready(store), 1);

            menu.StateUpdate(loot);
            Until(() => Ready(loot), 2);
            // BACK_FROM_HISTORY returns true while a previous panel is stored, going from loot to
            // store; after Back to main the history is empty and it returns false without leaving
            // Menu.
            Assert.True(Menu_Manager.BACK_FROM_HISTORY());
            Until(() => Ready(store), 2);
            menu.Back();
            Until(() => Ready(main), 2);
            Assert.False(Menu_Manager.BACK_FROM_HISTORY());
            Assert.Equal("Menu", StandIn.ActiveScene);

            // HideElements leaves no current panel, and ShowLoading then makes the loader panel
            // current and ready.
            menu.HideElements();
            Until(() => menu.current == null, 2);
            menu.ShowLoading();
            Until(() => menu.current == menu.loader && Ready(menu.loader), 2);
        }

        [Fact]
        public void BackAtTheGamesRootLoadsTheMenu()
        {
            Behind();
            UniversalData.CurrentBot = Bots.Collection(BotsID.Bot_1);
            Load("Game");
            // In Game, with no panel history, BACK_FROM_HISTORY still returns true and the Menu
            // scene follows within a second.
            Assert.True(Menu_Manager.BACK_FROM_HISTORY());
            Until(() => StandIn.ActiveScene == "Menu", 1);
        }

        [Fact]
        public void TheBotIsACopyWithItsOwnDataAndItsOwnParts()
        {
            Behind();
            UniversalData.CurrentBot = Bots.Collection(BotsID.Bot_2);
            Load("Game");
            PlayerManager manager = GameObject.FindObjectOfType<PlayerManager>();
            PlayerController prefab = manager.enemyPlayer;
            // The bot is the one player that is not the main player, built from the enemyPlayer
            // prefab but distinct from it, with its own playerData named after the chosen bot, and
            // its hud and gun pointing back to it.
            PlayerController bot = PlayerManager.GET_PLAYERS_LIST.Single(p => p != PlayerManager.GetMainPlayer);
            Assert.NotSame(prefab, bot);
            Assert.NotSame(prefab.playerData, bot.playerData);
            Assert.Equal(UniversalData.CurrentBot.GetName, bot.playerData.nickName);
            Assert.NotEqual(bot.playerData.nickName, prefab.playerData.nickName);
            Assert.Same(bot, bot.hud.cPlayer);
            Assert.Same(bot, bot.gun.cPlayer);
            Assert.Same(bot.car, bot.hud.transform.parent);
        }

        [Fact]
        public void ASecondSingletonRemovesItselfAndADestroyedOneReadsAsNull()
        {
            GameObject kept = Behind();
            SoundEffectManager first = SoundEffectManager.instance;
            SoundEffectManager second = null;
            // A second SoundEffectManager built after Behind removes itself within a frame and the
            // first stays the instance; Menu_Manager keeps the same rule.
            StandIn.Build(() => second = new GameObject("Second").AddComponent<SoundEffectManager>());
            StandIn.Frame();
            Assert.Same(first, SoundEffectManager.instance);
            Assert.True(second == null);

            Load("Menu");
            Menu_Manager menu = Menu_Manager.instance;
            StandIn.Build(() => new GameObject("SecondMenu").AddComponent<Menu_Manager>());
            StandIn.Frame();
            Assert.Same(menu, Menu_Manager.instance);

            // Destroying the LoadControl component makes LoadControl.instance compare equal to
            // null after the frame.
            Object.Destroy(kept.GetComponent<LoadControl>());
            StandIn.Frame();
            Assert.True(LoadControl.instance == null);
        }

        [Fact]
        public void TheAccountWallTurnsToTheHeadAtStartAndWhenTheSensorCentreMoves()
        {
            Behind();
            Load("Menu");
            Transform head = CamPlatformManager.getRatatedHead;
            LookToCamera wall = Find<LookToCamera>("Account");
            System.Func<float> facing = () =>
            {
                // The wall faces straight away from the head in the horizontal plane when its
                // forward, dotted with the flattened head-to-wall direction, is near 1.
                Vector3 away = wall.transform.position - head.position;
                away.y = 0;
                return Vector3.Dot(wall.transform.forward, away.normalized);
            };
            Assert.True(facing() > 0.999f);

            // Moving the head 3 units along z and running a frame does not turn the wall;
            // ResetToCenter re-aims it.
            head.position += new Vector3(0, 0, 3);
            StandIn.Frame();
            Assert.True(facing() < 0.99f);
            HeadSkeletonMover.Singleton.ResetToCenter();
            Assert.True(facing() > 0.999f);
        }
    }
}
