/*
 * Fills a news entry's name and description texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewsItem : MonoBehaviour
{
	public Text name;
	public Text desc;
	public void Init(string nameInput, string descInput) {
		name.text = nameInput;
		desc.text = descInput;
	}
}
