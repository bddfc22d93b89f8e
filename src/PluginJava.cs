/*
 * One second after Start, sends ScreenName to Services.GA_AddOncreat. This is skipped when no
 * Services instance exists at Start.
 */
using UnityEngine;

public class PluginJava : MonoBehaviour 
{
	public string ScreenName;
	// Use this for initialization
	void Start () 
	{
		if (Services.INSTANCE != null) 
		{
			Invoke ("CallLateStart", 1.0f);		
		}
	}
	
	void CallLateStart()
	{
		{
			Services.INSTANCE.GA_AddOncreat (ScreenName);
		}
	}
}
