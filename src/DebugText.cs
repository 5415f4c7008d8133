/*
 * The static self lets any code replace this Text label's content through SetText.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugText : MonoBehaviour
{
	public static DebugText self;
	public Text text;

	void Awake ()
	{
		self = this;
	}

	public void SetText (string value)
	{
		text.text = value;
	}
}
