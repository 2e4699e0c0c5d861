/*
 * Connects the game to an Android ad plugin. Each static method looks up the plugin's static
 * instance through AndroidJavaClass and calls one native method on it, and off Android these calls
 * do nothing. Start has to run first so the plugin receives this object's name and the adapter
 * config string. Rewarded video goes through RequestVideo, which marks a video as showing; the
 * public on... event methods then keep that flag current and report the outcome through the shared
 * mVideoCallback delegate. Banner and interstitial requests are gated on purchase state and level
 * progress read from Global and PlayerData.
 */
using System;
using UnityEngine;
using lormeRel;

public class AdsScript : MonoBehaviour {

	/// <summary>
	/// Receives whether the reward was earned and a platform label; the handlers in this class
	/// always pass the same fixed label, whatever value the native side sent.
	/// </summary>
	public delegate void VideoComplete(bool issuccess, string paltom);
	public static VideoComplete mVideoCallback;
	/// <summary>
	/// 是否有弹出广告
	/// </summary>
	private static bool m_hasVideioView = false;
	public static bool m_isAddbanner = false;

	// Use this for initialization
	void Start () {
		m_isAddbanner = false;
		 if (Application.platform == RuntimePlatform.Android)
        {
		AndroidJavaClass jc = new AndroidJavaClass("com.calletia.adstools.adsSdk");
    		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("mInstance");
		        
	        // The object name goes to the native side before the adapter setup. The config string
	        // lists one provider per semicolon-separated entry, each as name:id,id.
	        jo.CallStatic("setUityGameObject",this.gameObject.name);

	        string configStr = "admob:YOUR_ADMOB_UNIT_ID,YOUR_ADMOB_UNIT_ID;facebook:YOUR_FACEBOOK_PLACEMENT_ID_1,YOUR_FACEBOOK_PLACEMENT_ID_2;vungle:YOUR_VUNGLE_APP_ID,YOUR_VUNGLE_PLACEMENT_ID;unity:YOUR_UNITY_GAME_ID,YOUR_UNITY_GAME_ID;ironsource:YOUR_IRONSOURCE_APP_KEY,YOUR_IRONSOURCE_APP_KEY;charboost:YOUR_CHARTBOOST_APP_ID,YOUR_CHARTBOOST_APP_SIGNATURE";

	        jo.CallStatic("setUpAdapter",configStr);
        }
	}
	
	public static void clearAdsWightNum()
	{
		if (Application.platform == RuntimePlatform.Android)
        {
		AndroidJavaClass jc = new AndroidJavaClass("com.calletia.adstools.adsSdk");
    		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("mInstance");
		        
	        jo.CallStatic("clearAdsCount");
        }
	}

	public static void addBanner(string bannerId)
	{
		if (Application.platform == RuntimePlatform.Android)
        {
		AndroidJavaClass jc = new AndroidJavaClass("com.calletia.adstools.adsSdk");
    		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("mInstance");
		        
	        jo.CallStatic("addbanner",bannerId);
        }
	}
	public static void showBanner()
	{
        // Banners are skipped when Global.mBuySth is set or fewer than 3 levels are opened, so
        // OpenedLevel 2 returns here.
        if (Global.mBuySth)
        { //不做广告
            return;
        }
		if(PlayerData.OpenedLevel <3)
		{
			return ;
		}
		if (Application.platform == RuntimePlatform.Android)
        {
		AndroidJavaClass jc = new AndroidJavaClass("com.calletia.adstools.adsSdk");
    		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("mInstance");
		        
	        jo.CallStatic("showBanner");
        }
	}
	
	public static void DisBanner()
	{
		if (Application.platform == RuntimePlatform.Android)
        {
		AndroidJavaClass jc = new AndroidJavaClass("com.calletia.adstools.adsSdk");
    		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("mInstance");

	        jo.CallStatic("dismissBanner");
        }
	}

	public static void clearDelegate()
	{
		// Clears only while no video is showing, so a callback waiting on a playing ad is kept.
		// Removing each entry of the invocation list, for example two handlers, leaves
		// mVideoCallback null.
		if (m_hasVideioView == false && mVideoCallback != null) {
			Delegate[] actionarr = (mVideoCallback as Delegate).GetInvocationList ();
			for (int i = 0; i < actionarr.Length; i++) {
				mVideoCallback -= actionarr [i] as VideoComplete;
			}
		}
	}

