/*
 * Loads the player's achievements from the server when the scene starts and builds one list row
 * per achievement under achievementListParent. Tapping a row calls ToggleDetail through the static
 * self reference, which swaps the list and detail panels and remembers the chosen id.
 * CreateUserAchievement later posts that remembered id. Cancel first closes an open detail panel
 * and only leaves for the menu scene when the list is showing.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;

public class AchievementController : MonoBehaviour 
{
    /// <summary>
    /// Assigned in Awake so list rows can reach the controller without a serialized reference; the
    /// most recently awakened instance wins.
    /// </summary>
    public static AchievementController self;

    public Animator listAnimator;
    public Animator detailAnimator;
    public Transform achievementListParent;
    public AchievementDetail achievementDetail;

    /// <summary>
    /// True while the detail panel is shown; only ToggleDetail flips it, and Cancel reads it.
    /// </summary>
    private bool isDetail;
    private AchievementItem[] items;
    /// <summary>
    /// Id of the achievement whose detail was last opened; it is not cleared when the detail
    /// closes, because ToggleDetail only writes it when opening.
    /// </summary>
    private string achieveId;

    /// <summary>
    /// Shows the loading overlay and waits one frame so the overlay can render before the
    /// asynchronous level load begins.
    /// </summary>
    IEnumerator ChangeScene(int index)
    {
        Loading.self.Open();
        yield return null;

        Application.LoadLevelAsync(index);
    }

    void Awake()
    {
        self = this;

        StopCoroutine(DoGetUserAchievement());
        StartCoroutine(DoGetUserAchievement());
    }

    public void CreateUserAchievement ()
    {
        Camera.main.GetComponent<AudioSource>().Play();

        StartCoroutine(DoCreateUserAchievement());
    }

    /// <summary>
    /// Posts the user id with the remembered achieveId; the response is only logged. The overlay
    /// closes after either outcome because Close sits outside the branch.
    /// </summary>
    IEnumerator DoCreateUserAchievement ()
    {
        Loading.self.Open();

        WWWForm form = new WWWForm();
        form.AddField("user_id", App.userId);
        form.AddField("achieve_id", achieveId);

        WWW www = new WWW("http://203.0.113.10/golden_poker/index.php/api/user/create_user_achievement", form);
        yield return www;
        
        if (www.error == null)
        {
            Debug.Log(www.text);
        }
        else
        {
            Debug.Log (www.error);
        }

        Loading.self.Close();
    }

    public void Cancel()
    {
        Camera.main.GetComponent<AudioSource>().Play();

        // The back button closes the detail view first, so leaving the scene from the detail panel
        // takes two presses.
        if (isDetail == true) 
        {
            ToggleDetail(null);
        }
        else 
        {
            StartCoroutine(ChangeScene(App.SCENE_MENU));
        }
    }

    /// <summary>
    /// Both animators are driven by the same flag, so the list slides out exactly when the detail
    /// slides in and back again; the argument is ignored when closing.
    /// </summary>
    public void ToggleDetail(string achieveId)
    {
        isDetail = !isDetail;

        listAnimator.SetBool("isout", isDetail);
        detailAnimator.SetBool("isin", isDetail);

        if (isDetail == true)
        {
            this.achieveId = achieveId;
            achievementDetail.SetTitle(achieveId);
        }
    }

    /// <summary>
    /// The server may answer with a single JSON object or an array; text starting with "{" is read
    /// as one achievement, "[" as a list, and any other text leaves the current rows untouched.
    /// </summary>
    IEnumerator DoGetUserAchievement ()
    {
        WWWForm form = new WWWForm();
        form.AddField("user_id", App.userId);
        WWW www = new WWW("http://203.0.113.10/golden_poker/index.php/api/user/get_all_achievement", form);

        yield return www;

        if (www.error == null)
        {
            var result = www.text;
            Debug.Log("get user achievement : " + result );

            if ( result.StartsWith("{"))
            {
                JSONNode jsonObject = JSON.Parse (result);

                // Old rows are destroyed before rebuilding so that a repeated load does not
                // duplicate the list.
                foreach (Transform child in achievementListParent)
                {
                    Destroy(child.gameObject);
                }

                // In the object form, a false "return" field means an error message; otherwise the
                // object itself is read as the single achievement's fields.
                if (jsonObject["return"].AsBool == false)
                {
                    Debug.Log(jsonObject["error"]);
                }
                else 
                {
                    items = new AchievementItem[1];
                    GameObject achievementItem = (GameObject)Instantiate (Resources.Load("Prefabs/Achievement List Item"));
                    achievementItem.transform.SetParent (achievementListParent, false);
                    items[0] = achievementItem.GetComponent<AchievementItem>();
                    items[0].SetData (jsonObject["ACHIEVE_ID"], jsonObject["REWARD_MONEY"].AsInt, jsonObject["REWARD_CHIPS"].AsInt, jsonObject["ACHIEVE_TYPE"], jsonObject["ACHIEVE_CHIPS_BONUS"].AsInt, jsonObject["ACHIEVE_STATUS"].AsInt, jsonObject["ACHIEVE_DESC"], jsonObject["ACHIEVE_NAME"]);
                }
            }
            else if (result.StartsWith("["))
            {
                JSONNode jsonArray = JSONNode.Parse (result);
                
                foreach (Transform child in achievementListParent)
                {
                    Destroy(child.gameObject);
                }

                // One slot per array element, filled in server order; for example, a three-element
                // array gives three rows and items[0..2].
                items = new AchievementItem[jsonArray.Count];

                for (int i = 0; i < jsonArray.Count; i++ )
                {
                    JSONNode jsonObject = jsonArray[i];

                    GameObject achievementItem = (GameObject)Instantiate (Resources.Load("Prefabs/Achievement List Item"));
                    achievementItem.transform.SetParent (achievementListParent, false);
                    items[i] = achievementItem.GetComponent<AchievementItem>();
                    items[i].SetData (jsonObject["ACHIEVE_ID"], jsonObject["REWARD_MONEY"].AsInt, jsonObject["REWARD_CHIPS"].AsInt, jsonObject["ACHIEVE_TYPE"], jsonObject["ACHIEVE_CHIPS_BONUS"].AsInt, jsonObject["ACHIEVE_STATUS"].AsInt, jsonObject["ACHIEVE_DESC"], jsonObject["ACHIEVE_NAME"]);
                }
            }
        }
        else
        {
            Debug.Log ("get all achievement error " + www.error);
        }
    }
}
