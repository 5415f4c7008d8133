/*
 * Dims the screen by showing an overlay whose transparency rises as brightness falls, and posts
 * the setting to a server when a user id is set. Awake reapplies the shared static value and
 * publishes the instance; each change restarts the save coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Brightness : MonoBehaviour
{
	public static Brightness self;
	public CanvasGroup canvasGroup;
	public GameObject gameObject;

	private Coroutine saveRoutine;

	private void Awake()
	{
		if(!this.gameObject.activeSelf)
			this.gameObject.SetActive(true);

		SetBrightness(brightnessValue);
		self = this;
	}

	public static float brightnessValue = 1.0f;

	public void SetBrightness(int value){
		// Treats the integer as a percentage, so 75 becomes 0.75.
		SetBrightness(value*0.01f);
	}

	public void SetBrightness(float value)
	{
		brightnessValue = value;
		// Value 0.5 gives alpha 0.15 and value 0 gives the maximum 0.3; value 1 or above gives 0
		// or less, which hides the overlay.
		float alphaValue = 1-value;
		alphaValue*=0.3f;
		if (this.gameObject != null) {

			if( alphaValue > 0f ){
				if(!this.gameObject.activeSelf)
					this.gameObject.SetActive(true);

				canvasGroup.alpha = alphaValue;
			}else {
				if (this.gameObject != null)
					this.gameObject.SetActive (false);
			}



			if(App.userId != null){
				// Cancels a save still in progress so that repeated changes do not leave several
				// coroutines running.
				if (saveRoutine != null)
					StopCoroutine(saveRoutine);
				saveRoutine = StartCoroutine(DoSetBrightness());
			}
		}
	}

	private IEnumerator DoSetBrightness()
	{
		WWWForm form = new WWWForm();
		form.AddField("user_id", App.userId);        
		// Sent as a whole percentage, rounded: 0.756 becomes 76.
		form.AddField("brightness_setting", "" + (int)(brightnessValue*100.0f + 0.5f));
		WWW www = new WWW("http://203.0.113.10/golden_poker/index.php/api/user/set_user_brigthness", form);
		yield return www;

		if (www.error == null)
		{
			Debug.Log("set brightness "+www.text);
		}
		else {
			Debug.Log("brightness error " + www.error);
		}
	}
}
