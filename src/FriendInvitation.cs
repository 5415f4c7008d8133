/*
 * Manages a slide-in list for choosing friends to invite into a room. Show clears old rows and
 * fetches the friend list, keeping the created rows in listInviteFriend. Cancel and Done both
 * animate the panel out, but only Cancel also clears the choices. Callers can check IsFriendValid
 * and GetFriendNumber, then call SendInvitatation, which posts one invitation per selected friend.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using UnityEngine.UI;

public class FriendInvitation : MonoBehaviour
{
	/**
		Initialization
	*/
	public static FriendInvitation self;
	/// <summary>
	/// Hides the inherited gameObject member; Show and Hide toggle the object assigned here.
	/// </summary>
	public GameObject gameObject;
	public Animator animator;
	public Transform parent;

	/// <summary>
	/// Null after ClearFriend until GetFriendData builds it again, so readers see null while a
	/// fetch is pending.
	/// </summary>
	private InviteFriendItem[] listInviteFriend;

	void Start () 
	{
		self = this;
	}

	public void Cancel ()
	{
		Camera.main.GetComponent<AudioSource> ().Play ();
		StartCoroutine (Hide ());

		ClearFriend ();
	}

	public int GetFriendNumber ()
	{
		int count = 0;

		foreach (InviteFriendItem item in listInviteFriend)
		{
			if (item.IsSelected ())
			{
				count++;
			}
		}

		return count;
	}

	/// <summary>
	/// Returns false with a toast when there is no list, and false without a toast when rows exist
	/// but none is selected.
	/// </summary>
	public bool IsFriendValid ()
	{
		if (listInviteFriend == null || listInviteFriend.Length == 0)
		{
			Toast.self.Show ("Please specify invite list");
			return false;
		}

		foreach (InviteFriendItem item in listInviteFriend)
		{
			if (item.IsSelected ())
			{
				return true;
			}
		}

		return false;
	}

	public void SendInvitatation (string roomId)
	{
		// Runs on RoomController.self, so the sends keep going after Hide deactivates this panel's
		// object.
		RoomController.self.StartCoroutine (DoSendInvitation (roomId));	
	}

	/// <summary>
	/// Sends one request at a time: each is awaited and disposed before the next selected friend is
	/// posted.
	/// </summary>
	private IEnumerator DoSendInvitation (string roomId)
	{
		foreach (InviteFriendItem item in listInviteFriend)
		{
			if (item.IsSelected ())
			{
				WWWForm form = new WWWForm ();
				form.AddField ("user_id_vip", App.userId);
				form.AddField ("user_id", item.id);
				form.AddField ("room_id", roomId);

				WWW www = new WWW ("http://203.0.113.10/golden_poker/index.php/api/user/vip_invitation", form);
				yield return www;

				if (www.error == null) 
				{
					Debug.Log ("friend invitation success : " + www.text);
				} 
				else 
				{
					Debug.Log ("friend invitation failed : " + www.error);
				}
				www.Dispose ();
				www = null;
				form = null;
			}
		}
		yield return null;
	}

	public void Done ()
	{
		Camera.main.GetComponent<AudioSource> ().Play ();
		StartCoroutine (Hide ());
	}

	public void Show ()
	{
		if (!gameObject.activeSelf) 
		{
			gameObject.SetActive (true);
		}

		ClearFriend ();
		StartCoroutine ("GetFriendData");
		animator.SetBool ("isshow", true);
	}

	private IEnumerator Hide ()
	{
		// Stops a fetch still in flight so it cannot fill the list after the panel is hidden.
		StopCoroutine ("GetFriendData");
		animator.SetBool ("isshow", false);
		yield return new WaitForSeconds (1);
		gameObject.SetActive (false);
	}

	private void ClearFriend ()
	{
		foreach (Transform child in parent)
		{
			Destroy (child.gameObject);
		}
		listInviteFriend = null;
	}

	private IEnumerator GetFriendData ()
	{
		WWWForm form = new WWWForm ();
		form.AddField ("user_id", App.userId);

		WWW www = new WWW ("http://203.0.113.10/golden_poker/index.php/api/user/get_all_user_friend", form);
		yield return www;
		if (www.error == null) 
		{
			string result = www.text;
			Debug.Log (result);
			// Clears again when the reply arrives, so repeated calls to Show do not leave
			// duplicate rows.
			ClearFriend ();

			// 1 item
			if (result.StartsWith ("{")) 
			{
				JSONNode jsonObject = JSON.Parse (result);
				listInviteFriend = new InviteFriendItem[1];
				GameObject go = Instantiate (Resources.Load ("Prefabs/InviteFriendItem")) as GameObject;
				go.transform.SetParent (parent, false);
				listInviteFriend [0] = go.GetComponent<InviteFriendItem> ();
				listInviteFriend [0].SetInit (jsonObject ["USER_FRIEND_ID"], jsonObject ["user_friend_name"], 0);
			}
			// several items
			else if (result.StartsWith ("[")) 
			{
				JSONNode jsonArray = JSONNode.Parse (result);
				int counter = jsonArray.Count;

				listInviteFriend = new InviteFriendItem[counter];
				for (int i = 0; i < counter; i++)
				{
					JSONClass jsonObject = jsonArray [i].AsObject; 
					GameObject go = Instantiate (Resources.Load ("Prefabs/InviteFriendItem")) as GameObject;
					go.transform.SetParent (parent, false);
					listInviteFriend [i] = go.GetComponent<InviteFriendItem> ();
					listInviteFriend [i].SetInit (jsonObject ["USER_FRIEND_ID"], jsonObject ["user_friend_name"], 0);
				}
			}
		} 
		else 
		{
			Debug.Log (www.error);
		}
	}

}
