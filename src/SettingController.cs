/*
 * Backs the settings screen. Awake copies static settings into the sliders and toggles and hides
 * the panel, and each change handler writes its control back into those statics. When App.userId
 * is not null, mute, automatic sitting and volume are also posted to the server by coroutines.
 * Back either loads the menu or login scene, or only closes the panel, depending on ROOM_ID.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SettingController : MonoBehaviour {
	
	/// <summary>
	/// Null selects the scene-change path in Back, and a set value makes Back only close the panel.
	/// </summary>
	public static string ROOM_ID;
	
	public static bool isNews = true;
	public static bool isChipCalculation = true;
	public static bool fromGame = false;
	public static bool isSitAutomatic = false;
	
	public AudioSource audioSource;
	
	public Slider volume;
	public Slider brightnessSlider;
	public Toggle sitAutomatic;
	public Toggle muteSound;
	public Toggle news;
	public Toggle chipCalculation;
	
	public UpgradeController upgradeController;
	
	public static bool isSoundMute = false;
	
	public GameObject gameObject;
	
	/// <summary>
	/// Opens loading and waits one frame before starting the asynchronous scene load.
	/// </summary>
	IEnumerator ChangeScene(int index) {
		Loading.self.Open();
		yield return null;
		Application.LoadLevelAsync(index);
	}
	
	void Awake() {
		volume.value = App.volume;
		brightnessSlider.value = Brightness.brightnessValue;
		sitAutomatic.isOn = isSitAutomatic;
		muteSound.isOn = isSoundMute;
		news.isOn = isNews;
		chipCalculation.isOn = isChipCalculation;
		
		SetActive(false);
	}
	
	public void GetNewsChange() {
		isNews = news.isOn;
	}
	
	public void ChipCalculation() {
		isChipCalculation = chipCalculation.isOn;
	}
	
	public void MuteSoundChange() {
		if(App.userId != null) {
			StopCoroutine("SetMuteSound");
			StartCoroutine("SetMuteSound");
		}else {
			isSoundMute = muteSound.isOn;
		}
	}
	
	IEnumerator SetMuteSound() {
		WWWForm form = new WWWForm();
		form.AddField("user_id", App.userId);
		// Server encoding: 2 means muted and 1 not muted. Muting also sets the app volume and the
		// slider to 0.
		if(muteSound.isOn) {
			//mute
			form.AddField("sound_mute_setting", 2);
			App.SetVolume(0);
			volume.value = 0;
		}else {
			//not mute
			form.AddField("sound_mute_setting", 1);
		}
		
		WWW www = new WWW("http://203.0.113.10/golden_poker/index.php/api/user/set_user_soundmute", form);
		
		// The static flag changes before the request finishes, whatever its result.
		isSoundMute = muteSound.isOn;
		
		yield return www;
		
		if(www.error == null) {
			Debug.Log("mute sound success : " + www.text);
		}else {
			Debug.Log("mute sound error : " + www.error);
		}
	}
	
	public void SitAutomaticChange() {
		if(App.userId != null) {
			StopCoroutine("SetSitAutomatic");
			StartCoroutine("SetSitAutomatic");
		}else {
			isSitAutomatic = sitAutomatic.isOn;
		}
	}
	
	IEnumerator SetSitAutomatic() {
		WWWForm form = new WWWForm();
		form.AddField("user_id", App.userId);
		if(sitAutomatic.isOn) {
			// Same encoding as mute: 2 for on, 1 for off.
			form.AddField("sit_automatic_flag", 2);
		}else {
			form.AddField("sit_automatic_flag", 1);
		}
		
		WWW www = new WWW("http://203.0.113.10/golden_poker/index.php/api/user/set_user_sit_automatic", form);
		
		isSitAutomatic = sitAutomatic.isOn;
		
		yield return www;
		
		if(www.error == null) {
			Debug.Log("sit automatic success : " + www.text);
		}else {
			Debug.Log("sit automatic error : " + www.error);
		}
	}
	
	public void BrightnessChange() {
		Brightness.self.SetBrightness(brightnessSlider.value);
	}
	
	public void VolumeChange() {
		// Raising the volume from 0 clears the mute toggle.
		if(App.volume == 0 && volume.value > 0) {
			muteSound.isOn = false;
		}
		App.volume = volume.value;
		audioSource.volume = App.volume;
		if(App.userId != null) {
			StartCoroutine(SetVolume());
		}
	}
	
	IEnumerator SetVolume() {
		WWWForm form = new WWWForm();
		form.AddField("user_id", App.userId);
		// Sends an integer percentage, truncated: a volume of 0.756 is sent as 75.
		form.AddField("volume_setting", "" + (int)(App.volume * 100));
		WWW www = new WWW("http://203.0.113.10/golden_poker/index.php/api/user/set_user_volume", form);
		yield return www;
	}	
	
	public void Back() {
		audioSource.Play();
		Debug.Log("back");
		// With no ROOM_ID, Back loads the menu if fromGame is set and login otherwise.
		if(ROOM_ID == null) {
			/* Scene lobby dan game awal */
			if(fromGame) {
				StartCoroutine(ChangeScene(App.SCENE_MENU));
			}else {
				StartCoroutine(ChangeScene(App.SCENE_LOGIN));
			}
		}else {
			/* hanya close setting */
			SetActive(false);
		}
	}
	
	public void CheckUpgrade() {
		// Restarting by name keeps one upgrade check running at a time.
		StopCoroutine("DoCheckUpgrade");
		StartCoroutine("DoCheckUpgrade");
	}
	
	IEnumerator DoCheckUpgrade() {
		Loading.self.Open();
		
		WWWForm form = new WWWForm();
		form.AddField("version", App.version);
		WWW www = new WWW("http://203.0.113.10/golden_poker/index.php/api/master/get_check_upgrade", form);
		yield return www;
		
		if(www.error == null) {
			string result = www.text;
			SimpleJSON.JSONNode jsonObject = SimpleJSON.JSON.Parse(result);
			Debug.Log(www.text);
			// Any successful response opens the upgrade dialog, and loading closes after either
			// outcome.
			upgradeController.Open();
		}else {
			Debug.Log(www.error);
		}
		
		Loading.self.Close();
	}
	
	public void SetActive(bool val) {
		// Skips the call when no panel object is assigned.
		if(gameObject != null) {
			gameObject.SetActive(val);
		}
	}
}
