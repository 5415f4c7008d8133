/*
 * Shows the buy-in chip panel. Show opens it with a slider limited to the given min and max,
 * ValueChange copies the slider into the total label, and Submit sends the chosen amount to
 * GameController as the player's bet before hiding the panel. Cancel leaves the room instead.
 * Visibility follows the animator's isshow flag, and the panel object is deactivated only in
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class InitialChipSetting : MonoBehaviour
{
	public static InitialChipSetting self;
	
	public Animator animator;
	public Text total;
	public Slider slider;
	public GameObject gameObject;
	public Text min;
	public Text max;

	long minValue;
	long maxValue;

	void Awake()
	{
		self = this;

		if (gameObject.activeSelf) 
		{
			gameObject.SetActive (false);
		}
	}

	public void SetMinMax(long minInput, long maxInput)
	{
		minValue = minInput;
		maxValue = maxInput;

		min.text = string.Empty + App.GetFormatedNumber(minValue);
		max.text = string.Empty + App.GetFormatedNumber(maxValue);
	}
	
	public bool IsActive()
	{
		return animator.GetBool("isshow");
	}
	
	public void Show(long minInput, long maxInput)
	{
		if (!gameObject.activeSelf) 
		{
			gameObject.SetActive (true);
		}

		SetMinMax(minInput, maxInput);

		slider.minValue = minInput;
		slider.maxValue = maxInput;

		slider.value = minValue;

		animator.SetBool("isshow", true);

		if(GameController.isTesting)
		{
			StartCoroutine(DoTesting());
		}
	}

	IEnumerator DoTesting()
	{
		slider.value = maxValue;
		yield return new WaitForSeconds(1);
		Submit();
	}
	
	public void Cancel()
	{
		GameController.self.ExitRoom();

		Hide();
	}
	
	public void Hide()
	{
		Camera.main.GetComponent<AudioSource>().Play();

		animator.SetBool("isshow", false);
	}
	
	public void Submit()
	{
		Camera.main.GetComponent<AudioSource>().Play();

		// The cast truncates, so a slider value of 1500.7 bets 1500.
		GameController.self.SetMyBet((long)slider.value);

		Hide();
	}
	
	public void ValueChange()
	{
		total.text = App.GetFormatedNumber((long)slider.value);
	}
}
