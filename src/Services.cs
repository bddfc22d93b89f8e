using UnityEngine;

public class Services : MonoBehaviour {
	public static Services INSTANCE;
	[HideInInspector]
	public bool canAds = true;
	[HideInInspector]
	public bool isStart =true;
	
	public string[] leaderBoardId;
	public GameObject ANDROID, IOS;
	[HideInInspector]
	public Android android;
	[HideInInspector]
	public Ios ios;
	[Header("Toast")]
	public GameObject toast;
	private GameObject toastTemp;
	[HideInInspector]
	public bool canShowInterstitial = false;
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
			return;
		}
		DontDestroyOnLoad(transform.gameObject);
		
		canShowInterstitial = false;

		StartSystem ();
		// leader board
		{
			leaderBoardId = new string[2];
			leaderBoardId [0] =Googleid.leaderboard_best_score;
			leaderBoardId [1] =Googleid.leaderboard_top_level_passed;
		}
	}
	
	private void StartSystem()
	{
		{
			GameObject des = Instantiate(ANDROID, transform.position, transform.rotation) as GameObject;
			android = des.GetComponent<Android>();
		}
	}
	
	public void ShowBanner()
	{
		if(canAds == false)
		{
			return;
		}
		
			android.ShowBanner();
	}//void ShowBanner
	
	public void unShowBanner()
	{
		android.unShowBanner();
	}
	
	public void ShowInterstitial()
	{
		if(canAds == false)
		{
			return;
		}
			android.ShowInterstitial();
	}
	
	public void showLeaderBoard()
	{
		android.showLeaderBoard();
	}
	
	public void AddScore(int score,string id)
	{
		android.AddScore(score,id);
	}
	
	public void AddScore_Ex(long score,string id)
	{
		android.AddScore_Ex(score,id);
	}
	
	public void showAchievement()
	{
		android.showAchievement();
	}
	
	public void UnlockAchievement(string id)
	{
		android.UnlockAchievement(id);
	}
	
	public void GA_AddOncreat(string ScreenName)
	{
		android.GA_AddOncreat(ScreenName);
	}
	
	public void GA_GetEvent(string EventName)
	{
		android.GA_GetEvent(EventName);
	}
	
	public bool isOnline()
	{
		return android.isOnline();
	}
	
	public void ShowToast(string mes)
	{
		android.ShowToast (mes);
	}
	
	public void ShowToastIOSAndAndroid(string content)
	{
		if (toast == null || toastTemp != null) 
		{
			return;
		}
		toastTemp = Instantiate(toast, transform.position, Quaternion.identity) as GameObject;
		toastTemp.GetComponent<ToastText>().content = content;
		toastTemp.GetComponent<ToastText>().ShowContent();
	}
	
	public void checkUpdate()
	{
		android.checkUpdate ();
	}
	
	public void RateButton()
	{
		android.RateButton ();
	}
	
	public void MoreGame()
	{
		#if UNITY_ANDROID
			Application.OpenURL("http://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID");
		#endif
	}
}
