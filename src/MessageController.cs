/*
 * Drives the message screen. On Awake, if SettingController.isNews is set, it posts the user id to
 * the server and turns each entry of the returned JSON array into a MessageItem prefab. Each item
 * goes under the system tab when USER_FROM_ID is "SYSTEM" and under the personal tab otherwise,
 * and TapSystem and TapPersonal switch which tab is visible. ShowMessageDetail records the chosen
 * id and hands it to MessageDetail; UpdateMessage later posts that stored id, so it relies on a
 * detail having been opened first. The Photon callbacks load the game scene on success, and a
 * failed join hands control back to the MessageItem stored in messageItem.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;

public class MessageController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake so items and other scripts can reach this instance; it holds the most recently
	/// awoken controller.
	/// </summary>
	public static MessageController self;
	public AudioSource audioSource;
	public Transform personalParent;
	public Transform systemParent;
	public MessageDetail messageDetail;
	/// <summary>
	/// Assigned by MessageItem just before it joins a VIP room, so OnPhotonJoinRoomFailed can ask
	/// that same item to create the room instead.
	/// </summary>
	public MessageItem messageItem;
	/// <summary>
	/// Id of the message last opened through ShowMessageDetail; DoUpdateMessage sends it.
	/// </summary>
	string messageId;

	/// <summary>
	/// Shows the loading overlay and waits one frame before starting the async load, so the overlay
	/// gets a frame to appear first.
	/// </summary>
	IEnumerator ChangeScene(int index) {
		Loading.self.Open();
		yield return null;
		Application.LoadLevelAsync(index);
	}

	void Awake() {
		self = this;
		// The personal tab is the one visible when the screen opens.
		systemParent.gameObject.SetActive(false);
		if (SettingController.isNews) {
			StopCoroutine(GetMessage());
			StartCoroutine(GetMessage());
		}
	}

	public void TapSystem() {
		// Acts only when the system tab is hidden, so tapping the tab that is already open plays
		// no sound.
		if (!systemParent.gameObject.activeSelf) {
			Camera.main.GetComponent<AudioSource>().Play();
			systemParent.gameObject.SetActive(true);
			personalParent.gameObject.SetActive(false);
		}
	}

	public void TapPersonal() {
		if (!personalParent.gameObject.activeSelf) {
			Camera.main.GetComponent<AudioSource>().Play();
			systemParent.gameObject.SetActive(false);
			personalParent.gameObject.SetActive(true);
		}
	}

	public void Back() {
		audioSource.Play();
		StartCoroutine(ChangeScene(App.SCENE_MENU));
	}

	public void ShowMessageDetail(string messageId) {
		this.messageId = messageId;
		messageDetail.Show(messageId);
	}

	IEnumerator GetMessage() {
		WWWForm form = new WWWForm();
		form.AddField("user_id", App.userId);

		string target = "http://203.0.113.10/golden_poker/index.php/api/user/get_user_message";
		WWW www = new WWW(target, form);
		yield return www;
		if (www.error == null) {
			string result = www.text;
			// A JSON array means the list came back; any other body is read as an object whose
			// return and error fields are checked.
			if (result.StartsWith("[")) {
				Debug.Log("message : "+result);
				JSONNode jsonArray = JSONNode.Parse(result);
				if (jsonArray.Count > 0) {
					for (int i=0; i<jsonArray.Count; i++) {
						JSONNode jsonObject = jsonArray[i];
						GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/MessageItem"));
						MessageItem messageItem = go.GetComponent<MessageItem>();
						string id = "";
						try {
							id = jsonObject["MESSAGE_ID"];
						} catch (UnityException e) {
							id = jsonObject["MESSAGE_ID"].AsInt + "";
							Debug.Log(e.ToString());
						}
						messageItem.SetMessage(id, jsonObject["USER_FROM_ID"], jsonObject["MESSAGE_DT"], jsonObject["MESSAGE_TEXT"], jsonObject["MESSAGE_TYPE"]);
						
						string userFromId = jsonObject["USER_FROM_ID"];
						// A sender id of "SYSTEM" routes the item to the system tab. Passing false
						// to SetParent keeps the prefab's local layout rather than its world
						// position.
						if (userFromId.Equals("SYSTEM")) {
							go.transform.SetParent(systemParent, false);
						} else {
							go.transform.SetParent(personalParent, false);
						}
					}
				}
			} else {
				JSONNode jsonObject = JSON.Parse(result);
				if (!jsonObject["return"].AsBool) {
					Debug.Log(jsonObject["error"]);
				}
			}
		} else {
			Debug.Log("message : "+www.error);
		}
	}

	public void UpdateMessage() {
		Camera.main.GetComponent<AudioSource>().Play();
		StartCoroutine(DoUpdateMessage());
	}

	IEnumerator DoUpdateMessage() {
		Loading.self.Open();
		WWWForm form = new WWWForm();
		form.AddField("user_id", App.userId);
		form.AddField("message_id", messageId);
		// Status 1 is sent for the id in messageId, and the reply is only logged.
		form.AddField("message_status", 1);
		
		string target = "http://203.0.113.10/golden_poker/index.php/api/user/update_message";
		WWW www = new WWW(target, form);
		yield return www;
		if (www.error == null) {
			Debug.Log(www.text);
		} else {
			Debug.Log(www.error);
		}

		// Reached after both the success and the error branch, so the overlay always closes.
		Loading.self.Close();
	}

	IEnumerator DoGetMessageNotification() {
		WWWForm form = new WWWForm();
		form.AddField("user_id", App.userId);
		
		string target = "http://203.0.113.10/golden_poker/index.php/api/user/get_message_notification";
		WWW www = new WWW(target, form);
		yield return www;
		if (www.error == null) {
			Debug.Log(www.text);
		} else {
			Debug.Log(www.error);
		}
	}

	/// <summary>
	/// Photon callback. Creating a room, as MessageItem.CreateRoom does after a failed join, leads
	/// into the game scene just as joining does.
	/// </summary>
	void OnCreatedRoom() {
		StartCoroutine(ChangeScene(App.SCENE_GAME));
	}

	void OnPhotonCreateRoomFailed(object[] codeAndMsg) {
		Loading.self.Close();
	}

	void OnJoinedRoom() {
		StartCoroutine(ChangeScene(App.SCENE_GAME));
	}

	/// <summary>
	/// Logs the message part of Photon's code/message pair, then has the stored item create the
	/// room with the same id instead.
	/// </summary>
	void OnPhotonJoinRoomFailed(object[] codeAndMsg) {
		Debug.Log(codeAndMsg[1].ToString());
		messageItem.CreateRoom();
	}
}
