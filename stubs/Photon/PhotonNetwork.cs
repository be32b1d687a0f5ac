// Stand-in for Photon PUN classic: the game server in process (lobby and room list, create/join, players and the
// master client, RPC to the named [PunRPC] method, LoadLevel); its callbacks reach the PunBehaviours on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public enum PhotonTargets { All, Others, MasterClient }
public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting, InitializingApplication }
public enum DisconnectCause { ExceptionOnConnect, DisconnectByServerTimeout }
[AttributeUsage(AttributeTargets.Method)] public class PunRPC : Attribute { }
public class TypedLobby { public static readonly TypedLobby Default = new TypedLobby(); }
public class RoomOptions { public byte MaxPlayers; }

public class PhotonPlayer
{
	public string NickName { get; set; } = "";
	public int ID { get; internal set; }
	/// <summary>The [PunRPC] methods a remote client runs; null for the local one, whose RPCs run on its views.</summary>
	internal Action<string, object[]> mRemoteRpc;
}

public class RoomInfo
{
	internal readonly List<PhotonPlayer> mPlayers = new List<PhotonPlayer>();
	internal int mMaxPlayers, mNextId = 1;
	public string Name { get; internal set; }
	public bool IsOpen { get; set; } = true;
	public bool IsVisible { get; set; } = true;
	public int PlayerCount => mPlayers.Count;
}
public class Room : RoomInfo { }

public class PhotonView : MonoBehaviour
{
	/// <summary>Runs the [PunRPC] method of that name on this object's behaviours for the local client, and hands it to each remote client in the room.</summary>
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		Room room = PhotonNetwork.room;
		if (room == null) { Debug.LogError("RPC " + methodName + " not sent: not in a room"); return; }
		if (target != PhotonTargets.Others && (target != PhotonTargets.MasterClient || PhotonNetwork.isMasterClient)) Receive(methodName, parameters);
		foreach (PhotonPlayer p in PhotonNetwork.otherPlayers) if (target != PhotonTargets.MasterClient || room.mPlayers[0] == p) p.mRemoteRpc?.Invoke(methodName, parameters);
	}
	internal void Receive(string methodName, object[] parameters)
	{
		foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
			if (b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(m => m.Name == methodName && m.IsDefined(typeof(PunRPC), true)))
				Engine.Call(b, methodName, parameters);
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView => GetComponent<PhotonView>();
	}
	/// <summary>The callbacks are sent by name to every active behaviour, so these bodies only stand for the defaults.</summary>
	public class PunBehaviour : MonoBehaviour
	{
		public virtual void OnJoinedLobby() { }
		public virtual void OnReceivedRoomListUpdate() { }
		public virtual void OnFailedToConnectToPhoton(DisconnectCause cause) { }
		public virtual void OnCreatedRoom() { }
		public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }
		public virtual void OnJoinedRoom() { }
		public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
		public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
	}
}

public static class PhotonNetwork
{
	static List<Room> sRooms = new List<Room>();
	static PhotonPlayer sPlayer = new PhotonPlayer();
	static bool sInLobby;
	public static ConnectionState connectionState { get; private set; }
	public static Room room { get; private set; }
	public static PhotonPlayer player => sPlayer;
	public static int sendRate { get; set; } = 20;
	public static int sendRateOnSerialize { get; set; } = 10;
	public static float BackgroundTimeout { get; set; }
	public static string playerName { get => sPlayer.NickName; set => sPlayer.NickName = value; }
	public static double time => Time.realtimeSinceStartup;
	public static bool isMasterClient => room != null && room.mPlayers[0] == sPlayer;
	public static PhotonPlayer[] otherPlayers => room == null ? new PhotonPlayer[0] : room.mPlayers.Where(p => p != sPlayer).ToArray();
	public static RoomInfo[] GetRoomList() => sInLobby ? sRooms.Cast<RoomInfo>().ToArray() : new RoomInfo[0];

