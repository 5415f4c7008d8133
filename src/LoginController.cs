/*
 * Runs the login screen. A player signs in either through Facebook or as a guest identified by the
 * device's Wi-Fi MAC address, and each route posts to the game server's login endpoint. A
 * successful reply fills the shared static fields on App and sets SettingController flags. The
 * Facebook route is LoginFacebook, LoginCallback, OnLoggedIn, APICallback, DoSignInFacebook, then
 * DoImage and the menu scene. When the server rejects the Facebook login, DoSignUpFacebook creates
 * the account and the sign-in runs again. Each route opens the Loading overlay at the start, and
 * every failure branch closes it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

using Facebook.MiniJSON;

public class LoginController : MonoBehaviour
{
		bool isLoginUser;
		bool isSignin;
		public AudioSource audioSource;
		public TextController[] listText;
		
		public Texture2D defaultProfileImage;
		
		/// <summary>
		/// Shows the overlay and then starts an asynchronous scene load; the overlay is left open
		/// because the scene change removes this screen.
		/// </summary>
		IEnumerator ChangeScene (int index)
		{
				Loading.self.Open ();
				// Lets one frame pass so the newly opened overlay can render before the load
				// begins.
				yield return null;
				Application.LoadLevelAsync (index);
		}

		/// <summary>
		/// The overlay is opened before the Facebook dialog so input is blocked while it waits;
		/// LoginCallback either continues the flow or closes it.
		/// </summary>
		public void LoginFacebook ()
		{
				this.audioSource.Play ();
				Loading.self.Open ();
				FB.Login ("email", LoginCallback);
		}

		public void LoginGuest ()
		{
				this.audioSource.Play ();
				StartCoroutine (DoGuestSignIn ());
		}
		
		/// <summary>
		/// Marks the settings scene as entered from outside a game with no room, so
		/// SettingController does not return to a table.
		/// </summary>
		public void Setting ()
		{
				audioSource.Play ();
				SettingController.fromGame = false;
				SettingController.ROOM_ID = null;
				StartCoroutine (ChangeScene (App.SCENE_SETTING));
		}
		
		public void Support ()
		{
				audioSource.Play ();
				StartCoroutine (ChangeScene (App.SCENE_SUPPORT));
		}

		void Awake ()
		{
				// SetInit runs when the Facebook SDK finishes initialising, and OnHideUnity runs
				// when the SDK hides or shows the game.
				FB.Init (SetInit, OnHideUnity);
				// The Photon connection starts here so it is ready by the time the menu needs it.
				PhotonNetwork.ConnectUsingSettings ("1.0");
				
				App.LoadBonus ();
				App.LoadRoulete ();
		}

		void Start ()
		{
				// In test mode the Facebook login starts automatically without a tap.
				if (GameController.isTesting) {
						LoginFacebook ();
				}
		}

		/// <summary>
		/// Callback from FB.Init: re-enables this component and removes the overlay once the SDK is
		/// usable.
		/// </summary>
		void SetInit ()
		{
				try {
					Debug.Log("SetInit");
						enabled = true;

						Loading.self.Close ();
				} catch (UnityException d) {
						Debug.Log (d.ToString ());
				}
		}

		/// <summary>
		/// Freezes game time while the Facebook UI covers the game (isGameShown false) and restores
		/// normal speed when the game is shown again.
		/// </summary>
		void OnHideUnity (bool isGameShown)
		{
				if (!isGameShown) {
						Time.timeScale = 0f;
				} else {
						Time.timeScale = 1f;
				}
		}

		/// <summary>
		/// A cancelled login with no error closes the overlay without a toast; only a reported
		/// error is logged and shown.
		/// </summary>
		void LoginCallback (FBResult result)
		{
				if (FB.IsLoggedIn) {
						OnLoggedIn ();
				} else {
						Loading.self.Close ();
						if (result.Error != null) {
								Debug.Log ("Login facebook failed" + result.Error);
								Toast.self.Show ("Login facebook failed");
						}
				}
		}

		/// <summary>
		/// Asks the Graph API for only the id, email and name fields; APICallback parses the reply.
		/// </summary>
		void OnLoggedIn ()
		{
				Loading.self.Open ();
				FB.API ("/me?fields=id,email,name", HttpMethod.GET, APICallback);
		}

		/// <summary>
		/// Stores the Facebook profile in App and moves on to the server sign-in; on a Graph error
		/// it stops and closes the overlay.
		/// </summary>
		void APICallback (FBResult result)
		{
				if (result.Error != null) {
						Debug.Log ("Facebook profile failed " + result.Error);
						Loading.self.Close ();
						return;
				}

				var dict = Json.Deserialize (result.Text) as Dictionary<string, object>;

				// Email is optional, since the user may withhold it, and falls back to an empty
				// string; name is read without a key check.
				App.emailAddress = dict.ContainsKey ("email") ? dict ["email"].ToString () : String.Empty;
				App.userName = dict ["name"].ToString ();
				App.facebookId = FB.UserId;
				
				StartCoroutine (DoSignInFacebook ());
		}

		/// <summary>
		/// Plays the click on the main camera's AudioSource, stores the language index and makes
		/// every registered TextController redraw in it.
		/// </summary>
		public void SetLanguage (int index)
		{
				Camera.main.GetComponent<AudioSource> ().Play ();
				App.language = index;
				foreach (TextController textController in listText) {
						textController.SetLanguage ();
				}
		}
		
		/// <summary>
		/// Loads the profile picture and then opens the menu. It first tries the server's copy
		/// stored under App.userId. If that fails and a Facebook id is present, it downloads the
		/// Facebook square picture, uploads it as PNG to the server and repoints App.imageUrl to
		/// the server copy when the upload succeeds. The menu scene is opened in every case, with
		/// or without an image.
		/// </summary>
		IEnumerator DoImage ()
		{
				Debug.Log ("do image");
				WWW www = new WWW ("http://203.0.113.10/golden_poker/image/" + App.userId + ".png");
				yield return www;

				if (www.error == null) {			
						if (www.texture != null)
						{
							App.imageUrl = "http://203.0.113.10/golden_poker/image/" + App.userId + ".png";
							App.profileImage = www.texture;
						}
						else
						{
							Debug.Log("texture is null");
						}
				} else {
						Debug.Log ("image error : " + www.error);
				}
				yield return null;
				
				// The Facebook fallback runs only when the server download left App.profileImage
				// null.
				if (App.profileImage == null)
				{
					if(App.facebookId != String.Empty)
					{
							App.imageUrl = "https://graph.facebook.com/" + App.facebookId + "/picture?type=square&return_ssl_resources=1&access_token=" + FB.AccessToken;
							www = new WWW(App.imageUrl);
							
							yield return www;
							
							Texture2D texture = www.texture;
							if(texture != null)
							{
								App.profileImage = texture;
								// The downloaded picture is re-encoded to PNG so the server keeps
								// a copy named after the user id for later logins.
								byte[] bytes = texture.EncodeToPNG();
								WWWForm form = new WWWForm();
								form.AddField("user_id", App.userId);
								form.AddBinaryData( "file", bytes, App.userId + ".png", "image/png");
								www = new WWW("http://203.0.113.10/golden_poker/index.php/api/user/upload_photo_profile",form);
								yield return www;
								
								if (www.error == null) {
									string result = www.text;
									JSONNode jsonObject = JSON.Parse (result);
									var isSucceed = jsonObject ["return"].AsBool;	
									if (isSucceed) {
										App.imageUrl = "http://203.0.113.10/golden_poker/image/" + App.userId + ".png";
									}
								}
							}
					}
				}

				// Reached on every path, so a failed image download or upload never blocks
				// entering the menu.
				StartCoroutine (ChangeScene (App.SCENE_MENU));		
		}
		
		IEnumerator DoProfile()
		{
			WWWForm form = new WWWForm();
			form.AddField("user_id", App.userId);
			string url = "http://203.0.113.10/golden_poker/index.php/api/user/profile";
			WWW www = new  WWW(url, form);
			yield return www;
			
			if (www.error == null) 
			{
				string result = www.text;
			}
			StartCoroutine (ChangeScene (App.SCENE_MENU));
		}
		
		IEnumerator DoProfileFacebook()
		{
			WWWForm form = new WWWForm();
			form.AddField("user_id", App.userId);
			string url = "http://203.0.113.10/golden_poker/index.php/api/user/profile";
			WWW www = new  WWW(url, form);
			yield return www;
			
			if (www.error == null) 
			{
				string result = www.text;
			}
			www.Dispose();
			www = null;
			form = null;
			
			if(App.facebookId != String.Empty)
			{
				App.imageUrl = "https://graph.facebook.com/" + App.facebookId + "/picture?type=square&return_ssl_resources=1&access_token=" + FB.AccessToken;
				www = new WWW(App.imageUrl);
				
				yield return www;
				
				App.profileImage = www.texture;
			}
			
			StartCoroutine (ChangeScene (App.SCENE_MENU));
		}

		IEnumerator DoMockUpSignIn ()
		{
				WWWForm form = new WWWForm ();
				form.AddField ("user_name", "U15060000000002");
				
				form.AddField("facebookid_user", "sampleTester");

				string url = "http://203.0.113.10/golden_poker/index.php/api/user/login";
				WWW www = new  WWW (url, form);
				yield return www;

				if (www.error == null) { 
						string result = www.text;
						Debug.Log("mock up " + result);
						try {
								JSONNode jsonObject = JSON.Parse (result);
								bool isSucceed = jsonObject ["return"].AsBool;				
				
								if (!isSucceed) {	
										www.Dispose ();
										www = null;
									
									StartSignUpFacebook();
								} else {
										jsonObject = jsonObject ["data"].AsObject; 
										
										App.userName = (string)jsonObject ["USER_NAME"];
										App.status = (string)jsonObject ["USER_STATUS"];
										App.userId = (string) jsonObject ["USER_ID"];
										App.chip = jsonObject ["USER_CHIPS"].AsLong;
										App.coin = jsonObject ["USER_MONEY"].AsLong;
										App.point = jsonObject["POINTS_USER"].AsInt;
										Brightness.self.SetBrightness(jsonObject["BRIGHTNESS_SETTING"].AsInt);
										App.SetVolume(jsonObject["VOLUME_SETTING"].AsInt);
										
										if (jsonObject ["SIT_AUTOMATIC_FLAG"].AsInt == 2) {
												SettingController.isSitAutomatic = true;
										} else {
												SettingController.isSitAutomatic = false;
										}
										
										App.level = jsonObject["USER_LEVEL"].AsInt;
										
										www.Dispose ();
										www = null;
					
										StartCoroutine (DoImage ());							
								}
								
						} catch (Exception e) {
							Debug.Log(e.ToString());
							Loading.self.Close();
						}
				} else {
						Debug.Log ("mock up " + www.error);
						Loading.self.Close ();
				}
		}
	
	/// <summary>
	/// Reads the Wi-Fi MAC address through Android's Java API: the UnityPlayer current activity,
	/// then the "wifi" system service, then getConnectionInfo().getMacAddress(). The using blocks
	/// release each Java reference once its call is done.
	/// </summary>
	public string GetMacAddress()
	{
		string val= string.Empty;
		AndroidJavaObject wifiMgr=null;
		using(AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using(AndroidJavaObject Context = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
		{
			wifiMgr = Context.Call<AndroidJavaObject>("getSystemService", "wifi");
		}
		
		// wifiMgr is created inside the first using block but released here, after the connection
		// info has been read from it.
		using(wifiMgr)
		using(AndroidJavaObject connectionInfo = wifiMgr.Call<AndroidJavaObject>("getConnectionInfo"))
		val =  connectionInfo.Call<string>("getMacAddress");
		return val;
	}

		/// <summary>
		/// Guest login keyed by MAC address. A null or empty address only shows a toast and never
		/// opens the overlay. A successful reply fills App and uses the bundled default picture
		/// instead of downloading one. Every other outcome falls through to the final Close.
		/// </summary>
		IEnumerator DoGuestSignIn ()
		{
			string macAddress = GetMacAddress();
			if(macAddress == null)
			{
				Toast.self.Show("MAC ADDRESS IS NULL");
			}
			else
			{
				if(macAddress.Length == 0)
				{
					Toast.self.Show("MAC ADDRESS IS EMPTY");
				}
				else
				{
					Loading.self.Open();
					WWWForm form = new WWWForm ();
					form.AddField ("mac_address", macAddress);
					
					WWW www = new  WWW ("http://203.0.113.10/golden_poker/index.php/api/user/login", form);
					yield return www;
					
					if (www.error == null) { 
						Debug.Log(www.text);
						string result = www.text;
						JSONNode jsonObject = JSON.Parse (result);
						var isSucceed = jsonObject ["return"].AsBool;			
						
						// No try/catch here, unlike the Facebook path, so an unexpected JSON shape
						// ends the coroutine with an exception before the overlay is closed.
						if (isSucceed) {	
							jsonObject = jsonObject ["data"].AsObject;
							
							App.userName = (string)jsonObject ["USER_NAME"];
							App.status = (string)jsonObject ["USER_STATUS"];
							App.userId = (string)jsonObject ["USER_ID"];
							App.chip = jsonObject ["USER_CHIPS"].AsLong;
							App.coin = jsonObject ["USER_MONEY"].AsLong;
							App.point = jsonObject["POINTS_USER"].AsInt;
							Brightness.self.SetBrightness(jsonObject["BRIGHTNESS_SETTING"].AsInt);
							App.SetVolume(jsonObject["VOLUME_SETTING"].AsInt);
							App.address = (string)jsonObject ["USER_ADDRESS"];
							
							// A flag value of 2 means on; every other value, including a missing
							// field read as 0, means off.
							if (jsonObject ["SIT_AUTOMATIC_FLAG"].AsInt == 2) {
								SettingController.isSitAutomatic = true;
							} else {
								SettingController.isSitAutomatic = false;
							}
							
							// This runs after SetVolume above, so a muted user ends at volume 0
							// whatever the stored volume setting is.
							if (jsonObject ["SOUND_MUTE_SETTING"].AsInt == 2) {
								SettingController.isSoundMute = true;
								App.SetVolume (0);
							} else {
								SettingController.isSoundMute = false;
							}
							
							App.level = jsonObject["USER_LEVEL"].AsInt;
							
							App.profileImage = defaultProfileImage;
							
							StartCoroutine (ChangeScene (App.SCENE_MENU));
							// Ends the coroutine here so the Close below is skipped and the
							// overlay stays up while the menu loads.
							yield break;
						}
					}
					else
					{
						Debug.Log(www.error);
					}
				}
			}
			Loading.self.Close();
		}
		
		/// <summary>
		/// Posts the Facebook name and id to the login endpoint. A "return" of false is taken to
		/// mean the account does not exist yet and hands over to sign-up. A true reply copies the
		/// profile into App and continues to DoImage. Parse and cast errors inside the try block,
		/// as well as transport errors, only log and close the overlay.
		/// </summary>
		IEnumerator DoSignInFacebook ()
		{
				WWWForm form = new WWWForm ();
				form.AddField ("user_name", App.userName);
				form.AddField ("facebookid_user", App.facebookId);
				
				string url = "http://203.0.113.10/golden_poker/index.php/api/user/login";
				WWW www = new  WWW (url, form);
				yield return www;
			
				if (www.error == null) { 
						string result = www.text;
						try {
								JSONNode jsonObject = JSON.Parse (result);
								
								bool isSucceed = jsonObject ["return"].AsBool;				
								if (!isSucceed) {	
										// The request is disposed before the sign-up coroutine
										// starts its own request.
										www.Dispose ();
										www = null;
										
										StartSignUpFacebook();
								} else {
										jsonObject = jsonObject ["data"].AsObject;
										
										App.userName = (string)jsonObject ["USER_NAME"];
										App.status = (string)jsonObject ["USER_STATUS"];
										App.userId = (string) jsonObject ["USER_ID"];
										App.chip = jsonObject ["USER_CHIPS"].AsLong;
										App.coin = jsonObject ["USER_MONEY"].AsLong;
										App.point = jsonObject["POINTS_USER"].AsInt;
										Brightness.self.SetBrightness(jsonObject["BRIGHTNESS_SETTING"].AsInt);
										App.SetVolume(jsonObject["VOLUME_SETTING"].AsInt);
										App.address = (string)jsonObject ["USER_ADDRESS"];
										
										if (jsonObject ["SIT_AUTOMATIC_FLAG"].AsInt == 2) {
												SettingController.isSitAutomatic = true;
										} else {
												SettingController.isSitAutomatic = false;
										}
										
										if (jsonObject ["SOUND_MUTE_SETTING"].AsInt == 2) {
												SettingController.isSoundMute = true;
												App.SetVolume (0);
										} else {
												SettingController.isSoundMute = false;
										}							
										App.level = jsonObject["USER_LEVEL"].AsInt;
										www.Dispose ();
										www = null;
					
										StartCoroutine (DoImage ());				
								}
								
						} catch (Exception e) {
								Debug.Log ("server error : " + e.ToString());
								Loading.self.Close ();
						}
						
				} else {
						Debug.Log ("server error : " + www.error);
						Loading.self.Close ();
				}
		}

		/// <summary>
		/// Wraps the sign-up coroutine so the sign-in coroutine can start it with a plain method
		/// call.
		/// </summary>
		void StartSignUpFacebook ()
		{
				StartCoroutine (DoSignUpFacebook ());
		}

		/// <summary>
		/// Creates the server account from the Facebook fields in App and then runs
		/// DoSignInFacebook again. If that sign-in still returns false it lands back here, so the
		/// two coroutines keep alternating for as long as the server keeps answering that way. Any
		/// failure shows a "server error" toast and closes the overlay.
		/// </summary>
		IEnumerator DoSignUpFacebook ()
		{
				WWWForm form = new WWWForm ();
				
				form.AddField ("user_name", App.userName);
				// The Facebook id fills both the password field and the Facebook id field.
				form.AddField ("user_password", App.facebookId);
				form.AddField ("user_email", App.emailAddress);
				form.AddField ("facebookid_user", App.facebookId);
				
				string url = "http://203.0.113.10/golden_poker/index.php/api/user/create_user";
				WWW www = new WWW (url, form);
				yield return www;
				if (www.error == null) { 
						string result = www.text;
						try {
								JSONNode jsonObject = JSON.Parse (result);
								bool isSucceed = jsonObject ["return"].AsBool;		
								
								if (isSucceed) {	
										www.Dispose ();
										www = null;
										StartCoroutine (DoSignInFacebook ());
								} else {
										// The server's "error" text replaces result so it appears
										// in the log together with the name and email that were
										// sent.
										result = jsonObject ["error"];
										Debug.Log ("server error : " + result + " " + App.userName + " " + App.emailAddress);
										Toast.self.Show ("server error");
										Loading.self.Close ();
								}
								
						} catch (Exception e) {
								result = e.ToString ();
								Debug.Log (result);
								Toast.self.Show ("server error");
								Loading.self.Close ();
						}
				} else {
						Debug.Log ("server error : " + www.error);
						Toast.self.Show ("server error");
						Loading.self.Close ();			
				}
		}

}
