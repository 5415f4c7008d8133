/*
 * Fills the detail panel for one achievement. Awake shows the player's name and profile picture.
 * SetTitle picks the title label sprite from the achievement id and then requests that
 * achievement's ranking. The server reply is turned into AchievementFriendItem rows under parent,
 * accepting either a single JSON object or an array, the same way the controller's list loader
 * does.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SimpleJSON;

public class AchievementDetail : MonoBehaviour 
{
    public Image title;
    public RawImage profilePicture;
    public Text name;
    public Transform parent;

    void Awake ()
    {
        name.text = App.userName;

        if (App.profileImage != null)
        {
            // The photo is rescaled to the current placeholder texture's width and height so the
            // panel layout keeps its size; this needs profilePicture to already hold a texture.
            profilePicture.texture = App.MakeScalledCopyTexture(App.profileImage, profilePicture.texture.width, profilePicture.texture.height);
        }
    }
    public void SetTitle (string id)
    {
        // The ids are not mapped in numeric order: C0002 uses "label 3" and C0003 uses "label 2".
        // Any other id keeps whichever sprite was set last, because overrideSprite is never reset.
        if (id.Equals ("C0001"))
        {
            title.overrideSprite = Resources.Load<Sprite> ("Textures/Achievement/label 1");
        }
        else if (id.Equals ("C0002"))
        {
            title.overrideSprite = Resources.Load<Sprite> ("Textures/Achievement/label 3");
        }
        else if (id.Equals ("C0003"))
        {
            title.overrideSprite = Resources.Load<Sprite> ("Textures/Achievement/label 2");
        }

        Debug.Log ("set title do user rank achievement");
        // The ranking request starts for every id, including ones with no matching label.
        StartCoroutine(DoUserRankAchievement (id));
    }

    /// <summary>
    /// Posts user and achievement id; the reply lists ranked users with USER_ID, USER_NAME and
    /// SCORE fields.
    /// </summary>
    IEnumerator DoUserRankAchievement (string id)
    {
        WWWForm form = new WWWForm();
        form.AddField("user_id", App.userId);
        form.AddField("achieve_id", id);

        WWW www = new WWW("http://203.0.113.10/golden_poker/index.php/api/user/user_rank_achievement", form);

        yield return www;

        if (www.error == null)
        {
            var result = www.text;
            Debug.Log ("USER RANK ACHIEVEMENT RESULT : " + www.text);

            if ( result.StartsWith("{"))
            {
                JSONNode jsonObject = JSON.Parse (result);

                // Rows from the previously opened achievement are destroyed before the new ones
                // are added.
                foreach (Transform child in parent)
                {
                    Destroy(child.gameObject);
                }

                GameObject friendsItem = ( GameObject )Instantiate( Resources.Load( "Prefabs/AchievementFriendItem" ) );
                friendsItem.transform.SetParent (parent, false);
                AchievementFriendItem item = friendsItem.GetComponent < AchievementFriendItem> ();
                item.SetInit( jsonObject["USER_ID"], jsonObject["USER_NAME"], jsonObject["SCORE"].AsInt ); 
            }
            else if (result.StartsWith("["))
            {
                JSONNode jsonArray = JSONNode.Parse (result);

                foreach (Transform child in parent)
                {
                    Destroy(child.gameObject);
                }
                
                for (int i = 0; i < jsonArray.Count; i++ )
                {
                    // Each array element is read as an object, and one row is built per element in
                    // server order.
                    JSONClass jsonObject = jsonArray[i].AsObject;

                    GameObject friendsItem = ( GameObject )Instantiate( Resources.Load( "Prefabs/AchievementFriendItem" ) );
                    friendsItem.transform.SetParent (parent, false);
                    AchievementFriendItem item = friendsItem.GetComponent < AchievementFriendItem> ();
                    item.SetInit( jsonObject["USER_ID"], jsonObject["USER_NAME"], jsonObject["SCORE"].AsInt ); 
                }
            }
        }
        else
        {
            Debug.Log (www.error);
        }
    }
}
