// Stand-in for the Google Analytics plugin's GoogleAnalytics component: nothing is sent; LogScreen logs the
// screen name ("[GoogleAnalytics] LogScreen ..."). instance is the live component, when one exists.
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
	public static GoogleAnalytics instance;

	void Awake()
	{
		instance = this;
	}

	public void LogScreen(string title)
	{
		Debug.Log("[GoogleAnalytics] LogScreen " + title);
	}
}
