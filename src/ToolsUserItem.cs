/*
 * Row that shows a label and downloads a small image by id, keeping the coroutine handle so
 * StopGetImage can cancel a pending download.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SimpleJSON;

public class ToolsUserItem : MonoBehaviour
{
    public RawImage image;
    public Text text;

    private string imageUrl;
    private Coroutine imageRoutine;

    public void SetData(string id, string textInput) {
        text.text = textInput;
        imageUrl = App.baseUrl +"/image/"+id +"small.png";

        imageRoutine = StartCoroutine(DoGetImage(imageUrl));
    }

    private IEnumerator DoGetImage(string url) {
        WWW www = new WWW(url);
        yield return www;

        if (www.error == null) {
            // Rescales to the size of the current texture, so the RawImage must already hold one.
            image.texture = App.MakeScalledTexture(www.texture, image.texture.width, image.texture.height);
        }
    }

    public void StopGetImage() {
        if (imageRoutine != null) StopCoroutine(imageRoutine);
    }
}
