/*
 * Fills the tools list when the scene wakes by posting to a shop endpoint. It builds one ToolsItem
 * prefab per returned entry and then loads that item's small image. A response starting with { is
 * read as one JSON object and one starting with [ as an array, and in both cases the existing
 * children of contentParent are destroyed first. Back plays a sound and opens the loading screen
 * one frame before the shop scene starts loading, and SetCoin refreshes the shown balance from
 * App.coin.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ToolController : MonoBehaviour {

    public static ToolController self;
    public AudioSource audioSource;
    public Transform contentParent;
    public Text coin;

    void Awake() {
        self = this;
        StopCoroutine(DoGetTools());
        StartCoroutine(DoGetTools());
        coin.text = App.GetFormatedNumber(App.coin);
    }

    public void SetCoin() {
        coin.text = App.GetFormatedNumber(App.coin);
    }

    /// <summary>
    /// Waits one frame after opening the loading screen so it can appear before the asynchronous
    /// load begins.
    /// </summary>
    IEnumerator ChangeScene(int index) {
        Loading.self.Open();
        yield return null;
        Application.LoadLevelAsync(index);
    }

    public void Back() {
        audioSource.Play();
        StartCoroutine(ChangeScene(App.SCENE_SHOP));
    }

    IEnumerator DoGetTools() {
        Debug.Log ("do get tools");
        WWWForm form = new WWWForm();
        form.AddField("x", "x");
        WWW www = new WWW ("http://203.0.113.10/golden_poker/index.php/api/master/get_all_shop", form);
        yield return www;
        // On a request error only the error is logged, and the list is left as it was.
        if(www.error==null) {
            string result = www.text;
            Debug.Log (www.text);
            // A body that starts with neither { nor [ is ignored.
            if(result.StartsWith("{")) {
                SimpleJSON.JSONNode jsonObject = SimpleJSON.JSON.Parse(result);
                foreach(Transform child in contentParent)
            	{
            		Destroy(child.gameObject);
            	}

            		var item = (GameObject)Instantiate(Resources.Load("Prefabs/ToolsItem"));
                    item.transform.SetParent(contentParent,false);
            		ToolsItem tools = item.GetComponent<ToolsItem>();
            		tools.SetInfo(jsonObject["SHOP_ID"], jsonObject["ITEM_TYPE"].AsInt, jsonObject["PACKAGE_NAME"], jsonObject["CHIPS_TOTAL"].AsInt, jsonObject["PACKAGE_PRICE"].AsInt, jsonObject["SHOP_CURRENCY_TYPE"].AsInt, jsonObject["DISCOUNT_PRICE"].AsInt, jsonObject["DISCOUNT_PERCENTAGE"].AsInt, jsonObject["REWARDS_BONUS"].AsInt, jsonObject["ITEM_ID"]);
                    www.Dispose();
                    www = null;
                    www = new WWW("http://203.0.113.10/golden_poker/image/"+jsonObject["ITEM_ID"]+"small.png");
                    yield return www;
                    // If the image request fails, the item gets no texture from this call.
                    if(www.error==null && www.texture != null) {
                        tools.SetImageTexture(www.texture);
                    }
            } else if(result.StartsWith("[")) {
                SimpleJSON.JSONNode jsonArray = SimpleJSON.JSONNode.Parse(result);
                foreach(Transform child in contentParent)
            	{
            		Destroy(child.gameObject);
            	}
                for(int i = 0; i < jsonArray.Count; i++) {
                    SimpleJSON.JSONNode jsonObject = jsonArray[i];
            		var item = (GameObject)Instantiate(Resources.Load("Prefabs/ToolsItem"));
                    item.transform.SetParent(contentParent,false);
            		ToolsItem tools = item.GetComponent<ToolsItem>();
            		tools.SetInfo(jsonObject["SHOP_ID"], jsonObject["ITEM_TYPE"].AsInt, jsonObject["PACKAGE_NAME"], jsonObject["CHIPS_TOTAL"].AsInt, jsonObject["PACKAGE_PRICE"].AsInt, jsonObject["SHOP_CURRENCY_TYPE"].AsInt, jsonObject["DISCOUNT_PRICE"].AsInt, jsonObject["DISCOUNT_PERCENTAGE"].AsInt, jsonObject["REWARDS_BONUS"].AsInt, jsonObject["ITEM_ID"]);
                    www.Dispose();
                    www = null;
                    // Each image request finishes before the next entry is built, so items are
                    // added in order and receive their pictures one at a time.
                    www = new WWW("http://203.0.113.10/golden_poker/image/"+jsonObject["ITEM_ID"]+"small.png");
                    yield return www;
                    if(www.error==null && www.texture != null) {
                        tools.SetImageTexture(www.texture);
                    }
                }
            }
        } else {
            Debug.Log (www.error);
        }

        form = null;
        www.Dispose();
        www = null;
    }
}
