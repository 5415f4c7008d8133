/*
 * Drives the popup that shows a seated player's profile and lets the user send chips, gifts or a
 * friend request to that player. Show fills the labels, picture and chip slider from a PlayerItem
 * and starts a server fetch for the address. The stored player is read by every action coroutine,
 * so Show must run before AddFriend, SendGift or SendChip. Cancel starts the hide animation and
 * deactivates the panel a second later, and Show stops that pending hide so a quick reopen stays
 * visible. The friend and chip requests post form fields, read SimpleJSON replies and are wrapped
 * in the shared Loading overlay.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ProfilePopupPanel : MonoBehaviour
{
    /// <summary>
    /// Gift ids 0 to 9, in two groups of five.
    /// </summary>
    public const int GIFT_BEER = 0;
    public const int GIFT_BURGER = 1;
    public const int GIFT_GRANAT = 2;
    public const int GIFT_HAND = 3;
    public const int GIFT_LOLLIPOP = 4;

    public const int GIFT_BOAT = 5;
    public const int GIFT_CAKE = 6;
    public const int GIFT_CANDY = 7;
    public const int GIFT_CAR = 8;
    public const int GIFT_COFFEE = 9;

    public Animator animator;
    public GameObject panel;
    public GameObject profile;
    public GameObject total;
    public Text userName;
    public Text id;
    public Text asset;
    public Text city;
    public Text tools;
    public Text sendChipText;
    public RawImage profileImage;

    public Slider chipSlider;

    /// <summary>
    /// Player whose profile is open; set by Show, read by every request coroutine and cleared after
    /// a successful friend request.
    /// </summary>
    PlayerItem player;
    /// <summary>
    /// Texture the RawImage starts with, captured on the first Show; any other texture on the image
    /// is a scaled copy made here, which is destroyed before being replaced.
    /// </summary>
    private Texture2D defaultTexture;
    public GameObject additionalPanel;

    /// <summary>
    /// Pending delayed deactivation started by Cancel, kept so Show can stop it.
    /// </summary>
    private Coroutine hideRoutine;
    /// <summary>
    /// Address fetch for the current player; Show stops the previous one so a late reply for an
    /// earlier player cannot overwrite the city label.
    /// </summary>
    private Coroutine dataRoutine;

    public void ShowProfile()
    {
        if (!profile.activeSelf)
        {
            profile.SetActive(true);
            total.SetActive(false);
        }
    }

    public void ShowTotal()
    {
        if (!total.activeSelf)
        {
            profile.SetActive(false);
            total.SetActive(true);
        }
    }
    /// <summary>
    /// Shows the slider as a formatted dollar amount; the value is truncated first, so 1500.7 is
    /// formatted as 1500.
    /// </summary>
    public void OnSendChipValueChanged()
    {
        sendChipText.text = "$ " + App.GetFormatedNumber((long) chipSlider.value);
    }
    public void Show(PlayerItem playerInput)
    {
        // The range is only reset when App.chip is non-zero; otherwise the previous range is kept.
        // The max is the coin value of the seat at calculatedPlayerPosition, raised from 0 to 1 so
        // the range is never empty.
        if (App.chip != 0)
        {
            chipSlider.minValue = 1;
            var max = GameController.self.players[GameController.self.calculatedPlayerPosition].coinValue;
            if(max==0)
            {
                max = 1;
            }
            chipSlider.maxValue = max;
        }
        // Each opening starts at the minimum, which is 1 whenever the range was just set.
        chipSlider.value = chipSlider.minValue;

        player = playerInput;
        switch (App.language)
        {
            case App.LANGUAGE_BAHASA:
                id.text = "ID : " + player.id;
                break;
            case App.LANGUAGE_ENGLISH:
                id.text = "ID : " + player.id;
                break;
            case App.LANGUAGE_CHINESE:
                id.text = "账号 : " + player.id;
                break;
        }
        userName.text = player.GetName();
        // Without this, a hide scheduled by an earlier Cancel would deactivate the panel a second
        // after this reopen.
        if (hideRoutine != null)
        {
            StopCoroutine(hideRoutine);
            hideRoutine = null;
        }
        if (!panel.activeSelf)
        {
            panel.SetActive(true);
        }
        // The first call records the starting texture as the default; later calls destroy the
        // previous scaled copy and fall back to the default before choosing a new picture.
        if (defaultTexture == null)
        {
            defaultTexture = (Texture2D)profileImage.texture;
        }
        if (profileImage.texture != defaultTexture)
        {
            Destroy(profileImage.texture);
        }
        profileImage.texture = defaultTexture;
        // AI players use their stored picture; other players use a downloaded imageTexture first,
        // the stored picture second, and keep the default when neither exists. Each is copied at
        // the default texture's size.
        if (playerInput.isAI)
        {
            profileImage.texture = App.MakeScalledCopyTexture(playerInput.GetProfilePicture(),defaultTexture.width,defaultTexture.height);
        }
        else if (playerInput.imageTexture != null)
        {
            profileImage.texture = App.MakeScalledCopyTexture(playerInput.imageTexture, defaultTexture.width, defaultTexture.height);
        }
        else if (playerInput.GetProfilePicture() != null)
        {
            profileImage.texture = App.MakeScalledCopyTexture(playerInput.GetProfilePicture(), defaultTexture.width, defaultTexture.height);
        }

        animator.SetBool("isshow", true);
        // The city label gets a fixed text here and is replaced by GetData when the address
        // arrives; the asset label shows the coin value unformatted.
        switch (App.language)
        {
            case App.LANGUAGE_BAHASA:
                city.text = "KOTA : xxx";
                asset.text = "ASET : " + playerInput.coinValue;
                break;
            case App.LANGUAGE_ENGLISH:
                city.text = "CITY : xxx";
                asset.text = "ASSET : " + playerInput.coinValue;
                break;
            case App.LANGUAGE_CHINESE:
                city.text = "城市 : xxx";
                asset.text = "财富 : " + playerInput.coinValue;
                break;
        }
        if (dataRoutine != null)
        {
            StopCoroutine(dataRoutine);
        }
        dataRoutine = StartCoroutine(GetData());
        // The extra actions panel is hidden when the profile shown is the user's own.
        if (!playerInput.id.Equals(App.userId))
        {
            if (!additionalPanel.activeSelf)
            {
                additionalPanel.SetActive(true);
            }
        }
        else
        {
            if (additionalPanel.activeSelf)
            {
                additionalPanel.SetActive(false);
            }
        }
    }

    public void AddFriend()
    {
        StartCoroutine(DoAddFriend());
    }

    /// <summary>
    /// Also called after each action; the animator flag starts the hide animation and HideProfile
    /// deactivates the panel once it has had a second to play.
    /// </summary>
    public void Cancel()
    {
        Camera.main.GetComponent<AudioSource>().Play();
        animator.SetBool("isshow", false);
        hideRoutine = StartCoroutine(HideProfile());
    }
    IEnumerator HideProfile()
    {
        yield return new WaitForSeconds(1f);
        panel.SetActive(false);
    }

    /// <summary>
    /// Posts a friend request for the stored player. Success and failure both close the popup and
    /// call HandShake with the player's index; only success clears the stored player.
    /// </summary>
    IEnumerator DoAddFriend()
    {
        Loading.self.Open();

        WWWForm form = new WWWForm();
        form.AddField("user_id", App.userId);
        form.AddField("user_friend_id", player.id);
        WWW www = new WWW("http://203.0.113.10/golden_poker/index.php/api/user/add_friend", form);
        yield return www;
        if (www.error == null)
        {
            string result = www.text;
            SimpleJSON.JSONNode jsonObject = SimpleJSON.JSON.Parse(result);
            Debug.Log(jsonObject["message"]);
            Cancel();
            GameController.self.HandShake(player.index);
            player = null;
        }
        else
        {
            Debug.Log(www.error);
            Cancel();
            GameController.self.HandShake(player.index);
        }

        Loading.self.Close();
    }

    /// <summary>
    /// Loads the player's address into the city label in the current language; on failure only the
    /// error is logged and the label keeps the text set in Show.
    /// </summary>
    IEnumerator GetData()
    {
        WWWForm form = new WWWForm();
        form.AddField("user_id", player.id);
        WWW www = new WWW("http://203.0.113.10/golden_poker/index.php/api/user/get_user_by_id", form);
        yield return www;
        if (www.error == null)
        {
            string result = www.text;
            Debug.Log("get data user : "+result);
            SimpleJSON.JSONNode jsonObject = SimpleJSON.JSON.Parse(result);
            switch (App.language)
            {
                case App.LANGUAGE_BAHASA:
                    city.text = "KOTA : " + (string)jsonObject["USER_ADDRESS"];
                    break;
                case App.LANGUAGE_ENGLISH:
                    city.text = "CITY : " + (string)jsonObject["USER_ADDRESS"];
                    break;
                case App.LANGUAGE_CHINESE:
                    city.text = "城市 : " + (string)jsonObject["USER_ADDRESS"];
                    break;
            }
        }
        else
        {
            Debug.Log(www.error);
        }
    }

    /// <summary>
    /// Plays the gift animation for the given gift index toward the stored player's index, then
    /// closes the popup.
    /// </summary>
    public void SendGift(int index)
    {
        GameController.self.AnimateGift(index,player.index);
        Cancel();
    }

    public void SendChip()
    {
        Camera.main.GetComponent<AudioSource>().Play();
        StartCoroutine(DoSendChip());
    }

    /// <summary>
    /// Sends the slider amount, truncated to int, to the stored player. A transfer counts only when
    /// the request has no error and the reply's return field is true; then the amount is taken from
    /// App.chip, SetChip gets its negative and the target player gains it. Otherwise the toast
    /// shows the transport error, or the reply's error field when the request itself went through.
    /// </summary>
    IEnumerator DoSendChip()
    {
        Loading.self.Open();
      
        WWWForm form = new WWWForm();
        form.AddField("user_id", App.userId);
        form.AddField("user_to_id", player.id);
        form.AddField("chips", string.Empty + (int) chipSlider.value);
        WWW www = new WWW("http://203.0.113.10/golden_poker/index.php/api/user/send_chips", form);
        yield return www;
        if (www.error == null && SimpleJSON.JSON.Parse(www.text)["return"].AsBool)
        {
            Debug.Log(www.text);
            // Only UnityException is caught and logged here.
            try
            {
                App.chip-= (int) chipSlider.value;
                GameController.self.SetChip(-(int)chipSlider.value);
                player.AddChip((int) chipSlider.value);
                
            }
            catch (UnityException ex)
            {
                Debug.Log(ex.ToString());
            }
        }
        else
        {
            Debug.Log(www.error);
            Toast.self.Show(www.error ?? (string)SimpleJSON.JSON.Parse(www.text)["error"]);
        }

        Loading.self.Close();
    }
}
