/*
 * Exercises the profile rules held in UniversalData: the bot unlock tree, weapon purchases, money
 * packs, place rewards and the saved profile record. Each test starts from the data loaded in the
 * constructor, with a balance of 5 coins. It changes that data through UniversalData, then calls
 * Restart, often followed by Inicializate, to check what survives in PlayerPrefs. In these tests a
 * bot state of none marks a locked bot, reback an open one and forward a beaten one.
 */
using System.IO;
using System.Linq;
using UnionUltils;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The bot tree, the coin rules and the cloud record, on the game's own data classes.</summary>
    public class DataTests : World
    {
        /// <summary>
        /// xUnit builds a new instance for each fact, so the settings are loaded again before every
        /// test.
        /// </summary>
        public DataTests() { Example.Assets.Settings.Inicializate(); }

        /// <summary>
        /// Reads the state from the tree object that UniversalData currently holds, not from the
        /// stored string.
        /// </summary>
        static ActionState State(BotsID id) { return UniversalData.GetBots.GetBotState(id); }

        [Fact]
        public void BotTreeOpensLeavesAndKeepsItsStateInPlayerPrefs()
        {
            // At the start Bot_1 to Bot_8 and Bot_10 accept a win, while Bot_0 and Bot_9 stay
            // locked until the bots below them are beaten.
            Assert.Equal(ActionState.none, State(BotsID.Bot_0));
            Assert.Equal(ActionState.none, State(BotsID.Bot_9));
            Assert.Equal(ActionState.reback, State(BotsID.Bot_1));
            Assert.Equal(ActionState.reback, State(BotsID.Bot_10));

            // The string read right after the win is the whole tree with Bot_1 beaten.
            Assert.True(UniversalData.BotComplate(BotsID.Bot_1));
            string stored = PlayerPrefs.GetString("BotsTree");
            Restart();
            // Settings are loaded again after the restart so the tree is rebuilt from that stored
            // string; ToString must give it back exactly, and the count of 11 covers Bot_0 to
            // Bot_10.
            Example.Assets.Settings.Inicializate();
            Assert.Equal(stored, UniversalData.GetBots.ToString());
            Assert.Equal(ActionState.forward, State(BotsID.Bot_1));
            Assert.Equal(11, UniversalData.GetBots.BotHashTable.Count);
        }

        [Fact]
        public void BeatingAnOpenBotAtAnyDepthOpensItsParentOnceAllChildrenAreBeaten()
        {
            // Beating Bot_10 is enough to open Bot_9, while Bot_0 stays locked.
            Assert.True(UniversalData.BotComplate(BotsID.Bot_10));
            Assert.Equal(ActionState.forward, State(BotsID.Bot_10));
            Assert.Equal(ActionState.reback, State(BotsID.Bot_9));
            Assert.Equal(ActionState.none, State(BotsID.Bot_0));

            // After these eight wins Bot_0 is still locked, because Bot_9 has not been beaten yet.
            for (int i = 1; i <= 8; i++) Assert.True(UniversalData.BotComplate((BotsID)i));
            Assert.Equal(ActionState.none, State(BotsID.Bot_0));
            Assert.True(UniversalData.BotComplate(BotsID.Bot_9));
            Assert.Equal(ActionState.reback, State(BotsID.Bot_0));
            Assert.True(UniversalData.BotComplate(BotsID.Bot_0));
        }

        [Fact]
        public void LockedOrBeatenBotsAreNoWin()
        {
            // A locked bot returns false and its state stays none; a second win over a beaten bot
            // also returns false, and Bot_0, still locked here, refuses too.
            Assert.False(UniversalData.BotComplate(BotsID.Bot_9));
            Assert.Equal(ActionState.none, State(BotsID.Bot_9));
            Assert.True(UniversalData.BotComplate(BotsID.Bot_3));
            Assert.False(UniversalData.BotComplate(BotsID.Bot_3));
            Assert.False(UniversalData.BotComplate(BotsID.Bot_0));
        }

        [Fact]
        public void BuyingTakesThePriceOnlyWhenTheBalanceCoversItAndTheWeaponStaysOwned()
        {
            // Worked trace: 5 coins cannot buy weapon 2, and after adding 60 the balance of 65
            // drops to 35, so its price is 30; a refused buy takes nothing.
            Assert.Equal(5, UniversalData.TotalMoney);
            Assert.False(UniversalData.BuyWeapon(2));
            Assert.False(UniversalData.HaveWeapon(2));
            Assert.Equal(5, UniversalData.TotalMoney);

            UniversalData.AddMoney(60);
            Assert.True(UniversalData.BuyWeapon(2));
            Assert.Equal(35, UniversalData.TotalMoney);
            // The restart shows that ownership and the balance were saved without another
            // Inicializate call.
            Restart();
            Assert.True(UniversalData.HaveWeapon(2));
            Assert.False(UniversalData.HaveWeapon(3));
            Assert.Equal(35, UniversalData.TotalMoney);
        }

        [Fact]
        public void MoneyPacksAreRefusedWhenShort()
        {
            Assert.Equal(5, UniversalData.TotalMoney);
            UniversalData.AddMoney(70);
            // 5 + 70 gives exactly 75, so a pack costing the whole balance goes through and leaves
            // 0; the next pack of 1 is refused and the balance stays 0.
            Assert.True(UniversalData.MoneyPackBuy(75));
            Assert.Equal(0, UniversalData.TotalMoney);
            Assert.False(UniversalData.MoneyPackBuy(1));
            Assert.Equal(0, UniversalData.TotalMoney);
        }

        [Fact]
        public void PlacesArePaidSevenFiveThreeOneAmongFour()
        {
            // The first argument is the number of players and the second the zero-based place;
            // first of two earns 5 and first of seven earns 1, so the reward depends on both.
            Assert.Equal(new[] { 7, 5, 3, 1 }, new[] { 0, 1, 2, 3 }.Select(p => UniversalData.CalculateMyMoney(4, p)));
            Assert.Equal(5, UniversalData.CalculateMyMoney(2, 0));
            Assert.Equal(1, UniversalData.CalculateMyMoney(7, 0));
        }

        [Fact]
        public void TheCloudRecordRestoresMoneyWeaponsHandsAndBots()
        {
            Assert.Equal(5, UniversalData.TotalMoney);
            // 5 + 95 = 100 and weapon 3 costs 60, which is where the 40 restored below comes from.
            UniversalData.AddMoney(95);
            UniversalData.BuyWeapon(3);
            UniversalData.RightWeapon = (WeaponType)3;
            UniversalData.BotComplate(BotsID.Bot_10);
            byte[] record = UniversalData.GetData().ToByte<ProfileSaveData>();

            // Deleting the PlayerPrefs file makes the device look new, so weapon 3 is no longer
            // owned before the record is applied.
            File.Delete(StandIn.PlayerPrefsPath);
            Restart();
            Example.Assets.Settings.Inicializate();
            Assert.False(UniversalData.HaveWeapon(3));

            UniversalData.SetData(record.ToCustom<ProfileSaveData>(0));
            Assert.Equal(40, UniversalData.TotalMoney);
            Assert.True(UniversalData.HaveWeapon(3));
            Assert.Equal((WeaponType)3, UniversalData.RightWeapon);
            Assert.Equal(WeaponType.Pistol, UniversalData.LeftWeapon);
            Restart();
            Example.Assets.Settings.Inicializate();
            // After another restart both the tree inside the saved data and the live tree show
            // Bot_10 beaten and Bot_9 open, so the restored bots survived the restart.
            Assert.Equal(ActionState.reback, BooleanTree.ToData(UniversalData.GetData().botsComplate).GetBotState(BotsID.Bot_9));
            Assert.Equal(ActionState.forward, State(BotsID.Bot_10));
            Assert.Equal(ActionState.reback, State(BotsID.Bot_9));
        }
    }
}
