/*
 * Shows a kicked-out popup when the static flag is set. Start clears the flag and animates the
 * popup in, and otherwise hides it. TapOk plays the main camera's sound and animates the popup
 * out.
 */
using UnityEngine;

public class KickedOut: MonoBehaviour
{
	public static bool isKickedFromRoom;

	public GameObject gameObject;
	public Animator animator;

	void Start()
	{
		if(isKickedFromRoom)
		{
			isKickedFromRoom = false;

			Show();
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	public void Show()
	{
		if(!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}

		animator.SetBool("isshow", true);
	}

	public void TapOk()
	{
		Camera.main.GetComponent<AudioSource>().Play();

		animator.SetBool("isshow", false);
	}
}
