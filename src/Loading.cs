/*
 * Keeps one static handle to a loading overlay that other scripts open, close and query; Awake
 * also stops screen sleep and hides the overlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class Loading : MonoBehaviour {
	
	public static Loading self;
	public GameObject loadingPanel;
	
	void Awake()
	{
		self = this;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		if(loadingPanel.activeSelf){
			loadingPanel.SetActive(false);
		}
	}
	
	public void Open()
	{
		loadingPanel.SetActive(true);
	}
	
	public bool IsActive()
	{
		return loadingPanel.activeSelf;
	}
	
	public void Close()
	{
		loadingPanel.SetActive(false);
	}
	
}
