/*
 * Plays both sides of an online match. The game runs a search from the menu and PlatformStandIn
 * reports a matched room. The test then acts as the remote player, feeding raw packets in through
 * Receive and reading what the game sent through Sent. Message and Player build packets in the
 * layout Sent decodes: a tag byte, a two-byte sender, a four-byte action and the payload from
 * offset 7. Client puts the game into a match the rival owns, so the game is the client, and tests
 * where the logged-in user owns the room check the server side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Oculus.Platform;
using Oculus.Platform.Models;
using UnionUltils;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Online search and the online match, the remote side played by the test.</summary>
    public class OnlineTests : World
    {
        /// <summary>
        /// Rival is the matched platform user whose ID the packets arrive from. RivalId is the
        /// separate game-level sender number written inside those packets.
        /// </summary>
        static readonly User Rival = new User { ID = 2002, OculusID = "Rival" };
        const ushort RivalId = 4242;

        /// <summary>The licence check refuses, so the listener is given the user's name as a passed
        /// check would: by asking the platform for the logged-in user.</summary>
        static void NameFromPassedCheck()
        {
            var listener = GameObject.FindObjectOfType<OculusPlatformListener>();
            // The callback is bound by name to the listener instance, and the logged-in-user
            // request completes on the following frame.
            var callback = (Message<User>.Callback)Delegate.CreateDelegate(typeof(Message<User>.Callback), listener, "GetLoggedInUserCallback");
            Users.GetLoggedInUser().OnComplete(callback);
            StandIn.Frame();
        }

        static MultiplayerGameSearchingVisual Search()
        {
            Menu_Manager menu = Menu();
            NameFromPassedCheck();
            Open(menu, "Online");
            return GameObject.FindObjectOfType<MultiplayerGameSearchingVisual>();
        }

        static void Matched(User owner)
        {
            // Room 77 holds both users, and the owner argument decides which side serves. The
            // scene switch is awaited for up to 3, and one extra frame lets the game scene start.
            PlatformStandIn.FindMatch(new Room { ID = 77, OwnerOptional = owner, UsersOptional = { Rival, PlatformStandIn.LoggedInUser } });
            Until(() => StandIn.ActiveScene == "Game", 3);
            StandIn.Frame();
        }

        [Fact]
        public void TheSearchCountsCancelsAndJoinsAFoundMatchOnline()
        {
            MultiplayerGameSearchingVisual search = Search();
            // Pressing Net starts the search: Cancel replaces Net, and Back and LAN are locked.
            Press(search.NetButton);
            Assert.True(search.CancelNet.gameObject.activeSelf);
            Assert.False(search.NetButton.gameObject.activeSelf);
            Assert.True(search.BackButton.Locked && search.LanButton.Locked);
            // The timer shows whole seconds only, so 12.5 s reads 0:12.
            Run(12.5f);
            Assert.Equal("0:12 waiting for an opponent", search.timerVisualNet.text);

            // During a search, StartMultiplayerMatch cancels it, restoring the buttons and
            // freezing the timer text.
            search.StartMultiplayerMatch();
            Assert.True(search.NetButton.gameObject.activeSelf);
            Assert.False(search.BackButton.Locked || search.LanButton.Locked);
            string stopped = search.timerVisualNet.text;
            Run(3);
            Assert.Equal(stopped, search.timerVisualNet.text);

            // Start, cancel after 0.5 s, then start again: the last 2.2 s read 0:02, so a
            // restarted search counts from zero.
            search.StartMultiplayerMatch();
            Run(0.5f);
            search.StartMultiplayerMatch();
            search.StartMultiplayerMatch();
            Run(2.2f);
            Assert.Equal("0:02 waiting for an opponent", search.timerVisualNet.text);
            // The rival owns the room, so this side joins as an online client, and the analytics
            // line records one matchmaking start.
            Matched(Rival);
            Assert.True(NetworkingUnion.IsOnline);
            Assert.False(NetworkingUnion.IsServer);
            Assert.Equal(NetworkMode.Online, UniversalData.networkMode);
            Assert.Contains("Analytics event: Start multiplayer game {Local game=0, Matchmaking=1, VicoVR=0}", Log.ToString());
        }

        [Fact]
        public void TheRoomsOwnerIsTheServer()
        {
            // When the logged-in user owns the room, the game becomes the server.
            Search().StartMultiplayerMatch();
            Matched(PlatformStandIn.LoggedInUser);
            Assert.True(NetworkingUnion.IsOnline);
            Assert.True(NetworkingUnion.IsServer);
        }

        [Fact]
        public void WithNobodyFoundABotIsPlayedAfterTwentySeconds()
        {
            Search().StartMultiplayerMatch();
            // At 19.5 s the menu is still shown. Within two more seconds a bot game starts in
            // OfflineSerch mode with two players.
            Run(19.5f);
            Assert.Equal("Menu", StandIn.ActiveScene);
            Until(() => StandIn.ActiveScene == "Game", 2);
            StandIn.Frame();
            Assert.Equal(NetworkMode.OfflineSerch, UniversalData.networkMode);
            Assert.False(NetworkingUnion.IsOnline);
            Assert.NotNull(UniversalData.CurrentBot);
            Assert.Equal(2, PlayerManager.GET_PLAYERS_LIST.Count);
            // The game scene's overlay keeps the search going: its cancel button is shown, and
            // after 2 more seconds its timer reads in the twenties.
            var overlay = GameObject.FindObjectOfType<VisualizationSeachOpponent>();
            Assert.True(overlay.CancelButtonNET.activeSelf);
            Run(2);
            Assert.StartsWith("0:2", overlay.timerNET.text);
        }

        /// <summary>
        /// Writes the tag, the sender as a ushort and the action as an int, then appends each part
        /// in order. Sent reads the sender at offset 1 and the action at offset 3, so the header
        /// takes 7 bytes.
        /// </summary>
        static byte[] Message(byte tag, ushort from, gameAction action, params byte[][] parts)
        {
            var bytes = new List<byte> { tag };
            bytes.AddRange(from.ToByte());
            bytes.AddRange(((int)action).ToByte());
            foreach (byte[] part in parts) bytes.AddRange(part);
            return bytes.ToArray();
        }

        static void Receive(byte[] message)
        {
            // The packet arrives from the rival's platform ID over the reliable channel, and one
            // frame lets the game read it.
            PlatformStandIn.ReceivePacket(Rival.ID, message, SendPolicy.Reliable);
            StandIn.Frame();
        }

        /// <summary>What the game sent since the last call, as (sender, action, payload).</summary>
        static List<Tuple<ushort, gameAction, byte[]>> Sent()
        {
            // Each packet is copied out whole and split into sender (offset 1), action (offset 3)
            // and payload (from offset 7).
            var list = PlatformStandIn.Sent.Select(p =>
            {
                var bytes = new byte[p.Size];
                p.ReadBytes(bytes);
                return Tuple.Create(bytes.ToUshort(1), (gameAction)bytes.ToInt(3), bytes.Skip(7).ToArray());
            }).ToList();
            // Clearing makes the next call report only the packets sent after this one.
            PlatformStandIn.Sent.Clear();
            return list;
        }

        static byte[] Player(int left, int right, int hp, int slot, string name)
        {
            // Seven four-byte ints come first, then the name. Left, right, hp and slot fill bytes
            // 0 to 15, three fixed values fill 16 to 27, and the name starts at 28, where the
            // tests read it back.
            return new[] { left, right, hp, slot, 3, 1, 2 }.SelectMany(v => v.ToByte()).Concat(name.ToByte()).ToArray();
        }

        static PlayerController Me { get { return PlayerManager.GetMainPlayer; } }

        static PlayerController Client()
        {
            Search().StartMultiplayerMatch();
            Matched(Rival);
            // After 1.1 s of Run the client has sent its ask for a slot, which the first test
            // picks out of Sent.
            Run(1.1f);
            return Me;
        }

        [Fact]
        public void TheClientTakesItsSlotAndThePlayersAreExchangedMovedAndHurt()
        {
            // The Cyrillic nickname must come back unchanged from byte 28 of the sent payload.
            PlatformStandIn.LoggedInUser = new User { ID = 1001, OculusID = "Игрок" };
            PlayerController me = Client();
            var ask = Sent().Single(m => m.Item2 == gameAction.ask);
            Assert.Equal(me.ID, ask.Item1);

            // The answer gives this player slot 1 and 150 s of round time. The player turns to the
            // slot-1 spawn rotation and its HUD moves to layer 11. One second later the clock
            // reads 2:29, which is 149 s.
            Receive(Message(1, RivalId, gameAction.answer, me.ID.ToByte(), 1.ToByte(), 150.ToByte()));
            Assert.Equal(1, me.myQ);
            Assert.Equal(Universal.SpauteRotation[1], me.transform.rotation);
            Assert.Equal(11, me.hud.gameObject.layer);
            Run(1);
            Assert.Equal("2:29", GameObject.FindObjectOfType<PlayerManager>().TimeOut.text);
            // Only the first 16 bytes are compared (left, right, hp and slot); the name is checked
            // on its own.
            byte[] mine = Sent().Single(m => m.Item2 == gameAction.inicialization).Item3;
            Assert.Equal(Player(0, 0, 100, 1, "Игрок").Take(16), mine.Take(16));
            Assert.Equal("Игрок", mine.ToString(28));

            // The rival's own init creates an enemy in slot 0 with its name and 80 hp, and the
            // game answers with exactly one init of its own.
            Receive(Message(1, RivalId, gameAction.inicialization, Player(2, 3, 80, 0, "Соперник")));
            var rival = (EnemyController)PlayerManager.GetPlayerFromID(RivalId);
            Assert.Equal("Соперник", rival.playerData.nickName);
            Assert.Equal(80, rival.playerData.hp);
            Assert.Equal(Universal.SpauteRotation[0], rival.transform.rotation);
            Assert.Single(Sent(), m => m.Item2 == gameAction.inicialization);

            // A control message carrying 1.5 and two vectors moves the rival's car to about x =
            // 1.5 after one second.
            Receive(Message(1, RivalId, gameAction.playerControl, 1.5f.ToByte(), new Vector3(10, 0, 0).ToByte(), new Vector3(0, 20, 0).ToByte()));
            Run(1);
            Assert.InRange(rival.car.localPosition.x, 1.45f, 1.55f);

            Receive(Message(1, RivalId, gameAction.gunControl, (-2).ToByte()));
            Vector3 target = me.hud.transform.position, from = target + new Vector3(0, 0, -2);
            // The second gun message fires from 2 units behind the HUD along +z toward it. The hit
            // takes weapon 3's Damage from this player and adds it to the rival's points. It is
            // reported back in a damager packet with the damage at offset 1 and the shooter's id
            // at offset 9.
            Receive(Message(1, RivalId, gameAction.gunControl, 2.ToByte(), from.ToByte(), new Vector3(0, 0, 8).ToByte()));
            Until(() => me.playerData.hp < 100, 1);
            int hurt = WeaponsAsset.Collection[3].Damage;
            Assert.Equal(100 - hurt, me.playerData.hp);
            Assert.Equal(3 + hurt, rival.playerData.points);
            byte[] damage = Sent().Single(m => m.Item2 == gameAction.damager).Item3;
            Assert.Equal(hurt, damage.ToInt(1));
            Assert.Equal(RivalId, damage.ToUshort(9));

            // A damager message naming this player kills the rival: the rival's deaths and this
            // player's kills rise, the rival's car hides and its gun Speed drops to 0.5.
            Receive(Message(1, RivalId, gameAction.damager, false.ToByte(), 20.ToByte(), 100.ToByte(), me.ID.ToByte(), 1.ToByte()));
            Assert.Equal(3, rival.playerData.deads);
            Assert.Equal(1, me.playerData.kills);
            Assert.Equal(30, me.playerData.points);
            Assert.False(rival.car.gameObject.activeSelf);
            Assert.Equal(0.5f, rival.gun.Speed);
        }

        [Fact]
        public void ASilentPlayerIsRemovedAndTheRoundEnds()
        {
            Client();
            Receive(Message(1, RivalId, gameAction.inicialization, Player(2, 3, 100, 0, "Rival")));
            var rival = (EnemyController)PlayerManager.GetPlayerFromID(RivalId);
            // Six silent seconds show the rival's waiting marker, and any control message hides it
            // again. Another 10.5 silent seconds destroy the rival, so Unity's == null holds, and
            // end the round on the results panel.
            Run(6);
            Assert.True(((EnemyEffects)rival.effect).waiter.activeSelf);
            Receive(Message(1, RivalId, gameAction.playerControl, 0f.ToByte(), Vector3.zero.ToByte(), Vector3.zero.ToByte()));
            Run(0.1f);
            Assert.False(((EnemyEffects)rival.effect).waiter.activeSelf);
            Run(10.5f);
            Assert.True(rival == null);
            Assert.Equal(Menu_Manager.instance.results, Menu_Manager.instance.current);
            Assert.Equal("Game over", GameObject.FindObjectOfType<PlayerManager>().infoLable.text);
        }

        [Fact]
        public void MalformedMessagesAreIgnored()
        {
            PlayerController me = Client();
            // Each packet differs from an accepted one: tag 7, a 4-byte packet, slot 9, an answer
            // without the time, slot 7, a right value of 99, and an init holding one int. None of
            // them adds a player or moves this player's slot.
            Receive(Message(7, RivalId, gameAction.inicialization, Player(2, 3, 100, 0, "Rival")));
            Receive(new byte[] { 1, 1, 2, 3 });
            Receive(Message(1, RivalId, gameAction.answer, me.ID.ToByte(), 9.ToByte(), 150.ToByte()));
            Receive(Message(1, RivalId, gameAction.answer, me.ID.ToByte(), 1.ToByte()));
            Receive(Message(1, RivalId, gameAction.inicialization, Player(2, 3, 100, 7, "Rival")));
            Receive(Message(1, RivalId, gameAction.inicialization, Player(2, 99, 100, 0, "Rival")));
            Receive(Message(1, RivalId, gameAction.inicialization, 1.ToByte()));
            Assert.Single(PlayerManager.GET_PLAYERS_LIST);
            Assert.Equal(0, me.myQ);
        }

        [Fact]
        public void TheServerAnswersAnAskWithAFreeSlotAndItsTime()
        {
            Search().StartMultiplayerMatch();
            Matched(PlatformStandIn.LoggedInUser);
            // Drains the start-up packets, so the next Sent sees only the answer.
            Sent();
            Receive(Message(1, RivalId, gameAction.ask));
            byte[] answer = Sent().Single(m => m.Item2 == gameAction.answer).Item3;
            // The answer payload holds the asker's id at 0, the slot at 2 and the remaining time
            // at 6, which is 178 to 180 right after the match starts.
            Assert.Equal(RivalId, answer.ToUshort(0));
            Assert.Equal(1, answer.ToInt(2));
            Assert.InRange(answer.ToInt(6), 178, 180);
            // RivalId + 1 is the constant 4243, so it converts implicitly to the ushort parameter.
            // A second asker gets the next slot, 2.
            Receive(Message(1, RivalId + 1, gameAction.ask));
            Assert.Equal(2, Sent().Single(m => m.Item2 == gameAction.answer).Item3.ToInt(2));
        }

        [Fact]
        public void APeerThatClosesLeavesNoPlayerCounted()
        {
            Client();
            // Closing the rival's peer connection takes the game offline with no players counted.
            PlatformStandIn.ChangePeerState(Rival.ID, PeerConnectionState.Closed);
            StandIn.Frame();
            Assert.False(NetworkingUnion.IsOnline);
            Assert.Equal(0, NetworkingUnion.Instance.PlayersCount);
        }

        [Fact]
        public void LeavingAnOnlineGameReturnsToTheMenu()
        {
            Client();
            // The back call reports that it left, goes offline at once and loads the menu within
            // two.
            Assert.True(Menu_Manager.BACK_FROM_HISTORY());
            Assert.False(NetworkingUnion.IsOnline);
            Until(() => StandIn.ActiveScene == "Menu", 2);
        }
    }
}
