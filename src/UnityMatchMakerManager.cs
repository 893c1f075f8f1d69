/*
 * Extends NetworkManager to raise events around a two-player match. On the server, the first added
 * player raises onUserConnected and starts EnqueueMatch, which raises onGameFound(1) once a second
 * player is present. serverAdded limits this to once per server session and is cleared when the
 * server or host starts or stops. Clients raise onUserConnected and onGameFound with the current
 * player count on connect, skipping onGameFound once serverAdded is set. Stopping the server also
 * stops any pending enqueue and raises onServerStop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.SceneManagement;

public class UnityMatchMakerManager : NetworkManager
{
	public event ClientAction onUserConnected;
	public event ClientAction onUserDisconnected;
	public event GameCreation onGameFound;
	public event OnPlayerRemovedHandle onPlayerDisconnect;
	public event OnServerStopHandle onServerStop;
	public event OnServerStartHandle onServerStart;
	/// <summary>
	/// One cached wait object is reused on every poll instead of allocating a new one each time.
	/// </summary>
	WaitForSeconds waitEnqune = new WaitForSeconds(0.5f);

	public delegate void ClientAction(string userID);
	public delegate void GameCreation(int userNumber);
	public delegate void OnPlayerRemovedHandle(NetworkInstanceId _netId);
	public delegate void OnServerStopHandle();
	public delegate void OnServerStartHandle();

	bool serverAdded = false;
	Coroutine enqueue;

	public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
	{
		// Only the first player added in a session starts the enqueue; later players go straight
		// to the base handling.
		if (!serverAdded)
		{
			if (onUserConnected != null)
				onUserConnected(numPlayers.ToString());
			enqueue = StartCoroutine(EnqueueMatch(1));
			serverAdded = true;
		}
		base.OnServerAddPlayer(conn, playerControllerId);
	}

	IEnumerator EnqueueMatch(int playerID)
	{
		yield return new WaitForSeconds(0.1f);
		// Polls every 0.5 s until two players are present, or until the server stops.
		while (numPlayers < 2)
		{
			yield return waitEnqune;
		}
		Debug.Log("onGameFound(1)");
		if(onGameFound!=null)
			onGameFound(playerID);
	}

	IEnumerator DestroyChanger(GameObject changer)
	{
		yield return new WaitForSeconds(15);
		NetworkServer.Destroy(changer);
	}

	public override void OnServerRemovePlayer(NetworkConnection conn, UnityEngine.Networking.PlayerController player)
	{
		// Any exception from looking up the NetworkIdentity or from the handlers is swallowed, so
		// the base removal still runs.
		if (onPlayerDisconnect != null)
		{
			try
			{
				onPlayerDisconnect(player.gameObject.GetComponent<NetworkIdentity>().netId);
			}
			catch
			{

			}
		}
		base.OnServerRemovePlayer(conn, player);
	}

	public override void OnServerDisconnect(NetworkConnection conn)
	{
		base.OnServerDisconnect(conn);
	}

	public override void OnClientConnect(NetworkConnection conn)
	{
		base.OnClientConnect(conn);
		// onGameFound is skipped once serverAdded has been set by OnServerAddPlayer in this same
		// manager.
		if (numPlayers < 3)
		{
			if (onUserConnected != null)
				onUserConnected(numPlayers.ToString());
			if (onGameFound != null)
				if (!serverAdded)
					onGameFound(numPlayers);
		}
	}

	public override void OnStopHost()
	{
		// Clearing the flag lets OnServerAddPlayer start a fresh enqueue in the next session.
		serverAdded = false;
		base.OnStopHost();
	}

	public override void OnClientDisconnect(NetworkConnection conn)
	{
		// A fixed string is passed instead of the ID of the disconnecting user.
		if (onUserDisconnected != null)
			onUserDisconnected("._.");
		base.OnClientDisconnect(conn);
	}

	public void OnMatchCreate(bool success, string extended, MatchInfo matchInfo)
	{
		base.OnMatchCreate(success, extended, matchInfo);
	}

	public override void OnStopServer()
	{
		serverAdded = false;
		// Stops this session's enqueue, so it cannot report the next session's match as well.
		if (enqueue != null) StopCoroutine(enqueue);
		if (onServerStop != null)
			onServerStop();
		base.OnStopServer();
	}

	public override void OnStartServer()
	{
		serverAdded = false;
		if (onServerStart != null)
			onServerStart();
		base.OnStartServer();
	}

	public override void OnClientSceneChanged(NetworkConnection conn)
	{
		base.OnClientSceneChanged(conn);
	}
}
