/*
 * One row in the message list. SetMessage fills the texts, looks up the sender's user name in the
 * background and wires the row's button. VIP_INVITATION rows join the room whose id is the message
 * text, and other rows open the detail popup through MessageController. Joining fetches the room's
 * limits into fields, registers this item with MessageController and asks Photon to join. If the
 * join fails, MessageController calls CreateRoom, which builds the room from those same fields.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using UnityEngine.UI;

public class MessageItem : MonoBehaviour
{
	/// <summary>
	/// Set to this instance in Awake; it is what gets handed to MessageController before a join.
	/// </summary>
	public MessageItem messageItem;
	public string id;
	public Text name;
	public Text date;
	public Text message;
	public Button button;

	string type;
	string messageValue;

	/// <summary>
	/// Filled by DoGetRoomById and reused by CreateRoom; they stay 0 until a lookup succeeds.
	/// </summary>
	long little;
	long big;
	long min;
	long max;

	void Awake() {
		messageItem = this;
	}

	public void SetMessage(string idInput, string idSender, string dateInput, string messageInput, string type) {
		id = idInput;
		messageValue = messageInput;
		// Shows the raw sender id until DoGetUserById replaces it with the user name.
		name.text = idSender;
		date.text = dateInput;

		StartCoroutine(DoGetUserById(idSender));

		if (type.Equals("VIP_INVITATION")) {
			message.text = "Invitation to join VIP room";
			// For invitations the message text is the room id, captured here for the join.
			button.onClick.AddListener(() => {JoinRoom(messageInput);});
		} else {
			message.text = messageInput;
			button.onClick.AddListener(() => {ShowDetail();});
		}
	}

	public void JoinRoom(string roomId) {
		Loading.self.Open();
		StartCoroutine(DoGetRoomById(roomId));
	}

	IEnumerator DoGetUserById(string userId) {
		WWWForm form = new WWWForm();
		form.AddField("user_id", userId);
		
		string target = "http://203.0.113.10/golden_poker/index.php/api/user/get_user_by_id";
		WWW www = new WWW(target, form);
		yield return www;
		if (www.error == null) {
			string result = www.text;
			JSONNode jsonObject = JSON.Parse(result);
			
			name.text = jsonObject["USER_NAME"];
		} else {
			Debug.Log(www.error);
		}
	}

	IEnumerator DoGetRoomById(string roomId) {
		WWWForm form = new WWWForm();
		form.AddField("room_id", roomId);
		
		string target = "http://203.0.113.10/golden_poker/index.php/api/master/get_room_by_id";
		WWW www = new WWW(target, form);
		yield return www;
		if (www.error == null) {
			string result = www.text;
			JSONNode jsonObject = JSON.Parse(result);
			
			// BUYIN values go into little and big, and STAKES values into min and max, in the
			// order InitParam and CreateRoom take them.
			little = jsonObject["BUYIN_MIN"].AsLong;
			big = jsonObject["BUYIN_MAX"].AsLong;
			min = jsonObject["STAKES_MIN"].AsLong;
			max = jsonObject["STAKES_MAX"].AsLong;
			
			// Registered before joining so a failed join can reach this item through
			// MessageController.OnPhotonJoinRoomFailed.
			MessageController.self.messageItem = messageItem;
			GameController.InitParam(roomId, jsonObject["ROOM_NAME"], little, big, min, max, GameController.PLAYING_MODE_VIP, jsonObject["MAX_PLAYER"].AsInt);
			PhotonNetwork.JoinRoom(roomId);
		} else {
			Debug.Log(www.error);
			// The overlay opened in JoinRoom closes here only when the lookup fails; on success it
			// stays up while Photon joins.
			Loading.self.Close();
		}
	}

	public void CreateRoom() {
		// The room is named after messageValue, which for an invitation is the room id that failed
		// to join; the player count is passed as "1".
		NetworkManager.CreateRoom(messageValue, little+"", big+"", min+"", max+"", "1");
		Loading.self.Close();
	}

	public void ShowDetail() {
		MessageController.self.ShowMessageDetail(this.id);
	}

	public void DeleteMessage() {
		Camera.main.GetComponent<AudioSource>().Play();
		StartCoroutine(DoDeleteMessage());
	}

	IEnumerator DoDeleteMessage() {
		Loading.self.Open();
		WWWForm form = new WWWForm();
		form.AddField("user_id", App.userId);
		form.AddField("message_id", id);
		
		string target = "http://203.0.113.10/golden_poker/index.php/api/user/delete_message";
		WWW www = new WWW(target, form);
		yield return www;
		if (www.error == null) {
			Debug.Log(www.text);
		} else {
			Debug.Log(www.error);
		}
		Loading.self.Close();

		// The row is destroyed only when the request succeeded; the overlay has already been
		// closed in both cases.
		if (www.error == null) {
			Destroy(gameObject);
		}
	}
}
