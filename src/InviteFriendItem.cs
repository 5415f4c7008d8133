/*
 * Shows one selectable row for inviting a friend. SetInit fills the name and chip labels, then
 * downloads the avatar image named after the id. IsSelected reports the row's toggle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InviteFriendItem: MonoBehaviour
{
	public RawImage image;
	public Text username;
	public Text totalCash;
	public Toggle toggle;
	public string id;
	string name;
	
	public void SetInit(string idInput, string nameInput, int totalChipInput)
	{			
		id = idInput;
		name = nameInput;
		username.text = name;
		totalCash.text = "" + totalChipInput;

		StartCoroutine(DoGetImage());
	}

	IEnumerator DoGetImage()
	{
		WWW www = new WWW("http://203.0.113.10/golden_poker/image/" + id + ".png");

		yield return www;

		// After a failed download or a missing texture, the current image is left unchanged.
		if(www.error == null)
		{
			if(www.texture != null)
			{
				image.texture = www.texture;
			}
		}
	}

	public bool IsSelected()
	{
		return toggle.isOn;
	}
}
