/*
 * Shows a player's current bet as "$" plus App's formatted number. The text is blank for a bet of
 * 0 and at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerBet : MonoBehaviour
{

	public GameObject gameObject;
	public Text text;

	void Awake() {
		text.text = string.Empty;
	}

	public void SetBet(long val) {
		if (val == 0) {
			text.text = string.Empty;
		} else {
			text.text = "$"+App.GetFormatedNumber(val);
		}
	}

}
