/*
 * Handles the Play Now button. It opens the loading overlay and asks the server for a sit-and-go
 * room matching the user's id and chips. It stores the returned room settings, passes them to
 * GameController and asks Photon to join that room. A failed random join repeats the request.
 * Server, network and parse errors close the overlay, and a server error is also shown as a toast.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;

public class PlayNow : MonoBehaviour
{
	public static PlayNow self;
	/// <summary>
	/// Set to true whenever a room lookup starts.
	/// </summary>
	public bool tryToCreateRoom;

	string roomId;
	string roomType;
	int roomStatus;
	int playspeedPoker;
	string userVipId;
	int lockedFlag;
	string createdDate;
	int tipDealer;
	int vipFlag;

	long little;
	long big;
	long min;
	long max;
	int maxPlayer;

	void Awake() {
		self = this;
	}

	IEnumerator ChangeScene(int index) {
		Loading.self.Open();
		yield return null;
		Application.LoadLevelAsync(index);
	}

	public void TapPlayNow() {
		Camera.main.GetComponent<AudioSource>().Play();
		Loading.self.Open();
		tryToCreateRoom = true;
		StartCoroutine(DoGetSitNGoRoom());
	}

	void OnPhotonRandomJoinFailed(object[] codeAndMsg) {
		tryToCreateRoom = true;
		StartCoroutine(DoGetSitNGoRoom());
	}

	IEnumerator DoGetSitNGoRoom() {
		WWWForm form = new WWWForm();
		form.AddField("user_id", App.userId);
		form.AddField("user_chips", App.chip+"");
		Debug.Log("user_id : "+App.userId);
		Debug.Log("user_chips : "+App.chip);
		
		string target = "http://203.0.113.10/golden_poker/index.php/api/master/get_sitngo_room";
		Debug.Log("url : "+target);
		WWW www = new WWW(target, form);
		yield return www;
		if (www.error == null) {
			Debug.Log("do get sit n go room "+www.text);
			try {
				string result = www.text;
				JSONNode jsonObject = JSON.Parse(result);
				
				if (jsonObject["return"].AsBool) {
					jsonObject = jsonObject["message"].AsObject;

					roomId = jsonObject["ROOM_ID"];
					roomType = jsonObject["ROOM_TYPE"];
					// name is the inherited object name, so this renames this component's
					// GameObject to the room name before it is passed to InitParam.
					name = jsonObject["ROOM_NAME"];
					roomStatus = jsonObject["ROOM_STATUS"].AsInt;
					// Here STAKES values fill little and big, and BUYIN values fill min and max.
					little = jsonObject["STAKES_MIN"].AsLong;
					big = jsonObject["STAKES_MAX"].AsLong;
					min = jsonObject["BUYIN_MIN"].AsLong;
					max = jsonObject["BUYIN_MAX"].AsLong;
					maxPlayer = jsonObject["MAX_PLAYER"].AsInt;

					playspeedPoker = jsonObject["PLAYSPEED_POKER"].AsInt;
					userVipId = jsonObject["USER_VIP_ID"];
					lockedFlag = jsonObject["LOCKED_FLAG"].AsInt;
					createdDate = jsonObject["CREATED_DT"];

					tipDealer = jsonObject["TIP_DEALER"].AsInt;
					vipFlag = jsonObject["VIP_FLAG"].AsInt;

					// A PLAYSPEED_POKER of exactly 1 selects the fast indicator; any other value
					// selects the normal one.
					if (playspeedPoker == 1) GameController.isIndicatorFast = true; else GameController.isIndicatorFast = false;

					GameController.InitParam(roomId, name, little, big, min, max);
					// The overlay stays open on this path; only the failure branches close it.
					PhotonNetwork.JoinRoom(jsonObject["ROOM_ID"]);
				} else {
					Toast.self.Show(jsonObject["error"]);
					Loading.self.Close();
				}
			} catch (UnityException e) {
				Debug.Log(e.ToString());
				Loading.self.Close();
			}
		} else {
			Debug.Log(www.error);
			Loading.self.Close();
		}
	}

	/// <summary>
	/// Uses the roomId and limits from the last successful lookup; on a UnityException the overlay
	/// is closed instead of opened.
	/// </summary>
	public void CreateRoom() {
		try {
			NetworkManager.CreateRoom(roomId, little+"", big+"", min+"", max+"", "1");
			Loading.self.Open();
		} catch (UnityException) {
			Loading.self.Close();
		}
	}
}
