/*
 * Creates a visible, open Photon room capped at GameController.MAX_PLAYER. Its custom properties
 * carry the current user id, the room name, the given limits and the player count.
 */
using ExitGames.Client.Photon;
using UnityEngine;
using System.Collections;

public class NetworkManager
{
	public static void CreateRoom(string roomName, string little, string big, string min, string max, string playerNr) {
		// The same seven keys name the custom properties and, passed last, list them as the
		// properties shown in the lobby.
		string[] keys = new string[7] {"id", "name", "little", "big", "min", "max", "playerNr"};

		ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();
		properties.Add(keys[0], App.userId);
		properties.Add(keys[1], roomName);
		properties.Add(keys[2], little);
		properties.Add(keys[3], big);
		properties.Add(keys[4], min);
		properties.Add(keys[5], max);
		properties.Add(keys[6], playerNr);
		PhotonNetwork.CreateRoom(roomName, true, true, GameController.MAX_PLAYER, properties, keys);
	}
}
