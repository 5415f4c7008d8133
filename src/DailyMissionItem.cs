/*
 * One row of the daily mission list: SetData fills localized texts and shows either a progress
 * slider or a claim button. The button starts DoGetReward, which claims the mission, adds the
 * obtained chips through a second request and then asks DailyMission to rebuild the list.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class DailyMissionItem : MonoBehaviour
{
	private string id;
	private int status;
	public Image logo;
	public Text name;
	public Text description;
	public Text bonus;
	public Button button;
	public GameObject sliderGameObject;
	public GameObject buttonGameObject;
	public Slider slider;

	void Awake ()
	{
	}

	public void SetData (string idInput, string nameInput, int statusInput, string descInput, int bonusInput, int maxVal, int currentVal)
	{
		id = idInput;
		switch (App.language) {
		case App.LANGUAGE_ENGLISH:
			name.text = "Name : " + nameInput;
			description.text = "Description : " + descInput;
			bonus.text = "Bonus : " + bonusInput + " chips";
			break;
		case App.LANGUAGE_BAHASA:
			name.text = "Nama : " + nameInput;
			description.text = "Deskripsi : " + descInput;
			bonus.text = "Bonus : " + bonusInput + " chip";
			break;
		case App.LANGUAGE_CHINESE:
			name.text = "Cang : " + nameInput;
			description.text = "Cing : " + descInput;
			bonus.text = "Cong : " + bonusInput + " chip";
			break;
		}

		status = statusInput;

		// Progress is compared with the criterion: criteria 5 and total 3 show a slider at 3 of 5,
		// while a total of 5 or more shows the claim button.
		if (currentVal >= maxVal) {
			sliderGameObject.SetActive (false);
			buttonGameObject.SetActive (true);
		} else {
			sliderGameObject.SetActive (true);
			buttonGameObject.SetActive (false);
			slider.maxValue = maxVal;
			slider.value = currentVal;
		}

		button.onClick.AddListener (delegate {
			GetReward();
		});
	}

	private void GetReward ()
	{
		Camera.main.GetComponent<AudioSource> ().Play ();
		StartCoroutine (DoGetReward ());
	}

	private IEnumerator DoGetReward ()
	{
		Loading.self.Open ();
		bool isGetData = false;

		WWWForm form = new WWWForm ();
		form.AddField ("user_id", App.userId);
		form.AddField ("daily_miss_id", id);
		string url = "http://203.0.113.10/golden_poker/index.php/api/user/claim_user_daily_mission";

		WWW www = new WWW (url, form);
		yield return www;

		if (www.error == null) {
			Debug.Log ("do get reward " + www.text);
			string result = www.text;

			var jsonObject = JSON.Parse (result);
			// Chips are added only when the claim returns true, and App.chip changes only after
			// the update_chips request also succeeds.
			if (jsonObject ["return"].AsBool) {
				form = new WWWForm ();
				form.AddField ("user_id", App.userId);
				form.AddField ("chips_added", jsonObject ["chips_obtained"].AsLong + string.Empty);
				url = "http://203.0.113.10/golden_poker/index.php/api/user/update_chips";

				www = new WWW (url, form);
				yield return www;

				if (www.error == null) {
					App.chip += jsonObject ["chips_obtained"].AsLong;
					isGetData = true;
					Debug.Log (jsonObject ["message"]);
				}
			} else {
				Debug.Log (jsonObject ["error"]);
			}
		} else {
			Debug.Log (www.error);
		}
		// The loading overlay closes before any refresh, and the list is rebuilt only when both
		// requests succeeded.
		Loading.self.Close ();

		if (isGetData) {
			DailyMission.self.GetData ();
		}
	}

	public void SetImage (Texture2D texture)
	{
		// The sprite covers the whole downloaded texture and reuses the pivot of the logo's
		// current sprite, so logo.sprite must already be set.
		logo.overrideSprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), logo.sprite.pivot);
	}

	public void SetSliderValue (int value)
	{
		slider.value = value;
		sliderGameObject.SetActive (true);
		buttonGameObject.SetActive (false);
	}
}
