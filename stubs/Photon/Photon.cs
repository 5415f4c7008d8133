// Stand-in for Photon (PUN classic), a game server that is not rebuilt: it runs in this process
// with one client, which is the master client of every room it is in. Rooms live in the process
// and close when their last player leaves. Callbacks go by name to every MonoBehaviour in the
// scene at the next frame, as PUN's messages do. RPCs to All or MasterClient run the [RPC] method
// on the view's object now; Others has nobody to reach.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object> { }
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}

public enum PhotonTargets { All, Others, MasterClient }

public class PhotonPlayer
{
	int score;
	public int ID { get; private set; }
	public PhotonPlayer(int id) { ID = id; }
	public void SetScore(int value) { score = value; }
	public int GetScore() { return score; }
	public static PhotonPlayer Find(int id) { return PhotonNetwork.player.ID == id ? PhotonNetwork.player : null; }
}

public class Room
{
	public string name;
	public int playerCount { get { return 1; } }
}

public static class PhotonNetwork
{
	public static readonly PhotonPlayer player = new PhotonPlayer(1);
	public static Room room;
	public static bool isMasterClient { get { return true; } }

	public static void ConnectUsingSettings(string version)
	{
		Player.Broadcast("OnConnectedToMaster");
		Player.Broadcast("OnJoinedLobby");
	}

	// The old six-argument form: it creates the room and joins it.
	public static void CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, ExitGames.Client.Photon.Hashtable customRoomProperties, string[] propsToListInLobby)
	{
		if (room != null && room.name == roomName)
		{
			Player.Broadcast("OnPhotonCreateRoomFailed", new object[] { (short)32766, "A game with the specified id already exist." });
			return;
		}
		room = new Room { name = roomName };
		Player.Broadcast("OnCreatedRoom");
		Player.Broadcast("OnJoinedRoom");
	}

	// The one client is never in a room that it has not created, so another room does not exist.
	public static void JoinRoom(string roomName)
	{
		Player.Broadcast("OnPhotonJoinRoomFailed", new object[] { new object[] { (short)32758, "Game does not exist" } });
	}

	public static void LeaveRoom()
	{
		room = null;
		Player.Broadcast("OnLeftRoom");
		Player.Broadcast("OnConnectedToMaster");
	}
}

public class PhotonView : UnityEngine.MonoBehaviour
{
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (target != PhotonTargets.Others) Run(methodName, parameters);
	}

	public void RPC(string methodName, PhotonPlayer target, params object[] parameters)
	{
		if (target == PhotonNetwork.player) Run(methodName, parameters);
	}

	void Run(string methodName, object[] parameters)
	{
		foreach (Component c in gameObject.components)
			foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				ParameterInfo[] p = m.GetParameters();
				if (m.Name == methodName && m.IsDefined(typeof(RPC), true) && p.Length == parameters.Length
					&& p.Select((x, i) => parameters[i] == null || x.ParameterType.IsInstanceOfType(parameters[i])).All(ok => ok))
				{
					m.Invoke(c, parameters);
					return;
				}
			}
		throw new UnityException("no [RPC] method " + methodName + " for these arguments");
	}
}
