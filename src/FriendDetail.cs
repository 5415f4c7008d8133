/*
 * Holds the static instance of a detail panel that shows a friend's picture, chip text and
 * localized online status, filled in by FriendItem.Detail.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendDetail : MonoBehaviour
{
	/**
		Initialization
	*/
	public static FriendDetail self;
	public RawImage profilePic;
	public Text asset, set, city, online;

	/**
		Internal
	*/
	public string id;

	void Awake () 
	{	
		self = this;	
	}

	public void InitData (string idInput, Texture2D tex, string chip, bool isOnline)
	{
		Debug.Log ("friend detail init data " + idInput);

        id = idInput;

        // A null texture leaves the previous picture in place.
        if (tex != null)
        {
            profilePic.texture = tex;
        }
		asset.text = chip;
		string status = string.Empty;

		// For a language code other than the three listed, the status text stays empty.
		if (isOnline) 
		{
			switch (App.language)
			{
			case App.LANGUAGE_ENGLISH: status = "Online"; break;
			case App.LANGUAGE_BAHASA: status = "Aktif"; break;
			case App.LANGUAGE_CHINESE: status = "Cing"; break;
			}
		}
		else 
		{
			switch (App.language)
			{
			case App.LANGUAGE_ENGLISH: status = "Offline"; break;
			case App.LANGUAGE_BAHASA: status = "Tidak Aktif"; break;
			case App.LANGUAGE_CHINESE: status = "Cong"; break;
			}
		}
		online.text = status;
	}

   

}
