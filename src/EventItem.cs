/*
 * Holds one event's fields for a row in the events list and forwards its toggle changes, with that
 * data, to EventController.self.ToggleEvent.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventItem : MonoBehaviour
{
	/**
		Initialization
	*/
	public Toggle toggle;
	public Text text;

	/**
		Internal
	*/
	public string id;
	public int status;
	public string desc;
	public string name, expiredAt;

	public void Init (string idInput, string nameInput, int statusInput, string descInput, string expiredInput)
	{
		this.id = idInput;
		this.status = statusInput;
		this.desc = descInput;
		this.expiredAt = expiredInput;
		this.name = nameInput;
		text.text = name;
		toggle.onValueChanged.AddListener( value => { ToggleEvent (value); }  );
		// Joining the controller's group keeps one event row selected at a time.
		toggle.group = EventController.self.toggleGroup;
	}

	private void ToggleEvent (bool value)
	{
		EventController.self.ToggleEvent (value, id, name, status, desc, expiredAt);
	}

}
