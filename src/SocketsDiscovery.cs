/*
 * Runs two phases over shared fields: a listening socket bound to the port exists only while
 * searching, and a broadcasting socket only once this device hosts. Both sockets and both
 * coroutines are kept in fields so StopLocalGame can end whichever phase is running.
 * StartLocalGame calls it first, so a restart never tries to bind the port while the old listener
 * still holds it.
 */
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// LAN discovery over UDP. StartLocalGame listens on the port for a host's announcement for
/// SearchTime seconds: hearing one, it joins that host as a UNet client; hearing none, it starts a
/// UNet host and announces it every announceInterval seconds until stopped.
/// </summary>
public class SocketsDiscovery : MonoBehaviour
{
    [Tooltip("Seconds of listening before this device hosts the game")]
    public int SearchTime = 5;

    [SerializeField] NetworkManager manager;
    [SerializeField] int port = 47777;
    [Tooltip("Where the host announces itself: the LAN's broadcast address")]
    [SerializeField] string announceAddress = "255.255.255.255";
    [SerializeField] float announceInterval = 1f;

    const string Announcement = "SocketsDiscovery host";

    UdpClient listener;
    UdpClient broadcaster;
    Coroutine searchRoutine;
    Coroutine announceRoutine;

    public void StartLocalGame()
    {
        StopLocalGame();
        listener = new UdpClient(port);
        searchRoutine = StartCoroutine(Search());
    }

    IEnumerator Search()
    {
        float end = Time.time + SearchTime;
        // With SearchTime 5 and a start at Time.time 10, polling runs once per frame until 15, and
        // then this device hosts.
        while (Time.time < end)
        {
            IPEndPoint host = HeardHost();
            if (host != null)
            {
                StopListening();
                manager.networkAddress = host.Address.ToString();
                manager.StartClient();
                yield break;
            }
            yield return null;
        }
        // The listener is closed before hosting, so the port is free and this device cannot hear
        // its own announcements.
        StopListening();
        manager.StartHost();
        // The broadcaster binds to any free local port; EnableBroadcast is needed to send to the
        // broadcast address.
        broadcaster = new UdpClient();
        broadcaster.EnableBroadcast = true;
        announceRoutine = StartCoroutine(Announce());
    }

    IPEndPoint HeardHost()
    {
        // Available counts the bytes waiting, so the loop never blocks the frame; it drains the
        // queued datagrams and drops any that are not exactly the announcement.
        while (listener.Available > 0)
        {
            IPEndPoint from = null;
            byte[] data = listener.Receive(ref from);
            if (Encoding.ASCII.GetString(data) == Announcement)
                return from;
        }
        return null;
    }

    IEnumerator Announce()
    {
        byte[] data = Encoding.ASCII.GetBytes(Announcement);
        WaitForSeconds wait = new WaitForSeconds(announceInterval);
        while (true)
        {
            broadcaster.Send(data, data.Length, announceAddress, port);
            yield return wait;
        }
    }

    public void StopListening()
    {
        if (listener != null)
        {
            listener.Close();
            listener = null;
        }
    }

    public void StopBroadcasting()
    {
        if (announceRoutine != null) StopCoroutine(announceRoutine);
        announceRoutine = null;
        if (broadcaster != null)
        {
            broadcaster.Close();
            broadcaster = null;
        }
    }

    public void StopLocalGame()
    {
        if (searchRoutine != null) StopCoroutine(searchRoutine);
        searchRoutine = null;
        StopListening();
        StopBroadcasting();
    }

    void OnDestroy()
    {
        StopLocalGame();
    }
}
