/*
 * Controls the fold, check and call panel, reachable through self. ResetAll shows the panel with
 * all three actions unchecked and disables AutomaticAction and RaiseSlider. Disable hides the
 * panel again and unchecks call. The Do methods pass the chosen action on to GameController.
 */
using UnityEngine;
using SimpleJSON;

public class NormalAction : MonoBehaviour
{
	public static NormalAction self;
	public GameObject gameObject;
	public GameAction fold;
	public GameAction check;
	public GameAction call;

	void Awake() {
		self = this;
		gameObject.SetActive(false);
	}

	public bool IsActive() {
		return gameObject.activeSelf;
	}
	
	/// <summary>
	/// Runs only while the panel is hidden, so repeated calls leave the current checkmarks alone.
	/// </summary>
	public void ResetAll() {
		if (!IsActive()) {
			AutomaticAction.self.Disable();
			gameObject.SetActive(true);
			fold.SetChecked(false);
			check.SetChecked(false);
			call.SetChecked(false);
			RaiseSlider.self.Disable();
		}
	}

	public void Disable() {
		if (IsActive()) {
			gameObject.SetActive(false);
			call.SetChecked(false);
			RaiseSlider.self.Disable();
		}
	}

	public void DoFold() {
		AutomaticAction.self.ResetAll();
		GameController.self.DoFold();
	}
	
	/// <summary>
	/// Call toggles its checkmark and goes through GameController.Raise. Unlike fold and check, it
	/// does not reset AutomaticAction.
	/// </summary>
	public void DoCall() {
		call.ToggleCheckmark();
		GameController.self.Raise();
	}

	public void DoCheck() {
		AutomaticAction.self.ResetAll();
		GameController.self.DoCheck();
	}
}
