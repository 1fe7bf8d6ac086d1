// Stand-in for Photon Unity Networking's PhotonView, Photon.MonoBehaviour, PhotonTargets, PhotonMessageInfo
// and PhotonStream: RPCs run here, on the view's own object, for this one player.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>
/// Only All exists in this stub; PUN's enum also has Others, MasterClient and buffered targets.
/// </summary>
public enum PhotonTargets { All }

public class PhotonMessageInfo
{
	internal PhotonMessageInfo() { }
}

// Nothing is sent in a one-player world (PUN does not serialize views while the player is alone).
public class PhotonStream
{
	readonly List<object> data = new List<object>();
	int read;
	public bool isWriting { get; }
	internal PhotonStream(bool write) { isWriting = write; }
	public void SendNext(object obj) => data.Add(obj);
	public object ReceiveNext() => data[read++];
}

public class PhotonView : UnityEngine.MonoBehaviour
{
	public int viewID;
	internal int ownerId; // 0: a scene view, which the master client owns

	public bool isMine => ownerId == PhotonNetwork.player.ID || (ownerId == 0 && PhotonNetwork.isMasterClient);
	public PhotonPlayer owner => ownerId == PhotonNetwork.player.ID ? PhotonNetwork.player : null;

	/// <summary>
	/// target is ignored: the matching methods run at once, only on this object's scripts, whereas
	/// PUN also sends the call to the room's other players.
	/// </summary>
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (!PhotonNetwork.offlineMode && PhotonNetwork.room == null)
		{
			Debug.LogWarning("Could not execute RPC " + methodName + ". Possible reasons: not connected or not in a room");
			return;
		}
		var info = new PhotonMessageInfo();
		bool found = false;
		foreach (var mb in GetComponents<UnityEngine.MonoBehaviour>())
		{
			var (m, args) = Find(mb.GetType(), methodName, parameters, info);
			if (m == null) continue;
			found = true;
			try { m.Invoke(mb, args); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}
		if (!found)
			Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [RPC](C#) or @RPC(JS) property! Args: "
				+ string.Join(", ", Array.ConvertAll(parameters, p => p == null ? "null" : p.GetType().Name)));
	}

	static (MethodInfo, object[]) Find(Type type, string name, object[] ps, PhotonMessageInfo info)
	{
		for (var t = type; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
			foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name != name || !m.IsDefined(typeof(RPC), true)) continue;
				var want = m.GetParameters();
				if (want.Length == ps.Length && Fits(want, ps)) return (m, ps);
				if (want.Length == ps.Length + 1 && want[ps.Length].ParameterType == typeof(PhotonMessageInfo) && Fits(want, ps))
				{
					var args = new object[ps.Length + 1];
					ps.CopyTo(args, 0);
					args[ps.Length] = info;
					return (m, args);
				}
			}
		return (null, null);
	}

	static bool Fits(ParameterInfo[] want, object[] ps)
	{
		for (int i = 0; i < ps.Length; i++)
		{
			var pt = want[i].ParameterType;
			if (ps[i] == null ? pt.IsValueType : !pt.IsInstanceOfType(ps[i])) return false;
		}
		return true;
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView => GetComponent<PhotonView>();
	}
}
