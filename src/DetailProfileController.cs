/*
 * Drives a profile screen with three tabs (profile, tools and payment) that share one ScrollRect.
 * Awake fills the fields from the user data cached in App, hides the tools and payment panels, and
 * starts a server lookup that refreshes the chips, the win/lose counts and the card name. Each tab
 * handler hides the panel of the current tab, shows the new one, points the scroll view at it, and
 * restarts the coroutine that rebuilds that panel's list. ChangePhoto asks an Android plugin to
 * open a gallery, which calls ShowUri back by this object's name; SetImage then shows the picked
 * image, caches it in App and uploads it as PNG.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SimpleJSON;

public class DetailProfileController : MonoBehaviour
{

	/// <summary>
	/// Tab ids compared against currentTab. Its default of 0 matches TAB_PROFILE, so the profile
	/// tab counts as open at start.
	/// </summary>
	private const int TAB_PROFILE = 0;
	private const int TAB_TOOLS = 1;
	private const int TAB_PAYMENT = 2;

	/**
		Initialization
	*/
	public AudioSource audioSource;
	public Text username, chip, winLose, card;
	public RawImage profileImage;
	public Text id;
	public GameObject profilePanel;
	public GameObject toolsPanel;
	public GameObject paymentPanel;
	public RectTransform profileRect,toolsRect,paymentRect;

	public ScrollRect scrollRect;
	/// <summary>
	/// Each Tap method reads this to know which panel to hide before it switches.
	/// </summary>
	private int currentTab;

	void Awake ()
	{
		username.text = App.userName;
		chip.text = string.Empty + App.chip;
		if(App.profileImage != null)
		{
			// Scales the cached texture to the size of the placeholder already on the RawImage, so
			// the picture keeps the layout's size. A placeholder texture must be assigned in the
			// scene.
			profileImage.texture = App.MakeScalledCopyTexture (App.profileImage, profileImage.texture.width, profileImage.texture.height);
		}
		id.text = App.userId;

		// always disabled initially
		toolsPanel.SetActive(false);
		paymentPanel.SetActive(false);
		// load chip
		StartCoroutine (DoGetUserById (App.userId));
	}

	/// <summary>
	/// Posts the user id and, on success, overwrites App.chip with USER_CHIPS, then builds the
	/// win/lose line and the card name. On a network error it only writes a log line, and the
	/// fields keep the values Awake set.
	/// </summary>
	private IEnumerator DoGetUserById (string id)
	{
		WWWForm form = new WWWForm ();
		form.AddField ("user_id", id);
		WWW www = new WWW ("http://203.0.113.10/golden_poker/index.php/api/user/get_user_by_id", form);
		yield return www;
		if (www.error == null) 
		{
			string result = www.text;

			JSONNode jsonObject = JSON.Parse(result);
			App.chip = jsonObject["USER_CHIPS"].AsLong;
			// Replaces the unformatted chip number that Awake wrote.
			chip.text = App.GetFormatedNumber(App.chip);

			// set other

			string winText = "win";
			// English is the default; only the Bahasa and Chinese language codes change the word.
			switch (App.language)
			{
			case App.LANGUAGE_BAHASA: winText = "menang"; break;
			case App.LANGUAGE_CHINESE: winText = "cing"; break;
			}

			string loseText = "lose";
			switch (App.language)
			{
			case App.LANGUAGE_BAHASA: loseText = "kalah"; break;
			case App.LANGUAGE_CHINESE: loseText = "cong"; break;
			}

			// The counts stay 0 if the lookups throw, so the text then reads "0 win, 0 lose".
			int win = 0, lose = 0;

			try
			{
				win = jsonObject["HOLDEM_WON"].AsInt;
				lose = jsonObject["HOLDEM_LOSE"].AsInt;
			}
			catch (UnityException e)
			{
				Debug.Log(e.ToString());
			}

			winLose.text = win + " " + winText + ", " + lose + " " + loseText ;

			int cardVal = -1;
			try
			{
				cardVal = jsonObject["CARD_TYPE"].AsInt;
				card.text = App.GetCardName(cardVal);
			}
			catch (UnityException e)
			{
				Debug.Log(e.ToString());
			}

			Debug.Log ("get user by id : " + www.text);
		} else {
			Debug.Log ("get user by id : " + www.error);
		}

	}

	/// <summary>
	/// Opens the loading overlay and waits one frame so it is drawn before the scene load begins.
	/// </summary>
	private IEnumerator ChangeScene (int index)
	{
		Loading.self.Open ();
		yield return null;
		Application.LoadLevelAsync (index);
	}
		
	public void ChangePhoto ()
	{
		audioSource.Play ();

		try
		{
			AndroidJNI.AttachCurrentThread();
			AndroidJavaClass ajc = new AndroidJavaClass("com.milano.goldenpoker.UnityBridge");
			if (ajc == null)
			{
				Toast.self.Show ("activity is null");
			}
			else
			{
				// Passes this GameObject's name and "ShowUri" as the callback target, so the
				// object must keep its name for the picked image to arrive.
				ajc.CallStatic ("showGallery", this.gameObject.name, "ShowUri");
			}
		}
		catch (UnityException e)
		{
			Debug.Log(e.ToString());
		}
	}

	private static void showGallery ()
	{ }

	public void ShowUri (string uri)
	{
		Debug.Log("show uri : " + uri); 
		StartCoroutine (SetImage (uri));
	}

	/// <summary>
	/// Shows the picked image and caches it in App.profileImage before uploading, so it stays set
	/// locally even if the upload fails. The PNG is sent under the user id, and App.imageUrl points
	/// to the server copy only after the upload succeeds. The loading overlay is closed on every
	/// path.
	/// </summary>
	private IEnumerator SetImage (string uri)
	{
		Loading.self.Open ();
		WWW www = new WWW (uri);
		yield return www;

		if (www.error == null) 
		{
			Texture2D texture = www.texture;
			profileImage.texture = texture;
			App.profileImage = texture;

			if (texture != null)
			{
				byte[] bytes = texture.EncodeToPNG ();

				WWWForm form = new WWWForm ();

				form.AddField ("user_id", App.userId);
				form.AddBinaryData ("file", bytes, App.userId + ".png", "image/png");

				www = new WWW ("http://203.0.113.10/golden_poker/index.php/api/user/upload_photo_profile", form);
				yield return www;

				if (www.error == null) 
				{
					// image url
					App.imageUrl = "http://203.0.113.10/golden_poker/image/" + App.userId + ".png";
					Debug.Log (www.text);
				}
				else 
				{
					Debug.Log (www.error);
				}
			}
			else 
			{
				Toast.self.Show ("Texture is null");
			}
		}
		else 
		{
			Debug.Log (www.error);
		}

		Loading.self.Close ();
	}

	public void Cancel ()
	{
		audioSource.Play ();
		StartCoroutine (ChangeScene (App.SCENE_MENU));
	}
		
	/// <summary>
	/// Each Tap method follows the same order: play the click, hide the panel of currentTab, record
	/// the new tab, show its panel and swap scrollRect.content. Tapping the tab that is already
	/// open matches no case, so it only refreshes.
	/// </summary>
	public void TapPayment ()
	{
		Camera.main.GetComponent<AudioSource> ().Play ();

		switch (currentTab) 
		{
		case TAB_TOOLS:
			toolsPanel.SetActive (false);
			break;
		case TAB_PROFILE:
			profilePanel.SetActive (false);
			break;
		}

		this.currentTab = TAB_PAYMENT;

		paymentPanel.SetActive (true);
		scrollRect.content = paymentRect;

		// Starting it by name lets it be stopped by name, which drops a fetch still running from
		// an earlier tap so two lists are not built into one panel.
		StopCoroutine ("DoGetPayment");
		StartCoroutine ("DoGetPayment");
	}

	public void TapProfile ()
	{
		Camera.main.GetComponent<AudioSource> ().Play ();

		switch (currentTab) 
		{
		case TAB_TOOLS:
			toolsPanel.SetActive (false);
			break;
		case TAB_PAYMENT:
			paymentPanel.SetActive (false);
			break;
		}

		this.currentTab = TAB_PROFILE;

		profilePanel.SetActive (true);
		scrollRect.content = profileRect;
	}

	public void TapTools ()
	{
		Camera.main.GetComponent<AudioSource> ().Play ();

		switch (currentTab) 
		{
		case TAB_PROFILE:
			profilePanel.SetActive (false);
			break;
		case TAB_PAYMENT:
			paymentPanel.SetActive (false);
			break;
		}

		this.currentTab = TAB_TOOLS;

		toolsPanel.SetActive (true);
		scrollRect.content = toolsRect;

		StopCoroutine ("DoGetTools");
		StartCoroutine ("DoGetTools");
	}

	/// <summary>
	/// Destroys the old rows and waits a frame so the destruction takes effect. It then posts the
	/// user id and creates one Payment Item per entry of data when "return" is true. Any other
	/// reply is only logged.
	/// </summary>
	private IEnumerator DoGetPayment ()
	{
		Loading.self.Open ();

		foreach (Transform child in paymentPanel.transform)
		{
			Destroy (child.gameObject);
		}

		yield return null;

		WWWForm form = new WWWForm ();
		form.AddField ("user_id", App.userId);
		WWW www = new WWW ("http://203.0.113.10/golden_poker/index.php/api/user/list_payment", form);
		yield return www;
		if (www.error == null) 
		{
			Debug.Log ("get list payment " + www.text);

			string result = www.text;
			JSONNode jsonObject = JSON.Parse (result);

			// The payment list reports success under "return", while DoGetTools reads "result".
			if (jsonObject ["return"].AsBool) {
				
				JSONArray jsonArray = jsonObject ["data"].AsArray;

				if (jsonArray.Count > 0) 
				{
					for (int i = 0; i < jsonArray.Count; i++)
					{
						jsonObject = jsonArray [i];

						GameObject go = Instantiate (Resources.Load ("Prefabs/Payment Item")) as GameObject;
						go.transform.SetParent (paymentPanel.transform, false);

						PaymentItem item = go.GetComponent<PaymentItem> ();
						item.SetData(
							jsonObject ["PAYMENT_TYPE"],
							jsonObject ["PAYMENT_DATE"],
							jsonObject ["PAYMENT_DESC"]
						);
					}
				}
			}
			else
			{
				Debug.Log (jsonObject ["error"]);
			}
		} 
		else 
		{
			Debug.Log ("get list payment " + www.error);
		}

		Loading.self.Close ();
	}

	/// <summary>
	/// Follows the same flow as DoGetPayment for the inventory, filling toolsPanel with Tools User
	/// Item rows. A false "result" leaves the panel empty and writes no log line.
	/// </summary>
	private IEnumerator DoGetTools ()
	{
		Loading.self.Open ();

		foreach (Transform child in toolsPanel.transform)
		{
			Destroy (child.gameObject);
		}

		yield return null;

		WWWForm form = new WWWForm ();
		form.AddField ("user_id", App.userId);
		WWW www = new WWW ("http://203.0.113.10/golden_poker/index.php/api/user/get_user_inventory", form);
		yield return www;
		if (www.error == null) 
		{
			Debug.Log ("get user inventory " + www.text);

			string result = www.text;
			JSONNode jsonObject = JSON.Parse (result);

			if (jsonObject ["result"].AsBool) {
				
				JSONArray jsonArray = jsonObject ["data"].AsArray;

				if (jsonArray.Count > 0) 
				{
					for (int i = 0; i < jsonArray.Count; i++)
					{
						jsonObject = jsonArray [i];

						GameObject go = Instantiate (Resources.Load ("Prefabs/Tools User Item")) as GameObject;
						go.transform.SetParent (toolsPanel.transform, false);

						ToolsUserItem item = go.GetComponent<ToolsUserItem> ();
						item.SetData(
							jsonObject ["ITEM_ID"],
							jsonObject ["ITEM_NAME"]
						);
					}
				}
			}
		} 
		else 
		{
			Debug.Log ("get user inventory " + www.error);
		}

		Loading.self.Close ();
	}
}
