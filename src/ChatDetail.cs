/*
 * Chat input overlay reached through the static self: Show opens it with the text panel in the
 * raised position, ShowChat and ShowEmoticon switch between text input and the emoticon picker,
 * and Send or SendEmoticon pass content to GameController before Hide closes it. Hide leaves the
 * object active and only clears the field and sets the animator flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatDetail : MonoBehaviour
{
	public static ChatDetail self;
	public GameObject gameObject;
	public Animator animator;
	public InputField inputField;
	public GameObject emoticonPanel;
	public GameObject chatPanel;
	public RectTransform rectTransform;
	private float defaulty;
	private float openy;

	void Awake ()
	{
		self = this;
		if (gameObject.activeSelf)
			gameObject.SetActive (false);
		
		// Both positions are captured once in Awake; openy lifts the panel by 30% of its height,
		// so a height of 200 gives openy = defaulty + 60, used while the text field is active.
		defaulty = rectTransform.localPosition.y;
		openy = defaulty + rectTransform.sizeDelta.y * 0.3f;
	}

	public void Show ()
	{
		Camera.main.GetComponent<AudioSource> ().Play ();

		if (!gameObject.activeSelf)
			gameObject.SetActive (true);

		animator.SetBool ("isshow", true);
		inputField.Select ();
		inputField.ActivateInputField ();
		emoticonPanel.SetActive (false);
		chatPanel.SetActive (true);
		rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, openy, rectTransform.localPosition.z);
	}

	public void Send ()
	{
		GameController.self.SendChat (inputField.text);
		Hide ();
	}

	public void ShowChat ()
	{
		if (emoticonPanel.activeSelf) {
			Camera.main.GetComponent<AudioSource> ().Play ();
			emoticonPanel.SetActive (false);
			chatPanel.SetActive (true);
			inputField.Select ();
			inputField.ActivateInputField ();
			rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, openy, rectTransform.localPosition.z);
		}
	}

	public void ShowEmoticon ()
	{
		if (!emoticonPanel.activeSelf) {
			Camera.main.GetComponent<AudioSource> ().Play ();
			emoticonPanel.SetActive (true);
			chatPanel.SetActive (false);
			rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, defaulty, rectTransform.localPosition.z);
		}
	}

	public void SendEmoticon (int index)
	{
		// Typed text is sent as a chat message before the emoticon, so it is not lost when the
		// emoticon closes the overlay.
		if (inputField.text != null && inputField.text.Length > 0)
			GameController.self.SendChat (inputField.text);

		GameController.self.SendEmot (index);
		Hide ();
	}

	public void Hide ()
	{
		Camera.main.GetComponent<AudioSource> ().Play ();
		inputField.text = string.Empty;
		animator.SetBool ("isshow", false);
	}
}
