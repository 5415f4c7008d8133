/*
 * Sets the Text component on the same object to the english, bahasa or chinese string chosen by
 * App.language, on wake or when SetLanguage is called again. An unmatched language leaves the text
 * unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextController : MonoBehaviour {

    public string english;
    public string bahasa;
    public string chinese;

    void Awake() {
        SetLanguage();
    }

    public void SetLanguage() {
        Text me = this.gameObject.GetComponent<Text>();
        switch(App.language) {
            case App.LANGUAGE_ENGLISH:
                me.text = english;
                break;
            case App.LANGUAGE_BAHASA:
                me.text = bahasa;
                break;
            case App.LANGUAGE_CHINESE:
                me.text = chinese;
                break;
            default:
                break;
        }
    }
}
