/*
 * Daily mission screen reached through self: Awake fetches the user's missions and rebuilds the
 * list under parentTransform from the response, and Cancel returns to the menu scene. The server
 * may reply with one JSON object or an array. Each mission becomes a Daily Mission Item prefab
 * filled through SetData, after which its image is downloaded by mission id and applied with
 * SetImage. DailyMissionItem calls GetData again after a claimed reward to rebuild the list.
 */
using System.Collections;
using UnityEngine;
using SimpleJSON;

public class DailyMission : MonoBehaviour
{
	public static DailyMission self;
	public Transform parentTransform;

	private IEnumerator ChangeScene (int index)
	{
		Loading.self.Open ();
		// Waiting one frame lets the loading overlay appear before the asynchronous scene load
		// starts.
		yield return null;
		Application.LoadLevelAsync (index);
	}

	void Awake ()
	{
		self = this;
		GetData ();
	}

	public void Cancel ()
	{
		Camera.main.GetComponent<AudioSource> ().Play ();
		StartCoroutine (ChangeScene (App.SCENE_MENU));
	}

	public void GetData ()
	{
		StopCoroutine (GetUserDailyMission ());
		StartCoroutine (GetUserDailyMission ());
	}

	private IEnumerator GetUserDailyMission ()
	{
		Debug.Log ("get data daily mission");

		WWWForm form = new WWWForm ();
		form.AddField ("user_id", App.userId);
		string url = "http://203.0.113.10/golden_poker/index.php/api/user/get_user_daily_mission";

		WWW www = new WWW (url, form);
		yield return www;

		if (www.error == null) {
			string result = www.text;
			Debug.Log (result);

			yield return null;

			// Existing items are destroyed before new ones are added, so a refresh replaces the
			// list rather than appending to it.
			foreach (Transform child in parentTransform) {
				Destroy (child.gameObject);
			}
			
			yield return null;

			// Only replies starting with { or [ are handled; any other text leaves the list empty.
			if (result.StartsWith ("{")) {
				JSONNode jsonObject = JSON.Parse (result);

				if (jsonObject != null) {
					GameObject dailyMissionItemObject = (GameObject)Instantiate (Resources.Load ("Prefabs/Daily Mission Item"));
					dailyMissionItemObject.transform.SetParent (parentTransform);
					dailyMissionItemObject.transform.localScale = new Vector3 (1, 1, 1);

					DailyMissionItem missionItem = dailyMissionItemObject.GetComponent<DailyMissionItem> ();
					missionItem.SetData ((string)jsonObject ["DAILY_MISS_ID"], 
						(string)jsonObject ["DAILY_MISS_NAME"],
						jsonObject ["DAILY_MISS_STATUS"].AsInt,
						(string)jsonObject ["DAILY_MISS_DESC"],
						jsonObject ["DAILY_MISS_CHIPS_BONUS"].AsInt,
						jsonObject ["PLAYED_COUNT_CRITERIA"].AsInt,
						jsonObject ["TOTAL_PLAYING"].AsInt);

					www = new WWW ("http://203.0.113.10/golden_poker/image/" + (string)jsonObject ["DAILY_MISS_ID"] + ".png");
					yield return www;

					if (www.error == null) {
						missionItem.SetImage (www.texture);
					}
				}
			} else if (result.StartsWith ("[")) {
				JSONNode jsonArray = JSONNode.Parse (result);

				// An empty array also leaves the list empty.
				if (jsonArray.Count > 0) {
					for (int i = 0; i < jsonArray.Count; i++) {
						JSONNode jsonObject = jsonArray [i];

						if (jsonObject != null) {
							GameObject dailyMissionItemObject = (GameObject)Instantiate (Resources.Load ("Prefabs/Daily Mission Item"));
							dailyMissionItemObject.transform.SetParent (parentTransform);
							dailyMissionItemObject.transform.localScale = new Vector3 (1, 1, 1);

							DailyMissionItem missionItem = dailyMissionItemObject.GetComponent<DailyMissionItem> ();
							missionItem.SetData ((string)jsonObject ["DAILY_MISS_ID"], 
								(string)jsonObject ["DAILY_MISS_NAME"],
								jsonObject ["DAILY_MISS_STATUS"].AsInt,
								(string)jsonObject ["DAILY_MISS_DESC"],
								jsonObject ["DAILY_MISS_CHIPS_BONUS"].AsInt,
								jsonObject ["PLAYED_COUNT_CRITERIA"].AsInt,
								jsonObject ["TOTAL_PLAYING"].AsInt);

							// Each image download is awaited before the next mission is processed,
							// so images arrive one at a time; a failed download keeps the prefab's
							// default logo.
							www = new WWW ("http://203.0.113.10/golden_poker/image/" + (string)jsonObject ["DAILY_MISS_ID"] + ".png");
							yield return www;

							if (www.error == null) {
								missionItem.SetImage (www.texture);
							}
						}
					}
				} 
			}
		} else {
			Debug.Log (www.error);
		}
	}
}
