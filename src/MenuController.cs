/*
 * Runs the main menu. Labels are filled from the profile data cached on App, and each menu button
 * plays a click and opens a scene through ChangeScene. Logout, language and bonus requests are
 * posted to the game server behind the Loading overlay. Awake starts a fetch of win/lose totals
 * that rewrites the label when it returns. Photon room callbacks send the player into a game or
 * report a failure.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class MenuController : MonoBehaviour
{
		private const int NORMAL_ID = 0;
		private const int TUTORIAL_ID = 1;
		private const int SUB_MENU_ID = 2;
		private const int SLOT_ID = 3;
		private const int CREATE_ROOM_ID = 4;
		private const int CREATE_ROOM_SUBMIT_ID = 5;
		private const int CREATE_ROOM_NAME = 0;
		private const int CREATE_ROOM_LITTLE = 1;
		private const int CREATE_ROOM_BIG = 2;
		private const int CREATE_ROOM_MIN = 3;
		private const int CREATE_ROOM_MAX = 4;
		public static MenuController self;
		public AudioSource audioSource;
		
		public RawImage profileImage;
		public RectTransform profileImageRect;
		public Text username;
		public Text chip;
		public Text coin;
		public Text winLose;
		public Text level;

		public DailyBonus dailyBonus;

		private bool isCreateRoom;
		private bool isCreateRoomSubmit;
		private bool tryToCreateRoom;
		private int createRoomId = -1;

		void Awake ()
		{
				self = this;
				
				// This first draws the win/lose label from the totals already cached in App;
				// DoUserAccumulationScore redraws it once fresh numbers arrive.
				SetWinLose();
				
				StartCoroutine(DoUserAccumulationScore());
		}
		
		/// <summary>
		/// Writes win/lose in the current language; an unknown language index leaves the label
		/// unchanged.
		/// </summary>
		void SetWinLose()
		{
			switch(App.language)
			{
			case App.LANGUAGE_BAHASA:
				winLose.text = "MENANG : " + App.totalWin + " , KALAH : " + App.totalLose;
				break;
			case App.LANGUAGE_ENGLISH:
				winLose.text = "WIN : " + App.totalWin + " , LOSE : " + App.totalLose;
				break;
			case App.LANGUAGE_CHINESE:
				winLose.text = "赢 : " + App.totalWin + " , 输 : " + App.totalLose;
				break;
			}
		}

		void Start ()
		{
				if (App.profileImage != null) {
						Debug.Log ("set profile image");
						// Scales a copy of the cached picture to the RawImage's rect size, with
						// each side truncated to an int.
						profileImage.texture = App.MakeScalledCopyTexture (App.profileImage, (int) profileImageRect.rect.width, (int) profileImageRect.rect.height);
				} else {
						Debug.Log ("not set profile image");
				}

				SetChip();
				
				coin.text = "$" + App.GetFormatedNumber(App.coin);
				
				string levelText = string.Empty;
				switch(App.language)
				{
				case App.LANGUAGE_BAHASA:
					levelText = "TINGKATAN : ";
					break;
				case App.LANGUAGE_ENGLISH:
					levelText = "LEVEL : ";
					break;
				case App.LANGUAGE_CHINESE:
					levelText = "级别 : ";
					break;
				}
				level.text = levelText + App.level;
				username.text = App.userName;
				// In test mode the menu immediately continues to the room scene.
				if (GameController.isTesting) {
						TapTable ();
				}
		}
		
		public void SetChip()
		{
			chip.text = App.GetFormatedNumber(App.chip);
		}

		/// <summary>
		/// Also runs the logout request when the application quits.
		/// </summary>
		void OnApplicationQuit()
		{
			StartCoroutine (DoLogout ());
		}

		public void Logout ()
		{
				audioSource.Play ();
				StartCoroutine (DoLogout ());
		}

		/// <summary>
		/// Tells the server the user logged out and returns to the login scene. The scene change
		/// happens whether or not the request failed.
		/// </summary>
		IEnumerator DoLogout ()
		{
				Loading.self.Open ();
				
				WWWForm form = new WWWForm ();
				form.AddField ("user_id", App.userId);
				
				WWW www = new WWW ("http://203.0.113.10/golden_poker/index.php/api/user/logout", form);
				yield return www;
				
				// Waiting on ChangeScene only covers its one-frame delay, so Close runs as soon as
				// the asynchronous load has started.
				yield return StartCoroutine (ChangeScene (App.SCENE_LOGIN));
				Loading.self.Close ();
		}

		public void GetChip()
		{
				dailyBonus.Show ();
		}

		public void DailyMission ()
		{
				audioSource.Play ();
				StartCoroutine (ChangeScene (App.SCENE_DAILYMISSION));
		}

		public void Achievement ()
		{
				audioSource.Play ();
				StartCoroutine (ChangeScene (App.SCENE_ACHIEVEMENT));
		}

		public void TapInteract ()
		{
				audioSource.Play ();
				StartCoroutine (ChangeScene (App.SCENE_INTERACT));
		}

		public void TapMessage ()
		{
				audioSource.Play ();
				StartCoroutine (ChangeScene (App.SCENE_MESSAGE));
		}

		public void TapEvent ()
		{
				audioSource.Play ();
				StartCoroutine (ChangeScene (App.SCENE_EVENT));
		}

		public void TapTool ()
		{
				audioSource.Play ();
				StartCoroutine (ChangeScene (App.SCENE_TOOL));
		}

		public void Profile ()
		{
				audioSource.Play ();
				StartCoroutine (ChangeScene (App.SCENE_DETAILPROFILE));
		}
		
		public void AllUser()
		{
			audioSource.Play ();
			StartCoroutine(ChangeScene(App.SCENE_ALL_USER));
		}
		
		public void AllFeedback()
		{
			audioSource.Play ();
			StartCoroutine(ChangeScene(App.SCENE_ALL_FEEDBACK));
		}
		
		public void SetUserLanguage()
		{
			audioSource.Play ();
			StartCoroutine(DoSetUserLanguage());
		}
		
		IEnumerator DoSetUserLanguage()
		{
			Loading.self.Open();
			WWWForm form = new WWWForm();
			form.AddField("user_id", App.userId);
			// App.language is sent as the same index that the language switches compare against.
			form.AddField("language_setting", App.language);
			WWW www = new	WWW("http://203.0.113.10/golden_poker/index.php/api/user/set_user_language", form);
			yield return www;
			if(www.error == null)
			{
			}
			else
			{
				Debug.Log(www.error);
			}
			Loading.self.Close();
		}
		
		public void SendBonus()
		{
			audioSource.Play ();
			StartCoroutine(DoSendBonus());
		}
		
		/// <summary>
		/// Fetches the user's total wins and losses, stores them in App and redraws the label. Each
		/// field is read in its own try block, so a failure on one still lets the other be set.
		/// </summary>
		IEnumerator DoUserAccumulationScore()
		{
			WWWForm form = new WWWForm();
			form.AddField("user_id", App.userId);
			WWW www = new	WWW("http://203.0.113.10/golden_poker/index.php/api/user/user_accumulation_score", form);
			yield return www;
			if(www.error == null)
			{
				Debug.Log("user accumulation score : " + www.text);
				string result = www.text;
				JSONNode jsonObject = JSON.Parse(result);
				
				try
				{
					App.totalWin = jsonObject["TOTAL_WIN"].AsInt;
				}
				catch(UnityException e)
				{
					Debug.Log(e.ToString());
				}
				
				try
				{
					App.totalLose = jsonObject["TOTAL_LOSE"].AsInt;
				}
				catch(UnityException e)
				{
					Debug.Log(e.ToString());
				}
				
				SetWinLose();
				
			}
			else
			{
				Debug.Log("user accumulation score error : " + www.error);
			}
		}
		
		IEnumerator DoSendBonus()
		{
			Loading.self.Open();
			WWWForm form = new WWWForm();
			form.AddField("user_id", App.userId);
			// Appending string.Empty turns the current chip balance into its decimal text for the
			// form field.
			form.AddField("chips", App.chip + string.Empty);
			
			WWW www = new	WWW("http://203.0.113.10/golden_poker/index.php/api/user/send_bonus", form);
			yield return www;
			if(www.error == null)
			{
				
			}
			else
			{
				Debug.Log(www.error);
			}
			Loading.self.Close();
		}
		
		/// <summary>
		/// Opens the overlay, waits one frame so it can render, then starts the asynchronous load
		/// and leaves the overlay up for the scene change.
		/// </summary>
		IEnumerator ChangeScene(int index)
		{
			Loading.self.Open();
			yield return null;
			
			Application.LoadLevelAsync(index);
		}

		public void TapTable ()
		{
				audioSource.Play ();
				StartCoroutine (ChangeScene (App.SCENE_ROOM));
		}

		public void TapTournament ()
		{
				audioSource.Play ();
				StartCoroutine (ChangeScene (App.SCENE_TOURNAMENT));
		}

		public void TapHowToPlay ()
		{
				audioSource.Play ();
				StartCoroutine (ChangeScene (App.SCENE_HOWTOPLAY));
		}
		
		public void Shop ()
		{
				audioSource.Play ();
				StartCoroutine (ChangeScene (App.SCENE_SHOP));
		}

		public void Help ()
		{
				audioSource.Play ();
				StartCoroutine (ChangeScene (App.SCENE_SUPPORT));
		}

		public void Setting ()
		{
				audioSource.Play ();
				// Unlike the login screen, this marks the settings scene as entered from the game
				// side, still with no room id.
				SettingController.fromGame = true;
				SettingController.ROOM_ID = null;
				StartCoroutine (ChangeScene (App.SCENE_SETTING));
		}

		/// <summary>
		/// Photon calls this after a room join succeeds, and the menu then loads the game scene.
		/// </summary>
		void OnJoinedRoom ()
		{
				StartCoroutine (ChangeScene (App.SCENE_GAME));
		}

		/// <summary>
		/// A failed join is handled by asking PlayNow to create a room instead.
		/// </summary>
		void OnPhotonJoinRoomFailed (object[] codeAndMsg)
		{
				PlayNow.self.CreateRoom ();
		}

		/// <summary>
		/// Ends the attempt: closes the overlay, logs the second element of Photon's failure array
		/// and shows a toast.
		/// </summary>
		void OnPhotonCreateRoomFailed (object[] codeAndMsg)
		{
				Loading.self.Close ();
				Debug.Log (codeAndMsg [1].ToString ());
				Toast.self.Show ("Create room failed");
		}
}
