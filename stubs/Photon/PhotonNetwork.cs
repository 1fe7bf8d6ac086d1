// Stand-in for Photon Unity Networking's PhotonNetwork, PhotonPlayer, RoomInfo and Room: one player in this
// process, no cloud; rooms live in a static list here; callbacks reach every live script a frame later.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class PhotonPlayer
{
	public readonly int ID;
	public string name = "";
	internal PhotonPlayer(int id) { ID = id; }
	public override string ToString() => name;
}

public class RoomInfo
{
	public string name { get; internal set; }
	public int playerCount { get; internal set; }
	public int maxPlayers { get; internal set; }
	public bool open { get; internal set; } = true;
	public bool visible { get; internal set; } = true;
}

public class Room : RoomInfo { }

public static class PhotonNetwork
{
	class State
	{
		public bool offline, connecting, connected, joining, queueRunning = true;
		public Room room;
		public readonly PhotonPlayer player = new PhotonPlayer(1);
		public int lastViewId;
		public readonly List<Room> rooms = new List<Room>();
		public readonly List<(int frame, Action act)> queue = new List<(int, Action)>();
	}

	sealed class PhotonHandler : UnityEngine.MonoBehaviour
	{
		void Update() => Dispatch();
	}

	static State st = new State();
	static PhotonHandler handler;

	// The handler object is kept across level loads, so it is only gone when the host restarts the world:
	// then this process's Photon state starts afresh too.
	static State S
	{
		get
		{
			if (!handler)
			{
				if ((object)handler != null) st = new State();
				var go = new GameObject("PhotonMono");
				Object.DontDestroyOnLoad(go);
				handler = go.AddComponent<PhotonHandler>();
			}
			return st;
		}
	}

	static void Later(Action act) => S.queue.Add((Time.frameCount, act));

	static void Dispatch()
	{
		var s = S;
		while (s.queueRunning && s.queue.Count > 0 && s.queue[0].frame < Time.frameCount)
		{
			var act = s.queue[0].act;
			s.queue.RemoveAt(0);
			act();
		}
	}

	// Like PUN's SendMonoMessage: the message goes to every active object that has a script.
	static void Send(string message)
	{
		var seen = new HashSet<GameObject>();
		foreach (UnityEngine.MonoBehaviour mb in Object.FindObjectsOfType(typeof(UnityEngine.MonoBehaviour)))
			if (mb && seen.Add(mb.gameObject)) mb.gameObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
	}

	public static bool offlineMode
	{
		get => S.offline;
		set
		{
			var s = S;
			if (value == s.offline) return;
			if (value && (s.connected || s.connecting)) { Debug.LogError("Can't start OFFLINE mode while connected!"); return; }
			s.offline = value;
			s.room = null;
		}
	}

	public static bool connected => S.offline || S.connected;
	public static bool isMessageQueueRunning { get => S.queueRunning; set => S.queueRunning = value; }
	public static PhotonPlayer player => S.player;
	public static string playerName { get => S.player.name; set => S.player.name = value; }
	public static Room room => S.room;
	public static bool isMasterClient => S.offline || S.room != null;

	public static int countOfPlayers
	{
		get
		{
			var s = S;
			if (!s.connected) return 0;
			int n = s.room == null ? 1 : 0;
			foreach (var r in s.rooms) n += r.playerCount;
			return n;
		}
	}

