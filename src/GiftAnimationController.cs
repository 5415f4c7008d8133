/*
 * Pools GiftAnimation items: Animate shows the container and starts the first hidden item, and
 * when every item is busy it restarts the first one instead.
 */
using UnityEngine;

public class GiftAnimationController : MonoBehaviour
{
	public GameObject gameObject;
	public static GiftAnimationController self;

	public GiftAnimation[] list;

	void Awake()
	{
		// Static handle so other code can call Animate.
		self = this;
		gameObject.SetActive(false);
	}

	public void Animate(int index, Vector3 from, Vector3 to) {
		if (!gameObject.activeSelf) {
			gameObject.SetActive(true);
		}

		bool isAvailable = false;
		foreach (var item in list) {
			if (!item.gameObject.activeSelf) {
				isAvailable = true;
				item.gameObject.SetActive(true);
				item.SetInit(index, from, to);
				break;
			}
		}

		if (!isAvailable) {
			list[0].gameObject.SetActive(true);
			list[0].SetInit(index, from, to);
		}
	}
}
