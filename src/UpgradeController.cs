/*
 * Panel that opens by activating its object and setting the animator's "isshow" flag. Close and
 * Action play the main camera's sound and clear the flag, leaving the object active.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using SimpleJSON;

public class UpgradeController : MonoBehaviour
{
    public GameObject gameObject;
    public Animator animator;

    public void Open() {
        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }
        animator.SetBool("isshow", true);
    }

    public void Close() {
        Camera.main.GetComponent<AudioSource>().Play();
        animator.SetBool("isshow", false);
    }

    public void Action() {
        Close();
    }
}
