/*
 * Runs the room lobby: it fetches the room list from the server, builds one RoomListController row
 * per room and narrows the rows by speed, level and seat filters. The level, seat and speed
 * toggles all end in Filter, which passes the chosen level values, seat filter and speed id to
 * every row. Photon callbacks arrive here, and a failed join falls back to creating a room through
 * whichever caller, a row or PlayNow, flagged that it was trying. Scene changes go through
 * ChangeScene so the Loading overlay opens first.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using ExitGames.Client.Photon;
using System.Xml.Serialization;
using SimpleJSON;

public class RoomController : MonoBehaviour
{
    /// <summary>
    /// Seat filter values passed to each row's Filter; SETTING_NONE means no seat toggle is on.
    /// </summary>
    public const int SETTING_NONE = -1;
    public const int SETTING_9PLAYERS = 0;
    public const int SETTING_FULL = 1;
    public const int SETTING_EMPTY = 2;
    public const int SETTING_OTHERS = 3;

    private const int NORMAL_ID = 0;
    private const int SETTING_ID = 1;
    private const int LEVEL_ID = 2;

    /// <summary>
    /// Level indexes handled by ToggleInnerLevel.
    /// </summary>
    private const int LEVEL_BEGINER = 0;
    private const int LEVEL_BASIC = 1;
    private const int LEVEL_ADVANCE = 2;
    private const int LEVEL_NATIVE = 3;

    public static RoomController self;

    /// <summary>
    /// Whether the level popup is open; ToggleLevel flips it.
    /// </summary>
    private bool isLevel;
    private bool isSetting;
    private bool isNormalRoom;
    private bool is5Room;
    private bool isAnotherRoom;
    private bool isFullHide;
    private bool isEmptyHide;
    /// <summary>
    /// Set with roomListController while a row is trying to join; OnPhotonJoinRoomFailed uses them
    /// to fall back to creating the room.
    /// </summary>
    private bool tryToCreateRoom;

    /// <summary>
    /// -1 until a level is chosen, which matches no case when the previous toggle is cleared.
    /// </summary>
    private int levelIndex = -1;

    public AudioSource audioSource;

    public GameObject levelPopupPanel;
    public Toggle beginer;
    public Toggle basic;
    public Toggle advance;
    public Toggle native;

    public Toggle settingPlayer9;
    public Toggle settingFull;
    public Toggle settingEmpty;
    public Toggle settingOthers;

    public Toggle fast;

    public Text levelText;

    public GameObject settingPopupPanel;

    public Transform contentParent;

    public CreateRoom createRoom;

    public GameObject createRoomGameObject;

    public Text chip;
    public Text fastText;
    public Text normalText;

    public Outline fastOutline;
    public Outline normalOutline;

    RoomListController roomListController;
    RoomListController[] listRoom;

    /// <summary>
    /// Values loaded per level in ToggleInnerLevel and passed to each row's Filter; all zero until
    /// a level is picked.
    /// </summary>
    long little = 0;
    long big = 0;
    long min = 0;
    long max = 0;

    void Awake()
    {
        self = this;

        // Only VIP accounts see the create-room button.
        if (!App.status.Equals("VIP"))
        {
            createRoomGameObject.SetActive(false);
        }

        chip.text = App.GetFormatedNumber(App.chip);
        StartCoroutine(DoGetRoom());
    }

    /// <summary>
    /// Stops pending fetches and scene loads, reconnects to Photon with game version 1.0 and closes
    /// the overlay.
    /// </summary>
    void OnDisconnectedFromPhoton()
    {
        StopAllCoroutines();
        PhotonNetwork.ConnectUsingSettings("1.0");
        Loading.self.Close();
    }

    void OnJoinedRoom()
    {
        Debug.Log("on joined room");
        StartCoroutine(ChangeScene(App.SCENE_GAME));
    }

    /// <summary>
    /// Only the first caller is kept until a create failure or a final join failure clears the
    /// flag, so a second row tapped meanwhile is ignored.
    /// </summary>
    public void SetRoomListController(RoomListController controller)
    {
        if (!tryToCreateRoom)
        {
            tryToCreateRoom = true;
            roomListController = controller;
        }
    }

    /// <summary>
    /// codeAndMsg carries the message at index 1; a create failure ends any attempt a row started.
    /// </summary>
    void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        Loading.self.Close();
        Debug.Log(codeAndMsg[1].ToString());
        if (tryToCreateRoom)
        {
            tryToCreateRoom = false;
            roomListController = null;
        }
    }

    /// <summary>
    /// Fallback order: a pending row creates its room, otherwise a pending PlayNow creates one with
    /// its flag cleared first, otherwise the attempt ends and the overlay closes.
    /// </summary>
    void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        Debug.Log("on photon join room failed : " + codeAndMsg[1].ToString());
        if (tryToCreateRoom && roomListController != null)
        {
            roomListController.CreateRoom();
        }
        else if (PlayNow.self.tryToCreateRoom)
        {
            PlayNow.self.tryToCreateRoom = false;
            PlayNow.self.CreateRoom();
        }
        else
        {
            Loading.self.Close();
            Debug.Log(codeAndMsg[1].ToString());
            roomListController = null;
            tryToCreateRoom = false;
        }
    }

    /// <summary>
    /// Waits one frame after opening the overlay so it is drawn before the load starts.
    /// </summary>
    IEnumerator ChangeScene(int index)
    {
        Loading.self.Open();
        yield return null;
        Application.LoadLevelAsync(index);
    }

    public void AddCoin()
    {
        audioSource.Play();
        StartCoroutine(ChangeScene(App.SCENE_SHOP));
    }

    public void Vip()
    {
        audioSource.Play();
        createRoom.OpenPanel(true);
    }

    public void Back()
    {
        audioSource.Play();
        StartCoroutine(ChangeScene(App.SCENE_MENU));
    }

    public void ListSelected(Text text)
    {
        audioSource.Play();
    }

    /// <summary>
    /// The selected speed label gets the MakeColor tint and loses its outline, the other turns
    /// white with an outline; the list is then refiltered.
    /// </summary>
    public void ToggleSpeed()
    {
        if (fast.isOn)
        {
            normalText.color = Color.white;
            fastText.color = App.MakeColor(171, 120, 0);
            fastOutline.enabled = false;
            normalOutline.enabled = true;
        }
        else
        {
            fastText.color = Color.white;
            normalText.color = App.MakeColor(171, 120, 0);
            fastOutline.enabled = true;
            normalOutline.enabled = false;
        }
        Filter();
    }

    /// <summary>
    /// The four seat toggles act as one group: turning one on clears the other three, while turning
    /// it off leaves none on, which Filter reads as SETTING_NONE.
    /// </summary>
    public void Toggle9Players()
    {
        audioSource.Play();
        if (settingPlayer9.isOn)
        {
            settingFull.isOn = false;
            settingEmpty.isOn = false;
            settingOthers.isOn = false;
        }
        Filter();
    }

    public void ToggleFull()
    {
        audioSource.Play();
        if (settingFull.isOn)
        {
            settingPlayer9.isOn = false;
            settingEmpty.isOn = false;
            settingOthers.isOn = false;
        }
        Filter();
    }

    public void ToggleEmpty()
    {
        audioSource.Play();
        if (settingEmpty.isOn)
        {
            settingPlayer9.isOn = false;
            settingFull.isOn = false;
            settingOthers.isOn = false;
        }
        Filter();
    }

    public void ToggleOthers()
    {
        audioSource.Play();
        if (settingOthers.isOn)
        {
            settingPlayer9.isOn = false;
            settingFull.isOn = false;
            settingEmpty.isOn = false;
        }
        Filter();
    }

    /// <summary>
    /// Reselecting the current level does nothing. Otherwise the previous toggle is cleared, the
    /// label is set in the current language and the four level values are loaded before
    /// refiltering; LEVEL_BASIC, for example, gives 50000, 100000, 1000000 and 20000000.
    /// </summary>
    public void ToggleInnerLevel(int levelInput)
    {
        Debug.Log("toggle inner " + levelInput);
        audioSource.Play();
        if (levelInput != levelIndex)
        {
            switch (levelIndex)
            {
                case LEVEL_BEGINER:
                    beginer.isOn = false;
                    break;
                case LEVEL_BASIC:
                    basic.isOn = false;
                    break;
                case LEVEL_ADVANCE:
                    advance.isOn = false;
                    break;
                case LEVEL_NATIVE:
                    native.isOn = false;
                    break;
            }
            levelIndex = levelInput;
            switch (levelIndex)
            {
                case LEVEL_BEGINER:
                    switch (App.language)
                    {
                        case App.LANGUAGE_ENGLISH:
                            levelText.text = "Beginer";
                            break;
                        case App.LANGUAGE_BAHASA:
                            levelText.text = "Pemula";
                            break;
                        case App.LANGUAGE_CHINESE:
                            levelText.text = "Cing cong";
                            break;
                    }
                    little = 5000;
                    big = 10000;
                    min = 100000;
                    max = 2000000;
                    break;
                case LEVEL_BASIC:
                    switch (App.language)
                    {
                        case App.LANGUAGE_ENGLISH:
                            levelText.text = "Basic";
                            break;
                        case App.LANGUAGE_BAHASA:
                            levelText.text = "Dasar";
                            break;
                        case App.LANGUAGE_CHINESE:
                            levelText.text = "Cing cong";
                            break;
                    }
                    little = 50000;
                    big = 100000;
                    min = 1000000;
                    max = 20000000;
                    break;
                case LEVEL_ADVANCE:
                    switch (App.language)
                    {
                        case App.LANGUAGE_ENGLISH:
                            levelText.text = "Advance";
                            break;
                        case App.LANGUAGE_BAHASA:
                            levelText.text = "Lanjut";
                            break;
                        case App.LANGUAGE_CHINESE:
                            levelText.text = "Cing cong";
                            break;
                    }
                    little = 1000000;
                    big = 2000000;
                    min = 20000000;
                    max = 400000000;
                    break;
                case LEVEL_NATIVE:
                    switch (App.language)
                    {
                        case App.LANGUAGE_ENGLISH:
                            levelText.text = "Expert";
                            break;
                        case App.LANGUAGE_BAHASA:
                            levelText.text = "Ahli";
                            break;
                        case App.LANGUAGE_CHINESE:
                            levelText.text = "Cing cong";
                            break;
                    }
                    little = 10000000;
                    big = 20000000;
                    min = 200000000;
                    // This value is above the int range and fits because max is a long.
                    max = 4000000000;
                    break;
            }
            Filter();
        }
    }

    /// <summary>
    /// Applies only the speed filter, 1 for fast and 0 for normal; it runs after a fetch, once
    /// listRoom is set.
    /// </summary>
    void FilterSpeed()
    {
        int speedPokerId = 0;
        if (fast.isOn)
        {
            speedPokerId = 1;
        }
        foreach (RoomListController rlc in listRoom)
        {
            rlc.FilterSpeed(speedPokerId);
        }
    }

    /// <summary>
    /// The first seat toggle that is on wins, in the order 9 players, full, empty, others. listRoom
    /// is null until the first fetch finishes, so filtering before then does nothing.
    /// </summary>
    void Filter()
    {
        int filterValue = RoomController.SETTING_NONE;
        if (settingPlayer9.isOn)
        {
            filterValue = RoomController.SETTING_9PLAYERS;
        }
        else if (settingFull.isOn)
        {
            filterValue = RoomController.SETTING_FULL;
        }
        else if (settingEmpty.isOn)
        {
            filterValue = RoomController.SETTING_EMPTY;
        }
        else if (settingOthers.isOn)
        {
            filterValue = RoomController.SETTING_OTHERS;
        }

        int speedPokerId = 0;
        if (fast.isOn)
        {
            speedPokerId = 1;
        }
        if (listRoom != null)
        {
            foreach (RoomListController rlc in listRoom)
            {
                rlc.Filter(little, big, min, max, filterValue, speedPokerId);
            }
        }
    }

    /// <summary>
    /// Each call flips the popup open or closed.
    /// </summary>
    public void ToggleLevel()
    {
        audioSource.Play();
        isLevel = !isLevel;
        levelPopupPanel.SetActive(isLevel);
    }

    public void ToggleSetting()
    {
        audioSource.Play();
        isSetting = !isSetting;
        settingPopupPanel.SetActive(isSetting);
    }

    public void Refresh()
    {
        audioSource.Play();
        StartCoroutine(DoGetRoom());
    }

    /// <summary>
    /// Posts the VIP room from the create form with capacity 9, normal speed and the locked, tip
    /// and VIP flags set. When the reply's return is true the game is set up through InitParam with
    /// the new room id; int.Parse throws if a form value is not a whole number within int range.
    /// </summary>
    IEnumerator DoCreateRoom()
    {
        WWWForm form = new WWWForm();
        form.AddField("user_id", App.userId);
        form.AddField("room_name", createRoom.GetRoomName());
        form.AddField("room_status", "1");
        form.AddField("stakes_min", createRoom.GetMin());
        form.AddField("stakes_max", createRoom.GetMax());
        form.AddField("buyin_min", createRoom.GetLittle());
        form.AddField("buyin_max", createRoom.GetBig());
        form.AddField("max_player", "9");
        form.AddField("playspeed_poker", "0");
        form.AddField("locked_flag", "1");
        form.AddField("tip_dealer", "1");
        form.AddField("vip_flag", "1");
        WWW www = new WWW("http://203.0.113.10/golden_poker/index.php/api/user/create_room_vip", form);
        yield return www;
        if (www.error == null)
        {
            string result = www.text;
            SimpleJSON.JSONNode jsonObject = SimpleJSON.JSON.Parse(result);
            if (jsonObject["return"].AsBool)
            {
                GameController.InitParam(jsonObject["room_id"], createRoom.GetRoomName(), int.Parse(createRoom.GetLittle()), int.Parse(createRoom.GetBig()), int.Parse(createRoom.GetMin()), int.Parse(createRoom.GetMax()));
            }
        }
        else
        {
            Loading.self.Close();
            Debug.Log(www.error);
        }
        www.Dispose();
    }

    /// <summary>
    /// The server replies with one object for a single room or an array for several, told apart by
    /// the first character; any other reply leaves the current rows in place. Both cases destroy
    /// the old rows, build a RoomList prefab per room and rebuild listRoom.
    /// </summary>
    IEnumerator DoGetRoom()
    {
        Debug.Log("do get room");
        WWWForm form = new WWWForm();
        form.AddField("x", "x");
        WWW www = new WWW("http://203.0.113.10/golden_poker/index.php/api/master/get_holdem_room", form);
        yield return www;
        if (www.error == null)
        {
            string result = www.text;
            Debug.Log(www.text);
            if (result.StartsWith("{"))
            {
                SimpleJSON.JSONNode jsonObject = SimpleJSON.JSON.Parse(result);
                foreach (Transform child in contentParent)
                {
                    // Destroy takes effect at the end of the frame, so old and new rows share the
                    // parent briefly.
                    Destroy(child.gameObject);
                }

                GameObject item = (GameObject)Instantiate(Resources.Load("Prefabs/RoomList"));
                // Passing false keeps the prefab's local layout under the content parent.
                item.transform.SetParent(contentParent, false);
                RoomListController rlc = item.GetComponent<RoomListController>();
                rlc.SetInfo(jsonObject["ROOM_ID"], jsonObject["ROOM_TYPE"], jsonObject["ROOM_NAME"], jsonObject["ROOM_STATUS"].AsInt, jsonObject["BUYIN_MIN"].AsLong, jsonObject["BUYIN_MAX"].AsLong, jsonObject["STAKES_MIN"].AsLong, jsonObject["STAKES_MAX"].AsLong, jsonObject["MAX_PLAYER"].AsInt, jsonObject["PLAYSPEED_POKER"].AsInt, jsonObject["USER_VIP_ID"], jsonObject["LOCKED_FLAG"].AsInt, jsonObject["CREATED_DT"], jsonObject["TIP_DEALER"].AsInt, jsonObject["VIP_FLAG"].AsInt);
                listRoom = new RoomListController[1];
                listRoom[0] = rlc;

                // After a fetch only the speed filter is applied; level and seat filters run again
                // on the next toggle.
                FilterSpeed();
            }
            else if (result.StartsWith("["))
            {
                SimpleJSON.JSONNode jsonArray = SimpleJSON.JSONNode.Parse(result);
                foreach (Transform child in contentParent)
                {
                    Destroy(child.gameObject);
                }
                listRoom = new RoomListController[jsonArray.Count];
                for (int i = 0; i < jsonArray.Count; i++)
                {
                    SimpleJSON.JSONNode jsonObject = jsonArray[i];
                    GameObject item = (GameObject)Instantiate(Resources.Load("Prefabs/RoomList"));
                    item.transform.SetParent(contentParent, false);
                    RoomListController rlc = item.GetComponent<RoomListController>();
                    rlc.SetInfo(jsonObject["ROOM_ID"], jsonObject["ROOM_TYPE"], jsonObject["ROOM_NAME"], jsonObject["ROOM_STATUS"].AsInt, jsonObject["BUYIN_MIN"].AsLong, jsonObject["BUYIN_MAX"].AsLong, jsonObject["STAKES_MIN"].AsLong, jsonObject["STAKES_MAX"].AsLong, jsonObject["MAX_PLAYER"].AsInt, jsonObject["PLAYSPEED_POKER"].AsInt, jsonObject["USER_VIP_ID"], jsonObject["LOCKED_FLAG"].AsInt, jsonObject["CREATED_DT"], jsonObject["TIP_DEALER"].AsInt, jsonObject["VIP_FLAG"].AsInt);
                    listRoom[i] = rlc;
                }
                FilterSpeed();
            }
        }
        else
        {
            Debug.Log(www.error);
        }

        form = null;
        www.Dispose();
        www = null;

        // In testing mode the lobby then joins a room by itself.
        if (GameController.isTesting)
        {
            Testing();
        }
    }

    void Testing()
    {
        StartCoroutine(DoTesting());
    }

    /// <summary>
    /// Turns fast speed on, waits, then joins the second row that is still active; later rows only
    /// raise the counter, so at most one join happens.
    /// </summary>
    IEnumerator DoTesting()
    {
        yield return new WaitForSeconds(1f);
        fast.isOn = true;
        yield return new WaitForSeconds(1f);
        int counter = 0;
        foreach (RoomListController rl in listRoom)
        {
            if (rl.IsActive())
            {
                counter++;
                if (counter == 2)
                {
                    rl.JoinRoom();
                }
            }
        }
    }
}
