/*
 * Moves one handshake image from one point to another at 200 units per second and hides it on
 * arrival.
 */
using UnityEngine;
using System.Collections;

public class Handshake : MonoBehaviour
{
	public static Handshake self;
	public GameObject gameObject;
	public Transform transform;

	void Start()
	{
		// Set in Start, so self stays null until this object's first frame runs.
		self = this;
		gameObject.SetActive (false);
	}

	public void AnimateHandshake(Vector3 from, Vector3 dest) {
		if (!gameObject.activeSelf) {
			gameObject.SetActive(true);
		}

		transform.position = from;
		StartCoroutine(DoAnimateHandshake(from, dest));
	}

	IEnumerator DoAnimateHandshake(Vector3 from, Vector3 dest) {
		float tokenStartTime = Time.time;
		float tokenJourneyLength = Vector3.Distance(from, dest);
		float fracJourney = 0f;
		while (fracJourney < 1f) {
			float distCovered = (Time.time - tokenStartTime) * 200f;
			fracJourney = distCovered / tokenJourneyLength;

			try
			{
				transform.position = Vector3.Lerp(from, dest, fracJourney);
			}
			catch(UnityException ex) {
				Debug.Log(ex.ToString());
			}
			yield return null;
		}

		// Hidden after arrival; the next AnimateHandshake call reactivates it.
		gameObject.SetActive(false);
	}
}
