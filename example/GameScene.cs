// The Game scene: the arena, the player riding a car with the camera rig, the bot (or remote player)
// prefab, the fruit effects, achievements pop-ups, the TAB board, the search overlay and the
// in-game menu with the results.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        const int PlayerLayer = 10;

        public static void Game()
        {
            // The project's layer matrix: a player's bullets pass its own box, and no bullet hits the UI.
            for (int q = 0; q < 4; q++)
            {
                Physics.IgnoreLayerCollision(PlayerLayer + q, PlayerLayer + q);
                Physics.IgnoreLayerCollision(PlayerLayer + q, UILayer);
            }
            New("Ground", null, new Vector3(0, -0.5f, 0)).AddComponent<BoxCollider>().size = new Vector3(40, 1, 40);

            var manager = New("PlayerManager").AddComponent<PlayerManager>();
            MyController player = Player();
            manager.mainPlayer = player;
            manager.mainBody = player.car.Find("Body");
            manager.enemyPlayer = Enemy();
            SensorCentre(player.car, false);
            Transform hud = player.car.GetComponentInChildren<CamPlatformManager>().HUD;

            GameObject root = New("GameMenu", null, new Vector3(0, 1.6f, -2));
            var menu = root.AddComponent<Menu_Manager>();
            Block_UI_object main = Panel(root.transform, "Main"), results = Panel(root.transform, "Results"), loading = Panel(root.transform, "Loading");
            menu.main = main;
            menu.results = results;
            menu.loader = loading;
            menu.current = main;
            VR_UI timer = Info(main.transform, "Timer", new Vector3(0, 1, 0));
            manager.TimeOut = Label(timer.transform, "Time");
            Fill(main, true, timer);

            VR_UI cards = Info(results.transform, "Cards", new Vector3(0, 0.6f, 0));
            cards.gameObject.AddComponent<ResultsShow>();
            manager.finalFiller = Cards(cards.gameObject, cards.transform);
            manager.infoLable = Label(cards.transform, "Info");
            manager.timerRestart = Label(cards.transform, "Restart");
            manager.prisePlane = Hidden(New("Prize", cards.transform));
            manager.getShelCount = Label(manager.prisePlane.transform, "Coins");
            manager.botComplate = Hidden(New("BotBeaten", cards.transform));
            manager.nameBot = Label(manager.botComplate.transform, "Bot");
            Fill(results, false, cards, Button(results.transform, "ToMenu", new Vector3(0, -0.6f, 0), "ToMenu", menu.LoadMenu));
            Fill(loading, false, Info(loading.transform, "Loading", default));

            var actions = New("ActionManager").AddComponent<ActionManager>();
            actions.actions = new[]
            {
                Effect(1, actions.SpeedFireDown_X2, actions.SpeedFireReset),
                Effect(2, actions.SpeedMoveDown_X2, actions.SpeedMoveReset),
                Effect(3, actions.SetErrorFire_05, actions.ResetErrorFire),
                Effect(4, actions.MultiplicateDamage_15, actions.ResetMultiplicateDamage),
            };

            var achievements = New("AchiveManager").AddComponent<AchiveManager>();
            achievements.SpauneAchive = New("Achievements", hud, new Vector3(0, 0.5f, 2)).transform;
            achievements.AchivePerf = AchievementItem();

            var tab = New("TAB", hud, new Vector3(0, 0, 2)).AddComponent<TAB>();
            tab.Base = (RectTransform)Hidden(New("Board", tab.transform, default, true)).transform;
            tab.BaseAl = tab.Base.gameObject.AddComponent<CanvasGroup>();
            tab.StartPosinion = new Vector3(0, -1, 0);
            tab.filler = Cards(tab.gameObject, tab.Base);

            var search = New("SearchOpponent").AddComponent<VisualizationSeachOpponent>();
            search.finderOpponent = Hidden(New("Finder", hud, new Vector3(0, 0, 2)));
            Transform finder = search.finderOpponent.transform;
            search.CancelButtonLAN = Hidden(Button(finder, "CancelLAN", new Vector3(0, -0.5f, 0), "Cancel", search.CancelSearch).gameObject);
            search.timerLAN = Label(finder, "TimerLAN");
            search.CancelButtonNET = Hidden(Button(finder, "CancelNET", new Vector3(0, -0.5f, 0), "Cancel", search.CancelSearch).gameObject);
            search.timerNET = Label(finder, "TimerNET");
        }

        static Activity Effect(int fruit, UnityAction<PlayerController> forward, UnityAction<PlayerController> back)
        {
            var activity = new Activity { FruitType = (WeaponType)fruit, TimeWork = 4, ForwardAction = new PlayerControllerEvent(), RebackAction = new PlayerControllerEvent() };
            activity.ForwardAction.AddPersistentListener(forward);
            activity.RebackAction.AddPersistentListener(back);
            return activity;
        }

        static CardFiller Cards(GameObject owner, Transform area)
        {
            var filler = owner.AddComponent<CardFiller>();
            filler.Area = (RectTransform)area;
            filler.CardPerf = StandIn.Prefab(() =>
            {
                GameObject go = New("Card", null, default, true);
                var card = go.AddComponent<CardPlayer>();
                card.nick = Label(go.transform, "Nick");
                card.points = Label(go.transform, "Points");
                card.kills = Label(go.transform, "Kills");
                card.deads = Label(go.transform, "Deads");
                card.Base = go.AddComponent<Image>();
                card.MyColor = Color.green;
                return go;
            });
            return filler;
        }

        static Gun Gun(Transform torso, PlayerController owner, ControlMODE mode, Transform head)
        {
            GameObject go = New("Gun", torso);
            var gun = go.AddComponent<Gun>();
            gun.mode = mode;
            gun.cPlayer = owner;
            gun.ani = Animator(go, "LeftFire", "LeftFire", "RightFire", "RightFire");
            gun.leftSpunePosition = New("LeftHand", go.transform, new Vector3(-0.4f, 0, 0.5f)).transform;
            gun.rightSpunePosition = New("RightHand", go.transform, new Vector3(0.4f, 0, 0.5f)).transform;
            gun.sourceSound = go.AddComponent<AudioSource>();
            gun.head = head;
            return gun;
        }

        /// <summary>What bullets hit: a box around the car's driver, tagged so a direct hit is not a splash.</summary>
        static HUD HitBox(Transform car, PlayerController owner, ControlMODE mode)
        {
            GameObject go = New("HitBox", car, new Vector3(0, 1, 0));
            go.tag = "Player";
            go.layer = PlayerLayer;
            go.AddComponent<BoxCollider>().size = new Vector3(1.2f, 2f, 1.2f);
            var hud = go.AddComponent<HUD>();
            hud.mode = mode;
            hud.cPlayer = owner;
            hud.Life = Picture(go.transform, "Life");
            hud.NameLable = Label(go.transform, "Name");
            hud.ColorHeals = Fade(Color.red, Color.green);
            return hud;
        }

        static Transform Car(PlayerController owner, Transform root)
        {
            owner.car = New("Car", root, new Vector3(0, 0, -5)).transform;
            owner.minH = new Vector3(-2, 0, 0);
            owner.maxH = new Vector3(2, 0, 0);
            owner.torso = New("Torso", owner.car, new Vector3(0, 1.2f, 0)).transform;
            return owner.car;
        }

        static MyController Player()
        {
            GameObject root = New("Player");
            var player = root.AddComponent<MyController>();
            Transform car = Car(player, root.transform);
            New("Body", car, new Vector3(0, 1, 0));
            player.gun = Gun(player.torso, player, ControlMODE.PLAYER, null);
            player.hud = HitBox(car, player, ControlMODE.PLAYER);
            player.moveSound = root.AddComponent<AudioSource>();
            Transform hud = Rig(car, new Vector3(0, 1.6f, 0)).GetComponent<CamPlatformManager>().HUD;

            GameObject go = New("Effects", hud, new Vector3(0, 0, 1), true);
            var fx = go.AddComponent<PlayerEffects>();
            fx.ImageDamage = (RectTransform)New("DamageOutset", go.transform, default, true).transform;
            fx.DamageIma = Picture(go.transform, "Damage");
            fx.damageColor = Color.red;
            fx.Deads = Particles(go.transform, "Dead").GetComponent<ParticleSystem>();
            fx.ParticScore = Particles(go.transform, "Score").GetComponent<ParticleSystem>();
            fx.KillVal = Label(go.transform, "Kills");
            fx.DeadVal = Label(go.transform, "Deads");
            fx.BluePlane = Picture(go.transform, "Blue");
            fx.BluePlane.gameObject.SetActive(false);
            fx.BlueGrad = Fade(new Color(0, 0, 1, 0), new Color(0, 0, 1));
            fx.LifeGrad = Fade(new Color(0, 0, 1), new Color(0, 0, 1, 0));
            fx.BlacEffect.speed = 2;
            fx.BlackPlane = Hidden(New("Black", go.transform, default, true)).AddComponent<CanvasGroup>();
            fx.GameUI = New("GameUI", go.transform, default, true).AddComponent<CanvasGroup>();
            fx.TargetDamage = Fade(Color.white, Color.red);
            player.effect = fx;
            return player;
        }

        static PlayerController Enemy()
        {
            return StandIn.Prefab(() =>
            {
                GameObject root = New("Enemy");
                var enemy = root.AddComponent<EnemyController>();
                Transform car = Car(enemy, root.transform);
                Transform body = New("Body", car, new Vector3(0, 1, 0)).transform;
                Transform spine = New("Spine", body, new Vector3(0, 0.3f, 0)).transform;
                enemy.head = New("Head", spine, new Vector3(0, 0.5f, 0)).transform;
                Assets.Set(enemy, "mainBody", body);
                Assets.Set(enemy, "spine", spine);
                Assets.Set(enemy, "maskSpawner", New("Mask", enemy.head).transform);
                enemy.gun = Gun(enemy.torso, enemy, ControlMODE.AUTO_ENEMY, enemy.head);
                enemy.hud = HitBox(car, enemy, ControlMODE.AUTO_NET_ENEMY);
                enemy.whillOne = New("Wheel_1", car, new Vector3(0, 0.3f, 0.6f)).transform;
                enemy.whillTwo = New("Wheel_2", car, new Vector3(0, 0.3f, -0.6f)).transform;
                enemy.particDead = StandIn.Prefab(() => Particles(null, "DeadBurst"));
                enemy.particRespawn = StandIn.Prefab(() => Particles(null, "RespawnBurst"));

                GameObject plate = New("Nameplate", car, new Vector3(0, 2.5f, 0));
                var fx = plate.AddComponent<EnemyEffects>();
                fx.waiter = Hidden(New("Waiter", plate.transform));
                fx.nickName = New("Nick", plate.transform);
                enemy.effect = fx;
                return root;
            }).GetComponent<PlayerController>();
        }
    }
}
