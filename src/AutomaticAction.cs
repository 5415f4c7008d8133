/*
 * Holds a player's pre-selected turn action (fold, check, call any, or check-or-fold) and carries
 * it out when asked. The four toggles are mutually exclusive: checking one unchecks the other
 * three. ResetAll disables NormalAction, shows the panel and clears all marks. CalculateAction
 * then runs the armed choice through GameController and reports whether an action was taken. The
 * static self is set in Awake, so other code can reach the instance only after Awake has run.
 */
using UnityEngine;

public class AutomaticAction : MonoBehaviour
{
	public static AutomaticAction self;
	/// <summary>
	/// This assigned field, not the component's own object, is what Awake hides and IsActive reads.
	/// </summary>
	public GameObject gameObject;
	public GameAction fold,checkOrFold,callAny,check;
	public bool someoneIsFolding;

	void Awake()
	{
		self = this;
		gameObject.SetActive (false);
	}

	public bool IsActive()
	{
		return gameObject.activeSelf;
	}
	
	/// <summary>
	/// Does nothing while the panel is already shown, so the marks and someoneIsFolding set during
	/// an active panel are kept.
	/// </summary>
	public void ResetAll()
	{
		if (!IsActive()) 
		{
			someoneIsFolding = false;
			NormalAction.self.Disable ();
			gameObject.SetActive (true);
			fold.SetChecked (false);
			checkOrFold.SetChecked (false);
			callAny.SetChecked (false);
			check.SetChecked (false);
		}
	}

	public void Disable()
	{
		if (IsActive()) {
			gameObject.SetActive (false);
			fold.SetChecked (false);
			check.SetChecked (false);
			checkOrFold.SetChecked (false);
			callAny.SetChecked (false);
		}
	}

	public void DoAutomaticFold()
	{
		fold.ToggleCheckmark ();

		if (fold.IsChecked())
		{
			checkOrFold.SetChecked(false);
			callAny.SetChecked(false);
			check.SetChecked(false);
		}

	}

	public void DoAutomaticCheckOrFold()
	{
		checkOrFold.ToggleCheckmark ();

		if (checkOrFold.IsChecked()) 
		{
			fold.SetChecked(false);
			callAny.SetChecked(false);
			check.SetChecked(false);
		}
	}

	public void DoAutomaticCallAny()
	{
		callAny.ToggleCheckmark ();

		if (callAny.IsChecked()) 
		{
			checkOrFold.SetChecked(false);
			fold.SetChecked(false);
			check.SetChecked(false);
		}
	}

	public void DoAutomaticCheck()
	{
		check.ToggleCheckmark ();
		
		if (check.IsChecked()) 
		{
			checkOrFold.SetChecked(false);
			callAny.SetChecked(false);
			fold.SetChecked(false);
		}
	}

	/// <summary>
	/// Returns false when the panel is hidden, nothing is checked, or a check option is blocked.
	/// </summary>
	public bool CalculateAction()
	{
		if (IsActive())
		{
			if (fold.IsChecked())
			{
				GameController.self.DoFold();
				return true;
			}
			else if(check.IsChecked())
			{
				// Check fires only when raiseIndex is -1 or equals this player's
				// calculatedPlayerPosition. Otherwise it stays armed for a later call and false is
				// returned.
				if(GameController.self.raiseIndex == -1 || GameController.self.raiseIndex == GameController.self.calculatedPlayerPosition)
				{
					GameController.self.DoCheck();
					check.SetChecked(false);
					return true;
				}
			}
			else if(callAny.IsChecked())
			{
				// Call any goes through DoCheck and is cleared after use. A fold mark is not
				// cleared after folding.
				GameController.self.DoCheck();
				callAny.SetChecked(false);
				return true;
			}
			else if(checkOrFold.IsChecked())
			{
				if(GameController.self.raiseIndex == -1 || GameController.self.raiseIndex == GameController.self.calculatedPlayerPosition)
				{
					// Once the check condition holds, someoneIsFolding decides between folding and
					// checking.
					if(someoneIsFolding)
					{
						GameController.self.DoFold();
					}
					else
					{
						GameController.self.DoCheck();
					}
					
					checkOrFold.SetChecked(false);
					return true;
				}
			}
			return false;
		}
		return false;
	}
}
