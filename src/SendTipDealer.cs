/*
 * Runs the dealer-tip panel. Show activates the panel, sets the slider range and the min/max
 * labels, and plays the show animation, while ValueChange copies the slider into the total label.
 * SendTip starts two coroutines and hides the panel. One posts the slider amount with the room id
 * and, on success, deducts it from the local player's seat. The other spawns chip prefabs that fly
 * from that seat to the dealer chip panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SendTipDealer : MonoBehaviour {

	public static SendTipDealer self;
	
	public Animator animator;
	public Text total;
	public Slider slider;
	
	public GameObject gameObject;
	
	public Text min;
	public Text max;
	
	private long minValue;
	private long maxValue;
	
	void Awake() {
		// Registers the single instance reached through self and starts the panel inactive, so it
		// appears only through Show.
		self = this;
		if(gameObject.activeSelf) {
			gameObject.SetActive(false);
		}
	}
	
	public void SetMinMax(long minInput, long maxInput) {
		minValue = minInput;
		maxValue = maxInput;
		min.text = "" + App.GetFormatedNumber(minValue);
		max.text = "" + App.GetFormatedNumber(maxValue);
	}
	
	public void Show(long minInput, long maxInput) {
		
		if(!gameObject.activeSelf) {
			gameObject.SetActive(true);
		}
		
		SetMinMax(minInput, maxInput);
		
		slider.minValue = minInput;
		slider.maxValue = maxInput;
		// The slider starts at the minimum, so sending without moving it tips minValue.
		slider.value = minValue;
		
		animator.SetBool("isshow", true);
	}
	
	IEnumerator AutomaticHide() {
		yield return new WaitForSeconds(2);
		if(slider.value != minValue) {
			Hide();
		}
	}
	
	public void Hide() {
		Camera.main.GetComponent<AudioSource>().Play();
		animator.SetBool("isshow", false);
	}
	
	public void SendTip() {
		Camera.main.GetComponent<AudioSource>().Play();
		StartCoroutine(AnimateChip());
		StartCoroutine(DoSendTipDealer());
		Hide();
	}
	
	public void ValueChange() {
		total.text = App.GetFormatedNumber((long)slider.value);
	}
	
	IEnumerator DoSendTipDealer() {
		
		WWWForm form = new WWWForm();
		form.AddField("room_id", GameController.ROOM_ID);
		form.AddField("tip_dealer", "" + slider.value);
		WWW www = new WWW("http://203.0.113.10/golden_poker/index.php/api/user/send_tip_dealer", form);
		yield return www;
		
		if(www.error == null) {
			// Deducts only after the request succeeds, as a negative amount: a slider value of 500
			// adds -500 to the player's seat.
			GameController.self.players[GameController.self.calculatedPlayerPosition].AddChip(-(long)slider.value);
			Toast.self.Show("Thank's for our tip");
		}
	}
	
	IEnumerator AnimateChip() {
		// Ten chips, one every 0.2 seconds, so the last one starts about 1.8 seconds after the
		// first.
		for (int i = 0; i < 10; i++) {					
			GameObject chip = (GameObject)Instantiate(Resources.Load("Prefabs/Chip0"));
			chip.transform.SetParent(GameController.self.players[GameController.self.calculatedPlayerPosition].rectTransform, false);
			StartCoroutine(DoMoveChip(chip.transform));
			yield return new WaitForSeconds(0.2f);
		}
	}
	
	IEnumerator DoMoveChip(Transform transform) {
		Vector3 destination = new Vector3(GameController.self.dealerChipPanel.position.x, GameController.self.dealerChipPanel.position.y, transform.position.z);
		Vector3 startPosition = transform.position;
		float startTime = Time.time;
		float journeyLength = Vector3.Distance(startPosition, destination);

		if(transform != null) {
			transform.SetParent(GameController.self.dealerChipPanel);
			float fracJourney = 0f;
			while(fracJourney < 1f) {
				// Moves at 200 units per second, so over a distance of 400 the fraction reaches 1
				// after 2 seconds. Vector3.Lerp clamps the overshoot to the destination.
				float distCovered = (Time.time - startTime) * 200;
				fracJourney = distCovered/journeyLength;
				
				try {
					transform.position = Vector3.Lerp(startPosition, destination, fracJourney);
				}catch(UnityException exception) {
					Debug.Log("" + exception);
				}
				
				yield return null;
				
				// The chip can be destroyed between frames, and the loop stops rather than
				// touching it.
				if(transform == null) {
					break;
				}
			}
		}
		if(transform != null) {
			Destroy(transform.gameObject);
		}
		yield return null;
	}
	
}