	public static void ConnectUsingSettings() => ConnectUsingSettings(null);
	/// <summary>
	/// gameVersion is ignored in this stub; PUN uses it so that only clients with the same version
	/// meet each other.
	/// </summary>
	public static void ConnectUsingSettings(string gameVersion)
	{
		var s = S;
		if (s.connected || s.connecting) { Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'."); return; }
		s.offline = false;
		s.room = null;
		s.connecting = true;
		// In this stub connecting always succeeds a frame later; in PUN it can fail and then sends
		// OnFailedToConnectToPhoton.
		Later(() =>
		{
			if (!s.connecting) return;
			s.connecting = false;
			s.connected = true;
			Send("OnConnectedToPhoton");
			Send("OnReceivedRoomList");
		});
	}

	public static void Disconnect()
	{
		var s = S;
		if (s.offline) { s.offline = false; s.room = null; Later(() => Send("OnDisconnectedFromPhoton")); return; }
		if (!s.connected && !s.connecting) return;
		if (s.room != null) Leave(s);
		s.connected = s.connecting = s.joining = false;
		Later(() => Send("OnDisconnectedFromPhoton"));
	}

	public static RoomInfo[] GetRoomList()
	{
		var s = S;
		if (!s.connected) return new RoomInfo[0];
		return s.rooms.FindAll(r => r.visible).ToArray();
	}

	// Host/tests: a room made in the cloud by other players, so that there is a room list to join.
	public static void AddRemoteRoom(string name, int playerCount, int maxPlayers)
	{
		var s = S;
		s.rooms.Add(new Room { name = name, playerCount = playerCount, maxPlayers = maxPlayers });
		if (s.connected && s.room == null) Later(() => Send("OnReceivedRoomListUpdate"));
	}

	static bool CanOperate(State s, string op)
	{
		if ((s.offline || s.connected) && s.room == null && !s.joining) return true;
		Debug.LogError(op + " failed. Client is not on Master Server or not yet ready to call operations.");
		return false;
	}

	public static void CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers)
	{
		var s = S;
		if (!CanOperate(s, "CreateRoom()")) return;
		var room = new Room { name = roomName, visible = isVisible, open = isOpen, maxPlayers = maxPlayers, playerCount = 1 };
		s.joining = true;
		Later(() =>
		{
			if (!s.joining) return;
			s.joining = false;
			if (!s.offline && s.rooms.Exists(r => r.name == roomName)) { Send("OnPhotonCreateRoomFailed"); return; }
			if (!s.offline) s.rooms.Add(room);
			s.room = room;
			Send("OnCreatedRoom");
			Send("OnJoinedRoom");
		});
	}

	public static void JoinRoom(string roomName)
	{
		var s = S;
		if (!CanOperate(s, "JoinRoom()")) return;
		s.joining = true;
		Later(() =>
		{
			if (!s.joining) return;
			s.joining = false;
			Room room = s.offline ? new Room { name = roomName, maxPlayers = 1 } : s.rooms.Find(r => r.name == roomName);
			if (room == null || !room.open || room.playerCount >= room.maxPlayers) { Send("OnPhotonJoinRoomFailed"); return; }
			room.playerCount++;
			s.room = room;
			Send("OnJoinedRoom");
		});
	}

	public static void LeaveRoom()
	{
		var s = S;
		if (s.room == null) { Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one."); return; }
		Leave(s);
		Later(() =>
		{
			if (s.connected && s.room == null) Send("OnReceivedRoomList");
		});
	}

	static void Leave(State s)
	{
		if (--s.room.playerCount <= 0) s.rooms.Remove(s.room);
		s.room = null;
	}

	/// <summary>
	/// group is ignored in this stub; PUN puts the new object's views into that interest group.
	/// </summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		var s = S;
		if (!s.offline && s.room == null) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room."); return null; }
		var prefab = Resources.Load(prefabName) as GameObject;
		if (prefab == null) { Debug.LogError("PhotonNetwork error: Could not Instantiate the prefab [" + prefabName + "]."); return null; }
		var views = prefab.GetComponentsInChildren<PhotonView>();
		if (views.Length == 0) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Prefab must have a PhotonView component."); return null; }
		// As PUN does: the prefab's views carry the new ids while it is copied, so Awake sees them.
		foreach (var v in views) { v.viewID = s.player.ID * 1000 + ++s.lastViewId; v.ownerId = s.player.ID; }
		var go = (GameObject)Object.Instantiate(prefab, position, rotation);
		foreach (var v in views) { v.viewID = 0; v.ownerId = 0; }
		return go;
	}

	/// <summary>
	/// Only destroys the object locally; PUN also removes it for the other players in the room.
	/// </summary>
	public static void Destroy(GameObject go)
	{
		if (go) Object.Destroy(go);
	}
}
