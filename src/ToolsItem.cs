/*
 * Shop row for one tool package: SetInfo stores the package data, shows its name and formatted
 * price, and wires the button to a purchase chain. The chain runs as coroutines, each started only
 * from the success branch of the one before: log_user_purchasing, then purchase_item, then
 * optionally update_chips and always use_item, which ends by reloading the user's chips, coin and
 * status. A failure at any step stops the chain there and only writes to the debug log. Every
 * request identifies the user through App.userId and is sent to App.url plus an endpoint path.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SimpleJSON;

public class ToolsItem : MonoBehaviour
{
    /// <summary>
    /// UI references assigned in the Inspector; SetInfo fills name and price, and the image changes
    /// only through SetImageTexture or DoGetImage.
    /// </summary>
    public RawImage image;
    public Text name;
    public Text price;
    public Button button;

    //custom data
    private string shopId;
    /// <summary>
    /// Package data set by SetInfo and read later by the purchase coroutines; nothing else in this
    /// class writes these fields.
    /// </summary>
    private string itemId;
    private int itemType;

    private string packageName;
    private int chipsTotal;
    private int packagePrice;
    private int shopCurrencyType;
    private int discountPrice;
    private int discountPercentage;
    private int rewardBonus;

    /// <summary>
    /// Must run before the button can be clicked, because every step of the purchase chain reads
    /// the fields set here. The price label shows packagePrice formatted by App.GetFormatedNumber.
    /// </summary>
    public void SetInfo (
            string shopIdInput,
            int itemTypeInput,
            string packageNameInput,
            int chipsTotalInput,
            int packagePriceInput,
            int shopCurrencyTypeInput,
            int discountPriceInput,
            int discountPercentageInput,
            int rewardBonusInput,
            string itemIdInput
            ) {

        this.shopId = shopIdInput;
        this.itemId = itemIdInput;
        this.itemType = itemTypeInput;

        this.packageName = packageNameInput;
        this.chipsTotal = chipsTotalInput;
        this.packagePrice = packagePriceInput;
        this.shopCurrencyType = shopCurrencyTypeInput;
        this.discountPrice = discountPriceInput;
        this.discountPercentage = discountPercentageInput;
        this.rewardBonus = rewardBonusInput;

        name.text = this.packageName;
        price.text = App.GetFormatedNumber(packagePrice);
        button.onClick.AddListener(()=> {
                BuyTool();
        });
    }

    private void BuyTool() {
        // The shop id is taken from the field when the button is clicked, so it reflects the
        // latest SetInfo call.
        StartCoroutine(DoLogUserPurchasing(this.shopId));
    }

    private IEnumerator DoLogUserPurchasing(string id) {

        // This overlay is closed at the end of this coroutine, which happens right after DoBuyTool
        // has been started and has sent its request, so the overlay does not wait for the purchase
        // response.
        Loading.self.Open();
        WWWForm form = new WWWForm();
        form.AddField("user_id", App.userId);
        form.AddField("shop_id", id);

        Debug.Log("user_id : " + App.userId);
        Debug.Log("shop_id : " + id);

        WWW www = new WWW(App.url+"user/log_user_purchasing", form);
        yield return www;

        if (www.error == null) {
            try {
                string result = www.text;

                JSONNode jsonObject = JSON.Parse(result);
                // Success is signalled by a boolean "return" field; the purchase request is sent
                // only when it is true.
                if (jsonObject["return"].AsBool) {
                    StartCoroutine(DoBuyTool());

                } else {
                    Debug.Log(jsonObject["error"]);
                }

            } catch (UnityException e) {
                Debug.Log(e.ToString());
            }
        } else {
            Debug.Log(www.error);
        }

        Loading.self.Close();
    }

    private IEnumerator DoBuyTool()
    {
        Debug.Log(App.userId);
        Debug.Log(shopId);
        Debug.Log(packagePrice);
        Debug.Log(shopCurrencyType);
        Debug.Log(itemType);

        // Numeric fields are sent as decimal strings built by concatenating with an empty string.
        WWWForm form = new WWWForm();

        form.AddField("user_id", App.userId);

        form.AddField("shop_id", shopId);
        form.AddField("item_id", itemId);
        form.AddField("package_price", packagePrice+"");
        form.AddField("shop_currency_type", shopCurrencyType + "");
        form.AddField("item_type", itemType+"");

        Debug.Log("SHOP ID : " + shopId);
        Debug.Log("ITEM ID : " + itemId);
        Debug.Log("PACKAGE PRICE : " + packagePrice);
        Debug.Log("SHOP CURRENCY TYPE : " + shopCurrencyType);
        Debug.Log("ITEM TYPE : " + itemType);

        WWW www = new WWW(App.url+"user/purchase_item", form);
        yield return www;

        if (www.error == null) {
            Debug.Log(www.text);

            string result = www.text;

            try {
                JSONNode jsonObject = JSON.Parse(result);
                // This endpoint reports success in "result", not in the "return" field the other
                // endpoints use.
                if (jsonObject["result"].AsBool) {
                    Toast.self.Show("success buy tool");

                    // Local coin drops by the list price at once so SetCoin can show it; DoUseItem
                    // later replaces App.coin with the server's value.
                    App.coin -= packagePrice;
                    ToolController.self.SetCoin();

                    //update chips
                    if (chipsTotal > 0) {
                        StartCoroutine(DoUpdateChips(chipsTotal+""));
                    }

                    //use item
                    StartCoroutine(DoUseItem());
                } else {
                    Debug.Log(jsonObject["error"]);
                }

            } catch(UnityException e) {
                Debug.Log(e.ToString());
            }

        } else {
            Debug.Log("error purchase item : " + www.error);

        }
    }

    /// <summary>
    /// Marks the item as used, then refreshes chips, coin and status from get_user_by_id whether or
    /// not use_item succeeded.
    /// </summary>
    private IEnumerator DoUseItem() {
        WWWForm form = new WWWForm();
        form.AddField("user_id", App.userId);
        form.AddField("item_id", itemId);

        WWW www = new WWW(App.url+"user/use_item", form);
        yield return www;

        if (www.error != null) {
            Debug.Log(www.error);
        } else {
            try {
                string result = www.text;
                JSONNode jsonObject = JSON.Parse(result);
                if (jsonObject["return"].AsBool) {
                    Debug.Log(jsonObject["message"]);
                } else {
                    Debug.Log(jsonObject["error"]);
                }
            } catch (UnityException e) {
                Debug.Log(e.ToString());
            }
        }

        // Waits one frame and disposes the first request before the variable is reused for the
        // second one.
        yield return null;
        www.Dispose();
        www = null;

        //update coin & chips
        form = new WWWForm();
        form.AddField("user_id", App.userId);

        www = new WWW (App.url + "user/get_user_by_id", form);

        yield return www;

        if (www.error == null) {
            string result = www.text;
            Debug.Log("get user by id : " + result);

            try {
                JSONNode jsonObject = JSON.Parse(result);
                // These server totals replace the local coin deduction made in DoBuyTool.
                App.chip = jsonObject["USER_CHIPS"].AsLong;
                App.coin = jsonObject["USER_MONEY"].AsLong;
                App.status = jsonObject["USER_STATUS"];
            } catch (UnityException e) {
                Debug.Log(e.ToString());
            }
        } else {
            Debug.Log(www.error);
        }
    }

    private IEnumerator DoUpdateChips(string chips) {
        Loading.self.Open();

        WWWForm form = new WWWForm();
        form.AddField("user_id", App.userId);
        form.AddField("chips_added", chips);

        WWW www = new WWW(App.url+"user/update_chips", form);
        yield return www;

        if (www.error == null) {
            string result = www.text;
            Debug.Log("update chips success : " + result);

            try {
                JSONNode jsonObject = JSON.Parse(result);
                if (jsonObject["return"].AsBool) {
                    // chips_amount replaces App.chip instead of adding to it, and it is read as an
                    // int.
                    App.chip = jsonObject["chips_amount"].AsInt;
                }
            } catch (UnityException e) {
                Debug.Log("error parsing chips : " + e.ToString());
            }

        } else {
            Debug.Log("error update chips : " + www.error);
        }

        Loading.self.Close();
    }

    public void SetImageTexture(Texture2D texture) {
        image.texture = texture;
    }

    /// <summary>
    /// Waits half a second, then loads baseUrl + "/image/" + itemId + "small.png"; the texture is
    /// kept only when there is no error and a texture was returned.
    /// </summary>
    private IEnumerator DoGetImage() {
        yield return new WaitForSeconds(0.5f);
        WWW www = new WWW (App.baseUrl+"/image/"+ itemId+"small.png");
        yield return www;

        if (www.error == null && www.texture != null) {
            image.texture = www.texture;
        }
    }


}