	/// <summary>Connects and joins the default lobby: OnJoinedLobby, then the room list.</summary>
	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (connectionState != ConnectionState.Disconnected) return false;
		connectionState = ConnectionState.Connecting;
		Later(() =>
		{
			if (connectionState != ConnectionState.Connecting) return;
			connectionState = ConnectionState.Connected; sInLobby = true;
			Send("OnJoinedLobby"); Send("OnReceivedRoomListUpdate");
		});
		return true;
	}
	public static void Disconnect()
	{
		Leave(sPlayer);
		connectionState = ConnectionState.Disconnected; sInLobby = false;
	}
	public static bool CreateRoom(string roomName) => CreateRoom(roomName, new RoomOptions(), TypedLobby.Default);
	public static bool CreateRoom(string roomName, RoomOptions options, TypedLobby typedLobby)
	{
		if (!sInLobby || room != null) return false;
		Later(() =>
		{
			if (connectionState != ConnectionState.Connected) return;
			if (sRooms.Any(r => r.Name == roomName)) { Send("OnPhotonCreateRoomFailed", (object)new object[] { (short)32766, "A game with the specified id already exist." }); return; }
			Open(sPlayer, roomName, options.MaxPlayers);
			Send("OnCreatedRoom"); Send("OnJoinedRoom");
		});
		return true;
	}
	public static bool JoinRoom(string roomName)
	{
		if (!sInLobby || room != null) return false;
		Later(() =>
		{
			if (connectionState != ConnectionState.Connected) return;
			Room r = sRooms.FirstOrDefault(x => x.Name == roomName);
			if (r == null || !r.IsOpen || r.mMaxPlayers > 0 && r.PlayerCount >= r.mMaxPlayers) { Send("OnPhotonJoinRoomFailed", (object)new object[] { (short)32758, "Game does not exist" }); return; }
			Enter(sPlayer, r);
			Send("OnJoinedRoom");
		});
		return true;
	}
	public static void LoadLevel(string levelName) => Application.LoadLevel(levelName);

	// ---- the server's side ----
	internal static Room Open(PhotonPlayer p, string name, int maxPlayers)
	{
		var r = new Room { Name = name, mMaxPlayers = maxPlayers };
		sRooms.Add(r);
		Enter(p, r);
		return r;
	}
	internal static void Enter(PhotonPlayer p, Room r)
	{
		p.ID = r.mNextId++;
		r.mPlayers.Add(p);
		if (p == sPlayer) { room = r; sInLobby = false; }
		else if (r == room) Send("OnPhotonPlayerConnected", p);
		else if (sInLobby) Send("OnReceivedRoomListUpdate");
	}
	internal static void Leave(PhotonPlayer p)
	{
		Room r = sRooms.FirstOrDefault(x => x.mPlayers.Contains(p));
		if (r == null) return;
		r.mPlayers.Remove(p);
		if (r.PlayerCount == 0) sRooms.Remove(r);
		if (p == sPlayer) room = null;
	}
	internal static IEnumerable<Room> Rooms => sRooms;

	/// <summary>A callback to every active behaviour, on the next frame.</summary>
	static void Send(string callback, params object[] args) => Later(() => Engine.SendToAll(callback, args));
	/// <summary>Runs the server's answer on the next frame, as a network reply comes after the call returns.</summary>
	static void Later(Action a) => PhotonFrame.Next(a);
}

/// <summary>The clients on other devices: a test or host/ connects one and lets it join or open a room.</summary>
public static class PhotonServer
{
	/// <summary>A remote client named so; its RPCs go to onRpc (method name, parameters).</summary>
	public static PhotonPlayer Connect(string nickName, Action<string, object[]> onRpc) => new PhotonPlayer { NickName = nickName, mRemoteRpc = onRpc ?? ((m, a) => { }) };
	/// <summary>Joins the open, visible room with a free seat, or opens one of two seats in the lobby.</summary>
	public static void JoinRandomOrCreate(PhotonPlayer p)
	{
		Room r = PhotonNetwork.Rooms.FirstOrDefault(x => x.IsOpen && x.IsVisible && (x.mMaxPlayers == 0 || x.PlayerCount < x.mMaxPlayers));
		if (r != null) PhotonNetwork.Enter(p, r); else PhotonNetwork.Open(p, "HEAD_SOCCER" + PhotonNetwork.time, 2);
	}
	/// <summary>Joins the room of that name; false when there is none or it is closed or full.</summary>
	public static bool JoinRoom(PhotonPlayer p, string roomName)
	{
		Room r = PhotonNetwork.Rooms.FirstOrDefault(x => x.Name == roomName);
		if (r == null || !r.IsOpen || r.mMaxPlayers > 0 && r.PlayerCount >= r.mMaxPlayers) return false;
		PhotonNetwork.Enter(p, r);
		return true;
	}
	/// <summary>An RPC sent by the remote client: run on the local client's views when both are in one room.</summary>
	public static void Rpc(PhotonPlayer from, string methodName, params object[] parameters)
	{
		if (PhotonNetwork.room == null || !PhotonNetwork.room.mPlayers.Contains(from)) return;
		foreach (PhotonView v in UnityEngine.Object.FindObjectsOfType<PhotonView>()) v.Receive(methodName, parameters);
	}
	public static bool IsMaster(PhotonPlayer p) => PhotonNetwork.Rooms.Any(r => r.mPlayers.FirstOrDefault() == p);
	public static int PlayerCount(PhotonPlayer p) => PhotonNetwork.Rooms.FirstOrDefault(r => r.mPlayers.Contains(p))?.PlayerCount ?? 0;
}

/// <summary>Helper of the stand-in (no PUN counterpart): runs the server's answers on the next frame.</summary>
internal class PhotonFrame : MonoBehaviour
{
	static PhotonFrame sRunner;
	static List<Action> sNext = new List<Action>();
	internal static void Next(Action a)
	{
		if (sRunner == null) { var go = new GameObject("PhotonFrame"); DontDestroyOnLoad(go); sRunner = go.AddComponent<PhotonFrame>(); }
		sNext.Add(a);
	}
	void Update()
	{
		Action[] now = sNext.ToArray(); sNext.Clear();
		foreach (Action a in now) a();
	}
}
