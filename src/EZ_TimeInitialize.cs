/*
 * Persists across scenes and fetches server time through EZ_Time.GetServerTime each time the app
 * regains focus. isInitialized is true only from the end of that fetch until focus is next lost.
 */
using UnityEngine;
using System.Collections;

public class EZ_TimeInitialize : MonoBehaviour
{

public static bool isInitialized = false;
public string url = "http://api.timezonedb.com/v2/get-time-zone?key=YOUR_TIMEZONEDB_API_KEY&format=xml&by=zone&zone=Europe/London";

void Awake()
{
	DontDestroyOnLoad(gameObject);
}

void OnApplicationFocus(bool focusStatus)
{
	if (focusStatus == true)
	{
	    StopAllCoroutines();
		StartCoroutine(Init());
	}
	else
	{
		isInitialized = false;
	}
}

IEnumerator Init()
{
	yield return StartCoroutine (EZ_Time.GetServerTime(url));
	Debug.Log ("EZ_Time.GetServerTime completed.");
	isInitialized = true;
}

}
