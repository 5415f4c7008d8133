/*
 * Shows a text label on a panel that starts hidden; Show activates it and sets the text, and Hide
 * clears the text and deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardStatus : MonoBehaviour
{
	public GameObject gameObject;
	public Text text;

	void Awake ()
	{
		gameObject.SetActive (false);
	}

	public void Show (string textInput)
	{
		if (!gameObject.activeSelf)
			gameObject.SetActive (true);

		text.text = textInput;
	}

	public string GetCardStatus ()
	{
		return text.text;
	}

	public void Hide ()
	{
		text.text = string.Empty;
		gameObject.SetActive (false);
	}
}
