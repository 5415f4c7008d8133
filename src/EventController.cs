/*
 * Runs an events screen. Awake registers this as the static instance and loads all events,
 * creating one toggle row per event under footerParent. Those rows call ToggleEvent, which shows
 * the chosen event's text, keeps its id in currentEvent and loads its image. CreateUerEvent then
 * posts that id for the current user. A lottery panel is shown and hidden through an animator
 * flag, and LotteryHandle spins a board that slows to a stop.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SimpleJSON;

public class EventController : MonoBehaviour
{

	/// <summary>
	/// Upper bound for loteryTime. DoLotery adds 5 per second, so a spin lasts about 4 seconds.
	/// </summary>
	private const int LOTERY_MAX_TIME = 20;

	/**
		Initialization
	*/
	public static EventController self;
	public AudioSource audioSource;
	public GameObject loteryPanel;
	public Animator loteryAnimator;
	public Transform loteryBoard;
	public Text debugText;
	public Transform footerParent;
	public Text contentTitle, contentDate, contentValue;
	public RawImage image;
	public ToggleGroup toggleGroup;

	/**
		Internal
	*/
	private string currentEvent;
	private float loteryTime;
	private bool isLotery;

	private IEnumerator ChangeScene (int index)
	{
		Loading.self.Open ();
		yield return null;
		Application.LoadLevelAsync (index);
	}

	public void Awake ()
	{	
		// Set before the events load, so EventItem.Init can reach this instance and its
		// toggleGroup.
		self = this;

		StartCoroutine (GetEventsData ());
	}

	public void ToggleEvent (bool val, string eventId, string name, int status, string desc, string exp)
	{
		Debug.Log ("Toggle Event");
		// Only the toggle being switched on updates the content; the off change from the row that
		// was selected before is ignored.
		if (val)
		{
			currentEvent = eventId;
			audioSource.Play ();
			contentTitle.text = name;
			contentDate.text = exp;
			contentValue.text = desc;

			StopCoroutine (DoLoadImage (eventId));
			StartCoroutine (DoLoadImage (eventId));
		}
	}

	private IEnumerator DoLoadImage (string eventId)
	{
		WWW www = new WWW ("http://203.0.113.10/golden_poker/image/" + eventId + ".png");
		yield return www;
		if (www.error == null) 
		{
			if (www.texture != null)
			{
				Debug.Log ("image not null");
				// Scales the download to the current placeholder's size, so image must already
				// hold a texture.
				image.texture = App.MakeScalledTexture (www.texture, image.texture.width, image.texture.height);
			}
		}
		else 
		{
			Debug.Log ("http://203.0.113.10/golden_poker/image/" + eventId + ".png");
			Debug.Log ("image null " + www.error);
		}
	}

	public void Back ()
	{
		audioSource.Play ();
		StartCoroutine (ChangeScene (App.SCENE_MENU));
	}

	public void LotteryHandle ()
	{
		audioSource.Play ();

		this.loteryTime = 0;
		StartCoroutine (DoLotery ());
	}

	/// <summary>
	/// Each frame rotates the board by LOTERY_MAX_TIME minus loteryTime, so the step shrinks from
	/// 20 toward 0; at loteryTime 10 it turns 10 degrees a frame.
	/// </summary>
	private IEnumerator DoLotery ()
	{
		while (loteryTime < LOTERY_MAX_TIME) 
		{
			this.loteryTime += 5 * Time.deltaTime;
			loteryBoard.Rotate (new Vector3 (0, 0, LOTERY_MAX_TIME - loteryTime));
			yield return null;
		}
	}

	public void Lottery ()
	{
		audioSource.Play ();
		// Flips on each call, so the same button both shows and hides the panel.
		this.isLotery = !this.isLotery;

		if (isLotery) 
		{
			// Cancels a pending hide, so reopening within the one-second delay does not switch the
			// panel off.
			StopCoroutine ("HideLotery");

			if (!loteryPanel.activeSelf) 
			{
				loteryPanel.SetActive (true);
			}
			loteryAnimator.SetBool ("isshow", true);
		}  
		else
		{
			loteryAnimator.SetBool ("isshow", false);
			StartCoroutine ("HideLotery");
		}
	}

	private IEnumerator HideLotery ()
	{
		// Waits one second so the animation for isshow false can play before the panel is
		// deactivated.
		yield return new WaitForSeconds (1);
		loteryPanel.SetActive (false);
	}

	IEnumerator GetEventsData ()
	{
		WWWForm form = new WWWForm ();
		form.AddField ("x", "x");
		WWW www = new WWW ("http://203.0.113.10/golden_poker/index.php/api/master/get_all_event", form);
		yield return www;
		if (www.error == null) 
		{
			try
			{
				string result = www.text;
				Debug.Log ("all event : " + result);

				foreach (Transform child in footerParent) 
				{
					Destroy (child.gameObject);
				}

				// The server may answer with a single object or with an array, and the first
				// character picks the branch. Any other text leaves the footer empty.
				if (result.StartsWith ("{")) 
				{
					JSONNode jsonObject = JSON.Parse (result);

					GameObject go = Instantiate (Resources.Load ("Prefabs/EventItem")) as GameObject;
					go.transform.SetParent (footerParent, false);

					EventItem eventItem = go.GetComponent<EventItem> ();
					eventItem.Init (
                        		jsonObject ["EVENT_ID"],
                        		jsonObject ["EVENT_NAME"],
                        		jsonObject ["EVENT_STATUS"].AsInt,
                        		jsonObject ["EVENT_DESC"],
                        		jsonObject ["EVENT_EXPIRED_DT"]
					);
				} 
				else if (result.StartsWith ("[")) 
				{
					JSONNode jsonArray = JSONNode.Parse (result);

					Debug.Log ("item count : " + jsonArray.Count);

					for (int i = 0; i < jsonArray.Count; i++)
					{
						JSONNode jsonObject = jsonArray [i];

						GameObject go = Instantiate (Resources.Load ("Prefabs/EventItem")) as GameObject;
						go.transform.SetParent (footerParent, false);

						EventItem eventItem = go.GetComponent<EventItem> ();

						eventItem.Init (
                            	jsonObject ["EVENT_ID"],
                            	jsonObject ["EVENT_NAME"],
                            	jsonObject ["EVENT_STATUS"].AsInt,
                            	jsonObject ["EVENT_DESC"],
                            	jsonObject ["EVENT_EXPIRED_DT"]
						);
					}
				}
			}
			catch (UnityException e)
			{
				debugText.text = "all event " + e.ToString ();
			}
		}
		else 
		{
			debugText.text = "all event " + www.error;
		}
	}
		
	public void CreateUerEvent ()
	{
		Camera.main.GetComponent<AudioSource> ().Play ();
		StartCoroutine (DoCreateUserEvent ());
	}

	private IEnumerator DoCreateUserEvent ()
	{
		Loading.self.Open ();
		WWWForm form = new WWWForm ();
		form.AddField ("user_id", App.userId);
		// Sends the event last switched on through ToggleEvent.
		form.AddField ("event_id", currentEvent);
		WWW www = new WWW ("http://203.0.113.10/golden_poker/index.php/api/user/create_user_event", form);
		yield return www;
		if (www.error == null) 
		{
			Debug.Log (www.text);
		}
		else 
		{
			Debug.Log (www.error);
		}
		Loading.self.Close ();
	}
}
