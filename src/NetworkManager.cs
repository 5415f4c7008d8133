using ExitGames.Client.Photon;
using UnityEngine;
using System.Collections;

public class NetworkManager
{
	public static void CreateRoom(string roomName, string little, string big, string min, string max, string playerNr) {
		string[] key = new string[7] {"id", "name", "little", "big", "min", "max", "playerNr"};
		string s = roomName;
		bool b1 = true;
		bool b2 = true;
		int i = GameController.MAX_PLAYER;

		ExitGames.Client.Photon.Hashtable h = new ExitGames.Client.Photon.Hashtable();
		h.Add(key[0], App.userId);
		h.Add(key[1], roomName);
		h.Add(key[2], little);
		h.Add(key[3], big);
		h.Add(key[4], min);
		h.Add(key[5], max);
		h.Add(key[6], playerNr);
		PhotonNetwork.CreateRoom(s, b1, b2, i, h, key);
	}
}
