// Stand-in for Photon PUN (classic API) and its ExitGames Hashtable: an in-process server with one room list.
// The program is the one local client; the host adds remote players and acts for them (RemotePlayer.RaiseEvent,
// SetCustomProperties) and hears what reaches them through OnRemoteEvent. Callbacks and events arrive on the next
// engine frame, as they would from the network.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

namespace ExitGames.Client.Photon
{
	[Serializable]
	public class Hashtable : Dictionary<object, object>
	{
		public Hashtable() { }
		protected Hashtable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
		public new object this[object key] { get { object v; return TryGetValue(key, out v) ? v : null; } set { base[key] = value; } }
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}

public delegate void EventCallback(byte eventCode, object content, int senderId);
public enum ReceiverGroup { Others, All, MasterClient }
public class RaiseEventOptions { public ReceiverGroup Receivers = ReceiverGroup.Others; }
public class TypedLobby { }
public class RoomOptions { public byte MaxPlayers; public Hashtable CustomRoomProperties = new Hashtable(); }
public struct PhotonMessageInfo { public PhotonPlayer sender; }

public class PhotonPlayer
{
	public readonly int ID;
	public string NickName;
	public readonly bool isLocal;
	public readonly Hashtable customProperties = new Hashtable();
	internal PhotonPlayer(int id, bool isLocal, string nickName) { ID = id; this.isLocal = isLocal; NickName = nickName; }
	public bool isMasterClient { get { return PhotonNetwork.room != null && PhotonNetwork.room.master == this; } }

	/// <summary>
	/// The values are only written into this player's own table: unlike PUN, nothing reaches other
	/// clients, no OnPhotonPlayerPropertiesChanged is sent, and a null value is stored rather than
	/// removing its key.
	/// </summary>
	public void SetCustomProperties(Hashtable props)
	{
		foreach (var p in props) customProperties[p.Key] = p.Value;
	}

	/// <summary>Host: this remote player raises an event to the local client (and to the other remote players).</summary>
	public void RaiseEvent(byte eventCode, object content, ReceiverGroup receivers = ReceiverGroup.All) { PhotonNetwork.Deliver(this, eventCode, content, receivers); }
	public override string ToString() { return "#" + ID + " " + NickName; }
}

public class Room
{
	public string name;
	public byte MaxPlayers;
	public Hashtable customProperties;
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	internal PhotonPlayer master;
}

public class PhotonStream
{
	readonly Queue<object> data;
	public readonly bool isWriting;
	public PhotonStream(bool write, object[] incoming = null) { isWriting = write; data = new Queue<object>(incoming ?? new object[0]); }
	public void SendNext(object obj) { data.Enqueue(obj); }
	public object ReceiveNext() { return data.Dequeue(); }
	public object[] ToArray() { return data.ToArray(); }
}

/// <summary>Observes one component.</summary>
public class PhotonView : UnityEngine.MonoBehaviour
{
	public UnityEngine.Component observed;

	/// <summary>Runs the observed component's OnPhotonSerializeView with the stream, as PUN does.</summary>
	public PhotonStream Serialize(PhotonStream stream)
	{
		UnityEngine.Engine.SendMessage(observed, "OnPhotonSerializeView", stream, new PhotonMessageInfo { sender = PhotonNetwork.player });
		return stream;
	}
}

public static class PhotonNetwork
{
	static readonly List<Room> rooms = new List<Room>();
	static int nextId = 1;
	public static PhotonPlayer player = new PhotonPlayer(nextId++, true, "");
	public static Room room { get; private set; }
	public static bool connected { get; private set; }
	public static EventCallback OnEventCall;
	/// <summary>Host: every event that reaches a remote player (receiver, code, content, sender id).</summary>
	public static Action<PhotonPlayer, byte, object, int> OnRemoteEvent;

	public static bool isMasterClient { get { return room != null && room.master == player; } }
	public static PhotonPlayer[] playerList { get { return room == null ? new PhotonPlayer[0] : room.players.ToArray(); } }
	public static PhotonPlayer[] otherPlayers { get { return playerList.Where(p => !p.isLocal).ToArray(); } }

