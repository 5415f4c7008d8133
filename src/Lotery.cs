/*
 * Runs a once-a-day roulette wheel. ToggleMiniGame shows or hides the panel and refuses to show it
 * when the saved spin time is too recent. LotteryHandle starts a spin, and DoLotery turns the
 * wheel with slowing rotation. When it stops, DoLotery checks which reward marker lies inside the
 * indicator's rectangle. A hit posts the chip prize through DoUpdateChips, and every outcome hides
 * the panel and shows a localized toast.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;

public class Lotery : MonoBehaviour {
	
	public static Lotery self;

	public Animator animator;
	
	/// <summary>
	/// Counts up at 5 units per second during a spin and sets how much rotation is left.
	/// </summary>
	float loteryTime;
	public Transform transform;
	public GameObject gameObject;
	
	public Transform reward0;
	public Transform reward1;
	public Transform rewardIndicator;
	
	/// <summary>
	/// Tracks whether the panel is meant to be shown; each ToggleMiniGame call inverts it.
	/// </summary>
	bool isMiniGame;
	
	/// <summary>
	/// Guards against a second spin starting while one is running or while its reward is being
	/// posted.
	/// </summary>
	bool startRoulete;
	
	void Awake()
	{
		self = this;
	}
	
	void Start()
	{
		gameObject.SetActive(false);
	}

	public void LotteryHandle()
	{
		if(!startRoulete)
		{
			Camera.main.GetComponent<AudioSource>().Play();
			loteryTime = 0;
			startRoulete = true;
			StartCoroutine(DoLotery());
			
			// Saves the spin time as the current time minus 86400 in the same units.
			// ToggleMiniGame then computes a difference of 86400, so difDay is 1, which is not
			// above 1, and the panel stays locked.
			App.rouleteData.rouleteTime = App.GetCurrentTimeMillis() - 86400;
			App.SaveRoulete();
		}
	}
	
	IEnumerator DoLotery()
	{
		// The integer overload of Random.Range excludes its upper bound, so a spin lasts for a
		// value from 15 to 29.
		int loteryMaxTime = Random.Range(15,30);
		// lotery
		while (loteryTime < loteryMaxTime)
		{
			loteryTime += 5 * Time.deltaTime;
			// Each frame turns the wheel by the remaining amount in degrees. With a maximum of 20,
			// it starts at 20 degrees per frame, slows linearly and stops after 20/5 = 4 seconds.
			transform.Rotate(new Vector3(0, 0, loteryMaxTime - loteryTime));
			yield return null;
		}
		
		// check winner
		
		bool isGetReward0 = false;
		bool isGetReward1 = false;
		
		// A reward wins when its world position lies strictly inside a rectangle centred on the
		// indicator. The rectangle's width and height are taken from the indicator's localScale.
		if (reward0.position.x < rewardIndicator.position.x + rewardIndicator.localScale.x * 0.5f) // half indicator's width
		{
			if (reward0.position.x > rewardIndicator.position.x - rewardIndicator.localScale.x * 0.5f) // half indicator's width
			{
				if (reward0.position.y < rewardIndicator.position.y + rewardIndicator.localScale.y * 0.5f) // half indicator's height
				{
					if (reward0.position.y > rewardIndicator.position.y - rewardIndicator.localScale.y * 0.5f) // half indicator's height
					{
						isGetReward0 = true;
					}
				}
			}
		}
		
		// reward0 has priority, so reward1 is only tested when reward0 missed.
		if(!isGetReward0)
		{
			if (reward1.position.x < rewardIndicator.position.x + rewardIndicator.localScale.x * 0.5f) // half indicator's width
			{
				if (reward1.position.x > rewardIndicator.position.x - rewardIndicator.localScale.x * 0.5f)
				{
					if (reward1.position.y < rewardIndicator.position.y + rewardIndicator.localScale.y * 0.5f)
					{
						if (reward1.position.y > rewardIndicator.position.y - rewardIndicator.localScale.y * 0.5f)
						{
							isGetReward1 = true;
						}
					}
				}
			}
		}
		
		if(isGetReward0)
		{
			StartCoroutine(DoUpdateChips("1000000"));
		}
		else if (isGetReward1)
		{
			StartCoroutine(DoUpdateChips("100000"));
		}
		else
		{
			// On a miss the spin lock is released here, because DoUpdateChips is not run.
			startRoulete = false;
			
			// The panel is open at this point, so this toggle hides it.
			ToggleMiniGame();
			
			string notif = string.Empty;
			switch(App.language)
			{
			case App.LANGUAGE_BAHASA:
				notif = "Kamu kurang beruntung, coba lagi besok";
				break;
			case App.LANGUAGE_ENGLISH:
				notif = "You are not lucky, try again tomorow";
				break;
			case App.LANGUAGE_CHINESE:
				notif = "cang cing cong, cang cing cong";
				break;
			}
			Toast.self.Show(notif);
		}
	}
	
	/// <summary>
	/// Posts the prize amount for the current user and takes the new balance from the server's
	/// "chips_amount". On any failure the saved spin time is reset to 0, which makes difDay large
	/// so the panel can be opened and spun again.
	/// </summary>
	IEnumerator DoUpdateChips(string chips)
	{
		Loading.self.Open();
		WWWForm form = new WWWForm();
		form.AddField("user_id", App.userId);
		
		form.AddField("chips_added", chips);
		
		WWW www = new WWW("http://203.0.113.10/golden_poker/index.php/api/user/update_chips", form);
		
		yield return www;
		
		bool isAdded = false;
		if (www.error == null)
		{ 
			string result = www.text;
			Debug.Log("update chips success : " + result);
			try
			{
			JSONNode jsonObject = JSON.Parse(result);
			if(jsonObject["return"].AsBool)
			{
				App.chip = jsonObject["chips_amount"].AsInt;
				isAdded = true;
			}
			}
			catch(System.Exception e)
			{
			Debug.Log("error parsing chips : " + e.ToString());
			}
		}
		else
		{
			Debug.Log("error update chips : " + www.error);
		}

		Loading.self.Close();
		
		startRoulete = false;
		
		ToggleMiniGame();
		
		string notif = string.Empty;
		string reward = string.Empty;
		
		// Any amount other than "1000000" is labelled 100K.
		if(chips.Equals("1000000"))
		{
			reward = "1M";
		}
		else
		{
			reward = "100K";
		}
		
		// If the language matches none of the cases, notif stays empty unless the failure message
		// below replaces it.
		switch(App.language)
		{
		case App.LANGUAGE_BAHASA:
			notif = "Kamu dapat " + reward + " chip tambahan";
			break;
		case App.LANGUAGE_ENGLISH:
			notif = "You get aditional " + reward + " chips";
			break;
		case App.LANGUAGE_CHINESE:
			notif = "cang cing cong, cang cing cong";
			break;
		}
		if (!isAdded)
		{
			// No chips were added: the spin is given back.
			App.rouleteData.rouleteTime = 0;
			App.SaveRoulete();
			notif = "Chips could not be added, please spin again";
		}
		Toast.self.Show(notif);
	}
	
	/// <summary>
	/// Inverts isMiniGame and plays a click on every call. When showing, it checks how long ago the
	/// last spin was. An allowed spin cancels any pending hide and runs the show animation. A
	/// refused spin shows a toast and calls itself once more, which hides the panel again and plays
	/// a second click.
	/// </summary>
	public void ToggleMiniGame()
	{
		Camera.main.GetComponent<AudioSource>().Play();
		isMiniGame = !isMiniGame;
		if (isMiniGame)
		{
			// A difference of two or more whole days of 86400 units is needed to open; a
			// rouleteTime of 0 always passes.
			int difDay = (int)((App.GetCurrentTimeMillis() - App.rouleteData.rouleteTime) / 86400);
			
			if(difDay > 1)
			{
				// The stop uses the method name because HideMiniGame is started by name, and only
				// coroutines started that way can be stopped by name. Without it, a hide still
				// pending from a recent close would deactivate the panel that was just opened.
				StopCoroutine("HideMiniGame");
				if (!gameObject.activeSelf) {
					gameObject.SetActive(true);
				}
				animator.SetBool("isshow", true);
				
			}
			else
			{
				string notif = string.Empty;
				switch(App.language)
				{
				case App.LANGUAGE_BAHASA:
					notif = "Kamu sudah mengambil jatah roulete hari ini";
					break;
				case App.LANGUAGE_ENGLISH:
					notif = "You already do roulete today";
					break;
				case App.LANGUAGE_CHINESE:
					notif = "cang cing cong ceng";
					break;
				}
				
				Toast.self.Show(notif);
				
				ToggleMiniGame();
			}
		}
		else
		{
			animator.SetBool("isshow", false);
			StartCoroutine("HideMiniGame");
		}
	}
	
	/// <summary>
	/// Waits one second so the hide animation can finish before the panel object is deactivated.
	/// </summary>
	IEnumerator HideMiniGame()
	{
		yield return new WaitForSeconds(1.0f);
		gameObject.SetActive(false);
	}
}
