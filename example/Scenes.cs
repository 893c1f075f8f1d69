// The three scenes as the project's scene files hold them, built in their plainest working form:
// only the objects and fields the game's components look up. Buttons are wired as the scenes'
// persistent listeners. Each builder is public so a scene can be built on its own once the kept
// objects (Boot) exist.
using System;
using Oculus.Platform;
using Oculus.Platform.Models;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using CompleteProject;

namespace Example
{
    public static partial class Scenes
    {
        public const int UILayer = 5;

        public static void Register()
        {
            StandIn.RegisterScene("Loader", Loader);
            StandIn.RegisterScene("Menu", Menu);
            StandIn.RegisterScene("Game", Game);
        }

        #region Building blocks
        static GameObject New(string name, Transform parent = null, Vector3 position = default, bool rect = false)
        {
            var go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            return go;
        }

        static GameObject Hidden(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        static Text Label(Transform parent, string name, string key = null, Vector3 position = default)
        {
            GameObject go = New(name, parent, position, true);
            if (key != null) go.AddComponent<LocalizationScript>().valueKey = key;
            return go.AddComponent<Text>();
        }

        /// <summary>A label localised by SmartLocalization's own LocalizedText.</summary>
        static Text SmartLabel(Transform parent, string name, string key)
        {
            GameObject go = New(name, parent, default, true);
            Text text = go.AddComponent<Text>();
            go.AddComponent<SmartLocalization.Editor.LocalizedText>().localizedKey = key;
            return text;
        }

        static Image Picture(Transform parent, string name, Vector3 position = default)
        {
            return New(name, parent, position, true).AddComponent<Image>();
        }

        static Gradient Fade(Color from, Color to)
        {
            var g = new Gradient();
            g.SetKeys(new[] { new GradientColorKey(from, 0), new GradientColorKey(to, 1) },
                new[] { new GradientAlphaKey(from.a, 0), new GradientAlphaKey(to.a, 1) });
            return g;
        }

        /// <summary>A menu element: what the pointer hits (tag VR_UI, UI layer) and a panel fades.</summary>
        static GameObject Element(Transform parent, string name, Vector3 position, Vector3 size)
        {
            GameObject go = New(name, parent, position, true);
            go.tag = "VR_UI";
            go.layer = UILayer;
            go.AddComponent<CanvasGroup>();
            go.AddComponent<BoxCollider>().size = size;
            return go;
        }

        /// <summary>A button of type T with its base plate, its label and its click listeners.</summary>
        static T Button<T>(Transform parent, string name, Vector3 position, string key, params UnityAction[] clicks) where T : ButtonVR
        {
            GameObject go = Element(parent, name, position, new Vector3(1f, 0.4f, 0.05f));
            var button = go.AddComponent<T>();
            go.AddComponent<VR_UI>();
            Image plate = Picture(go.transform, "Base", new Vector3(0, 0, -0.05f));
            button.BaseButton = new menuObject { _image = plate, BaseTransform = plate.transform };
            button.LockedButton = Color.red;
            button.gradientContact = Fade(Color.white, Color.green);
            button.gradientMove = Fade(Color.white, Color.green);
            if (key != null) Label(go.transform, "Label", key);
            foreach (UnityAction click in clicks) button.ClickEvents.AddPersistentListener(click);
            return button;
        }

        static ButtonVR Button(Transform parent, string name, Vector3 position, string key, params UnityAction[] clicks)
        {
            return Button<ButtonVR>(parent, name, position, key, clicks);
        }

        static VR_UI Info(Transform parent, string name, Vector3 position)
        {
            return Element(parent, name, position, new Vector3(1f, 0.4f, 0.05f)).AddComponent<VR_UI>();
        }

        static Block_UI_object Panel(Transform parent, string name)
        {
            return New(name, parent).AddComponent<Block_UI_object>();
        }

        /// <summary>The panel's elements, faded out and not yet interactive; only the first panel shown
        /// starts with them active.</summary>
        static void Fill(Block_UI_object panel, bool shown, params Component[] elements)
        {
            panel.elemnts = new VR_UI[elements.Length];
            for (int i = 0; i < elements.Length; i++)
            {
                panel.elemnts[i] = elements[i].GetComponent<VR_UI>();
                panel.elemnts[i].GetComponent<CanvasGroup>().alpha = 0;
                panel.elemnts[i].GetComponent<BoxCollider>().enabled = false;
                ButtonVR button = elements[i].GetComponent<ButtonVR>();
                if (button != null) button.interactive = false;
                panel.elemnts[i].gameObject.SetActive(shown);
            }
        }

        static ToolTip Tip(Transform parent, string name, Vector3 position)
        {
            GameObject go = New(name, parent, position, true);
            var tip = go.AddComponent<ToolTip>();
            tip.cg = go.AddComponent<CanvasGroup>();
            tip.cg.alpha = 0;
            return tip;
        }

        static Label_UI Flash(Transform parent, string name)
        {
            var label = New(name, parent, default, true).AddComponent<Label_UI>();
            label.LabelImage = label.gameObject.AddComponent<Image>();
            label.FailGradien = Fade(Color.red, Color.white);
            label.SuccessGradien = Fade(Color.green, Color.white);
            return label;
        }

        static GameObject Particles(Transform parent, string name)
        {
            GameObject go = New(name, parent);
            go.AddComponent<ParticleSystem>();
            return go;
        }

        static Animator Animator(GameObject go, params string[] triggerAndFunction)
        {
            var ani = go.AddComponent<Animator>();
            ani.triggerEvents = new Animator.TriggerEvent[triggerAndFunction.Length / 2];
            for (int i = 0; i < ani.triggerEvents.Length; i++)
                ani.triggerEvents[i] = new Animator.TriggerEvent { trigger = triggerAndFunction[2 * i], function = triggerAndFunction[2 * i + 1] };
            return ani;
        }
        #endregion

        #region Loader
        /// <summary>What the Loader scene leaves running, short of its licence check: the object kept
        /// across scenes (loading, networking, music and sound effects) and the start settings.</summary>
        public static GameObject Boot()
        {
            GameObject kept = New("Kept");
            kept.AddComponent<LoadControl>();
            var unet = kept.AddComponent<UnityMatchMakerManager>();
            var discovery = kept.AddComponent<SocketsDiscovery>();
            Assets.Set(discovery, "manager", unet);
            Assets.Set(discovery, "announceAddress", "127.0.0.1");
            var union = kept.AddComponent<NetworkingUnion>();
            Assets.Set(union, "unityGameManager", unet);
            Assets.Set(union, "unityPlayerPrefab", StandIn.Prefab(() =>
            {
                GameObject listener = New("UnityListener");
                listener.AddComponent<UnityEngine.Networking.NetworkIdentity>();
                listener.AddComponent<UnityListener>();
                return listener;
            }));
            Assets.Set(union, "socketDiscovery", discovery);
            Assets.Set(union, "Tags", new[] { "PlayerManager" });

            var music = kept.AddComponent<AsyncSoundManager>();
            music.musicPlayer = kept.AddComponent<AudioSource>();
            music.effectPlayer = kept.AddComponent<AudioSource>();
            music.assetPackage = Assets.Music;
            var effects = kept.AddComponent<SoundEffectManager>();
            effects.fire = new[] { Assets.Clip("fire_1", 0.3f), Assets.Clip("fire_2", 0.3f) };
            effects.kill = Assets.Clip("kill", 0.5f);
            effects.dead = Assets.Clip("dead", 0.5f);

            New("Settings").AddComponent<SetStartSettings>().TS = Assets.Settings;
            return kept;
        }

        public static void Loader()
        {
            Boot().AddComponent<DontDestroyOnLoad>();
            New("LoadNextScene").AddComponent<LoadNextSceneTimed>();
        }
        #endregion

        #region The VR rig, shared by Menu and Game
        static Transform GearRig(bool sensor)
        {
            return StandIn.Prefab(() =>
            {
                GameObject rig = New(sensor ? "SensorGearRig" : "GearRig");
                Transform under = sensor ? New("YCorrector", rig.transform).transform : rig.transform;
                GameObject eye = New("CenterEyeAnchor", New("TrackingSpace", under).transform);
                eye.AddComponent<Camera>();
                eye.AddComponent<HiResScreenShots>().path = "{0}/screen_{1}x{2}_{3}.png";
                return rig;
            }).transform;
        }

        /// <summary>CamPlatformManager with both rigs and the head-locked HUD, and the pointer.</summary>
        static Transform Rig(Transform parent, Vector3 position)
        {
            var cpm = New("CamPlatformManager", parent, position).AddComponent<CamPlatformManager>();
            cpm.PerfabGearCam = GearRig(false);
            cpm.PerfabSensorGearCam = GearRig(true);
            cpm.HUD = New("HUD", cpm.transform).transform;
            cpm.RIGHT = New("Right", cpm.transform, Vector3.right).transform;

            var pointer = New("MenuUniversalController").AddComponent<MenuUniversalController>();
            pointer.TargetObj = New("Target", cpm.HUD, new Vector3(0, 0, 2), true);
            pointer.TargetHead = pointer.TargetObj.AddComponent<Image>();
            pointer.SoundClick = Assets.Clip("click", 0.1f);
            pointer.m_model = Hidden(New("Controller", cpm.transform));
            pointer.TargetDirect = New("TargetDirect", pointer.m_model.transform, new Vector3(0, 0, 10)).transform;
            pointer.ControllerCenter = New("ControllerCenter", cpm.transform).transform;
            pointer.PositionController = cpm.transform;
            pointer.ControllerTargetObj = Hidden(New("ControllerTarget", pointer.TargetDirect, default, true));
            pointer.TargetController = pointer.ControllerTargetObj.AddComponent<Image>();
            pointer.R_m_controller = OVRInput.Controller.RTrackedRemote;
            pointer.L_m_controller = OVRInput.Controller.LTrackedRemote;
            pointer.R_LocalPosition = new Vector3(0.2f, -0.4f, 0.3f);
            pointer.L_LocalPosition = new Vector3(-0.2f, -0.4f, 0.3f);
            pointer.mask = -1;
            return cpm.transform;
        }
        #endregion

        #region Menu
        /// <summary>What the platform's dashboard holds for this app: the user, products and definitions.</summary>
        public static void Dashboard()
        {
            if (PlatformStandIn.LoggedInUser == null)
                PlatformStandIn.LoggedInUser = new User { ID = 1001, OculusID = "Player_One", ImageURL = "http://127.0.0.1:8080/avatar.png" };
            PlatformStandIn.Products.Clear();
            PlatformStandIn.Products.Add(new Product { Sku = "0_monets", Name = "50 coins", FormattedPrice = "$0.99" });
            PlatformStandIn.Products.Add(new Product { Sku = "1_monets", Name = "100 coins", FormattedPrice = "$1.99" });
            PlatformStandIn.Products.Add(new Product { Sku = "2_monets", Name = "150 coins", FormattedPrice = "$2.99" });
            PlatformStandIn.Products.Add(new Product { Sku = "free_money_count", Name = "1 gift of 25 coins", FormattedPrice = "$0.00" });
            PlatformStandIn.Products.Add(new Product { Sku = "championship_bonus", Name = "500|300|100", FormattedPrice = "$0.00" });
            foreach (DataAchive a in AchiveAndLeaders.GetAchivie) PlatformStandIn.AchievementDefinitions.Add(a.APIName);
        }

        public static void Menu()
        {
            Dashboard();
            RenderSettings.skybox = Assets.Skybox;
            Transform head = Rig(null, new Vector3(0, 1.6f, 0));
            var sky = New("Sky").AddComponent<SkyMamager>();
            sky.Ocean = new Texture2D(4, 4) { name = "Ocean" };
            sky.Sky = new Texture2D(4, 4) { name = "Sky" };
            sky.Night = new Texture2D(4, 4) { name = "Night" };

            GameObject root = Hidden(New("Menu", null, new Vector3(0, 1.6f, 3)));
            var menu = root.AddComponent<Menu_Manager>();
            Transform r = root.transform;
            Block_UI_object main = Panel(r, "Main"), bots = Panel(r, "Bots"), online = Panel(r, "Online"), store = Panel(r, "Store"),
                loot = Panel(r, "Loot"), market = Panel(r, "Market"), results = Panel(r, "Results"), loading = Panel(r, "Loading");
            menu.main = main;
            menu.results = results;
            menu.loader = loading;
            menu.current = main;

            var actions = New("MenuActions").AddComponent<MenuActions>();
            actions.InMenu = true;

            // Main panel
            Transform m = main.transform;
            ButtonVR storeButton = Button(m, "StoreButton", new Vector3(1.2f, 0.6f, 0), "Store");
            storeButton.ClickEvents.AddPersistentListener(menu.StateUpdate, store);
            ToolTip storeTip = Tip(storeButton.transform, "StoreTip", new Vector3(0, 0.4f, 0));
            var shower = New("StoreShower", storeButton.transform).AddComponent<ShowerTarget>();
            shower.Hover.AddPersistentListener(storeTip.onHover);
            shower.Leave.AddPersistentListener(storeTip.onLeave);
            ButtonVR botsButton = Button(m, "BotsButton", new Vector3(-1.2f, 0.6f, 0), "Play");
            botsButton.ClickEvents.AddPersistentListener(menu.StateUpdate, bots);
            ButtonVR onlineButton = Button(m, "OnlineButton", new Vector3(0, 0.6f, 0), "Online");
            onlineButton.ClickEvents.AddPersistentListener(menu.StateUpdate, online);
            ButtonVR lootButton = Button(m, "LootButton", new Vector3(-1.2f, 0, 0), "LootBox");
            lootButton.ClickEvents.AddPersistentListener(menu.StateUpdate, loot);
            ButtonVR marketButton = Button(m, "MarketButton", new Vector3(1.2f, 0, 0), "Market");
            marketButton.ClickEvents.AddPersistentListener(menu.StateUpdate, market);
            GameObject secretElement = Element(m, "Secret", new Vector3(2.4f, -0.6f, 0), new Vector3(0.4f, 0.4f, 0.05f));
            var secret = secretElement.AddComponent<SecretGeterMoney>();
            secretElement.AddComponent<VR_UI>();
            secret.fire = Particles(secretElement.transform, "Fire").GetComponent<ParticleSystem>();
            secret.moneyUp = Particles(secretElement.transform, "MoneyUp").GetComponent<ParticleSystem>();
            Fill(main, true, botsButton, onlineButton, storeButton, lootButton, marketButton,
                Button(m, "PrevLanguage", new Vector3(-1.2f, -0.6f, 0), "Language", actions.PrevLanguage),
                Button(m, "Exit", new Vector3(0, -0.6f, 0), "Exit", menu.Exit),
                Button(m, "NextLanguage", new Vector3(1.2f, -0.6f, 0), "Language", actions.NextLanguage), secret);

            // Bots panel: one button a bot, then the game
            actions.botChecker = new SelectableButton[11];
            var botElements = new Component[12];
            for (int i = 0; i < 11; i++)
            {
                SelectableButton b = Button<SelectableButton>(bots.transform, "Bot_" + i, new Vector3(-1.5f + (i % 4), 0.9f - 0.5f * (i / 4), 0), null);
                Assets.Set(b, "botId", (BotsID)i);
                Assets.Set(b, "selectImage", Hidden(New("Selected", b.transform, default, true)));
                Assets.Set(b, "nameBot", Label(b.transform, "Name"));
                b.ClickEvents.AddPersistentListener(b.Selected);
                b.ClickEvents.AddPersistentListener(menu.StartGame);
                actions.botChecker[i] = b;
                botElements[i] = b;
            }
            botElements[11] = Button(bots.transform, "Back", new Vector3(1.5f, -0.6f, 0), "Back", menu.Back);
            Fill(bots, false, botElements);

            Online(online, menu);
            Store(store, menu);
            Loot(loot, menu);
            Market(market, menu);
            Fill(results, false, Info(results.transform, "Results", default));
            SmartLabel(results.transform.GetChild(0), "Label", "Results");
            Fill(loading, false, Info(loading.transform, "Loading", default));
            SmartLabel(loading.transform.GetChild(0), "Label", "Loading");

            Account(new Vector3(-3.5f, 1.6f, 1.5f));

            var activator = New("StudedTPOSActivator").AddComponent<StudedTPOSActivator>();
            activator.MenuObj = root;
            activator.Colibrator = Hidden(New("Calibrator"));
            activator.SafeGrid = Hidden(New("SafeGrid"));
            SensorCentre(null, true);
        }

        static void Online(Block_UI_object panel, Menu_Manager menu)
        {
            var search = panel.gameObject.AddComponent<MultiplayerGameSearchingVisual>();
            Transform p = panel.transform;
            VR_UI net = Info(p, "NetArea", new Vector3(0, 0.6f, 0)), lan = Info(p, "LanArea", new Vector3(0, 0, 0));
            // The buttons stand a little in front of their area, so that the pointer hits them first.
            Vector3 front = new Vector3(0, 0, -0.1f);
            search.NetButton = Button(net.transform, "NetButton", front, "Online", search.StartMultiplayerMatch);
            search.CancelNet = Button(net.transform, "CancelNet", front, "Cancel", search.StartMultiplayerMatch);
            search.CancelNet.gameObject.SetActive(false);
            search.timerVisualNet = Label(net.transform, "Timer", null, new Vector3(0, -0.3f, 0));
            search.LanButton = Button(lan.transform, "LanButton", front, "LAN", search.StartLocalMatch);
            search.CancelLAN = Button(lan.transform, "CancelLAN", front, "Cancel", search.StartLocalMatch);
            search.CancelLAN.gameObject.SetActive(false);
            search.timerVisualLocal = Label(lan.transform, "Timer", null, new Vector3(0, -0.3f, 0));
            search.lookingServer = Label(lan.transform, "LookingServer", "LookingServer", new Vector3(0, 0.3f, 0));
            search.lookingServer.gameObject.SetActive(false);
            search.waitingClient = Label(lan.transform, "WaitingClient", "WaitingClient", new Vector3(0, 0.3f, 0));
            search.waitingClient.gameObject.SetActive(false);
            search.BackButton = Button(p, "Back", new Vector3(0, -0.6f, 0), "Back", menu.Back);
            Fill(panel, false, net, lan, search.BackButton);
        }

        static GameObject Fruit(Transform parent, int index)
        {
            return Hidden(New(WeaponsAsset.Collection[index].Lable, parent));
        }

        /// <summary>One hand's side; the name and info labels describe the selected hand, so both share them.</summary>
        static FruitInStore Side(Transform parent, bool isRight, Text name, Text info)
        {
            var side = new FruitInStore
            {
                isRight = isRight,
                NameFruit = name,
                InfoFruit = info,
                _fr_Label = Flash(parent, "Flash"),
                _fr_info = Label(parent, "Price"),
                _fr_moneyImage = Picture(parent, "Coin"),
                _fr_selectImage = Picture(parent, "Select"),
                SelectColor = Color.green,
                Fruits = new GameObject[WeaponsAsset.Collection.Length],
            };
            for (int i = 0; i < side.Fruits.Length; i++) side.Fruits[i] = Fruit(parent, i);
            return side;
        }

        static WP_Item Chooser(Transform parent, string name, Vector3 position, StoreManager store, bool isRight)
        {
            WP_Item item = Button<WP_Item>(parent, name, position, null);
            item.ClickEvents.AddPersistentListener(item.Clicked);
            item.ButtonBase = item.BaseButton.BaseTransform;
            item.BaseArea = item.transform;
            item.Wight = 0.5f;
            item.ToolTipL = Tip(item.transform, "Previous", new Vector3(-0.4f, 0.3f, 0));
            item.ToolTipR = Tip(item.transform, "Next", new Vector3(0.4f, 0.3f, 0));
            item.ClickLeft.AddPersistentListener(store.PrevItem, isRight);
            item.ClickRight.AddPersistentListener(store.NextItem, isRight);
            return item;
        }

        static void Store(Block_UI_object panel, Menu_Manager menu)
        {
            Transform p = panel.transform;
            VR_UI info = Info(p, "StoreInfo", new Vector3(0, 0.9f, 0));
            var store = info.gameObject.AddComponent<StoreManager>();
            store.FullScore = Label(info.transform, "Coins");
            Text fruitName = Label(info.transform, "Name"), fruitInfo = Label(info.transform, "Info");
            store.LeftCollection = Side(info.transform, false, fruitName, fruitInfo);
            store.RightCollection = Side(info.transform, true, fruitName, fruitInfo);
            store.SpeedLine = Picture(info.transform, "Speed");
            store.DamageLine = Picture(info.transform, "Damage");
            store.ReloadLine = Picture(info.transform, "Reload");
            store.LeftSelect = Tip(info.transform, "LeftSelect", new Vector3(-1, 0, 0));
            store.RightSelect = Tip(info.transform, "RightSelect", new Vector3(1, 0, 0));
            store.LeftScroll = New("LeftScroll", info.transform, default, true).AddComponent<Scrollbar>();
            store.RightScroll = New("RightScroll", info.transform, default, true).AddComponent<Scrollbar>();

            ButtonVR useLeft = Button(p, "UseLeft", new Vector3(-1, -0.4f, 0), "Use");
            useLeft.ClickEvents.AddPersistentListener(store.Use, false);
            ButtonVR useRight = Button(p, "UseRight", new Vector3(1, -0.4f, 0), "Use");
            useRight.ClickEvents.AddPersistentListener(store.Use, true);
            Fill(panel, false, info, Chooser(p, "LeftChooser", new Vector3(-1, 0.2f, 0), store, false),
                Chooser(p, "RightChooser", new Vector3(1, 0.2f, 0), store, true), useLeft, useRight,
                Button(p, "Back", new Vector3(0, -0.9f, 0), "Back", menu.Back));
        }

        static void Loot(Block_UI_object panel, Menu_Manager menu)
        {
            Transform p = panel.transform;
            VR_UI box = Info(p, "LootBox", new Vector3(0, 0.6f, 0));
            var loot = box.gameObject.AddComponent<LootBox>();
            loot.ani = Animator(box.gameObject, "OpenBox", "FireWork_Fire");
            loot.Subject = New("Subject", box.transform).transform;
            loot.FireWork = Particles(box.transform, "FireWork").GetComponent<ParticleSystem>();
            loot.labelMoney = Flash(box.transform, "Flash");
            loot.myMoney = Label(box.transform, "Coins");
            loot.AvatarPriceInfo = Label(box.transform, "WeaponPrice");
            loot.MoneyPriceInfo = Label(box.transform, "CoinsPrice");
            loot.moneyPack = new MoneyPack[3];
            for (int i = 0; i < 3; i++)
                loot.moneyPack[i] = new MoneyPack { addMoney = 50 * (i + 1), model = StandIn.Prefab(() => New("CoinPack")) };
            Fill(panel, false, box,
                Button(p, "BuyWeapon", new Vector3(-1, 0, 0), "BuyWeapon", loot.DestroyCurent, loot.GenerateAvatar),
                Button(p, "BuyCoins", new Vector3(1, 0, 0), "BuyCoins", loot.DestroyCurent, loot.GenerateMoney),
                Button(p, "Back", new Vector3(0, -0.6f, 0), "Back", loot.DestroyCurent, menu.Back));
        }

        static void Market(Block_UI_object panel, Menu_Manager menu)
        {
            Transform p = panel.transform;
            VR_UI info = Info(p, "MarketInfo", new Vector3(0, 0.9f, 0));
            var market = info.gameObject.AddComponent<Market>();
            market.ErrorStr = "MarketError";
            market.CancelStr = "MarketCancel";
            market.SuccesStr = "MarketSuccess";
            market.Loader = New("Loader", info.transform);
            market.Title = Flash(info.transform, "Title");
            market.greenCol = Color.green;
            market.redCol = Color.red;
            market.ICON = Picture(info.transform, "Icon");
            market.cgMessager = New("Messager", info.transform, default, true).AddComponent<CanvasGroup>();
            market.Message = Label(market.cgMessager.transform, "Message");
            var packs = new Component[3];
            Text[] levels = new Text[3];
            for (int i = 0; i < 3; i++)
            {
                ButtonVR buy = Button(p, "Buy_" + i, new Vector3(-1.2f + 1.2f * i, 0.2f, 0), null);
                buy.ClickEvents.AddPersistentListener(market.Buy_Product, i);
                levels[i] = Label(buy.transform, "Product");
                packs[i] = buy;
            }
            market.product_0_level = levels[0];
            market.product_1_level = levels[1];
            market.product_2_level = levels[2];
            Fill(panel, false, info, packs[0], packs[1], packs[2],
                Button(p, "Close", new Vector3(1.2f, -0.6f, 0), "Close", market.Exit),
                Button(p, "Back", new Vector3(0, -0.6f, 0), "Back", menu.Back));
        }

        static GameObject Row()
        {
            return StandIn.Prefab(() =>
            {
                GameObject go = New("Row", null, default, true);
                var row = go.AddComponent<ItemScoreBoard>();
                row._name = Label(go.transform, "Name");
                row._winRate = Label(go.transform, "Points");
                row._winCount = Label(go.transform, "Kills");
                row._loseCount = Label(go.transform, "Deads");
                row.Background = go.AddComponent<Image>();
                row.MyColor = Color.green;
                ((RectTransform)go.transform).sizeDelta = new Vector2(0, 52);
                return go;
            });
        }

        static ScoreBoardsControl Switcher(Transform parent, string name, CanvasGroup main, CanvasGroup second)
        {
            var control = New(name, parent).AddComponent<ScoreBoardsControl>();
            control.Main = main;
            control.MAIN = (RectTransform)main.transform;
            control.Doudle = second;
            control.DOUBLE = (RectTransform)second.transform;
            control.mainBackground = Picture(control.transform, "Background");
            control.MainGra = Fade(Color.white, Color.green);
            control.View = (RectTransform)New("View", control.transform, default, true).transform;
            control.NewSize = new Vector2(0, 600);
            control.Buttons = Hidden(New("Buttons", control.transform));
            Button(control.Buttons.transform, "ViewMain", new Vector3(-0.6f, -1.4f, 0), "Leaderboard", control.ViewMain);
            Button(control.Buttons.transform, "ViewDouble", new Vector3(0.6f, -1.4f, 0), "Championship", control.ViewDouble);
            return control;
        }

        /// <summary>The account wall beside the menu: avatar, coins, boards, achievements, free coins.</summary>
        static void Account(Vector3 position)
        {
            GameObject wall = New("Account", null, position);
            wall.AddComponent<LookToCamera>();
            Transform w = wall.transform;

            var board = New("ScoreBoard", w, default, true).AddComponent<ScoreBoard>();
            board.PerfabItem = Row();
            board.Loader = New("Loader", board.transform);
            board.Mother = (RectTransform)board.transform;
            board.gameObject.AddComponent<CanvasGroup>();

            var champion = Hidden(New("Championship", w, default, true)).AddComponent<SpecialScoreBoard>();
            champion.gameObject.AddComponent<CanvasGroup>();
            champion.WinSelect = new Color(1f, 0.9f, 0f);
            champion.SelectMyWin = (RectTransform)Hidden(New("MyWin", champion.transform, default, true)).transform;
            champion.SelectMyWinIma = champion.SelectMyWin.gameObject.AddComponent<Image>();
            champion.UseBonuse = Color.green;
            champion.PerfabItem = Row();
            champion.Loader = New("Loader", champion.transform);
            champion.Mother = (RectTransform)champion.transform;
            champion.bonusPack = new ChampionatBonusPack[3];
            for (int i = 0; i < 3; i++)
            {
                GameObject pack = Hidden(New("Bonus_" + i, champion.transform, default, true));
                champion.bonusPack[i] = new ChampionatBonusPack { GO = pack, Count = Label(pack.transform, "Count") };
            }

            var account = wall.AddComponent<UserAccaunt>();
            account.MainScoreBoard = board;
            account.ChampionatsScoreBoard = champion;
            account.BEST_USERS = Switcher(w, "BestUsers", board.GetComponent<CanvasGroup>(), champion.GetComponent<CanvasGroup>());
            GameObject news = New("News", w, new Vector3(0, 1.5f, 0), true);
            account.MotherNews = (RectTransform)news.transform;
            account.NEWS = Switcher(w, "NewsSwitch", New("Welcome", w, default, true).AddComponent<CanvasGroup>(), Hidden(news).AddComponent<CanvasGroup>());
            account.ChampionStart = StandIn.Prefab(() => New("ChampionStartNews", null, default, true));
            account.ChampionFinish = StandIn.Prefab(() => New("ChampionFinishNews", null, default, true));
            account.Avatar = Picture(w, "Avatar");
            account.NickName = Label(w, "NickName", "Nickname");
            account._m_score = Label(w, "Coins");
            account.UseFree = Flash(w, "FreeFlash");
            account.FullFree = Hidden(New("FreeCoins", w));
            account.Wait = Hidden(New("Wait", account.FullFree.transform));
            account.moneyVal = Label(account.FullFree.transform, "Amount");
            account.Button = Button(account.FullFree.transform, "GetFree", new Vector3(0, -0.5f, 0), "GetFree", account.GetFreeMonets).gameObject;

            var achievements = New("Achievements", w).AddComponent<AchiveBoard>();
            achievements.Loader = New("Loader", achievements.transform);
            achievements.Mother = (RectTransform)New("List", achievements.transform, default, true).transform;
            achievements.PerfabItem = AchievementItem();
        }

        static GameObject AchievementItem()
        {
            return StandIn.Prefab(() =>
            {
                GameObject go = New("Achievement", null, default, true);
                var item = go.AddComponent<AchiveItem>();
                item.BaseFon = go.AddComponent<Image>();
                item.Title = Label(go.transform, "Title");
                item.Info = Label(go.transform, "Info");
                item.Ima = Picture(go.transform, "Picture");
                item.Complate = Color.green;
                ((RectTransform)go.transform).sizeDelta = new Vector2(0, 40);
                return go;
            });
        }

        /// <summary>The sensor's centre, its head and hands, and in the lobby the buttons that move the centre.</summary>
        static void SensorCentre(Transform parent, bool lobby)
        {
            var mover = New("HeadSkeletonMover").AddComponent<HeadSkeletonMover>();
            mover.SensorCenter = New("SensorCenter", parent).transform;
            mover.Head = New("Head", mover.SensorCenter).transform;
            mover.RHand = New("RightHand", mover.SensorCenter).transform;
            mover.LHand = New("LeftHand", mover.SensorCenter).transform;
            mover.NeedY = 1.5f;
            mover.SpeedMove = 0.5f;
            mover.Max = new Vector3(0, 0, 0.5f);
            mover.Min = new Vector3(0, 0, -0.5f);
            mover.MovemenrArrow = New("MoveArrows", null, new Vector3(0, 0.4f, 2));
            if (!lobby) return;
            Transform arrows = mover.MovemenrArrow.transform;
            mover.ForwardCaller = Button(arrows, "Forward", new Vector3(-0.6f, 0, 0), "Forward");
            mover.ForwardCaller.PressEvents.AddPersistentListener(mover.MoveForward);
            mover.BackCaller = Button(arrows, "Backward", new Vector3(0.6f, 0, 0), "Backward");
            mover.BackCaller.PressEvents.AddPersistentListener(mover.MoveBack);
            Button(arrows, "Centre", new Vector3(0, -0.5f, 0), "Centre", mover.ResetToCenter);
        }
        #endregion
    }
}
