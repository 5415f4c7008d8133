/*
 * Drives the private-room creation panel: OpenPanel shows it with VIP markers, and Create
 * validates the typed name, bet and cash values and the friend invitation. DoCreateRoom then posts
 * the room to the server, stores the parameters in GameController, sends invitations and opens the
 * room through NetworkManager. Every outcome of DoCreateRoom ends by closing the panel and the
 * loading overlay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class CreateRoom : MonoBehaviour
{
	public GameObject createRoomPanel;
	public Animator createRoomAnimator;
	public GameObject vip;
	public GameObject crown;
	public Text userName;
	public Text little;
	public Text big;
	public Text min;
	public Text max;
	public FriendInvitation friendInvitation;

	public string GetRoomName ()
	{
		return userName.text;
	}

	public string GetLittle ()
	{
		return little.text;
	}

	public string GetBig ()
	{
		return big.text;
	}

	public string GetMin ()
	{
		return min.text;
	}

	public string GetMax ()
	{
		return max.text;
	}

	public void OpenPanel (bool isVip)
	{
		// Stops a pending delayed hide from an earlier cancel, which would otherwise deactivate
		// the panel one second after it was reopened.
		StopCoroutine ("CancelRoomAnimator");

		if (!createRoomPanel.activeSelf)
			createRoomPanel.SetActive (true);

		vip.SetActive (isVip);
		crown.SetActive (isVip);
		createRoomAnimator.SetBool ("isshow", true);
	}

	public void CancelCreateRoom ()
	{
		Camera.main.GetComponent<AudioSource> ().Play ();
		createRoomAnimator.SetBool ("isshow", false);
		// The panel is deactivated only after a one-second wait, giving the hide animation time to
		// play.
		StartCoroutine ("CancelRoomAnimator");
	}

	private IEnumerator CancelRoomAnimator ()
	{
		yield return new WaitForSeconds (1);
		createRoomPanel.SetActive (false);
	}

	public void Invite ()
	{
		Camera.main.GetComponent<AudioSource> ().Play ();
		friendInvitation.Show ();
	}

	public void Create ()
	{
		// Checks run in order and only the first failing one is shown; little 10, big 20, min 20,
		// max 100 passes, while min 15 fails because it is below the big bet.
		if (!string.IsNullOrEmpty (userName.text) && !string.IsNullOrEmpty (little.text) && !string.IsNullOrEmpty (big.text) && !string.IsNullOrEmpty (min.text) && !string.IsNullOrEmpty (max.text)) {
			int littleBetValue, bigBetValue, minValue, maxValue;

			if (!int.TryParse (little.text, out littleBetValue) || !int.TryParse (big.text, out bigBetValue) || !int.TryParse (min.text, out minValue) || !int.TryParse (max.text, out maxValue)) {
				Toast.self.Show ("Please fill in a valid number");
			} else if (littleBetValue == 0) {
				Toast.self.Show ("LITTLE BET cannot be zero");
			} else if (bigBetValue == 0) {
				Toast.self.Show ("BIG BET cannot be zero");
			} else if (minValue == 0) {
				Toast.self.Show ("MIN CASH cannot be zero");
			} else if (maxValue == 0) {
				Toast.self.Show ("MAX CASH cannot be zero");
			} else if (bigBetValue <= littleBetValue) {
				Toast.self.Show ("BIG BET must be bigger than LITTLE BET");
			} else if (maxValue <= minValue) {
				Toast.self.Show ("MAX CASH must be bigger than MIN CASH");
			} else if (minValue < bigBetValue) {
				Toast.self.Show ("MIN CASH must be bigger than BIG BET");
			}else if (FriendInvitation.self != null) {
				if (FriendInvitation.self.IsFriendValid ())
					StartCoroutine (DoCreateRoom ());
			}else {
				Toast.self.Show ("Please invite first");
			}
		} else {
			Toast.self.Show ("Please fill in the blank field");
		}
	}

	private IEnumerator DoCreateRoom ()
	{
		Loading.self.Open ();

		WWWForm form = new WWWForm ();
		form.AddField ("user_id", App.userId);
		form.AddField ("room_name", GetRoomName ());
		form.AddField ("room_status", "1");
		form.AddField ("stakes_min", GetMin ());
		form.AddField ("stakes_max", GetMax ());
		form.AddField ("buyin_min", GetLittle ());
		form.AddField ("buyin_max", GetBig ());
		// max_player is the number of invited friends plus one.
		form.AddField ("max_player", (friendInvitation.GetFriendNumber () + 1) + string.Empty);
		form.AddField ("playspeed_poker", "1");
		form.AddField ("locked_flag", "1");
		form.AddField ("tip_dealer", "1");
		form.AddField ("vip_flag", "1");

		WWW www = new WWW ("http://203.0.113.10/golden_poker/index.php/api/user/create_room_vip", form);
		yield return www;

		if (www.error == null) {
			string result = www.text;
			Debug.Log (result);

			var jsonObject = JSON.Parse (result);

			if (jsonObject ["return"].AsBool) {
				string roomId = jsonObject ["room_id"];

				// int.Parse relies on Create having already confirmed that all four fields parse
				// as integers.
				GameController.InitParam (roomId, 
					GetRoomName (), 
					int.Parse (GetLittle ()), 
					int.Parse (GetBig ()), 
					int.Parse (GetMin ()), 
					int.Parse (GetMax ()), 
					GameController.PLAYING_MODE_VIP,
					(friendInvitation.GetFriendNumber () + 1));

				www.Dispose ();
				www = null;
				friendInvitation.SendInvitatation (roomId);

				// The room is opened on the network only after invitations are sent and one frame
				// has passed.
				yield return null;

				NetworkManager.CreateRoom (roomId, 
					GetLittle (), 
					GetBig (), 
					GetMin (), 
					GetMax (), 
					(friendInvitation.GetFriendNumber () + 1) + string.Empty);
			}
		} else {
			Debug.Log (www.error);
		}
		// Reached on success, on a request error and on a false return flag alike.
		yield return null;
		CancelCreateRoom ();
		Loading.self.Close ();
	}
}
