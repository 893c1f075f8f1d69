/*
 * Drives the LAN path of the online menu. Pressing the LAN button makes SocketsDiscovery search
 * for a host; when none answers within SearchTime, the menu hosts through UnityMatchMakerManager
 * and announces the host over UDP. The first test listens on the same port with a plain UdpClient
 * and joins with a second discovery object built in the same process. It then cancels and checks
 * that announcing stops. The second test checks that stopping and hosting again leaves one host
 * player and one game-found report.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

namespace Tests
{
    /// <summary>LAN play through SocketsDiscovery and the UNet stand-in, announced on 127.0.0.1.</summary>
    public class LanTests : World
    {
        /// <summary>
        /// Binding to port 0 lets the OS pick an unused UDP port; the probe is closed at once so
        /// discovery can bind that port itself.
        /// </summary>
        static int FreePort()
        {
            var probe = new UdpClient(0);
            int port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            probe.Close();
            return port;
        }

        [Fact]
        public void WithNoHostTheSearcherHostsAnnouncesIsJoinedAndCancels()
        {
            Menu_Manager menu = Menu();
            int port = FreePort();
            SocketsDiscovery discovery = GameObject.FindObjectOfType<SocketsDiscovery>();
            Example.Assets.Set(discovery, "port", port);
            Open(menu, "Online");
            var search = GameObject.FindObjectOfType<MultiplayerGameSearchingVisual>();
            var unet = GameObject.FindObjectOfType<UnityMatchMakerManager>();

            // While searching, the cancel button and the searching label show and the Net and Back
            // buttons are locked.
            Press(search.LanButton);
            Assert.True(search.CancelLAN.gameObject.activeSelf);
            Assert.True(search.lookingServer.gameObject.activeSelf);
            Assert.True(search.NetButton.Locked && search.BackButton.Locked);
            // Half a second before SearchTime nothing is hosted yet; two seconds later the search
            // has timed out and the menu hosts, with the host itself as the only player.
            Run(discovery.SearchTime - 0.5f);
            Assert.False(unet.isNetworkActive);
            Run(2);
            Assert.True(search.waitingClient.gameObject.activeSelf);
            Assert.False(search.lookingServer.gameObject.activeSelf);
            Assert.Equal("0:06", search.timerVisualLocal.text);
            Assert.Equal(1, unet.numPlayers);
            UnityListener host = GameObject.FindObjectOfType<UnityListener>();
            Assert.True(host.isLocalPlayer && host.isServer);

            using (var listener = new UdpClient(port))
            {
                // The announcement is plain ASCII text and its sender is the loopback address.
                UntilReal(() => listener.Available > 0);
                IPEndPoint from = null;
                Assert.Equal("SocketsDiscovery host", Encoding.ASCII.GetString(listener.Receive(ref from)));
                Assert.Equal(IPAddress.Loopback, from.Address);
            }

            SocketsDiscovery second = null;
            NetworkManager client = null;
            StandIn.Build(() =>
            {
                var go = new GameObject("SecondDevice");
                client = go.AddComponent<NetworkManager>();
                second = go.AddComponent<SocketsDiscovery>();
                Example.Assets.Set(second, "manager", client);
                Example.Assets.Set(second, "port", port);
                Example.Assets.Set(second, "announceAddress", "127.0.0.1");
            });
            second.StartLocalGame();
            UntilReal(() => client.isNetworkActive);
            Assert.Equal("127.0.0.1", client.networkAddress);
            Assert.Equal(0, client.numPlayers);

            // Calling StartLocalMatch while hosting cancels: the network stops, the host's
            // UnityListener is gone after one frame, the buttons unlock and the LAN button shows
            // again.
            search.StartLocalMatch();
            StandIn.Frame();
            Assert.False(unet.isNetworkActive);
            Assert.Null(GameObject.FindObjectOfType<UnityListener>());
            Assert.False(search.NetButton.Locked || search.BackButton.Locked);
            Assert.True(search.LanButton.gameObject.activeSelf);
            Assert.False(search.CancelLAN.gameObject.activeSelf);
            // For 120 frames, with a short sleep each, no datagram arrives on the port, which
            // shows the announcement stopped together with the host.
            using (var listener = new UdpClient(port))
            {
                for (int i = 0; i < 120; i++)
                {
                    StandIn.Frame();
                    System.Threading.Thread.Sleep(1);
                }
                Assert.Equal(0, listener.Available);
            }
        }

        [Fact]
        public void AHostThatStopsAndHostsAgainReportsTheSecondPlayerOnce()
        {
            Menu_Manager menu = Menu();
            SocketsDiscovery discovery = GameObject.FindObjectOfType<SocketsDiscovery>();
            Example.Assets.Set(discovery, "port", FreePort());
            Open(menu, "Online");
            var search = GameObject.FindObjectOfType<MultiplayerGameSearchingVisual>();
            var unet = GameObject.FindObjectOfType<UnityMatchMakerManager>();
            Press(search.LanButton);
            // The first wait times out and hosts; the two StartLocalMatch calls cancel and then
            // search again, and the second wait hosts again with just one player.
            Run(discovery.SearchTime + 1.5f);
            search.StartLocalMatch();
            search.StartLocalMatch();
            Run(discovery.SearchTime + 1.5f);
            Assert.Equal(1, unet.numPlayers);

            int found = 0;
            // found must end at 1 after one added player, even though hosting was started twice.
            unet.onGameFound += n => found++;
            unet.OnServerAddPlayer(new NetworkConnection(), 0);
            Run(1);
            Assert.Equal(1, found);
        }
    }
}
