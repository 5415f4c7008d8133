/*
 * Toggles a player's glow image. Awake records the image's starting color as the bright one, makes
 * a dim copy at half alpha and hides the glow. ActivateGlow shows it bright, and DisableGlow hides
 * it. DimGlow and BrightGlow switch the color without changing visibility.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerGlowBackground : MonoBehaviour
{
	public GameObject gameObject;
	public RawImage image;

	Color brightColor;
	Color dimColor;

	void Awake() {
		 brightColor = image.color;
		 dimColor = new Color(brightColor.r, brightColor.g, brightColor.b, 0.5f);
		 gameObject.SetActive(false);
	}

	public void ActivateGlow() {
		 image.color = brightColor;
		 gameObject.SetActive(true);
	}

	public void DimGlow() {
		image.color = dimColor;
	}

	public void BrightGlow() {
		image.color = brightColor;
	}

	public void DisableGlow() {
		 gameObject.SetActive(false);
	}

}
