/*
 * Shows one friend row. InitData sets the name, shows the accept button only for pending requests,
 * and starts loading the picture and the online status. Accept posts friend_status 1 for this pair
 * and hides the button when the server returns true. Detail passes the stored data on to
 * FriendDetail.self.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SimpleJSON;

public class FriendItem : MonoBehaviour
{
	public RawImage profilePic;
	public Text username;
	public GameObject acceptGameObject;

	private string userId;
	private string chip;
	/// <summary>
	/// Stays false until DoGetOnlineStatus finishes, so Detail reports offline before then. A
	/// network error leaves it unchanged.
	/// </summary>
	private bool isOnline;


	public void InitData (string name,string idInput,long chipInput, bool isPending)
	{
		if (!isPending) 
		{
			acceptGameObject.SetActive (false);
		}
		else 
		{
			acceptGameObject.SetActive (true);
		}

		username.text = name;
		userId = idInput;
		chip = App.GetFormatedNumber (chipInput);
		StartCoroutine (DoSetProfilePic ());
		StartCoroutine (DoGetOnlineStatus ());
	}

	private IEnumerator DoGetOnlineStatus ()
	{
		WWWForm form = new WWWForm ();
		form.AddField ("user_id", userId);
		WWW www = new WWW ("http://203.0.113.10/golden_poker/index.php/api/user/get_online_status", form);
		yield return www;
		if (www.error == null) 
		{
			Debug.Log ("get online status : " + www.text);

			string result = www.text;
			JSONNode jsonObject = JSON.Parse (result);

			// Only an IS_ONLINE value of exactly 1 counts as online.
			if (jsonObject ["IS_ONLINE"].AsInt == 1) 
			{
				isOnline = true;
			}
			else 
			{
				isOnline = false;
			}
		}
		else 
		{
			Debug.Log ("get online status : " + www.error);
		}
	}

	private IEnumerator DoSetProfilePic ()
	{
		WWW www = new WWW ("http://203.0.113.10/golden_poker/image/" + userId + ".png");
		yield return www;
		if (www.error == null && www.texture != null) 
		{
			profilePic.texture = www.texture;
		}
	}

	public void Accept ()
	{
		Camera.main.GetComponent<AudioSource> ().Play ();
		StartCoroutine (DoAccept ());
	}

	private IEnumerator DoAccept ()
	{
		Loading.self.Open ();
		WWWForm form = new WWWForm ();
		form.AddField ("user_id", App.userId);
		form.AddField ("user_friend_id", userId);
		form.AddField ("friend_status", "1");
		WWW www = new WWW ("http://203.0.113.10/golden_poker/index.php/api/user/update_status_friend", form);
		yield return www;
		if (www.error == null) 
		{
			try
			{	
				string result = www.text;
				JSONNode jsonObject = JSON.Parse ( result );
				if (jsonObject ["return"].AsBool) 
				{
					acceptGameObject.SetActive (false);
				}
				else 
				{
					Debug.Log (jsonObject ["error"]);
				}
			}
			catch (System.Exception e)
			{
				Debug.Log (e.ToString ());
			}
		} 
		else 
		{
			Debug.Log (www.error);
		}
		Loading.self.Close ();
	}

	public void Detail ()
	{
		Camera.main.GetComponent<AudioSource> ().Play ();

		// chip is the formatted string made in InitData, and the picture is whatever
		// DoSetProfilePic has loaded so far.
		FriendDetail.self.InitData (userId, (Texture2D)profilePic.texture, chip, isOnline);
	}

}