	internal static void Later(Action a) { UnityEngine.Engine.Later(a); }
	internal static void SendAll(string method, object[] args)
	{
		foreach (var m in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>()) UnityEngine.Engine.SendMessage(m, method, args);
	}

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable) { Later(() => SendAll("OnFailedToConnectToPhoton", new object[] { "no network" })); return false; }
		Later(() => { connected = true; SendAll("OnConnectedToMaster", null); });
		return true;
	}

	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
	{
		var r = rooms.FirstOrDefault(x => x.players.Count < (x.MaxPlayers == 0 ? 255 : x.MaxPlayers) && x.players.Count > 0 &&
			(expectedCustomRoomProperties ?? new Hashtable()).All(p => Equals(x.customProperties[p.Key], p.Value)));
		if (r == null) Later(() => SendAll("OnPhotonRandomJoinFailed", new object[] { new object[] { (short)32760, "No match found" } }));
		else Join(r);
		return connected;
	}

	/// <summary>
	/// Unlike PUN, a name already in use does not fail, so a second room with that name is added,
	/// and only OnJoinedRoom is sent, with no OnCreatedRoom before it.
	/// </summary>
	public static bool CreateRoom(string roomName, RoomOptions options, TypedLobby lobby)
	{
		var r = new Room { name = roomName ?? Guid.NewGuid().ToString(), MaxPlayers = options.MaxPlayers, customProperties = options.CustomRoomProperties };
		rooms.Add(r);
		Join(r);
		return connected;
	}

	static void Join(Room r)
	{
		Later(() =>
		{
			room = r;
			r.players.Add(player);
			if (r.master == null) r.master = player;
			SendAll("OnJoinedRoom", null);
		});
	}

	/// <summary>
	/// The room is left at once and no OnLeftRoom is sent, where PUN leaves asynchronously and
	/// calls OnLeftRoom; Disconnect below likewise sends no OnDisconnectedFromPhoton.
	/// </summary>
	public static bool LeaveRoom()
	{
		var r = room;
		if (r == null) return false;
		r.players.Remove(player);
		if (r.master == player) r.master = r.players.FirstOrDefault();
		if (r.players.Count == 0) rooms.Remove(r);
		room = null;
		player.customProperties.Clear();
		return true;
	}

	public static void Disconnect()
	{
		LeaveRoom();
		connected = false;
	}

	/// <summary>
	/// sendReliable is ignored: every event is delivered on the next engine frame, where PUN may
	/// drop an unreliable one.
	/// </summary>
	public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
	{
		if (room == null) return false;
		Deliver(player, eventCode, eventContent, options == null ? ReceiverGroup.Others : options.Receivers);
		return true;
	}

	internal static void Deliver(PhotonPlayer sender, byte code, object content, ReceiverGroup receivers)
	{
		var r = room;
		if (r == null) return;
		foreach (var p in r.players.ToList())
		{
			bool to = receivers == ReceiverGroup.All || (receivers == ReceiverGroup.Others && p != sender) || (receivers == ReceiverGroup.MasterClient && p == r.master);
			if (!to) continue;
			if (p.isLocal) Later(() => { if (OnEventCall != null && room == r) OnEventCall(code, content, sender.ID); });
			else if (OnRemoteEvent != null) { var q = p; Later(() => OnRemoteEvent(q, code, content, sender.ID)); }
		}
	}

	/// <summary>Host: a new server, as for a fresh start of the program.</summary>
	public static void ResetServer()
	{
		rooms.Clear(); room = null; connected = false;
		OnEventCall = null; OnRemoteEvent = null;
		player = new PhotonPlayer(nextId++, true, "");
	}

	/// <summary>Host: a remote client joins the local client's room.</summary>
	public static PhotonPlayer AddRemotePlayer(string nickName)
	{
		var p = new PhotonPlayer(nextId++, false, nickName);
		room.players.Add(p);
		return p;
	}

	/// <summary>Host: a remote client leaves; the master moves on if it was the master.</summary>
	public static void RemoveRemotePlayer(PhotonPlayer p)
	{
		room.players.Remove(p);
		if (room.master == p) room.master = room.players.FirstOrDefault();
		Later(() => SendAll("OnPhotonPlayerDisconnected", new object[] { p }));
	}
}
