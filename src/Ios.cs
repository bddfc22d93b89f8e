/*
 * Holds the state of an iOS ad and analytics component. This includes banner and interstitial
 * objects from Audience Network and Google Mobile Ads, their load flags, the network IDs and an
 * interstitial time limit. INSTANCE and the per-network loaded flags are static, so they are
 * shared by every Ios object and readable without a reference to one.
 */
using System;
using AudienceNetwork;
using GoogleMobileAds.Api;
using UnityEngine;
using System.Collections.Generic;

public class Ios: MonoBehaviour
{
	public GoogleAnalyticsV4 googleAnalytics;
	private DateTime currentTime, timeShowAdsLast;
	// phần fb load banner
	private AdView adView;
	private bool haveShowBanner = false;
	private bool haveloaded=false;
	// phần Admob load banner
	private GoogleMobileAds.Api.BannerView bannerView;
	private bool googleBannedLoaded;
	private bool facebookShow;

	private AudienceNetwork.InterstitialAd interstitialAd;
	private GoogleMobileAds.Api.InterstitialAd interstitial;

	public static Ios INSTANCE;
	public static bool admobBannerLoaded = false;
	public static bool audienceNetworkBannerLoaded = false;
	public static bool admobInterstitialLoaded = false;
	public static bool audienceNetworkInterstitialLoaded = false;
	public static bool unityInterstitialLoaded = false;
	private int checkCountInterstitial = 0;
	private string idAdmobBanner = "YOUR_ADMOB_BANNER_ID";
	private string idAdmobInterstitial = "YOUR_ADMOB_INTERSTITIAL_ID";
	private string idFBBanner = "YOUR_FB_BANNER_PLACEMENT_ID";
	private string idFBInterstitial = "YOUR_FB_INTERSTITIAL_PLACEMENT_ID";
	private string gameId = "YOUR_UNITY_ADS_GAME_ID";
	private string appID = "YOUR_APP_ID";
	private float maxTimeShowInterstitial=30;//seconds
	
	/// <summary>
	/// These lists are public, so their contents can be set in the Inspector.
	/// </summary>
	public List<bool> BannerLoaded = new List<bool>();
	public List<int> BannerLoadID = new List<int>();
	public List<bool> InterstitialLoaded = new List<bool>();
	public List<int> InterstitialLoadID = new List<int>();
	private static int INTERSTITIAL_PID=149917;
}
