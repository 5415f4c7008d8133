/*
 * Shows a popup with one message's sender and text. Show activates the popup and starts a fetch
 * only when the id differs from the last one shown. It then sets the animator's isshow flag, and
 * Cancel clears the flag. The fetch fills both Text fields from the first array element, or clears
 * isshow again if the reply is not an array or the request fails.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using UnityEngine.UI;

public class MessageDetail : MonoBehaviour
{
	public Animator animator;
	public Text from;
	public Text message;
	public GameObject gameObject;

	string messageId;

	void Awake() {
		gameObject.SetActive(false);
	}

	public void Show(string messageIdInput) {
		if (!gameObject.activeSelf) {
			gameObject.SetActive(true);
		}
		// Reopening the same message reuses the text already loaded. A new id stops any fetch
		// still running, by name to match the string-started coroutine, before starting another.
		if (messageId == null || !messageId.Equals(messageIdInput)) {
			messageId = messageIdInput;
			StopCoroutine("GetDetail");
			StartCoroutine("GetDetail");
		}
		animator.SetBool("isshow", true);
	}

	public void Cancel() {
		animator.SetBool("isshow", false);
	}

	IEnumerator GetDetail() {
		WWWForm form = new WWWForm();
		form.AddField("message_id", messageId);
		
		string target = "http://203.0.113.10/golden_poker/index.php/api/user/get_user_message_detail";
		WWW www = new WWW(target, form);
		yield return www;
		if (www.error == null) {
			string result = www.text;
			if (result.StartsWith("[")) {
				JSONNode jsonArray = JSONNode.Parse(result);
				// Only the first element of the array is read.
				JSONNode jsonObject = jsonArray[0];
				from.text = "From : "+jsonObject["USER_ID"];
				message.text = "Message : \n"+jsonObject["MESSAGE_TEXT"];
			} else {
				animator.SetBool("isshow", false);
				Debug.Log(result);
			}
		} else {
			animator.SetBool("isshow", false);
			Debug.Log(www.error);
		}
	}
}
