/*
 * Animates a chip image from one transform to another. The chip is reparented to the destination
 * at once and moved to the start's x/y, keeping its own z. It is then lerped over frames and
 * either destroyed or left at the destination.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ChipController : MonoBehaviour
{
	public GameObject gameObject;
	public Transform transform;
	public Image image;

	public void ChipToBet (Transform startTransform, Transform endTransform, bool isDestroy)
	{
		StartCoroutine (DoBet (startTransform, endTransform, isDestroy));
	}

	public void ChipToBet (Transform startTransform, Transform endTransform)
	{
		ChipToBet (startTransform, endTransform, false);
	}

	private IEnumerator DoBet (Transform startTransform, Transform endTransform, bool isDestroy)
	{
		transform.SetParent (endTransform);

		Vector3 initialPos = startTransform.position;
		transform.position = new Vector3 (initialPos.x, initialPos.y, transform.position.z);
		transform.localScale = new Vector3 (1, 1, 1);

		Vector3 destination = endTransform.position;
		destination = new Vector3 (destination.x, destination.y, transform.position.z);

		Vector3 startPosition = transform.position;
		float startTime = Time.time;
		float journeyLength = Vector3.Distance (startPosition, destination);
		image.color = new Color (image.color.r, image.color.g, image.color.b, 1);

		float fracJourney = 0f;

		yield return null;

		while (fracJourney < 1f) {
			// Speed scales with distance, so fracJourney equals twice the elapsed time: after
			// 0.25s the chip is halfway, and it arrives at about 0.5s whatever the distance.
			float distCovered = (Time.time - startTime) * journeyLength * 2;
			fracJourney = distCovered / journeyLength;

			// Snapping near the end makes the loop finish on the exact final position.
			if (fracJourney > 0.99f)
				fracJourney = 1;

			transform.position = Vector3.Lerp (startPosition, destination, fracJourney);

			yield return null;
		}
			
		image.color = new Color (image.color.r, image.color.g, image.color.b, 1);

		if (isDestroy)
			Destroy (gameObject);
		else {
			transform.position = destination;
			transform.SetParent (endTransform);
		}
	}

	public void DestroyGameObject ()
	{
		Destroy (gameObject);
	}
}
