using UnityEngine;
using System.Collections;

/// <summary>
/// Deals the hole cards: one card at a time flies from the dealer to each seat in turn, two rounds,
/// and each seat's card shows when it lands. Every client deals on its own table and then reports
/// to the master client, which resumes the hand once every client in the room has reported.
/// </summary>
public class StartCardController : MonoBehaviour
{
	public static StartCardController self;
	public RectTransform card;

	public const float DEAL_TIME = 0.1f;

	private int playerCounter;
	private int dealtCount;

	void Awake ()
	{
		self = this;
		card.gameObject.SetActive (false);
	}

	/// <summary>
	/// info is the number of cards already dealt, sent to a player who joins during the deal, or
	/// null for a new deal.
	/// </summary>
	public void StartCardSplit (Vector3 dealerPosition, Vector3[] placePositions, int[] seatIndexes, string info)
	{
		playerCounter = 0;
		StopAllCoroutines ();
		StartCoroutine (DoCardSplit (dealerPosition, placePositions, seatIndexes, info == null ? 0 : int.Parse (info)));
	}

	private IEnumerator DoCardSplit (Vector3 dealerPosition, Vector3[] placePositions, int[] seatIndexes, int start)
	{
		card.gameObject.SetActive (true);
		for (dealtCount = start; dealtCount < seatIndexes.Length * 2; dealtCount++)
		{
			int place = dealtCount % seatIndexes.Length;
			for (float time = 0; time < DEAL_TIME; time += Time.deltaTime)
			{
				card.position = Vector3.Lerp (dealerPosition, placePositions[place], time / DEAL_TIME);
				yield return null;
			}
			GameController.self.players[seatIndexes[place]].SetCardExist (dealtCount / seatIndexes.Length);
		}
		card.gameObject.SetActive (false);
		GameController.self.photonView.RPC ("ReportFinishCardSplit", PhotonTargets.MasterClient);
	}

	public void IncreasePlayerCounter ()
	{
		playerCounter++;
	}

	public bool IsQuota ()
	{
		return playerCounter >= PhotonNetwork.room.playerCount;
	}

	public string GetInfo ()
	{
		return dealtCount + string.Empty;
	}
}
