/*
 * Plays the Game scene offline against a bot and checks the match rules: bot settings, head-tilt
 * steering, hits, kills, respawns, splash damage, the TAB board and the results screen with its
 * coins and bot unlock. Match skips the menu by setting the current bot and loading the scene.
 * Fight aims at the opponent and throws with alternating hands until a condition holds. Bullet
 * spawns a weapon's model at a chosen spot on behalf of either player. Me and Bot find the two
 * players through PlayerManager, so a match must hold exactly two.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

namespace Tests
{
    /// <summary>An offline match against a bot, the TAB board, and the rules of a hit.</summary>
    public class MatchTests : World
    {
        static PlayerController Me { get { return PlayerManager.GetMainPlayer; } }
        /// <summary>
        /// Single throws unless exactly one player other than the main one exists.
        /// </summary>
        static PlayerController Bot { get { return PlayerManager.GET_PLAYERS_LIST.Single(p => p != Me); } }

        /// <summary>The Game scene against a bot, built directly.</summary>
        static void Match(BotsID bot)
        {
            Behind();
            UniversalData.CurrentBot = Bots.Collection(bot);
            Load("Game");
        }

        /// <summary>Looks at the target and throws, a hand at a time, until done.</summary>
        static void Fight(PlayerController target, Func<bool> done, float seconds)
        {
            // n counts frames and t simulated time; the assert fails the test once t reaches the
            // limit.
            int n = 0;
            for (float t = 0; !done(); t += StandIn.FrameTime, n++)
            {
                Assert.True(t < seconds, "timed out");
                // Every 45th frame, while the target's car is shown and the main player is active,
                // it aims and throws: frames 0, 90 and 180 tap DpadLeft and frames 45 and 135 tap
                // DpadRight, so the hands alternate.
                if (n % 45 == 0 && target.car.gameObject.activeInHierarchy && Me.Active)
                {
                    Look(target.hud.transform.position);
                    OVRInput.Tap(n % 90 == 0 ? OVRInput.Button.DpadLeft : OVRInput.Button.DpadRight);
                }
                StandIn.Frame();
            }
        }

        static BulletControll Bullet(int weapon, ushort thrower, Vector3 at)
        {
            // NativeFire gets a zero vector, so the bullet starts where it is placed; currentID
            // marks whose throw it is, which the hit tests rely on to tell own throws from the
            // opponent's.
            var bullet = UnityEngine.Object.Instantiate(WeaponsAsset.Collection[weapon].Model, at, Quaternion.identity).GetComponent<BulletControll>();
            bullet.currentID = thrower;
            bullet.NativeFire(Vector3.zero);
            return bullet;
        }

        [Fact]
        public void AnOfflineMatchRunsFromTheChosenBotToTheResults()
        {
            // A fixed seed keeps UnityEngine.Random the same on every run.
            Random.InitState(7);
            PlayerPrefs.SetInt("Users_Kills", 9);
            Menu_Manager menu = Menu();
            UniversalData.RightWeapon = (WeaponType)1;
            Open(menu, "Bots");
            Find<SelectableButton>("Bot_10").ClickEvents.Invoke();
            Until(() => StandIn.ActiveScene == "Game");
            StandIn.Frame();
            Bot chosen = Bots.Collection(BotsID.Bot_10);
            Assert.Equal(NetworkMode.Offline, UniversalData.networkMode);
            Assert.Equal(chosen.GetName, Bot.playerData.nickName);
            Assert.Equal(chosen.errorFire, Bot.gun.errorFire);
            // maxSpeed is not public on EnemyController, so it is read by reflection to confirm
            // the bot's speed came from the chosen Bot entry.
            Assert.Equal(chosen.maxSpeed, (float)typeof(EnemyController).GetField("maxSpeed", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Bot));
            Assert.Equal(chosen.mainSize, Bot.car.Find("Body").localScale.x);

            // Rolling the head by -40 degrees on z steers the car right; six seconds later it
            // rests between maxH.x and 0.1 past it, so the move is clamped.
            CamPlatformManager.getRatatedHead.localRotation = Quaternion.Euler(0, 0, -40);
            Run(1);
            Assert.True(Me.car.localPosition.x > 0.3f);
            Run(6);
            Assert.InRange(Me.car.localPosition.x, Me.maxH.x, Me.maxH.x + 0.1f);
            CamPlatformManager.getRatatedHead.localRotation = Quaternion.identity;

            // The first hit slows the bot's gun to 0.5; a kill hides its car and resets hp to 100,
            // the car shows again within 2.6 s, and the gun is back to 1 four seconds later.
            Fight(Bot, () => Bot.playerData.hp < 100, 5);
            Assert.True(Me.playerData.points > 0);
            Assert.Equal(0.5f, Bot.gun.Speed);
            Fight(Bot, () => Bot.playerData.deads == 1, 30);
            Assert.Equal(1, Me.playerData.kills);
            Assert.False(Bot.car.gameObject.activeSelf);
            Assert.Equal(100, Bot.playerData.hp);
            Run(2.6f);
            Assert.True(Bot.car.gameObject.activeSelf);
            Run(4);
            Assert.Equal(1f, Bot.gun.Speed);

            var fx = (PlayerEffects)Me.effect;
            // Waits up to 120 s for the bot to kill the player: death shows the blue plane, the
            // black plane follows within 6 s, and on respawn the black plane hides and the car
            // returns to x = 0.
            Until(() => Me.playerData.deads == 1, 120);
            Assert.False(Me.Active);
            Assert.True(fx.BluePlane.gameObject.activeSelf);
            Until(() => fx.BlackPlane.gameObject.activeSelf, 6);
            Until(() => Me.Active, 6);
            Assert.False(fx.BlackPlane.gameObject.activeSelf);
            Assert.Equal(0f, Me.car.localPosition.x);

            var manager = GameObject.FindObjectOfType<PlayerManager>();
            int coins = UniversalData.TotalMoney;
            // The match is over when the results menu becomes current; up to 200 s are allowed.
            Fight(Bot, () => Menu_Manager.instance.current == Menu_Manager.instance.results, 200);
            // Only children with a CardPlayer count; the first card has more points and the
            // player's own colour, so the player won.
            CardPlayer[] cards = Enumerable.Range(0, manager.finalFiller.Area.childCount)
                .Select(i => manager.finalFiller.Area.GetChild(i).GetComponent<CardPlayer>()).Where(c => c != null).ToArray();
            Assert.Equal(2, cards.Length);
            Assert.True(int.Parse(cards[0].points.text) > int.Parse(cards[1].points.text));
            Assert.Equal(cards[0].MyColor, cards[0].Base.color);
            // Winning first of two pays 5 coins, the value CalculateMyMoney(2, 0) gives, and
            // beating Bot_10 opens Bot_9 as the bot tree rules expect.
            Assert.Equal(coins + 5, UniversalData.TotalMoney);
            Assert.True(manager.botComplate.activeSelf);
            Assert.Equal(chosen.GetName, manager.nameBot.text);
            Assert.Equal(ActionState.forward, UniversalData.GetBots.GetBotState(BotsID.Bot_10));
            Assert.Equal(ActionState.reback, UniversalData.GetBots.GetBotState(BotsID.Bot_9));
            Assert.Equal("Welcome", GameObject.FindObjectOfType<AchiveManager>().SpauneAchive.GetChild(0).GetComponent<AchiveItem>().Title.text);

            // The results stay for at least 19 s, and the menu is back within 3 s after that.
            Run(19);
            Assert.Equal("Game", StandIn.ActiveScene);
            Until(() => StandIn.ActiveScene == "Menu", 3);
        }
    
        [Fact]
        public void TheTabBoardShowsACardAPlayerSortedByPointsUntilTheNextSwipe()
        {
            Match(BotsID.Bot_10);
            // Points are set directly so the board order does not depend on play.
            Me.playerData.points = 5;
            Bot.playerData.points = 30;
            TAB tab = GameObject.FindObjectOfType<TAB>();
            // DpadDown opens the board; cards run from high to low points, and the player's card,
            // second here with 5 points, is the only one in its own colour.
            OVRInput.Tap(OVRInput.Button.DpadDown);
            StandIn.Frame();
            Assert.True(tab.Base.gameObject.activeSelf);
            CardPlayer[] cards = Enumerable.Range(0, tab.Base.childCount).Select(i => tab.Base.GetChild(i).GetComponent<CardPlayer>()).ToArray();
            Assert.Equal(new[] { "30", "5" }, cards.Select(c => c.points.text));
            Assert.Equal(cards[1].MyColor, cards[1].Base.color);
            Assert.NotEqual(cards[0].MyColor, cards[0].Base.color);
            // After 1.5 s the board has faded in fully; DpadUp then hides it within 1.5 s.
            Run(1.5f);
            Assert.Equal(1f, tab.BaseAl.alpha);

            OVRInput.Tap(OVRInput.Button.DpadUp);
            Run(1.5f);
            Assert.False(tab.Base.gameObject.activeSelf);
        }

        [Fact]
        public void AHitOnTheBotIsDividedByItsArmourAndAKillIsCounted()
        {
            Match(BotsID.Bot_1);
            // Damage to a bot is the weapon damage divided by the bot's kDamage in integer
            // division, for example 30 / 2 = 15, and the thrower gains the same number of points.
            int armour = Bots.Collection(BotsID.Bot_1).kDamage, damage = WeaponsAsset.Collection[1].Damage / armour;
            BulletControll bullet = Bullet(1, Me.ID, Vector3.up * 50);
            Bot.hud.Damage(bullet, 1f);
            Assert.Equal(100 - damage, Bot.playerData.hp);
            Assert.Equal(damage, Me.playerData.points);
            Assert.Equal(0.5f, Bot.gun.Speed);

            // With 1 hp left the next hit kills: hp resets to 100 and points grow by the full
            // damage plus 10 for the kill, 15 + 15 + 10 = 40 in the example above, not by the 1 hp
            // that was left.
            Bot.playerData.hp = 1;
            Bot.hud.Damage(bullet, 1f);
            Assert.Equal(100, Bot.playerData.hp);
            Assert.Equal(1, Bot.playerData.deads);
            Assert.Equal(1, Me.playerData.kills);
            Assert.Equal(2 * damage + 10, Me.playerData.points);
            Assert.False(Bot.car.gameObject.activeSelf);
            // KillVal shows X1 only after one more frame.
            StandIn.Frame();
            Assert.Equal("X1", ((PlayerEffects)Me.effect).KillVal.text);
        }

        [Fact]
        public void AHitOnThePlayerIsWholeAndDeathStopsFurtherHits()
        {
            Match(BotsID.Bot_1);
            int damage = WeaponsAsset.Collection[2].Damage;
            Vector3 inside = Me.hud.transform.position;
            // A bullet from the player's own throw at the player's own position does no damage.
            Bullet(2, Me.ID, inside);
            Run(0.1f);
            Assert.Equal(100, Me.playerData.hp);

            // The bot's bullet hits the player at full weapon damage, with no armour division, and
            // adds that damage to the bot's points.
            Bullet(2, Bot.ID, inside);
            Run(0.1f);
            Assert.Equal(100 - damage, Me.playerData.hp);
            Assert.Equal(damage, Bot.playerData.points);

            Me.playerData.hp = 1;
            Bullet(2, Bot.ID, inside);
            Run(0.1f);
            Assert.Equal(100, Me.playerData.hp);
            Assert.Equal(1, Me.playerData.deads);
            Assert.Equal(1, Bot.playerData.kills);
            Assert.Equal(2 * damage + 10, Bot.playerData.points);
            // While the player is dead, a further hit leaves hp at 100.
            Assert.False(Me.Active);
            Bullet(2, Bot.ID, inside);
            Run(0.1f);
            Assert.Equal(100, Me.playerData.hp);
        }

        [Fact]
        public void ASplashHurtsPlayersNearTheCrashButNeverTheThrower()
        {
            Match(BotsID.Bot_1);
            // Speed 0 keeps the bot in place so the offsets below stay relative to its car.
            Bot.Speed = 0;
            Vector3 nearBot = Bot.car.position + new Vector3(0.9f, 0.05f, 0), nearMe = Me.car.position + new Vector3(0.9f, 0.05f, 0);
            // A splash 0.9 right of the player's own car hurts neither the thrower nor the distant
            // bot.
            Bullet(3, Me.ID, nearMe);
            Run(0.1f);
            Assert.Equal(100, Me.playerData.hp);
            Assert.Equal(100, Bot.playerData.hp);

            // At 0.9 from the bot's car it loses between 1 and half the weapon damage; at 3 units
            // away hp does not change, so the splash edge lies between those distances.
            Bullet(3, Me.ID, nearBot);
            Run(0.1f);
            int hp = Bot.playerData.hp;
            Assert.InRange(hp, 100 - WeaponsAsset.Collection[3].Damage / 2, 99);
            Bullet(3, Me.ID, Bot.car.position + new Vector3(3, 0.05f, 0));
            Run(0.1f);
            Assert.Equal(hp, Bot.playerData.hp);
        }
    }
}
