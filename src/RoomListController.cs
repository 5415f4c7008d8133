/*
 * Drives one row of the room list. One of two SetInfo overloads stores a room's settings, fills
 * the text labels and the player slider, and wires the row's button to JoinRoom. JoinRoom checks
 * the player's chips, sets the speed flag and opens loading. A normal room is then joined through
 * Photon at once. A tournament room first has its id posted to a check endpoint by the DoCheckRoom
 * coroutine. Filter and FilterSpeed show or hide the row's GameObject against the list's filters,
 * and IsActive reports the result.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class RoomListController : MonoBehaviour {
	
	private string roomId;
	private string roomType;
	private string roomName;
	private int roomStatus;
	private int playspeedPoker;
	private string userVipId;
	private int lockedFlag;
	private string createdDate;
	private int tipDealer;
	private int vipFlag;
	
	/// <summary>
	/// Blind pair and buy-in range: JoinRoom and DoCheckRoom pass all four to
	/// GameController.InitParam, CreateRoom sends them as strings, and Filter compares them for
	/// exact equality.
	/// </summary>
	private long little;
	private long big;
	private long min;
	private long max;
	
	public int maxPlayer;
	/// <summary>
	/// Read only by the full, empty and others branches of Filter.
	/// </summary>
	private int currentPlayer;
	
	public Text id;
	public Text minmax;
	public Text littlebig;
	public Slider playerNumber;
	
	public Button button;
	public GameObject gameObject;
	
	/// <summary>
	/// Picks between the server check in DoCheckRoom and a direct join in JoinRoom. Only the
	/// overload that takes three bonus values sets it to true.
	/// </summary>
	public bool isTournament = false;
	
	/// <summary>
	/// Tournament overload: it stores the same values as the other SetInfo but sets isTournament.
	/// The littlebig label shows the three bonus values joined by slashes instead of the blinds, so
	/// bonuses 100, 200 and 300 appear as their formatted forms in that order.
	/// </summary>
	public void SetInfo(string roomIdInput, string roomTypeInput, string roomNameInput, int roomStatusInput, long minInput, long maxInput, long littleInput, long bigInput, long bonus1, long bonus2, long bonus3, int maxPlayerInput, int playSpeedInput, string userVipIdInput, int lockedFlagInput, string createdDateInput, int tipDealerInput, int vipFlagInput) {
		isTournament = true;
		this.little = littleInput;
		this.big = bigInput;
		this.roomName = roomNameInput;
		this.min = minInput;
		this.max = maxInput;
		this.roomId = roomIdInput;
		this.roomType = roomTypeInput;
		this.roomStatus = roomStatusInput;
		this.playspeedPoker = playSpeedInput;
		this.userVipId = userVipIdInput;
		this.lockedFlag = lockedFlagInput;
		this.createdDate = createdDateInput;
		this.tipDealer = tipDealerInput;
		this.vipFlag = vipFlagInput;
		
		id.text = roomNameInput;
		minmax.text = App.GetFormatedNumber(min) + "/" + App.GetFormatedNumber(max);
		littlebig.text = App.GetFormatedNumber(bonus1) + "/" + App.GetFormatedNumber(bonus2) + "/" + App.GetFormatedNumber(bonus3);
		
		maxPlayer = maxPlayerInput;
		
		// The slider shows seats taken out of maxPlayer and starts every row at 0.
		playerNumber.minValue = 0;
		playerNumber.maxValue = maxPlayer;
		playerNumber.value = 0;
		
		button.onClick.AddListener(
			delegate{
				JoinRoom();
			});
	}
	
	/// <summary>
	/// Normal-room overload: it leaves isTournament at its default false and shows little/big in
	/// the second label.
	/// </summary>
	public void SetInfo(string roomIdInput, string roomTypeInput, string roomNameInput, int roomStatusInput, long minInput, long maxInput, long littleInput, long bigInput, int maxPlayerInput, int playSpeedInput, string userVipIdInput, int lockedFlagInput, string createdDateInput, int tipDealerInput, int vipFlagInput) {
		this.little = littleInput;
		this.big = bigInput;
		this.min = minInput;
		this.max = maxInput;
		this.roomName = roomNameInput;
		this.roomId = roomIdInput;
		this.roomType = roomTypeInput;
		this.roomStatus = roomStatusInput;
		this.playspeedPoker = playSpeedInput;
		this.userVipId = userVipIdInput;
		this.lockedFlag = lockedFlagInput;
		this.createdDate = createdDateInput;
		this.tipDealer = tipDealerInput;
		this.vipFlag = vipFlagInput;
		
		id.text = roomNameInput;
		minmax.text = App.GetFormatedNumber(min) + "/" + App.GetFormatedNumber(max);
		littlebig.text = App.GetFormatedNumber(little) + "/" + App.GetFormatedNumber(big);
		
		this.maxPlayer = maxPlayerInput;
		
		playerNumber.minValue = 0;
		playerNumber.maxValue = maxPlayer;
		playerNumber.value = 0;
		
		button.onClick.AddListener(
			delegate{
				JoinRoom();
			});
	}
	
	public void JoinRoom() {
		Camera.main.GetComponent<AudioSource>().Play();

		// A balance equal to min is also refused: with min 1000, a player holding exactly 1000
		// chips gets the toast. If App.language matches no case, the toast shows an empty message.
		if (App.chip <= min) {
			string message = string.Empty;
			switch (App.language) {
			case App.LANGUAGE_ENGLISH :
				message = "You dont have sufficient chip to join this room";
				break;
			case App.LANGUAGE_BAHASA :
				message = "Kamu tidak punya chip yang cukup untuk bergabung dengan ruangan ini";
				break;
			case App.LANGUAGE_CHINESE :
				message = "cang cing cong";
				break;
			}
			
			Toast.self.Show(message);
			
		}else {
			
			// Only speed value 1 turns the fast indicator on, and any other value turns it off.
			if(playspeedPoker == 1) {
				GameController.isIndicatorFast = true;
			}else {
				GameController.isIndicatorFast = false;
			}
			
			Loading.self.Open();
			
			if(isTournament) {
				// Stopping by name first keeps repeated clicks to at most one check request
				// running.
				StopCoroutine("DoCheckRoom");
				StartCoroutine("DoCheckRoom");
			}else {
				try {
					// Stores the room parameters and registers this row with RoomController before
					// asking Photon to join roomId. A UnityException from any of these steps
					// closes the loading overlay opened above.
					GameController.InitParam(roomId,roomName, little, big, min, max);
					RoomController.self.SetRoomListController(this);
					PhotonNetwork.JoinRoom(roomId);
				}catch(UnityException) {
					Loading.self.Close();
				}
			}
		}
	}
	
	/// <summary>
	/// Posts roomId and parses the JSON reply. A STATUS_ROOM of 0 closes loading and shows a
	/// localized refusal. Any other value registers this row with TournamentController and joins
	/// with the tournament playing mode and maxPlayer. A request error only closes loading and
	/// logs.
	/// </summary>
	IEnumerator DoCheckRoom() {
		WWWForm form = new WWWForm();
		form.AddField("room_id", roomId);
		WWW www = new WWW("http://203.0.113.10/golden_poker/index.php/api/master/check_room", form);
		yield return www;
		
		if(www.error == null) {
			string result = www.text;
			Debug.Log("do check room : " + result);
			SimpleJSON.JSONNode jsonObject = SimpleJSON.JSON.Parse(result);
			if(jsonObject["STATUS_ROOM"].AsInt == 0) {
				
				switch(App.language) {
				case App.LANGUAGE_BAHASA :
					result = "Anda tidak bisa mengikuti turnamen ini";
					break;
				case App.LANGUAGE_ENGLISH :
					result = "You cant join this tournament";
					break;
				case App.LANGUAGE_CHINESE :
					result = "cing cong";
					break;
				}
				
				Loading.self.Close();
				Toast.self.Show(result);
			}else {
				TournamentController.self.SetRoomListController(this);
				GameController.InitParam(roomId,roomName, little, big, min, max, GameController.PLAYING_MODE_TOURNAMENT, maxPlayer);
				PhotonNetwork.JoinRoom(roomId);
			}
		}else {
			Loading.self.Close();
			Debug.Log("do check room error : " + www.error);
		}
	}
	
	public void CreateRoom() {
		try {
			Loading.self.Open();
			// Numbers become strings by concatenation, so a little blind of 50 is sent as "50".
			NetworkManager.CreateRoom(roomId, "" + little, "" + big, "" + min, "" + max, "1");
		}catch(UnityException) {
			Loading.self.Close();
		}
	}
	
	public void FilterSpeed(int playSpeedInput) {
		// This method can only hide: a row already hidden stays hidden even when its speed
		// matches.
		if(gameObject.activeSelf && playspeedPoker != playSpeedInput) {
			gameObject.SetActive(false);
		}
	}
	
	public bool IsActive() {
		return gameObject.activeSelf;
	}
	
	/// <summary>
	/// Order matters. The speed test sets visibility first, the blind and buy-in test can only
	/// hide, and the seat test runs only on rows still visible. Passing 0 for any of the four
	/// values skips the exact-match test.
	/// </summary>
	public void Filter(long littleInput, long bigInput, long minInput, long maxInput, int settingIndex, int speedInput) {
		Debug.Log("filter");
		if(speedInput != playspeedPoker) {
			gameObject.SetActive(false);
		}else {
			gameObject.SetActive(true);
		}
		
		if(littleInput != 0 && bigInput != 0 && minInput != 0 && maxInput != 0) {
			if(little != littleInput || big != bigInput || min != minInput || max != maxInput) {
				gameObject.SetActive(false);
			}
		}
		
		if(gameObject.activeSelf) {
			// Example: with SETTING_OTHERS, a 6-seat room holding 3 players stays visible, while a
			// 9-seat room, a full room or an empty room is hidden.
			switch(settingIndex) {
			case RoomController.SETTING_NONE :
				break;
			case RoomController.SETTING_9PLAYERS :
				if(maxPlayer != 9) {
					gameObject.SetActive(false);
				}
				break;
			case RoomController.SETTING_FULL :
				if(currentPlayer != maxPlayer) {
					gameObject.SetActive(false);
				}
				break;
			case RoomController.SETTING_EMPTY :
				if(currentPlayer != 0) {
					gameObject.SetActive(false);
				}
				break;
			case RoomController.SETTING_OTHERS :
				if(maxPlayer == 9 || currentPlayer == maxPlayer || currentPlayer == 0) {
					gameObject.SetActive(false);
				}
				break;
			}
		}
	}
}
