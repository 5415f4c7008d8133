using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class InteractController: MonoBehaviour
{
	public static InteractController self;
	public AudioSource audioSource;
	public GameObject newsPanel;
	public GameObject friendsPanel;
	public Transform newsParent;
	public InputField message;
	public Transform friendsParent;
	/// <summary>
	/// True while the news panel is showing. Each tab handler sets it and derives both panels'
	/// active state from it, so exactly one panel is visible.
	/// </summary>
	bool isNews;

    /// <summary>
    /// Opens the loading overlay, waits one frame, then starts the asynchronous load of the given
    /// scene index without waiting for it to finish.
    /// </summary>
    IEnumerator ChangeScene(int index)
    {
        Loading.self.Open();

        yield return null;

        Application.LoadLevelAsync(index);
    }

	void Awake()
	{
		self = this;

		// The three requests run concurrently. Both friend coroutines append to friendsParent, so
		// the order of the list depends on which reply arrives first.
		StartCoroutine(GetNewsData());
		StartCoroutine(GetAllUserFriend());
		StartCoroutine(GetAllNewUserFriend());
	}

	public void Back()
	{
		audioSource.Play();
        StartCoroutine(ChangeScene(App.SCENE_MENU));
	}

	public void TapFriends()
	{
		audioSource.Play();

		isNews = false;

		newsPanel.SetActive(isNews);
		friendsPanel.SetActive(!isNews);
	}

	public void TapNews()
	{
		audioSource.Play();

		isNews = true;

		newsPanel.SetActive(isNews);
		friendsPanel.SetActive(!isNews);
	}

	/// <summary>
	/// Fetches the player's existing friends and adds one Friend Item per record, with the chip
	/// count fixed at 0. A reply that starts with neither a brace nor a bracket adds nothing.
	/// </summary>
	IEnumerator GetAllUserFriend()
	{
		WWWForm form = new WWWForm();
		form.AddField("user_id", App.userId);

		WWW www = new WWW("http://203.0.113.10/golden_poker/index.php/api/user/get_all_user_friend", form);

		yield return www;

		if(www.error == null)
		{
			string result = www.text;

			Debug.Log ("get_all_user_friend : " + result);

			if(result.StartsWith("{"))
			{
				JSONNode jsonObject = JSONNode.Parse(result);

				// A single-object reply whose return flag is false ends the coroutine without
				// adding any item.
				if(!jsonObject["return"].AsBool)
				{
					yield break;
				}

				if(jsonObject != null)
				{
					GameObject friendItemObject = (GameObject)Instantiate(Resources.Load("Prefabs/Friend Item"));

					friendItemObject.transform.SetParent(friendsParent, false);

					FriendItem friendItem = friendItemObject.GetComponent<FriendItem>();

					var isPending = false;
					// Only the exact, case-sensitive label Pending marks the friend as pending.
					if((string)jsonObject["FRIEND_STATUS_LBL"] == "Pending")
					{
						isPending = true;
					}

					friendItem.InitData((string)jsonObject["user_friend_name"], (string)jsonObject["USER_FRIEND_ID"], 0,isPending);
				}
			}
			else if(result.StartsWith("["))
			{
				JSONNode jsonArray = JSONNode.Parse(result);

				if(jsonArray != null)
				{
					for(int i=0; i<jsonArray.Count; i++)
					{
						JSONNode jsonObject = jsonArray[i];

						if(jsonObject != null)
						{
							GameObject friendItemObject = (GameObject)Instantiate(Resources.Load("Prefabs/Friend Item"));

							friendItemObject.transform.SetParent(friendsParent, false);

							FriendItem friendItem = friendItemObject.GetComponent<FriendItem>();

							var isPending = false;
							string status = (string)jsonObject["FRIEND_STATUS_LBL"];
							if(status.Equals("Pending"))
							{
								isPending = true;
							}

							friendItem.InitData((string)jsonObject["user_friend_name"], (string)jsonObject["USER_FRIEND_ID"], 0, isPending);
						}
					}
				}
			}
		}
		else
		{
			Debug.Log ("get_all_user_friend : " + www.error);
		}
	}

	/// <summary>
	/// Follows the same flow as GetAllUserFriend against the new-friend endpoint. It reads the name
	/// and id under different key spellings and passes the record's USER_CHIPS as a long instead of
	/// 0.
	/// </summary>
	IEnumerator GetAllNewUserFriend()
	{
		WWWForm form = new WWWForm();
		form.AddField("user_id", App.userId);

		WWW www = new WWW("http://203.0.113.10/golden_poker/index.php/api/user/get_allnew_user_friend", form);

		yield return www;

		if(www.error == null)
		{
			string result = www.text;

			Debug.Log ("get all new user friend " + result);

			if(result.StartsWith("{"))
			{
				JSONNode jsonObject = JSONNode.Parse(result);

				if(!jsonObject["return"].AsBool)
				{
					yield break;
				}

				if(jsonObject != null)
				{
					GameObject friendItemObject = (GameObject)Instantiate(Resources.Load("Prefabs/Friend Item"));

					friendItemObject.transform.SetParent(friendsParent, false);

					FriendItem friendItem = friendItemObject.GetComponent<FriendItem>();

					var isPending = false;
					if((string)jsonObject["FRIEND_STATUS_LBL"] == "Pending")
					{
						isPending = true;
					}

					friendItem.InitData((string)jsonObject["USER_NAME"], (string)jsonObject["user_friend_id"], jsonObject["USER_CHIPS"].AsLong, isPending);
				}
			}
			else if(result.StartsWith("["))
			{
				JSONNode jsonArray = JSONNode.Parse(result);

				if(jsonArray != null)
				{
					for(int i=0; i<jsonArray.Count; i++)
					{
						JSONNode jsonObject = jsonArray[i];

						if(jsonObject != null)
						{
							GameObject friendItemObject = (GameObject)Instantiate(Resources.Load("Prefabs/Friend Item"));

							friendItemObject.transform.SetParent(friendsParent, false);

							FriendItem friendItem = friendItemObject.GetComponent<FriendItem>();

							var isPending = false;
							string status = (string)jsonObject["FRIEND_STATUS_LBL"];
							if(status.Equals("Pending"))
							{
								isPending = true;
							}

							friendItem.InitData((string)jsonObject["USER_NAME"], (string)jsonObject["user_friend_id"], jsonObject["USER_CHIPS"].AsLong, isPending);
						}
					}
				}
			}
		}
		else
		{
			Debug.Log ("get all new user friend : " + www.error);
		}
	}

	/// <summary>
	/// Rebuilds the news list. Existing children of newsParent are destroyed first, so each run
	/// replaces the list rather than appending to it.
	/// </summary>
	IEnumerator GetNewsData()
	{
		WWWForm form = new WWWForm();
		// The request carries only this placeholder field and no user id.
		form.AddField("x","x");

		WWW www = new WWW("http://203.0.113.10/golden_poker/index.php/api/master/get_all_news", form);

		yield return www;

		if(www.error == null)
		{
			try
			{
				string result = www.text;

				foreach(Transform obj in newsParent)
				{
					// Destroy takes effect at the end of the frame, so removing children inside
					// this loop does not disturb the enumeration.
					Destroy(obj.gameObject);
				}
				if(result.StartsWith("{"))
				{
					JSONNode jsonObject = JSONNode.Parse(result);

					GameObject newsObject = (GameObject)Instantiate(Resources.Load("Prefabs/NewsItem"));
					newsObject.transform.SetParent(newsParent, false);

					NewsItem newsItem = newsObject.GetComponent<NewsItem>();
					newsItem.Init((string)jsonObject["NEWS_NAME"], (string)jsonObject["NEWS_DESC"]);
				}
				else if(result.StartsWith("["))
				{
					JSONNode jsonArray = JSONNode.Parse(result);
					for(int i=0; i<jsonArray.Count; i++)
					{
						JSONNode jsonObject = jsonArray[i];

						GameObject newsObject = (GameObject)Instantiate(Resources.Load("Prefabs/NewsItem"));
						newsObject.transform.SetParent(newsParent, false);

						NewsItem newsItem = newsObject.GetComponent<NewsItem>();
						newsItem.Init((string)jsonObject["NEWS_NAME"], (string)jsonObject["NEWS_DESC"]);
					}
				}

			}
			catch(UnityException ex)
			{
				Debug.Log(ex.ToString());
			}
		}
	}

	/// <summary>
	/// Starts the gift only when FriendDetail holds a non-empty friend id. Otherwise it shows a
	/// toast whose English text is replaced for the Bahasa and Chinese language settings.
	/// </summary>
	public void SendGift()
	{
		if(FriendDetail.self.id != null && FriendDetail.self.id.Length>0)
		{
			StartCoroutine(DoSendGift());
		}
		else
		{
			var message = "Please select friend first";

			switch(App.language)
			{
			case App.LANGUAGE_BAHASA:
				message = "Pilih teman terlebih dahulu";
				break;
			case App.LANGUAGE_CHINESE:
				message = "Cang cing cong ceng";
				break;
			}
			Toast.self.Show(message);
		}
	}

	IEnumerator DoSendGift()
	{
		Loading.self.Open();


        // Random.Range with int arguments excludes the upper bound, so the gift is between 100 and
        // 99999 chips.
        var chipToSend = Random.Range(100, 100000);

		WWWForm form = new WWWForm();
		form.AddField("user_id", App.userId);
		// A negative chips_added debits the sender before anything is credited; a draw of 500
		// sends -500 here.
		form.AddField("chips_added", (-chipToSend) + "");
		WWW www = new WWW("http://203.0.113.10/golden_poker/index.php/api/user/update_chips", form);

		yield return www;

		// The || short-circuits, so the reply body is parsed only when there was no network error.
		if(www.error != null || !JSONNode.Parse(www.text)["return"].AsBool)
		{
			// The sender was not debited (e.g. not enough chips), so nothing is sent.
			Toast.self.Show(www.error ?? (string)JSONNode.Parse(www.text)["error"]);
			Loading.self.Close();
			yield break;
		}

		// The local chip total is lowered only after the server confirms the debit.
		App.chip -= chipToSend;

		form = new WWWForm();
		form.AddField("user_id", FriendDetail.self.id);
		form.AddField("chips_added", chipToSend + "");
		www = new WWW("http://203.0.113.10/golden_poker/index.php/api/user/update_chips", form);

		yield return www;

		if(www.error == null)
		{
			var result = www.text;

			JSONNode jsonObject = JSONNode.Parse(result);

			if(!jsonObject["return"].AsBool)
			{
				result = (string)jsonObject["error"];
			}
		}

		if(www.error != null || !JSONNode.Parse(www.text)["return"].AsBool)
		{
			// The friend was not credited: the sender is told and gets the chips back.
			Toast.self.Show(www.error ?? (string)JSONNode.Parse(www.text)["error"]);
			form = new WWWForm();
			form.AddField("user_id", App.userId);
			form.AddField("chips_added", chipToSend + "");
			www = new WWW("http://203.0.113.10/golden_poker/index.php/api/user/update_chips", form);
			yield return www;
			// The local total is restored only when the refund request completes without a network
			// error.
			if(www.error == null) App.chip += chipToSend;
		}

		// Closes the overlay on both the success path and the refund path; the early exit after a
		// failed debit closes it itself.
		Loading.self.Close();
	}
}
