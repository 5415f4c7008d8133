/*
 * Plays one gift flight on a pooled image. SetInit maps a ProfilePopupPanel gift constant to a
 * texture name and starts DoAnimateGift. DoAnimateGift places the image at the start point and
 * slides it to the target at a fixed speed. For some gifts it then steps through numbered frames,
 * and finally it hides the object, which GiftAnimationController treats as free for reuse.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GiftAnimation : MonoBehaviour
{
	public GameObject gameObject;
	public Transform transform;
	public RawImage rawImage;
	/// <summary>
	/// Gift constant from the last SetInit; DoAnimateGift reads it after the flight to choose the
	/// frame count.
	/// </summary>
	int index = 0;

	void Awake()
	{
		gameObject.SetActive(false);
	}

	public void SetInit(int idx, Vector3 from, Vector3 to) {
		index = idx;
		// Stays empty for any index the switch does not match, and then no animation starts.
		string fileName = string.Empty;

		switch (index) {
		case ProfilePopupPanel.GIFT_BEER:
			fileName = "beer";
			break;
		case ProfilePopupPanel.GIFT_BURGER:
			fileName = "burger";
			break;
		case ProfilePopupPanel.GIFT_GRANAT:
			fileName = "granat";
			break;
		case ProfilePopupPanel.GIFT_HAND:
			fileName = "hand";
			break;
		case ProfilePopupPanel.GIFT_LOLLIPOP:
			fileName = "lollipop";
			break;
		case ProfilePopupPanel.GIFT_BOAT:
			fileName = "boat";
			break;
		case ProfilePopupPanel.GIFT_CAKE:
			fileName = "cake";
			break;
		case ProfilePopupPanel.GIFT_CANDY:
			fileName = "candy";
			break;
		case ProfilePopupPanel.GIFT_CAR:
			fileName = "car";
			break;
		case ProfilePopupPanel.GIFT_COFFEE:
			fileName = "coffee";
			break;
		}

		if (fileName != null && fileName.Length > 0) {
			StartCoroutine(DoAnimateGift(fileName, from, to));
		}
	}

	IEnumerator DoAnimateGift(string fileName, Vector3 from, Vector3 to) {
		rawImage.color = new Color(rawImage.color.r, rawImage.color.g, rawImage.color.b, 0.0f);

		rawImage.texture = App.GetTexture2D("Textures/Game/" + fileName);
		rawImage.color = new Color(rawImage.color.r, rawImage.color.g, rawImage.color.b, 1.0f); 
		// Only x and y come from the start point; z is kept so the image stays at its own depth.
		transform.position = new Vector3 (from.x, from.y, transform.position.z);

		float tokenStartTime = Time.time;
		float tokenJourneyLength = Vector3.Distance(from, to);
		float fracJourney = 0f;
		while (fracJourney < 1f) {
			// Speed is 200 units per second: over a distance of 400 the fraction reaches 1 after 2
			// seconds, and Lerp clamps the fraction, so the last frame lands exactly on the
			// target.
			float distCovered = (Time.time - tokenStartTime) * 200f;
			fracJourney = distCovered / tokenJourneyLength;

			try{
				transform.position = Vector3.Lerp(from, to, fracJourney);
			}
			catch(UnityException ex) {
				Debug.Log(ex.ToString());
			}
			yield return null;
		}

		// Only gift constants below 5 get a frame sequence.
		if (index < 5) {
			string[] fileNames = null;
	
			switch (index) {
			case ProfilePopupPanel.GIFT_BEER:
				fileNames = new string[4];
				break;
			case ProfilePopupPanel.GIFT_BURGER:
				fileNames = new string[3];
				break;
			case ProfilePopupPanel.GIFT_GRANAT:
				fileNames = new string[3];
				break;
			case ProfilePopupPanel.GIFT_HAND:
				fileNames = new string[3];
				break;
			case ProfilePopupPanel.GIFT_LOLLIPOP:
				fileNames = new string[3];
				break;
			}
	
			if (fileNames != null && fileNames.Length > 1) {
				for (int i = 0; i < fileNames.Length; i++) {
					// Builds names such as beer1 to beer4, each shown for 0.1 seconds.
					fileNames[i] = fileName + (i + 1);
				}
	
				int counter = 0;
				while (counter < fileNames.Length)
				{
					rawImage.texture = App.GetTexture2D("Textures/Game/" + fileNames[counter]);
					yield return new WaitForSeconds(0.1f);
					counter++;
				}
			}
		}

		yield return new WaitForSeconds(0.5f);

		// Hiding marks this item as free for GiftAnimationController to pick again.
		gameObject.SetActive(false);
	}
}
