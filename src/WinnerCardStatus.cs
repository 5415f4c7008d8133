using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The table's label for the round that opens ("Flop", "Turn", "River") and for the winning hand.
/// </summary>
public class WinnerCardStatus : MonoBehaviour
{
	public static WinnerCardStatus self;
	public GameObject gameObject;
	public Text text;

	void Awake ()
	{
		self = this;
		gameObject.SetActive (false);
	}

	public void SetWinnerText (string textInput)
	{
		if (!gameObject.activeSelf)
			gameObject.SetActive (true);

		text.text = textInput;
	}

	public void Disable ()
	{
		text.text = string.Empty;
		gameObject.SetActive (false);
	}
}
