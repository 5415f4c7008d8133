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

        if (tex != null)
        {
            profilePic.texture = tex;
        }
		asset.text = chip;
		string status = string.Empty;

		if (isOnline) 
		{
			switch (App.language)
			{
			case 0: status = "Online"; break;
			case 1: status = "Aktif"; break;
			case 2: status = "Cing"; break;
			}
		}
		else 
		{
			switch (App.language)
			{
			case 0: status = "Offline"; break;
			case 1: status = "Tidak Aktif"; break;
			case 2: status = "Cong"; break;
			}
		}
		online.text = status;
	}

   

}