	public static bool hasVideoView{
		get{
			return m_hasVideioView;
		}
		set{
			m_hasVideioView = value;
		}
	}
	
	public static void RequestInterstitial()
	{
        // Three gates must pass before showing: mIsTeachGame0 is true, OpenedLevel is at least 3,
        // and the purchase flag is not set.
        if (PlayerData.mIsTeachGame0 == false)
        {
            return;
        }

        if (PlayerData.OpenedLevel <= 2)
        {
            return;
        }
        
        if (Global.mBuySth)
        { //不做广告
            return;
        }
        if (Application.platform == RuntimePlatform.Android)
        {
        	AndroidJavaClass jc = new AndroidJavaClass("com.calletia.adstools.adsSdk");
    		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("mInstance");

	        jo.CallStatic("showInterstitial","");
        }
        // Runs after each show request that passed the gates; off Android cacheInterstitial itself
        // does nothing.
        cacheInterstitial();
	}

	public static void cacheInterstitial()
	{
        if (Application.platform == RuntimePlatform.Android)
        {
        	AndroidJavaClass jc = new AndroidJavaClass("com.calletia.adstools.adsSdk");
    		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("mInstance");
        	jo.CallStatic("cachInterstitial");
        }
	}

	public static void RequestVideo(string platom = "")
	{
		// isRewardedVideoAvailable returns false off Android, so there the callback gets false at
		// once. On Android the flag is set before the play call, so clearDelegate will not drop
		// the waiting callback.
		if (isRewardedVideoAvailable(platom)) {
			if (Application.platform == RuntimePlatform.Android) {
				AndroidJavaClass jc = new AndroidJavaClass ("com.calletia.adstools.adsSdk");
				AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("mInstance");
				m_hasVideioView = true;
				jo.CallStatic ("playVedioAds", platom);
				return;
			}
		} else if (mVideoCallback != null) {
			mVideoCallback (false, "ironsource");
		}
	}

	public static void cachVideo(string platom = "")
	{
        if (Application.platform == RuntimePlatform.Android)
        {
        	AndroidJavaClass jc = new AndroidJavaClass("com.calletia.adstools.adsSdk");
    		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("mInstance");
        	// The platom argument is not forwarded; caching is requested without a platform.
        	jo.CallStatic("cacheVedio");
        }
	}
	
	
	//广告视频是否可见
	public static bool isRewardedVideoAvailable(string platom = "")
	{
        if (Application.platform == RuntimePlatform.Android)
        {
        	AndroidJavaClass jc = new AndroidJavaClass("com.calletia.adstools.adsSdk");
    		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("mInstance");
            return (jo.CallStatic<bool>("isEnableVideo", platom));
        }
        return (false);
	}

	/// <summary>
	/// Opened and started events set the flag, and closed, ended and rewarded events clear it, so
	/// hasVideoView tracks whether an ad is on screen.
	/// </summary>
	public void onRewardedVideoAdOpenedEvent(string platom) {
		m_hasVideioView = true;
	}

	public void onRewardedVideoAdClosedEvent(string platom) {
		m_hasVideioView = false;
	}

	public void onRewardedVideoAvailabilityChangedEvent(string state) {
		
	}

	public void onRewardedVideoAdStartedEvent(string platom) {
		m_hasVideioView = true;
	}

	public void onRewardedVideoAdEndedEvent(string platom) {
		m_hasVideioView = false;
	}

	/// <summary>
	/// The flag is cleared before invoking, so handlers already see no video showing when they are
	/// told of success.
	/// </summary>
	public void onRewardedVideoAdRewardedEvent(string platom) {
		m_hasVideioView = false;
		if (mVideoCallback != null) {
			mVideoCallback (true, "ironsource");
		}
	}

	/// <summary>
	/// Reports failure through the same callback; the error text is not used.
	/// </summary>
	public  void onRewardedVideoAdShowFailedEvent(string platom, string error) {
		if (mVideoCallback != null) {
			mVideoCallback (false, "ironsource");
		}
	}

	/// <summary>
	/// The single-argument form forwards to the two-argument one with an empty error string.
	/// </summary>
	public  void onRewardedVideoAdShowFailedEvent(string platom) {
		onRewardedVideoAdShowFailedEvent (platom, "");
	}
}
