/*
 * Waiting panel shown after a Photon room is joined. It cycles dots in loadingText while it polls
 * the room's player count each second, and once the count reaches maxCount it hides and loads the
 * game scene, with non-master clients waiting 2 s first. Cancel leaves the room and stops the
 * polling; Awake hides the panel when the scene starts.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SimpleJSON;

public class WaitingController : MonoBehaviour
{
    public GameObject gameObject;
    public Animator animator;
    public Text loadingText;
    private int maxCount;
    private Coroutine loading;

    private IEnumerator ChangeScene(int index) {
        Loading.self.Open();
        yield return null;
        Application.LoadLevelAsync(index);
    }

    void Awake () {
        gameObject.SetActive(false);
    }

    public void Show(int maxCountInput) {
        Debug.Log("max player : " + maxCountInput);
        maxCount = maxCountInput;
        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }
        animator.SetBool("isshow", true);
        loading = StartCoroutine(DoLoading());
    }

    public void Hide() {
        animator.SetBool("isshow", false);
        if (loading != null) StopCoroutine(loading);
    }

    public void Cancel() {
        Camera.main.GetComponent<AudioSource>().Play();
        PhotonNetwork.LeaveRoom();
        Hide();
    }

    private IEnumerator DoLoading () {
        // The loop condition is checked once per 4-second cycle, and the == checks after each
        // 1-second wait let it stop sooner. Example with maxCount 4: if the fourth player joins
        // while "." is shown, the check after the next wait breaks the loop. A count above
        // maxCount passes none of the == checks and ends the loop at the next cycle.
        while (PhotonNetwork.room.playerCount < maxCount) {
            loadingText.text = "";
            if (PhotonNetwork.room.playerCount == maxCount) break;

            yield return new WaitForSeconds(1f);
            loadingText.text = ".";
            if (PhotonNetwork.room.playerCount == maxCount) break;

            yield return new WaitForSeconds(1f);
            loadingText.text = "..";
            if (PhotonNetwork.room.playerCount == maxCount) break;

            yield return new WaitForSeconds(1f);
            loadingText.text = "...";
            if (PhotonNetwork.room.playerCount == maxCount) break;

            yield return new WaitForSeconds(1f);
        }

        // Cleared before Hide so that Hide does not stop this coroutine, which still has to load
        // the scene.
        loading = null;
        Hide();
        // Only the master client loads the game scene without the 2-second delay.
        if (!PhotonNetwork.isMasterClient) {
            yield return new WaitForSeconds(2f);
        }
        StartCoroutine(ChangeScene(App.SCENE_GAME));
    }
}
