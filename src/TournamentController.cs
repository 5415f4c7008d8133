/*
 * Tournament room list screen. Awake fetches rooms from the server and builds one RoomList prefab
 * row per room. Two popups, settings and question, toggle with fades. Photon callbacks handle
 * joining: a row registers itself through SetRoomListController before it tries to join; a failed
 * join makes that row create the room, and a successful join opens the waiting panel with the
 * row's player limit. The static self gives other scripts access to the current instance.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using SimpleJSON;

public class TournamentController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; it points to the most recently awakened instance.
    /// </summary>
    public static TournamentController self;

    public GameObject questionPopup;
    public RawImage questionPopupBg;
    public Text questionPopupTittle;
    /// <summary>
    /// Target state of the question popup: true when it should fade in, false when it should fade
    /// out.
    /// </summary>
    private bool popUpQuestion;

    public GameObject settingPopup;
    public RawImage settingPopupBg;
    public Text settingPopup7PlayerText, settingPopupFullText, settingPopupOtherText, settingPopupEmptyText;
    public Image
        settingPopup7PlayerBg,
        settingPopupFullBg,
        settingPopupOtherBg,
        settingPopupEmptyBg,
        settingPopup7PlayerCheckmark,
        settingPopupFullCheckmark,
        settingPopupOtherCheckmark,
        settingPopupEmptyCheckmark;
    private bool popUpSetting;

    public AudioSource audioSource;

    public Transform contentParent;

    /// <summary>
    /// The first row to register is kept until a join or create outcome clears it, so later
    /// registrations are ignored meanwhile.
    /// </summary>
    private bool tryToCreateRoom;
    private RoomListController roomListController;
    public WaitingController waitingController;

    /// <summary>
    /// Rows built by the last successful DoGetRoom, rebuilt on each fetch.
    /// </summary>
    private RoomListController[] listRoom;

    /// <summary>
    /// Opens the loading overlay and yields one frame so it can draw before the scene starts
    /// loading asynchronously; the overlay is not closed here.
    /// </summary>
    private IEnumerator ChangeScene(int index) {
        Loading.self.Open();
        yield return null;
        Application.LoadLevelAsync(index);
    }

    void Awake () {
        self = this;
        StartCoroutine(DoGetRoom());
    }

    /// <summary>
    /// Stops every coroutine on this behaviour, including the room fetch and the popup fades, then
    /// reconnects with game version "1.0".
    /// </summary>
    void OnDisconnectedFromPhoton() {
        StopAllCoroutines();
        PhotonNetwork.ConnectUsingSettings("1.0");
        Loading.self.Close();
    }

    public void Back() {
        audioSource.Play();
        StartCoroutine(ChangeScene(App.SCENE_MENU));
    }

    /// <summary>
    /// Each call flips the target state. The fade is stopped and started by its string name because
    /// StopCoroutine with a string only stops coroutines that were started with that same string.
    /// The popup is activated before it fades in, and the coroutine deactivates it once it has
    /// faded out.
    /// </summary>
    public void PopSetting() {
        audioSource.Play();
        popUpSetting = !popUpSetting;

        StopCoroutine("AnimateSettingPopup");
        if (popUpSetting) {
            settingPopup.SetActive(true);
        }
        StartCoroutine("AnimateSettingPopup");
    }

    /// <summary>
    /// Only the first call has an effect until OnJoinedRoom, a failed create or a failed join
    /// without a registered row resets tryToCreateRoom.
    /// </summary>
    public void SetRoomListController(RoomListController controller) {
        if (!tryToCreateRoom) {
            tryToCreateRoom = true;
            roomListController = controller;
        }
    }

    public void PopQuestion() {
        audioSource.Play();
        popUpQuestion = !popUpQuestion;

        StopCoroutine("AnimateQuestionPopup");
        if (popUpQuestion) {
            questionPopup.SetActive(true);
        }
        StartCoroutine("AnimateQuestionPopup");
    }

    /// <summary>
    /// Starts from the background's current alpha, so toggling mid-fade reverses from where the
    /// fade is. Alpha changes by 4 per second, so a full fade takes 0.25 s; at 60 fps each frame
    /// moves it by about 0.067, and fading out from 0.5 takes about 8 frames. Every element gets
    /// the background's alpha while keeping its own RGB.
    /// </summary>
    private IEnumerator AnimateSettingPopup() {
        float alpha = settingPopupBg.color.a;

        if (popUpSetting) {
            while (alpha < 1f) {
                alpha += Time.deltaTime * 4;

                // Clamping lets the loop end exactly at 1 instead of overshooting.
                if (alpha > 1f) alpha = 1f;

                settingPopupBg.color = new Color(settingPopupBg.color.r, settingPopupBg.color.g, settingPopupBg.color.b, alpha);
                settingPopup7PlayerText.color = new Color(settingPopup7PlayerText.color.r, settingPopup7PlayerText.color.g, settingPopup7PlayerText.color.b, alpha);
                settingPopupFullText.color = new Color(settingPopupFullText.color.r, settingPopupFullText.color.g, settingPopupFullText.color.b, alpha);
                settingPopupOtherText.color = new Color(settingPopupOtherText.color.r, settingPopupOtherText.color.g, settingPopupOtherText.color.b, alpha);
                settingPopupEmptyText.color = new Color(settingPopupEmptyText.color.r, settingPopupEmptyText.color.g, settingPopupEmptyText.color.b, alpha);
                settingPopup7PlayerBg.color = new Color(settingPopup7PlayerBg.color.r, settingPopup7PlayerBg.color.g, settingPopup7PlayerBg.color.b, alpha);
                settingPopupFullBg.color = new Color(settingPopupFullBg.color.r, settingPopupFullBg.color.g, settingPopupFullBg.color.b, alpha);
                settingPopupOtherBg.color = new Color(settingPopupOtherBg.color.r, settingPopupOtherBg.color.g, settingPopupOtherBg.color.b, alpha);
                settingPopupEmptyBg.color = new Color(settingPopupEmptyBg.color.r, settingPopupEmptyBg.color.g, settingPopupEmptyBg.color.b, alpha);
                settingPopup7PlayerCheckmark.color = new Color(settingPopup7PlayerCheckmark.color.r, settingPopup7PlayerCheckmark.color.g, settingPopup7PlayerCheckmark.color.b, alpha);
                settingPopupFullCheckmark.color = new Color(settingPopupFullCheckmark.color.r, settingPopupFullCheckmark.color.g, settingPopupFullCheckmark.color.b, alpha);
                settingPopupOtherCheckmark.color = new Color(settingPopupOtherCheckmark.color.r, settingPopupOtherCheckmark.color.g, settingPopupOtherCheckmark.color.b, alpha);
                settingPopupEmptyCheckmark.color = new Color(settingPopupEmptyCheckmark.color.r, settingPopupEmptyCheckmark.color.g, settingPopupEmptyCheckmark.color.b, alpha);
                yield return null;
            }
        } else {
            while (alpha > 0f) {
                alpha -= Time.deltaTime * 4;

                if (alpha < 0f) alpha = 0f;

                settingPopupBg.color = new Color(settingPopupBg.color.r, settingPopupBg.color.g, settingPopupBg.color.b, alpha);
                settingPopup7PlayerText.color = new Color(settingPopup7PlayerText.color.r, settingPopup7PlayerText.color.g, settingPopup7PlayerText.color.b, alpha);
                settingPopupFullText.color = new Color(settingPopupFullText.color.r, settingPopupFullText.color.g, settingPopupFullText.color.b, alpha);
                settingPopupOtherText.color = new Color(settingPopupOtherText.color.r, settingPopupOtherText.color.g, settingPopupOtherText.color.b, alpha);
                settingPopupEmptyText.color = new Color(settingPopupEmptyText.color.r, settingPopupEmptyText.color.g, settingPopupEmptyText.color.b, alpha);
                settingPopup7PlayerBg.color = new Color(settingPopup7PlayerBg.color.r, settingPopup7PlayerBg.color.g, settingPopup7PlayerBg.color.b, alpha);
                settingPopupFullBg.color = new Color(settingPopupFullBg.color.r, settingPopupFullBg.color.g, settingPopupFullBg.color.b, alpha);
                settingPopupOtherBg.color = new Color(settingPopupOtherBg.color.r, settingPopupOtherBg.color.g, settingPopupOtherBg.color.b, alpha);
                settingPopupEmptyBg.color = new Color(settingPopupEmptyBg.color.r, settingPopupEmptyBg.color.g, settingPopupEmptyBg.color.b, alpha);
                settingPopup7PlayerCheckmark.color = new Color(settingPopup7PlayerCheckmark.color.r, settingPopup7PlayerCheckmark.color.g, settingPopup7PlayerCheckmark.color.b, alpha);
                settingPopupFullCheckmark.color = new Color(settingPopupFullCheckmark.color.r, settingPopupFullCheckmark.color.g, settingPopupFullCheckmark.color.b, alpha);
                settingPopupOtherCheckmark.color = new Color(settingPopupOtherCheckmark.color.r, settingPopupOtherCheckmark.color.g, settingPopupOtherCheckmark.color.b, alpha);
                settingPopupEmptyCheckmark.color = new Color(settingPopupEmptyCheckmark.color.r, settingPopupEmptyCheckmark.color.g, settingPopupEmptyCheckmark.color.b, alpha);
                yield return null;
            }
            // Deactivates the popup only after it has faded fully out; a toggle back stops this
            // coroutine first, so the popup stays active.
            settingPopup.SetActive(false);
        }
    }

    /// <summary>
    /// Same fade as AnimateSettingPopup, applied to the question background and title only.
    /// </summary>
    private IEnumerator AnimateQuestionPopup() {
        float alpha = questionPopupBg.color.a;

        if (popUpQuestion) {
            while (alpha < 1f) {
                alpha += Time.deltaTime * 4;

                if (alpha > 1f) alpha = 1f;

                questionPopupBg.color = new Color(questionPopupBg.color.r, questionPopupBg.color.g, questionPopupBg.color.b, alpha);
                questionPopupTittle.color = new Color(questionPopupTittle.color.r, questionPopupTittle.color.g, questionPopupTittle.color.b, alpha);
                yield return null;
            }
        } else {
            while (alpha > 0f) {
                alpha -= Time.deltaTime * 4;

                if (alpha < 0f) alpha = 0f;

                questionPopupBg.color = new Color(questionPopupBg.color.r, questionPopupBg.color.g, questionPopupBg.color.b, alpha);
                questionPopupTittle.color = new Color(questionPopupTittle.color.r, questionPopupTittle.color.g, questionPopupTittle.color.b, alpha);
                yield return null;
            }
            questionPopup.SetActive(false);
        }
    }

    /// <summary>
    /// Uses the registered row's maxPlayer as the number of players the waiting panel waits for.
    /// Only the flag is cleared here; roomListController stays set.
    /// </summary>
    void OnJoinedRoom()
    {
        Loading.self.Close();
        tryToCreateRoom = false;
        waitingController.Show(roomListController.maxPlayer);
    }

    /// <summary>
    /// Photon passes the error code and message; index 1 is the message. Clearing the registration
    /// lets another row try next.
    /// </summary>
    void OnPhotonCreateRoomFailed(object[] codeAndMsg) {
        Loading.self.Close();
        Debug.Log(codeAndMsg[1].ToString());
        Toast.self.Show("create room failed");
        if (tryToCreateRoom) {
            tryToCreateRoom = false;
            roomListController = null;
        }
    }

    /// <summary>
    /// When a row is registered, a failed join falls back to creating the room; if that creation
    /// fails too, OnPhotonCreateRoomFailed clears the state, so the fallback runs at most once per
    /// attempt.
    /// </summary>
    void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        Loading.self.Close();

        if (tryToCreateRoom && roomListController != null) {
            roomListController.CreateRoom();
        } else {
            Debug.Log(codeAndMsg[1].ToString());
            Toast.self.Show("join failed");
            roomListController = null;
            tryToCreateRoom = false;
        }
    }

    /// <summary>
    /// Posts a form with one placeholder field. A response starting with "{" is a single room and
    /// one starting with "[" is a list; any other text, such as an empty or error reply, leaves the
    /// current rows in place.
    /// </summary>
    private IEnumerator DoGetRoom() {
        Debug.Log("do get room");

        WWWForm form = new WWWForm();
        form.AddField("x", "x");

        WWW www = new WWW(App.url+"master/get_shootout_room", form);
        yield return www;

        if (www.error == null) {
            string result = www.text;
            Debug.Log(www.text);

            if (result.StartsWith("{")) {
                JSONNode jsonObject = JSON.Parse(result);

                //clear room list
                foreach (Transform child in contentParent) {
                    // Destroy is deferred to the end of the frame, so the old rows stay under
                    // contentParent until then, next to the new ones.
                    Destroy(child.gameObject);
                }

                // Loaded from Resources/Prefabs/RoomList; the prefab must carry a
                // RoomListController.
                GameObject item = (GameObject) Instantiate(Resources.Load("Prefabs/RoomList"));
                item.transform.SetParent(contentParent, false);
                RoomListController row = item.GetComponent<RoomListController>();
                row.SetInfo(
                        jsonObject["ROOM_ID"],
                        jsonObject["ROOM_TYPE"],
                        jsonObject["ROOM_NAME"],
                        jsonObject["ROOM_STATUS"].AsInt,
                        jsonObject["BUYIN_MIN"].AsInt,
                        jsonObject["BUYIN_MAX"].AsInt,
                        jsonObject["STAKES_MIN"].AsInt,
                        jsonObject["STAKES_MAX"].AsInt,
                        jsonObject["BONUS_1"].AsInt,
                        jsonObject["BONUS_2"].AsInt,
                        jsonObject["BONUS_3"].AsInt,
                        jsonObject["MAX_PLAYER"].AsInt,
                        jsonObject["PLAYSPEED_POKER"].AsInt,
                        jsonObject["USER_VIP_ID"],
                        jsonObject["LOCKED_FLAG"].AsInt,
                        jsonObject["CREATED_DT"],
                        jsonObject["TIP_DEALER"].AsInt,
                        jsonObject["VIP_FLAG"].AsInt
                        );
                // Flags the row as a tournament room for RoomListController.
                row.isTournament = true;

                listRoom = new RoomListController[1];
                listRoom[0] = row;

            } else if (result.StartsWith("[")) {
                JSONNode jsonArray = JSON.Parse(result);

                //clear room list
                foreach (Transform child in contentParent) {
                    Destroy(child.gameObject);
                }

                // Sized to the array so listRoom[i] matches the i-th row created below.
                listRoom = new RoomListController[jsonArray.Count];

                for (int i=0; i < jsonArray.Count; i++) {

                    JSONNode jsonObject = jsonArray[i];

                    GameObject item = (GameObject) Instantiate(Resources.Load("Prefabs/RoomList"));
                    item.transform.SetParent(contentParent, false);
                    RoomListController row = item.GetComponent<RoomListController>();
                    row.SetInfo(
                            jsonObject["ROOM_ID"],
                            jsonObject["ROOM_TYPE"],
                            jsonObject["ROOM_NAME"],
                            jsonObject["ROOM_STATUS"].AsInt,
                            jsonObject["BUYIN_MIN"].AsInt,
                            jsonObject["BUYIN_MAX"].AsInt,
                            jsonObject["STAKES_MIN"].AsInt,
                            jsonObject["STAKES_MAX"].AsInt,
                            jsonObject["BONUS_1"].AsInt,
                            jsonObject["BONUS_2"].AsInt,
                            jsonObject["BONUS_3"].AsInt,
                            jsonObject["MAX_PLAYER"].AsInt,
                            jsonObject["PLAYSPEED_POKER"].AsInt,
                            jsonObject["USER_VIP_ID"],
                            jsonObject["LOCKED_FLAG"].AsInt,
                            jsonObject["CREATED_DT"],
                            jsonObject["TIP_DEALER"].AsInt,
                            jsonObject["VIP_FLAG"].AsInt
                            );
                    row.isTournament = true;

                    listRoom[i] = row;


                }

            }

        } else {
            Debug.Log(www.error);
        }

        // Releases the request after either branch has finished.
        form = null;
        www.Dispose();
        www = null;
    }
}
