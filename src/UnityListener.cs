/*
 * Relays byte arrays between networked players through the local player's UnityListener, using
 * channel 0 for reliable and channel 1 for unreliable sends. SendData finds and caches the local
 * player's instance, and Send then either broadcasts an RPC from the server or sends a Command
 * that the server rebroadcasts while raising onDataRecieved itself. Clients raise the event only
 * for RPCs whose callerID differs from their own netId, so a sender does not receive its own data
 * back. userId is always an empty string.
 */
using UnityEngine;
using UnityEngine.Networking;

public class UnityListener : NetworkBehaviour
{
	/// <summary>
	/// Подсписка на получение данных
	/// </summary>
	public delegate void MessageRecieved(bool isRel, string userId, byte[] data);
	/// <summary>
	/// Событие получения сообщений от других пользователей
	/// </summary>
	static public event MessageRecieved onDataRecieved;
	/// <summary>
	/// Unity's overloaded null check treats a destroyed listener as null, so a new search runs
	/// after the cached one is destroyed.
	/// </summary>
	static UnityListener CurrentUL;

	/// <summary>
	/// Отправить данные
	/// </summary>
	/// <param name="isRel">Блокирующая отправка данных</param>
	/// <param name="data">Данные</param>
	static public void SendData(bool isRel, byte[] data)
	{
		if (SearchListener())
		{
			CurrentUL.Send(isRel, data);
		}
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	static bool SearchListener()
	{
		if (CurrentUL != null)
			return true;

		// Scans every UnityListener for the one owned by the local player; if none exists yet,
		// false is returned and SendData drops the data.
		UnityListener[] listeners = FindObjectsOfType<UnityListener>();
		for (int i = 0; i < listeners.Length; i++)
		{
			if (listeners[i].isLocalPlayer)
			{
				CurrentUL = listeners[i];
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// callerID comes from CurrentUL rather than this object; SendData calls Send on CurrentUL, so
	/// the two are the same there.
	/// </summary>
	public void Send(bool isRel, byte[] data)
	{
		if (isServer)
		{
			if (isRel)
				RpcSendDataRel(data, CurrentUL.netId.Value);
			else
				RpcSendDataUnrel(data, CurrentUL.netId.Value);
		}
		else if (isRel)
			CmdSendDataRel(data, CurrentUL.netId.Value);
		else
			CmdSendDataUnrel(data, CurrentUL.netId.Value);
	}



	[Command(channel = 0)]
	void CmdSendDataRel(byte[] data, uint callerID)
	{
		if (data != null)
			RpcSendDataRel(data, callerID);
		if (onDataRecieved != null)
			onDataRecieved(true, string.Empty, data);
	}

	[Command(channel = 1)]
	void CmdSendDataUnrel(byte[] data, uint callerID)
	{
		if (data != null)
			RpcSendDataUnrel(data, callerID);
		if (onDataRecieved != null)
			onDataRecieved(false, string.Empty, data);
	}

	[ClientRpc(channel = 0)]
	void RpcSendDataRel(byte[] data, uint callerID)
	{
		// The server, host included, skips RPCs because it already raised the event in the Command
		// or sent the data itself.
		if (SearchListener() && !isServer)
			if (callerID != CurrentUL.netId.Value && onDataRecieved != null)
				onDataRecieved(true, string.Empty, data);
	}

	[ClientRpc(channel = 1)]
	void RpcSendDataUnrel(byte[] data, uint callerID)
	{
		if (SearchListener() && !isServer)
			if (callerID != CurrentUL.netId.Value && onDataRecieved != null)
				onDataRecieved(false, string.Empty, data);
	}
}
