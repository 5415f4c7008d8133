/*
 * Fills a payment history row with its name, date and message texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaymentItem : MonoBehaviour
{
	public Text name;
	public Text date;
	public Text message;
	public void SetData(string nameInput, string dateInput, string messageInput) {
		name.text = nameInput;
		date.text = dateInput;
		message.text = messageInput;
	}
}
