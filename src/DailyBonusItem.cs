/*
 * One day's slot in the daily bonus list: SetNotTaken makes it claimable with its active sprite,
 * and TakeBonus either claims it through the server or shows a localized already-taken toast.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DailyBonusItem : MonoBehaviour
{
	public int index;
	public bool isNotTaken;
	public string bonus;
	public Image image;
	public string imageName;

	public void SetNotTaken ()
	{
		isNotTaken = true;
		image.overrideSprite = App.GetSprite ("Textures/Daily bonus/" + imageName);
	}

	public void TakeBonus ()
	{
		if (isNotTaken) {
			StartCoroutine (DoGetChip ());
		} else {
			// A language outside the three cases leaves the toast empty.
			string message = string.Empty;

			switch (App.language) {
			case App.LANGUAGE_ENGLISH:
				message = "Bonus is already taken";
				break;
			case App.LANGUAGE_BAHASA:
				message = "Bonus sudah diambil";
				break;
			case App.LANGUAGE_CHINESE:
				message = "cang cing cong";
				break;
			}

			Toast.self.Show (message);
		}
	}

	private IEnumerator DoGetChip ()
	{
		Loading.self.Open ();

		WWWForm form = new WWWForm ();
		form.AddField ("user_id", App.userId);
		form.AddField ("chips_added", bonus);
		string url = "http://203.0.113.10/golden_poker/index.php/api/user/update_chips";
		WWW www = new WWW (url, form);
		yield return www;

		// Success is judged only by the absence of a request error; the response body is not read.
		if (www.error == null) {
			isNotTaken = false;
			image.overrideSprite = App.GetSprite ("Textures/Daily bonus/" + imageName + " done");

			string message = string.Empty;
			switch (App.language) {
			case App.LANGUAGE_ENGLISH:
				message = "Success take bonus " + imageName;
				break;
			case App.LANGUAGE_BAHASA:
				message = "Sukses mengambil bonus " + imageName;
				break;
			case App.LANGUAGE_CHINESE:
				message = "cang cing cong " + imageName;
				break;
			}

			Toast.self.Show (message);
			// bonus must hold a whole number for long.Parse.
			App.chip += long.Parse(bonus);
			MenuController.self.SetChip ();
			// Recording now as the claim time makes the next DailyBonus.Show compute its day from
			// this claim.
			App.bonusData.bonusTime = App.GetCurrentTimeMillis ();
			App.SaveBonus ();
		} else {
			Debug.Log (www.error);
		}
		Loading.self.Close ();
	}
}
