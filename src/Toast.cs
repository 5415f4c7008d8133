/*
 * Shows a message through a static instance. Show sets the text, activates the object and starts a
 * coroutine that sets the animator's isshow flag, clears it after 2 seconds and hides the object 1
 * second later; each call restarts that timer. ShowForever stops any running timer, so the message
 * stays up.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Toast : MonoBehaviour {

    public static Toast self;
    public Animator animator;
    public GameObject gameObject;
    public Text text;
    private Coroutine showRoutine;

    void Awake() {
        self = this;
        gameObject.SetActive(false);
    }

    public void ShowForever(string textToShow) {
        text.text = textToShow;
        if(!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }
        if(showRoutine != null) StopCoroutine(showRoutine);
        animator.SetBool("isshow", true);
    }

    public void Show(string textToShow) {
        text.text = textToShow;
        if(!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }
        if(showRoutine != null) StopCoroutine(showRoutine);
        showRoutine = StartCoroutine(DoShow());
    }

    IEnumerator DoShow() {
        animator.SetBool("isshow", true);
        yield return new WaitForSeconds(2f);
        animator.SetBool("isshow", false);
        yield return new WaitForSeconds(1f);
        gameObject.SetActive(false);
    }
}
