/*
 * One ranking row that shows a user's name and score, then downloads that user's picture, which is
 * named by the user id.
 */
using System.Collections;
using SimpleJSON;
using UnityEngine.UI;
using UnityEngine;

public class AchievementFriendItem : MonoBehaviour 
{
    public RawImage image;
    public Text name;
    public Text chip;
    string id;
    string nameValue;
    int chipValue;
    public void SetInit (string idInput, string nameInput, int chipInput)
    {
        nameValue = nameInput;
        chipValue = chipInput;
        id = idInput;

        name.text = nameValue;
        // Appending an empty string turns the int into text, so 1500 is shown as "1500".
        chip.text = chipValue + string.Empty;

        StartCoroutine (DoGetImage ());
    }

    IEnumerator DoGetImage ()
    {
        WWW www = new WWW ("http://203.0.113.10/golden_poker/image/" + id + ".png");

        yield return www;

        // If the download fails, the prefab's placeholder image stays.
        if (www.error == null && www.texture != null)
        {
            image.texture = www.texture;
        }
    }
}
