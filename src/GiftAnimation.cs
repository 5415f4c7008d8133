using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Flies one gift sprite from one point to another. For gift indices 0–4 it then steps through
/// numbered frames, and in every case it hides itself after a short pause.
/// </summary>
public class GiftAnimation : MonoBehaviour
{
	public GameObject gameObject;
	public Transform transform;
	public RawImage rawImage;
	int index = 0;

	void Awake()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Indices 0–9 select the names below. Any other index leaves the name empty, so no animation
	/// starts.
	/// </summary>
	public void SetInit(int idx, Vector3 from, Vector3 to) {
		index = idx;
		string fileName = string.Empty;

		switch (index) {
		case 0:
			fileName = "beer";
			break;
		case 1:
			fileName = "burger";
			break;
		case 2:
			fileName = "granat";
			break;
		case 3:
			fileName = "hand";
			break;
		case 4:
			fileName = "lollipop";
			break;
		case 5:
			fileName = "boat";
			break;
		case 6:
			fileName = "cake";
			break;
		case 7:
			fileName = "candy";
			break;
		case 8:
			fileName = "car";
			break;
		case 9:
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
		// Keeps the current z for the first frame. After that the Lerp uses the z of from and to.
		transform.position = new Vector3 (from.x, from.y, transform.position.z);

		float tokenStartTime = Time.time;
		float tokenJourneyLength = Vector3.Distance(from, to);
		// Moves at 200 units per second, e.g. a 400-unit trip takes 2 seconds. Lerp clamps the
		// fraction at 1, so the position settles on to.
		float fracJourney = 0f;
		while (fracJourney < 1f) {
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

		// Only indices 0–4 have frame sequences. The rest go straight to the final pause.
		if (index < 5) {
			string[] fileNames = null;
	
			switch (index) {
			case 0:
				fileNames = new string[4];
				break;
			case 1:
				fileNames = new string[3];
				break;
			case 2:
				fileNames = new string[3];
				break;
			case 3:
				fileNames = new string[3];
				break;
			case 4:
				fileNames = new string[3];
				break;
			}
	
			// Frame names are the base name plus 1..n, e.g. "beer1" to "beer4". At 0.1 s each,
			// beer plays 0.4 s and the other sequences 0.3 s.
			if (fileNames != null && fileNames.Length > 1) {
				for (int i = 0; i < fileNames.Length; i++) {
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

		// Holds the last frame half a second. Deactivating then marks this slot as free for the
		// controller.
		yield return new WaitForSeconds(0.5f);

		gameObject.SetActive(false);
	}
}
