/*
 * Drives the Menu scene through the shared World helpers. Each test loads the scene with Menu()
 * and finds objects by name. It then aims the gaze with Look, feeds controller input through
 * OVRInput and moves time on with StandIn.Frame or Run before asserting on event counts, UI text
 * and saved data. Secret turns a string of direction letters into timed d-pad taps, and Code reads
 * the language code of the culture LanguageManager has loaded. The language-choice test changes
 * the process-wide CultureInfo.CurrentUICulture and restores it in a finally block, so later tests
 * see the original.
 */
using System.Globalization;
using System.Linq;
using System.Reflection;
using SmartLocalization;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The VR pointer, the Back press, languages and secret coins, through the Menu scene.</summary>
    public class MenuTests : World
    {
        [Fact]
        public void GazeHoversPressesAndLeavesAButton()
        {
            Menu();
            ButtonVR next = Find<ButtonVR>("NextLanguage");
            // Counters bumped by the button's UnityEvents let the test check that each event fires
            // exactly once per hover, press and leave.
            int contact = 0, leave = 0, clicks = 0;
            next.ContactEvents.AddListener(() => contact++);
            next.DeContactEvents.AddListener(() => leave++);
            next.ClickEvents.AddListener(() => clicks++);

            // Aiming the gaze at the button and stepping one frame is enough for a single contact
            // event.
            Look(next.transform.position);
            StandIn.Frame();
            Assert.Equal(1, contact);
            OVRInput.Press(OVRInput.Button.One);
            StandIn.Frame();
            // The click sound plays on the press frame but the click event does not. It fires only
            // after a further second of Run, so clicks is still 0 here.
            Assert.Same(MenuUniversalController.instance.SoundClick, AsyncSoundManager.instance.effectPlayer.lastPlayed);
            Assert.Equal(0, clicks);
            Run(1);
            Assert.Equal(1, clicks);
            OVRInput.Release(OVRInput.Button.One);
            // Looking far above the scene leaves the button. The leave event fires once and
            // contact stays at 1, so a second contact needs a new hover.
            Look(Vector3.up * 100);
            StandIn.Frame();
            Assert.Equal(1, leave);
            Assert.Equal(1, contact);

            // A locked button ignores both the gaze and the click: neither counter moves after the
            // same look and Click.
            next.LOCK(true);
            Look(next.transform.position);
            Click();
            Assert.Equal(1, contact);
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void TheStoreButtonsShowerTargetFadesItsTooltip()
        {
            Menu();
            ToolTip tip = Find<ToolTip>("StoreTip");
            Look(Find<ButtonVR>("StoreButton").transform.position);
            // A quarter second into the hover the tooltip is mid-fade, with alpha between 0.3 and
            // 0.7. After another half second it is fully shown, and one second after looking away
            // it is fully hidden.
            Run(0.25f);
            Assert.InRange(tip.cg.alpha, 0.3f, 0.7f);
            Run(0.5f);
            Assert.Equal(1f, tip.cg.alpha);
            Look(Vector3.up * 100);
            Run(1);
            Assert.Equal(0f, tip.cg.alpha);
        }

        [Fact]
        public void AConnectedControllerAimsInsteadOfTheGaze()
        {
            Menu();
            bool? connected = null;
            // The static hook reports the new connection state. Starting from null lets
            // Assert.True tell "called with true" from "never called".
            MenuUniversalController._connectController += c => connected = c;
            MenuUniversalController pointer = MenuUniversalController.instance;
            ButtonVR bots = Find<ButtonVR>("BotsButton");
            int contact = 0;
            bots.ContactEvents.AddListener(() => contact++);

            // Connecting the right tracked remote swaps the pointer: the gaze target hides and the
            // controller model shows.
            OVRInput.Connect(OVRInput.Controller.RTrackedRemote, true);
            StandIn.Frame();
            Assert.True(connected);
            Assert.False(pointer.TargetObj.activeSelf);
            Assert.True(pointer.m_model.activeSelf);

            // With a controller connected, the gaze alone no longer touches the button, so contact
            // stays 0.
            Look(bots.transform.position);
            StandIn.Frame();
            Assert.Equal(0, contact);
            // Turn the controller so the ray from the head through its TargetDirect meets the button.
            Transform head = CamPlatformManager.getRatatedHead, model = pointer.m_model.transform;
            Vector3 u = (bots.transform.position - head.position).normalized, hm = head.position - model.position;
            float b = Vector3.Dot(u, hm), length = -b + Mathf.Sqrt(b * b - hm.sqrMagnitude + 100);
            OVRInput.SetRotation(OVRInput.Controller.RTrackedRemote, Quaternion.LookRotation(head.position + u * length - model.position));
            // The gaze is turned away so that only the controller's aim can make the contact,
            // which also records the right remote as the pointer's controller.
            Look(Vector3.up * 100);
            StandIn.Frame();
            Assert.Equal(1, contact);
            Assert.Equal(OVRInput.Controller.RTrackedRemote, pointer.R_m_controller);
        }

        [Fact]
        public void TheStoreChooserClicksTheHalfThatWasHit()
        {
            Open(Menu(), "Store");
            WP_Item chooser = Find<WP_Item>("RightChooser");
            int left = 0, right = 0;
            chooser.ClickLeft.AddListener(() => left++);
            chooser.ClickRight.AddListener(() => right++);

            // A local x of -0.3 lands on the left half of the chooser, so only the left tooltip
            // rises; the later +0.3 point selects the right half.
            Look(chooser.transform.TransformPoint(new Vector3(-0.3f, 0, 0)));
            Run(0.5f);
            Assert.True(chooser.ToolTipL.cg.alpha > 0.5f);
            Assert.Equal(0f, chooser.ToolTipR.cg.alpha);
            Click();
            Look(chooser.transform.TransformPoint(new Vector3(0.3f, 0, 0)));
            // The one-second Run lets the hover move to the right half before the second Click, so
            // each half's event fires once.
            Run(1);
            Click();
            Assert.Equal(1, left);
            Assert.Equal(1, right);
        }

        [Fact]
        public void AShortBackPressGoesBackThenAtTheRootAsksToQuit()
        {
            Menu_Manager menu = Menu();
            Block_UI_object store = Open(menu, "Store");

            // Holding Back for a second before releasing it is not treated as going back: the
            // store panel stays current.
            OVRInput.Press(OVRInput.Button.Back);
            Run(1);
            OVRInput.Release(OVRInput.Button.Back);
            Run(1);
            Assert.Same(store, menu.current);

            // A tap goes back to the main panel. Until waits up to 2 for it to be current and
            // ready, and only a tap made there sets QuitRequested.
            OVRInput.Tap(OVRInput.Button.Back);
            Until(() => menu.current == menu.main && Ready(menu.main), 2);
            Assert.False(StandIn.QuitRequested);
            OVRInput.Tap(OVRInput.Button.Back);
            Run(0.1f);
            Assert.True(StandIn.QuitRequested);
        }

        /// <summary>
        /// Taps one d-pad direction per character, with 0.1 of Run between taps. U, R and D map to
        /// up, right and down, and any other character, not only L, maps to left.
        /// </summary>
        static void Secret(string keys)
        {
            foreach (char k in keys)
            {
                OVRInput.Tap(k == 'U' ? OVRInput.Button.DpadUp : k == 'R' ? OVRInput.Button.DpadRight : k == 'D' ? OVRInput.Button.DpadDown : OVRInput.Button.DpadLeft);
                Run(0.1f);
            }
        }

        [Fact]
        public void TheSecretCodeGivesAHundredCoinsWithinTenSeconds()
        {
            Menu();
            Text coins = Find<Text>("Coins");
            // Clicking the Secret object starts the entry. The full code then adds 100 to the
            // starting 5 coins, giving 105 in both the data and the label.
            Look(Find<SecretGeterMoney>("Secret").transform.position);
            Click();
            Secret("UURRDDLL");
            Assert.Equal(105, UniversalData.TotalMoney);
            Assert.Equal("105", coins.text);

            // The broken sequence UURRDL followed by DLL leaves the total at 105.
            Click();
            Secret("UURRDL");
            Secret("DLL");
            Assert.Equal(105, UniversalData.TotalMoney);

            // Here the code is typed more than ten seconds after its Click, and nothing is added.
            Run(10);
            Click();
            Run(10);
            Secret("UURRDDLL");
            Assert.Equal(105, UniversalData.TotalMoney);
        }

        static string Code { get { return LanguageManager.Instance.CurrentlyLoadedCulture.languageCode; } }

        [Fact]
        public void TheLanguageIsTheSavedOneElseTheDevicesElseEnglish()
        {
            CultureInfo ui = CultureInfo.CurrentUICulture;
            try
            {
                // French is not offered, so the device culture fr-FR falls back to English.
                CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
                Behind();
                Assert.Equal("en", Code);
                Restart();
                // A Brazilian Portuguese device culture loads the pt language.
                CultureInfo.CurrentUICulture = new CultureInfo("pt-BR");
                Behind();
                Assert.Equal("pt", Code);
                Restart();
                // A saved language overrides the device culture, which is still pt-BR here.
                PlayerPrefs.SetString("language", "ru");
                Behind();
                Assert.Equal("ru", Code);
            }
            finally { CultureInfo.CurrentUICulture = ui; }
        }

        [Fact]
        public void SwitchingTheLanguageCyclesSavesAndRelabels()
        {
            Menu_Manager menu = Menu();
            var actions = GameObject.FindObjectOfType<MenuActions>();
            Text store = Find<ButtonVR>("StoreButton").GetComponentInChildren<LocalizationScript>().GetComponent<Text>();
            Open(menu, "Bots");
            Text bot = Find<SelectableButton>("Bot_1").transform.Find("Name").GetComponent<Text>();
            // SHOW_LOADING and two seconds of Run bring up the loading overlay, so its
            // LocalizedText can be found.
            Menu_Manager.SHOW_LOADING();
            Run(2);
            Text loading = GameObject.FindObjectOfType<LocalizedText>().GetComponent<Text>();

            // Starting from English, NextLanguage steps through pt, es, ru and back to en. Each
            // step saves the code under the language key and relabels the store button, the
            // loading text and the bot's name at once.
            string[] order = { "pt", "es", "ru", "en" };
            string[][] texts = { new[] { "Loja", "Carregando", "Novato" }, new[] { "Tienda", "Cargando", "Novato" }, new[] { "Магазин", "Загрузка", "Новичок" }, new[] { "Store", "Loading", "Rookie" } };
            for (int i = 0; i < 4; i++)
            {
                actions.NextLanguage();
                Assert.Equal(order[i], Code);
                Assert.Equal(order[i], PlayerPrefs.GetString("language"));
                Assert.Equal(texts[i], new[] { store.text, loading.text, bot.text });
            }
            // PrevLanguage from en goes back to ru, which UniversalData.CodeLanguage reports as
            // well.
            actions.PrevLanguage();
            Assert.Equal("ru", UniversalData.CodeLanguage);
            Assert.Equal("Новичок", bot.text);
        }

        [Fact]
        public void EveryLanguageHoldsEveryKeyTheGameAsksFor()
        {
            Menu();
            // Keys come from every LocalizationScript in the menu, from a fixed list of texts set
            // in code, from the bot enum names, and from weapon and achievement texts. The local
            // table's names are read through the private achiveLink field of the settings.
            var keys = GameObject.FindObjectsOfType<LocalizationScript>().Select(l => l.valueKey).ToList();
            keys.AddRange(new[] { "WaitingTimerText", "Free", "Coints", "BuyM", "ForM", "WinText", "Restart", "EndGame", "MarketError", "MarketCancel", "MarketSuccess", "Results", "Loading", "Cancel", "ToMenu" });
            keys.AddRange(System.Enum.GetNames(typeof(BotsID)));
            keys.AddRange(WeaponsAsset.Collection.SelectMany(w => new[] { w.Lable, w.Description }));
            keys.AddRange(AchiveAndLeaders.GetAchivie.SelectMany(a => new[] { a.TitleKey, a.InfoKey }));
            var table = (AchiveAndLeaders)typeof(UniversalSettings).GetField("achiveLink", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Example.Assets.Settings);
            keys.AddRange(table.LocalPlayerCollection.Select(u => u.name));
            foreach (string code in new[] { "en", "pt", "es", "ru" })
            {
                LanguageManager.Instance.ChangeLanguage(code);
                Assert.Equal(code, Code);
                // Comparing with an empty array makes a failure list the keys that are missing in
                // that language.
                Assert.Equal(new string[0], keys.Where(k => LanguageManager.Instance.GetTextValue(k) == null));
            }
        }
    }
}
