using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GoToShop : MonoBehaviour
{
	public GameObject gameObject;
	public Animator animator;

	IEnumerator ChangeScene(int index) {
		Loading.self.Open ();
		// Waits one frame so the loading screen is drawn before the scene load begins.
		yield return null;
		Application.LoadLevelAsync(index);
	}

	void Awake()
	{
		gameObject.SetActive(false);
	}

	public void Show() {
		gameObject.SetActive(true);

		// Needs an AudioSource on the main camera, and each button plays that same sound.
		Camera.main.GetComponent<AudioSource>().Play();
		animator.SetBool("isshow", true);
	}

	/// <summary>
	/// Hides the prompt and loads the Room scene. GoShop loads the Shop scene instead.
	/// </summary>
	public void Cancel() {
		Camera.main.GetComponent<AudioSource>().Play();
		animator.SetBool("isshow", false);

		StartCoroutine(ChangeScene(App.SCENE_ROOM));
	}

	// Go to Shop
	public void GoShop() {
		Camera.main.GetComponent<AudioSource>().Play();

		StartCoroutine(ChangeScene(App.SCENE_SHOP));
	}
}
