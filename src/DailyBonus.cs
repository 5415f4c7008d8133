/*
 * Daily bonus popup reached through self; Show opens it and marks at most one DailyBonusItem as
 * claimable, chosen from the time since the last claim stored in App.bonusData.
 */
using UnityEngine;

public class DailyBonus : MonoBehaviour
{
	public static DailyBonus self;
	public Animator animator;
	public GameObject gameObject;
	public DailyBonusItem[] items;

	void Awake ()
	{
		self = this;
		gameObject.SetActive (false);
	}

	public void Cancel ()
	{
		Camera.main.GetComponent<AudioSource> ().Play ();
		animator.SetBool ("isshow", false);
	}

	public void Show ()
	{
		Camera.main.GetComponent<AudioSource> ().Play ();

		if (!gameObject.activeSelf) {
			gameObject.SetActive (true);
		}
		animator.SetBool ("isshow", true);


		// The time since the last claim is divided by 60*60*24, minus one: 172800 selects
		// items[1]. Under 86400 marks no item, and over 5 resets bonusTime so the cycle restarts
		// at items[0].
		int targetDay = (int)((App.GetCurrentTimeMillis () - App.bonusData.bonusTime) / (60 * 60 * 24));
		targetDay--;
		if (targetDay > 5) {
			App.bonusData.bonusTime = App.GetCurrentTimeMillis () - (60 * 60 * 24);
			App.SaveBonus ();
			targetDay = 0;
		}


		if (targetDay >= 0) {
			items [targetDay].SetNotTaken ();
		}
	}
}
