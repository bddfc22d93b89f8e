/*
 * Wraps static calls into an Android Java class for banners, interstitials, leaderboards,
 * achievements, scores, analytics events, toasts, update checks and the rate prompt. Awake keeps a
 * single persistent instance. Start creates the class handle, and each later call goes through
 * that handle inside a try with an empty catch. As a result, failed calls are silently dropped,
 * including calls made before Start while the handle is still null. showLeaderBoard reads its IDs
 * from Services.INSTANCE.
 */
using UnityEngine;

public class Android : MonoBehaviour {
	private AndroidJavaClass jc;
	public static Android INSTANCE;
	//ads
	
	private string idAdmobBanner = "YOUR_ADMOB_BANNER_ID";
	private string idAdmobInterstitial = "YOUR_ADMOB_INTERSTITIAL_ID";
	private string gameId = "YOUR_UNITY_ADS_GAME_ID";
	private string appID = "YOUR_APP_ID";
	// Use this for initialization
	private void Awake()
	{
		if (INSTANCE == null)
		{
			INSTANCE = this;
		}
		else
		{
			DestroyObject(gameObject);
		}
		DontDestroyOnLoad(transform.gameObject);
	}

	public void Start () {
		try {
			// Create the activity class instance
			jc = new AndroidJavaClass("classic.arcade.games.MainActivity");
		
		} catch  {
			
		}
	}
	
	public void ShowBanner(){
		try {
			jc.CallStatic("showads"); 
		} catch  {
			
		}
	}
	
	public void unShowBanner(){
		try {
			jc.CallStatic("unshowads"); 
		} catch  {
			
		}
	}

	public void ShowInterstitial()
	{
		try {
			jc.CallStatic("showInterstitial");
		} catch  {
			
		}
		
	}
	
	public void showLeaderBoard()
	{
		if (isOnline())
		{
			// With two or more IDs the combined leaderboard opens, and with exactly one that
			// single board opens. An empty array opens nothing.
			if (Services.INSTANCE.leaderBoardId.Length > 1)
			{
				try {
					jc.CallStatic("ShowLeaderBoardAll");
				} catch  {
			
				}
			}
			if (Services.INSTANCE.leaderBoardId.Length == 1)
			{
				try {
					jc.CallStatic("ShowLeaderBoard",Services.INSTANCE.leaderBoardId[0]);
				} catch  {
			
				}
			}
		}
		else
		{
			ShowToast("You are offline!");
		}
	}
	
	public void AddScore(int score, string id)
	{
		try {
			jc.CallStatic("AddScoreFromUnity",score, id);
		} catch  {
			
		}
	}
	
	/// <summary>
	/// Same call as AddScore but with a long score, for values beyond int's range.
	/// </summary>
	public void AddScore_Ex(long score, string id)
	{
		try {
			jc.CallStatic("AddScoreFromUnity_ex",score, id);
		} catch  {
			
		}
	}
	
	public void showAchievement()
	{
		if (isOnline())
		{
			try {
				jc.CallStatic("showAchievementUnity");
			} catch  {
			
			}
		}
		else
		{
			ShowToast("You are offline!");
		}
	}
	
	public void UnlockAchievement(string id)
	{
		try {
			jc.CallStatic("UnlockAchievementUnity",id);
		} catch  {
			
		}
	}
	
	//////// GOOGLE ANALYTICS
	public void GA_AddOncreat(string ScreenName)
	{
		try {
			jc.CallStatic("AddOncreat",ScreenName);
		} catch  {
			
		}
	}
	
	public void GA_GetEvent(string EventName)
	{
		try {
			// The event name fills all three argument slots of the native call.
			jc.CallStatic("Getvent",EventName,EventName,EventName);
		} catch  {
			
		}
	}
	
	public bool isOnline()
	{
		// Starts as true, so when the native call fails the device is reported as online.
		bool status = true;
		try {
			status = jc.CallStatic<bool>("isOnlineUnity");
		} catch  {
			
		}
		return status;
	}
	
	public void ShowToast(string mes)
	{
		try 
		{
			jc.CallStatic("ShowToastText",mes);
		} catch  { }
	}
	
	public void checkUpdate()
	{
		try 
		{
			jc.CallStatic("checkpdate");
		} catch  { }
	}
	
	public void RateButton()
	{
		try 
		{
			jc.CallStatic("rate");
		} catch{}
	}
}
