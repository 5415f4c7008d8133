/*
 * Sends the user's feedback text and chosen type to the server, then goes back through
 * SupportController on success.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FeedbackController : MonoBehaviour
{

	public InputField inputField;
	public Toggle[] type;

	public void CreateFeedback ()
	{
		// Empty input only shows a toast. The loading overlay opened here is closed at the end of
		// DoSendFeedback.
		if (inputField.text != null && inputField.text.Length > 0)
		{
			Loading.self.Open ();
			StartCoroutine (DoSendFeedback ());
		}
		else 
		{
			Toast.self.Show ("Please fill in the input");
		}
	}

	private IEnumerator DoSendFeedback ()
	{
		WWWForm form = new WWWForm ();

		form.AddField ("feedback_id", "id");
		form.AddField ("user_id", App.userId);
		// Sends the index of the first toggle that is on. FindIndex gives -1 when none is, and
		// Mathf.Max turns that into 0.
		form.AddField ("feedback_type", Mathf.Max (0, System.Array.FindIndex (type, t => t.isOn)) + "");
		form.AddField ("feedback_desc", inputField.text);

		WWW www = new WWW ("http://203.0.113.10/golden_poker/index.php/api/user/create_feedback", form);
		yield return www;
		if (www.error == null) 
		{
			SupportController.self.Back ();
			Debug.Log (www.text);
		}
		else 
		{
			Debug.Log (www.error);
		}
		Loading.self.Close ();
	}
}
