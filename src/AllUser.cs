/*
 * When the scene loads, posts the current user name and puts the server's raw response, or the
 * error message, into a single Text. Cancel plays the click sound and returns to the menu scene.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;

public class AllUser : MonoBehaviour 
{
    public Text allUser;
	
    void Awake ()
    {
        StartCoroutine(DoGetData());
    }

    /// <summary>
    /// One frame passes so the loading overlay can render before the level load begins.
    /// </summary>
    IEnumerator ChangeScene(int index)
    {
        Loading.self.Open();
        yield return null;

        Application.LoadLevelAsync(index);
    }

    public void Cancel()
    {
        Camera.main.GetComponent<AudioSource>().Play();

        StartCoroutine(ChangeScene(App.SCENE_MENU));
    }

    IEnumerator DoGetData()
    {
        Loading.self.Open ();

        WWWForm form = new WWWForm();
        form.AddField("user_name", App.userName);

        WWW www = new WWW("http://203.0.113.10/golden_poker/index.php/api/user/get_all_user", form);
        yield return www;
        
        if (www.error == null)
        {
            allUser.text = www.text;
        }
        else
        {
            allUser.text = www.error;
        }

        // Closed whether the request succeeded or failed.
        Loading.self.Close ();
    }
}
