/*
 * Shows a table card that flips face up: Open activates the object and runs DoOpen, which turns
 * the RectTransform about the vertical axis through its position, 3 degrees per frame, until
 * edge-on at 90, swaps backCard for texture2D, then turns back to 0. isOpen is true only while
 * that flip runs. SetFinalTexture uses it to hold a texture change until the flip ends, so the
 * flip's own swap to texture2D cannot overwrite the newer face.
 */
using UnityEngine;
using UnityEngine.UI;

public class TableCard : MonoBehaviour {

	public RectTransform rectTransform;
	public RawImage rawImage;
	/// <summary>
	/// This field hides the inherited gameObject property, so every use in this class refers to the
	/// object assigned here.
	/// </summary>
	public GameObject gameObject;
	public Texture2D texture2D, backCard;

	/// <summary>
	/// Means "flip in progress", not "face up"; it turns false once the card is back at 0 degrees.
	/// </summary>
	private bool isOpen;
	private Coroutine finalTexture;

	// Use this for initialization
	void Awake () {
		gameObject.SetActive (false);
	}

	public void SetActive (bool val) {
		gameObject.SetActive (val);
	}

	public bool IsActive () {
		return gameObject.activeSelf;
	}

	/// <summary>
	/// The sound plays on every call, but the flip starts only when the object was inactive, so
	/// calling Open on a card already shown does not restart it.
	/// </summary>
	public void Open () {
		GameController.self.PlaySound (GameController.SOUND_CARD_FOLD);

		if (!gameObject.activeSelf) {
			gameObject.SetActive (true);
			StartCoroutine (DoOpen ());
		}
	}

	System.Collections.IEnumerator DoOpen () {
		isOpen = true;
		Vector3 point = rectTransform.position;
		Vector3 axis = new Vector3(0.0f,1.0f,0.0f);
		rawImage.texture = backCard;
		rectTransform.eulerAngles = new Vector3 (0, 0, 0);

		yield return null;

		// Starting from 0, about thirty 3-degree steps carry y to 90 and end the loop.
		while (rectTransform.eulerAngles.y < 90.0f) {
			rectTransform.RotateAround (point, axis, 3.0f);
			yield return null;
		}

		rawImage.texture = texture2D;
		rectTransform.eulerAngles = new Vector3 (0, 90, 0);

		yield return null;

		// eulerAngles.y reads back in the range 0 to 360, so a step past 0 wraps to about 357; the
		// check above 270 catches that and snaps the card to exactly 0, which ends the loop.
		while (rectTransform.eulerAngles.y > 0.0f) {
			if (rectTransform.eulerAngles.y < 0.0f || rectTransform.eulerAngles.y > 270.0f) {
				rectTransform.eulerAngles = new Vector3 (0, 0, 0);
			} else {
				rectTransform.RotateAround (point, axis, -3.0f);
			}
			yield return null;
		}

		isOpen = false;
	}

	public void SetSavedTexture (Texture2D texture) {
		texture2D = texture;
	}

	public void ResetTexture () {
		rawImage.texture = backCard;
	}

	public void SetFinalTexture (Texture2D texture) {
		// With no flip running, the texture changes at once; otherwise only the newest pending
		// texture is kept, as any earlier waiting coroutine is stopped.
		if (!isOpen) {
			rawImage.texture = texture;
		} else {
			// StartCoroutine needs an active object, so the card is shown first.
			if (!gameObject.activeSelf) {
				gameObject.SetActive (true);
			}
			if (finalTexture != null)
				StopCoroutine (finalTexture);
			finalTexture = StartCoroutine (DoSetFinalTexture (texture));
		}
	}

	public void DimTexture (bool val) {
		if (val) {
			// Only alpha changes; the existing RGB tint is carried over unchanged.
			rawImage.color = new Color (rawImage.color.r, rawImage.color.g, rawImage.color.b, 0.5f);
		} else {
			rawImage.color = new Color (rawImage.color.r, rawImage.color.g, rawImage.color.b, 1);
		}
	}

	System.Collections.IEnumerator DoSetFinalTexture (Texture2D texture) {
		while (isOpen) {
			yield return null;
		}

		yield return null;
		rawImage.texture = texture;
	}

	public float GetYPosition () {
		return rectTransform.position.y;
	}
}
