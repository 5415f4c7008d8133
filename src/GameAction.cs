/*
 * Controls one action button with a check mark, used both for direct actions and for pre-selected
 * automatic ones, with the TYPE constants naming the action kinds.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameAction : MonoBehaviour
{

	public const int TYPE_CALL = 0;
	public const int TYPE_CHECK = 1;
	public const int TYPE_FOLD = 2;
	public const int TYPE_AUTOMATIC_FOLD = 3;
	public const int TYPE_AUTOMATIC_CHECK_OR_FOLD = 5;
	public const int TYPE_AUTOMATIC_CALL_ANY = 6;
	public const int TYPE_AUTOMATIC_CHECK = 7;

	public GameObject checkMarkBg;
	public GameObject checkMark;
	public Button button;
	public int index;

	public void SetChecked (bool val)
	{
		checkMark.SetActive (val);
	}

	public bool IsChecked ()
	{
		return checkMark.activeSelf;
	}

	/// <summary>
	/// Shows the check box only if it was hidden, clearing the mark at that moment; a box already
	/// showing keeps its mark.
	/// </summary>
	public void AutomaticMode ()
	{
		Enabled (true);
		if (!checkMarkBg.activeSelf) 
		{
			button.interactable = true;
			checkMarkBg.SetActive (true);
			checkMark.SetActive (false);
		}
	}

	public void Interactable (bool val)
	{
		Enabled (true);
		button.interactable = val;
		// Disabling also hides the box and the mark, so a later AutomaticMode starts unchecked.
		if (!val) 
		{
			checkMark.SetActive (false);
			checkMarkBg.SetActive (false);
		}
	}

	public void ToggleCheckmark ()
	{
		checkMark.SetActive (!checkMark.activeSelf);
	}

	public void Enabled (bool val)
	{
		// Calls SetActive only when the state actually changes.
		if (button.gameObject.activeSelf != val) 
		{
			button.gameObject.SetActive (val);
		}
	}
}
