/*
 * Runs on a camera object as the app's startup, per-frame timer and camera-effect controller.
 * Awake does one-time startup once per process, guarded by Global.mNeedLoad, and fetches the
 * AudioSource the sound methods use. Update adds online time and fires one-shot events as
 * thresholds are crossed, counts down the task-level and stamina (Phy) timers, then runs any shake
 * or zoom that shake, strechFar or strechNear started. OnApplicationPause records an exit time on
 * pause and, on resume, applies the elapsed wall-clock time to those same timers. PauchesComplete
 * takes a comma-separated purchase result, grants the matching shop bundle and saves PlayerData.
 */
using UnityEngine;
using lormeRel;

public class MianCamera : MonoBehaviour {	
	private int scaleWidth;
	private int scaleHeight;
	/// <summary>
	/// mSize is the smallest orthographic size; Update keeps mDynamicSize between mSize and 3.
	/// </summary>
	private float mSize = 2.7f;
	private float mDynamicSize = 2.7f;
	/// <summary>
	/// A shake level equal to defaultLevel gives a shake lasting exactly setShakeTime.
	/// </summary>
	private float defaultLevel = 3.0f;
	
	void Awake(){
		selfCamera = GetComponent<Camera> ();

		// Global.mNeedLoad is cleared below, so only the first Awake runs this block; later
		// instances skip straight to fetching the AudioSource.
		if(Global.mNeedLoad)
		{
			Application.runInBackground = true;
            SystemLanguage cur_language = Application.systemLanguage;
     
			GameLoder.initData();
			Global.mNeedLoad = false;
			getTimeCallBack(1,"");
			var fb = FaceBookUtils.FaceBookInstance;

			Global.mApplicationFirstLauch = true;
			Application.targetFrameRate = 50;
			if (Application.platform == RuntimePlatform.Android) {
				if(scaleWidth==0 && scaleHeight==0)
				{
					int screenWidth = Screen.currentResolution.width;
					int screenHeight = Screen.currentResolution.height;
					int setWidth=960;
					int setHeight=540;
					// Widens the 960x540 base to the screen's aspect. For a 2340x1080 screen,
					// mScale 2.167 > 1.778, so setWidth = floor(540*2.167) = 1170, giving
					// 1170x540; for 1024x768, setHeight = floor(960/1.333) = 720, giving 960x720.
					float setScale=(float)setWidth/(float)setHeight;
					float mScale=(float)screenWidth/(float)screenHeight;
					if(setScale<mScale)
						setWidth=Mathf.FloorToInt(setHeight*mScale);
					else if(setScale>mScale)
						setHeight=Mathf.FloorToInt(setWidth/mScale);

					// The lower resolution is adopted only when it is smaller than the screen
					// width (1170/2340 = 0.5); otherwise both stay 0 and SetResolution is not
					// called.
					if(((float)setWidth/(float)screenWidth)<1f)
					{
						scaleWidth=setWidth;
						scaleHeight=setHeight;
					}
				}
				if(scaleWidth>0 && scaleHeight>0)
				{
					// Moves the width by one to the opposite parity: 1170 becomes 1171, and 1171
					// would become 1170.
					if(scaleWidth%2==0)
						scaleWidth+=1;
					else
						scaleWidth-=1;
					Screen.SetResolution(scaleWidth, scaleHeight,true);
				}
			}

			string appnm = "googleatsave";
			bool clkback = PlayerPrefs.HasKey (appnm);
			// Random.Range with ints returns 1 to 99, so 30 of the 99 values pass. Update counts
			// the 600 seconds down.
			if (PlayerData.OpenedLevel >= 4 && !PlayerData.isGetWeapon(25) && Random.Range(1, 100) >= 70) {
                Global.TrialGunTimeInCity = 600.0f;
			}
		}
		// Fetched outside the guard so every instance has it; the play methods return early when
		// it is null.
		mAudioSource = GetComponent<AudioSource> ();

		if (!Global.mMusicEnable) {
			mAudioSource.Stop();
		}
    }

	/// <summary>
	/// Both parameters are ignored. The month is made zero-based before CmpDate, so January is
	/// passed as 0.
	/// </summary>
	void getTimeCallBack(int state,string data)
	{
		System.DateTime now = System.DateTime.Now;
		var year=now.Year;
		var mouth=now.Month;
		var day=now.Day;
		mouth--;
		Global.CmpDate(year,mouth,day);
	}
	
	public float shakeLevel = 3;
	public float setShakeTime = 0.2f;
	public float shakeFps = 45;
	float shakeDelta = 0.005f; 
	/// <summary>
	/// Copies the inspector shake settings into the working values that Update and shake change
	/// during a shake.
	/// </summary>
	void Start () {
		shakeTime = setShakeTime;
		fps = shakeFps;
		frameTime = 0.03f;
		shakeDelta = 0.005f;
	}
	private int scaleFactor=1;
	private bool isshakeCamera = false;
	
	float mSizeSpd = 0f;
	float mSizeSpdA = 0f;
	float fps=0;
	float shakeTime=0;
	float frameTime=0;

	Camera selfCamera; 
	void Update () {
        // Checked before the pause test, so Escape still opens the exit prefab while paused, but
        // only when exitGame.hasView is false.
        if (Input.GetKeyDown(KeyCode.Escape) && !exitGame.hasView) { 
			Instantiate (Resources.Load<GameObject>("Prefabs/ui_exitGame"));
		}
		// While paused, no timers, shake or zoom advance here; OnApplicationPause applies the
		// elapsed time on resume instead.
		if (Global.mApplicationPause)
			return;
		Global.m_onLineTime += Time.deltaTime;

		// Each flag records whether its threshold was still ahead before this frame's time is
		// added, so each event fires only on the frame that crosses it. Example: 299.99 + 0.02 =
		// 300.01 fires timeGift5 once; on the next frame m_5min is false.
		bool m_5min = false;
		bool m_10min = false;
		bool m_15min = false;
		bool m_30min = false;
		bool m_60min = false;
		if(Global.m_onLineTimeAllDay<300f)
			m_5min = true;
		if(Global.m_onLineTimeAllDay<600f)
			m_10min = true;
		if(Global.m_onLineTimeAllDay<900f)
			m_15min = true;
		if(Global.m_onLineTimeAllDay<2100f)
			m_30min = true;
		if(Global.m_onLineTimeAllDay<3600f)
			m_60min = true;
		
		Global.m_onLineTimeAllDay += Time.deltaTime;

		if(Global.m_onLineTimeAllDay>=300f & m_5min)
		{
			androidMethd.onEvent("timeGift5","param,1");
		}
		if(Global.m_onLineTimeAllDay>=600f & m_10min)
		{
			androidMethd.onEvent("timeGift10","param,1");
		}
		if(Global.m_onLineTimeAllDay>=900f & m_15min)
		{
			androidMethd.onEvent("timeGift15","param,1");
		}
		if(Global.m_onLineTimeAllDay>=2100f & m_30min)
		{
			androidMethd.onEvent("timeGift35","param,1");
		}
		if(Global.m_onLineTimeAllDay>=3600f & m_60min)
		{
			androidMethd.onEvent("timeGift60","param,1");
		}
        
		if(Global.TrialGunTimeInCity > 0)
		{
			Global.TrialGunTimeInCity -= Time.deltaTime;
		}
		
		// These countdowns may go below zero; the checks below reset them to fixed values, so any
		// overshoot is dropped.
		PlayerData.mTaskLevelTime0 -= Time.deltaTime;
		PlayerData.mTaskLevelTime1 -= Time.deltaTime;
		PlayerData.mPhyTime -= Time.deltaTime;

		// Slot 0 cycle: when the timer expires with a task id set, the id is cleared and the slot
		// waits TaskLevel_Delta0. With none set, getEnableTaskLevel is asked to fill the slot,
		// which then lasts TaskLevelDis_Delta; if it stays empty, the wait starts again.
		if(PlayerData.mTaskLevelTime0 <= 0)
		{
			if(PlayerData.mTaskLevelId0>=0)
			{
				PlayerData.mTaskLevelId0 = -1;
				PlayerData.mTaskLevelTime0 = Global.TaskLevel_Delta0;
			}
			else
			{
				PlayerData.mTaskLevelTime0 = Global.TaskLevelDis_Delta;
				PlayerData.getEnableTaskLevel(level_Type.level_reward1);
				if(PlayerData.mTaskLevelId0 < 0)
					PlayerData.mTaskLevelTime0 = Global.TaskLevel_Delta0;
			}
		}
		
		// Same cycle for slot 1, using level_reward2 and TaskLevel_Delta1.
		if(PlayerData.mTaskLevelTime1 <= 0)
		{
			if(PlayerData.mTaskLevelId1>=0)
			{
				PlayerData.mTaskLevelId1 = -1;
				PlayerData.mTaskLevelTime1 = Global.TaskLevel_Delta1;
			}
			else
			{
				PlayerData.mTaskLevelTime1 = Global.TaskLevelDis_Delta;
				PlayerData.getEnableTaskLevel(level_Type.level_reward2);
				if(PlayerData.mTaskLevelId1 < 0)
					PlayerData.mTaskLevelTime1 = Global.TaskLevel_Delta1;
			}
		}

		// Stamina gains one point per 360 seconds up to 10. The timer resets even at the cap, and
		// mUpdatePhy is raised either way.
		if(PlayerData.mPhyTime <= 0)
		{
			PlayerData.mPhyTime = 360f;
			if(PlayerData.Phy < 10)
			{
				PlayerData.Phy += 1;
			}
			Global.mUpdatePhy = true;
		}
		
		// While shakeTime runs, the viewport is moved at most fps times per second by
		// shakeDelta*(-1 + shakeLevel*Random.value). With level 3 that factor spans -1 to 2, so
		// the offset is -0.005 to 0.01 of the view. At the end the full rect and default values
		// are restored.
		if(isshakeCamera)
		{
			if(shakeTime > 0)
			{
				shakeTime -= Time.deltaTime;
				if(shakeTime <= 0)
				{
					selfCamera.rect = new Rect(0,0,1,1); 
					isshakeCamera = false;
					shakeTime = setShakeTime;
					fps = shakeFps;
					frameTime = 0.03f;
					shakeDelta = 0.005f;
				}
				else
				{
					frameTime += Time.deltaTime;
					if(frameTime > 1.0 / fps)
					{
						frameTime = 0;
						selfCamera.rect = new Rect(shakeDelta*(-1 + shakeLevel * Random.value),shakeDelta*(-1 + shakeLevel * Random.value),1, 1);
					}
				}
			}
		}
		// A nonzero mSizeSpd means a zoom started by strechFar or strechNear is in progress.
		if(mSizeSpd == 0)
			return;

		// The speed's size shrinks by mSizeSpdA per second. A positive speed grows the size toward
		// 3, a negative one shrinks it toward mSize.
		if(mSizeSpd > 0)
			mSizeSpd -= mSizeSpdA*Time.deltaTime;
		else if(mSizeSpd < 0)
			mSizeSpd += mSizeSpdA*Time.deltaTime;
		mDynamicSize = mDynamicSize + Time.deltaTime*mSizeSpd;

		// Reaching either bound clamps the size and ends the zoom by zeroing speed and
		// deceleration.
		if(mDynamicSize>=3f)
		{
			mSizeSpd = 0;
			mDynamicSize = 3f;
			mSizeSpdA = 0;
		}
		else if(mDynamicSize<=mSize)
		{
			mSizeSpd = 0;
			mSizeSpdA = 0;
			mDynamicSize = mSize;
		}
		selfCamera.orthographicSize = mDynamicSize;
	}

	public void showInsitlAds(string param)
	{
	}
	
	public void Signaturestr(string str)
	{
		Global.mSignaturestr = str;
	}
	
	public void PauchesComplete(string state)
	{
		// Expects "index,code", for example "4,1" for shopItem_4 succeeding. int.Parse throws on
		// non-numeric parts, and a string without a comma throws on splits[1].
		string[] splits = state.Split(',');
		int idx = int.Parse(splits[0]);
		int iretCode = int.Parse(splits[1]);
		// Only code 1 grants anything; any other code returns without changes or saving.
		if(iretCode == 1)
		{
			// Only the gold bundles set tipString, in the language chosen by Global.resType, so
			// only they show a toast.
			string tipString = "";
			switch((shopItem)idx)
			{
			case shopItem.shopItem_4:
				PlayerData.Diamond += 100;
				tipString = "gold X 100";
				if(Global.resType==res_Location.res_Location_cht)
					tipString = "金幣 X 100";
				else if(Global.resType==res_Location.res_Location_ch)
					tipString = "金币 X 100";
				// LogPuches gets the amount in whole units, while m_playerPayNumber adds the same
				// amount in hundredths: 4.99 becomes 499.
				FaceBookUtils.FaceBookInstance.LogPuches(4.99f);
				Global.m_playerPayNumber += 499;
				break;
			case shopItem.shopItem_5:
				PlayerData.Diamond += 250;
				tipString = "gold X 250";
				if(Global.resType==res_Location.res_Location_cht)
					tipString = "金幣 X 250";
				else if(Global.resType==res_Location.res_Location_ch)
					tipString = "金币 X 250";
				FaceBookUtils.FaceBookInstance.LogPuches(9.99f);
				Global.m_playerPayNumber += 999;
				break;
			case shopItem.shopItem_6:
				PlayerData.Diamond += 700;
				tipString = "gold X 700";
				if(Global.resType==res_Location.res_Location_cht)
					tipString = "金幣 X 700";
				else if(Global.resType==res_Location.res_Location_ch)
					tipString = "金币 X 700";
				FaceBookUtils.FaceBookInstance.LogPuches(19.99f);
				Global.m_playerPayNumber += 1999;
				break;
			case shopItem.shopItem_7:
				PlayerData.Diamond += 50;
				tipString = "gold X 50";
				if(Global.resType==res_Location.res_Location_cht)
					tipString = "金幣 X 50";
				else if(Global.resType==res_Location.res_Location_ch)
					tipString = "金币 X 50";
				FaceBookUtils.FaceBookInstance.LogPuches(2.99f);
				Global.m_playerPayNumber += 299;
				break;
			case shopItem.shopItem_8:
				PlayerData.addEquip(15);
				PlayerData.addEquip(16);
				PlayerData.addEquip(17);
				PlayerData.addEquip(18);
				PlayerData.addEquip(19);
				PlayerData.Bomb1 += 15;
				PlayerData.Bomb2 += 15;
				PlayerData.HpNum += 15;
				PlayerData.Gold += 100000;
				androidMethd.onPurchase("Cash",100000,0);
				androidMethd.onPurchase("bomb1",15,0);
				androidMethd.onPurchase("bomb2",15,0);
				androidMethd.onPurchase("HP",15,0);
				// isSaleItem picks which of two amounts is logged; the granted items are the same
				// either way.
				if(Global.isSaleItem(8))
				{
					FaceBookUtils.FaceBookInstance.LogPuches(9.99f);
					Global.m_playerPayNumber += 999;
				}
				else
				{
					FaceBookUtils.FaceBookInstance.LogPuches(19.99f);
					Global.m_playerPayNumber += 1999;
				}
				break;
			case shopItem.shopItem_10:
				PlayerData.addEquip(2);
				PlayerData.addEquip(5);
				PlayerData.addEquip(8);
				PlayerData.addEquip(11);
				PlayerData.addEquip(14);
				PlayerData.Bomb1 += 10;
				PlayerData.Bomb2 += 10;
				PlayerData.HpNum += 10;
				androidMethd.onPurchase("bomb1",10,0);
				androidMethd.onPurchase("bomb2",10,0);
				androidMethd.onPurchase("HP",10,0);
				if(Global.isSaleItem(10))
				{
					FaceBookUtils.FaceBookInstance.LogPuches(6.99f);
					Global.m_playerPayNumber += 699;
				}
				else
				{
					FaceBookUtils.FaceBookInstance.LogPuches(12.99f);
					Global.m_playerPayNumber += 1299;
				}
				break;
			case shopItem.shopItem_11:
				PlayerData.Diamond += 800;
				PlayerData.Bomb1 += 30;
				PlayerData.HpNum += 30;
				if(Global.isSaleItem(11))
				{
					FaceBookUtils.FaceBookInstance.LogPuches(29.99f);
					Global.m_playerPayNumber += 2999;
				}
				else
				{
					FaceBookUtils.FaceBookInstance.LogPuches(49.99f);
					Global.m_playerPayNumber += 4999;
				}
				androidMethd.onPurchase("bomb1",30,0);
				androidMethd.onPurchase("HP",30,0);
				break;
			// Items 16 and 20 share this branch, and both check isSaleItem(16); this branch grants
			// no items.
			case shopItem.shopItem_16:
			case shopItem.shopItem_20:
				if(Global.isSaleItem(16))
				{
					FaceBookUtils.FaceBookInstance.LogPuches(6.99f);
					Global.m_playerPayNumber += 699;
				}
				else
				{
					FaceBookUtils.FaceBookInstance.LogPuches(9.99f);
					Global.m_playerPayNumber += 999;
				}
				break;
			case shopItem.shopItem_17:
				if(Global.isSaleItem(17))
				{
					FaceBookUtils.FaceBookInstance.LogPuches(9.99f);
					Global.m_playerPayNumber += 999;
				}
				else
				{
					FaceBookUtils.FaceBookInstance.LogPuches(16.99f);
					Global.m_playerPayNumber += 1699;
				}
				break;
			case shopItem.shopItem_18:
				PlayerData.addEquip(20);
				PlayerData.addEquip(21);
				PlayerData.addEquip(22);
				PlayerData.addEquip(23);
				PlayerData.addEquip(24);
				PlayerData.addWeapon(41);
				PlayerData.Bomb1 += 10;
				PlayerData.Bomb2 += 10;
				PlayerData.HpNum += 10;
				androidMethd.onPurchase("bomb1",10,0);
				androidMethd.onPurchase("bomb2",10,0);
				androidMethd.onPurchase("HP",10,0);
				FaceBookUtils.FaceBookInstance.LogPuches(16.99f);
				Global.m_playerPayNumber += 1699;
				break;
			case shopItem.shopItem_21:
				PlayerData.addWeapon(31);
				PlayerData.Gold += 10000;
				PlayerData.Bomb1 += 5;
				PlayerData.HpNum += 3;
				//companion_fire bomb+5 hp+3 cash+10000
				androidMethd.onPurchase("bomb1",5,0);
				androidMethd.onPurchase("HP",3,0);
				androidMethd.onPurchase("Cash",10000,0);
				FaceBookUtils.FaceBookInstance.LogPuches(2.99f);
				Global.m_playerPayNumber += 299;
				break;
			case shopItem.shopItem_22:
				PlayerData.addWeapon(34);
				PlayerData.Gold += 20000;
				PlayerData.Bomb1 += 10;
				PlayerData.HpNum += 5;
				//companion_minigun bomb+10 hp+5 cash+20000
				androidMethd.onPurchase("bomb1",10,0);
				androidMethd.onPurchase("HP",5,0);
				androidMethd.onPurchase("Cash",20000,0);
				FaceBookUtils.FaceBookInstance.LogPuches(9.99f);
				Global.m_playerPayNumber += 999;
				break;
			case shopItem.shopItem_23:
				PlayerData.addWeapon(25);
				PlayerData.Gold += 20000;
				PlayerData.Bomb1 += 10;
				PlayerData.HpNum += 5;
				//special_fire bomb+10 hp+5 cash+20000
				androidMethd.onPurchase("bomb1",10,0);
				androidMethd.onPurchase("HP",5,0);
				androidMethd.onPurchase("Cash",20000,0);
				FaceBookUtils.FaceBookInstance.LogPuches(19.99f);
				Global.m_playerPayNumber += 1999;
				break;
			case shopItem.shopItem_24:
				PlayerData.addWeapon(29);
				PlayerData.Gold += 20000;
				PlayerData.Bomb1 += 10;
				PlayerData.HpNum += 5;
				//shotgun_s2 bomb+10 hp+5 cash+20000
				androidMethd.onPurchase("bomb1",10,0);
				androidMethd.onPurchase("HP",5,0);
				androidMethd.onPurchase("Cash",20000,0);
				FaceBookUtils.FaceBookInstance.LogPuches(9.99f);
				Global.m_playerPayNumber += 999;
				break;
			case shopItem.shopItem_25:
				PlayerData.addWeapon(10);
				PlayerData.Gold += 20000;
				PlayerData.Bomb1 += 10;
				PlayerData.HpNum += 5;
				//map_m4a1 bomb+10 hp+5 cash+20000
				androidMethd.onPurchase("bomb1",10,0);
				androidMethd.onPurchase("HP",5,0);
				androidMethd.onPurchase("Cash",20000,0);
				FaceBookUtils.FaceBookInstance.LogPuches(16.99f);
				Global.m_playerPayNumber += 1699;
				break;
			case shopItem.shopItem_26:
				PlayerData.addWeapon(28);
				PlayerData.Gold += 20000;
				PlayerData.Bomb1 += 10;
				PlayerData.HpNum += 5;
				//shotgun_kar bomb+10 hp+5 cash+20000
				androidMethd.onPurchase("bomb1",10,0);
				androidMethd.onPurchase("HP",5,0);
				androidMethd.onPurchase("Cash",20000,0);
				FaceBookUtils.FaceBookInstance.LogPuches(9.99f);
				Global.m_playerPayNumber += 999;
				break;
			case shopItem.shopItem_27:
				PlayerData.addWeapon(30);
				PlayerData.Gold += 20000;
				PlayerData.Bomb1 += 10;
				PlayerData.HpNum += 5;
				//hero_ary bomb+10 hp+5 cash+20000
				androidMethd.onPurchase("bomb1",10,0);
				androidMethd.onPurchase("HP",5,0);
				androidMethd.onPurchase("Cash",20000,0);
				FaceBookUtils.FaceBookInstance.LogPuches(9.99f);
				Global.m_playerPayNumber += 999;
				break;
			case shopItem.shopItem_28:
				PlayerData.addWeapon(42);
				PlayerData.Gold += 20000;
				PlayerData.Bomb1 += 10;
				PlayerData.HpNum += 5;
				//shotgun_bomb bomb+10 hp+5 cash+20000
				androidMethd.onPurchase("bomb1",10,0);
				androidMethd.onPurchase("HP",5,0);
				androidMethd.onPurchase("Cash",20000,0);
				FaceBookUtils.FaceBookInstance.LogPuches(11.99f);
				Global.m_playerPayNumber += 1199;
				break;
			case shopItem.shopItem_29:
				PlayerData.addWeapon(43);
				PlayerData.Gold += 20000;
				PlayerData.Bomb1 += 10;
				PlayerData.HpNum += 5;
				//shotgun_sar bomb+10 hp+5 cash+20000
				androidMethd.onPurchase("bomb1",10,0);
				androidMethd.onPurchase("HP",5,0);
				androidMethd.onPurchase("Cash",20000,0);
				FaceBookUtils.FaceBookInstance.LogPuches(19.99f);
				Global.m_playerPayNumber += 1999;
				break;
			case shopItem.shopItem_30:	// special_fire & special_minigun
				PlayerData.addWeapon(25); // special_fire
				PlayerData.addWeapon(27); // special_minigun
				PlayerData.Gold += 100000; // cash +100000
				PlayerData.Diamond += 400; // dimond +400
				androidMethd.onPurchase("Cash",100000,0);
				FaceBookUtils.FaceBookInstance.LogPuches(29.99f);
				Global.m_playerPayNumber += 2999;
				break;
			// An unknown index grants nothing but still goes through the flags, save and sound
			// below.
			default:

				break;
			}
			if(tipString.Length>0)
				androidMethd.showMobileToast(tipString);
			// mupdateBuy and mcurBuyidx announce the purchase; both PlayerData saves run after
			// every successful code.
			Global.mupdateBuy = true;
			Global.mcurBuyidx = idx;
			PlayerData.savtoFile();
			PlayerData.saveSaleItem();
			playeSound("ui_buyNormal");
			// The buysth key is written only on the first successful purchase, storing "True".
			if(!Global.mBuySth)
			{
				Global.mBuySth = true;
				PlayerPrefs.SetString("buysth",Global.mBuySth.ToString());
				PlayerPrefs.Save();
			}
		}
	}

	public void AdsComplete(string state)
	{
		string[] splits = state.Split(',');
	}
	
	public void QuitGame(string p)
	{
		// Saves only once Awake's startup has run and cleared mNeedLoad.
		if(!Global.mNeedLoad)
		{
			PlayerData.savtoFile();
			PlayerData.saveSaleItem();
		}
		Application.Quit ();
	}

	/// <summary>
	/// Each play method is a no-op when no AudioSource was found.
	/// </summary>
	public void playClickSound()
	{
		if (mAudioSource == null) {
			return;		
		}
		AudioManager.playAudio(mAudioSource, "ui_click");
	}

	public void playeSound(string str)
	{
		if (mAudioSource == null) {
			return;		
		}
		AudioManager.playAudio(mAudioSource, str);
	}
	
	public void playSoundError()
	{
		if (mAudioSource == null) {
			return;		
		}
		AudioManager.playAudio(mAudioSource, "ui_error");
	}
	
	AudioSource mAudioSource;
	/// <summary>
	/// Duration scales with level/defaultLevel and is clamped to 0.2–0.5 s. Level 6 gives 0.2*2 =
	/// 0.4 s; level 1 gives 0.067, raised to 0.2. Calling again during a shake restarts it.
	/// </summary>
	public void shake(float shakelevel)
	{
		isshakeCamera = true;
		shakeLevel = shakelevel;
		float delta = shakelevel / defaultLevel;
		shakeTime = setShakeTime*delta;
		if(shakeTime > 0.5f)
			shakeTime = 0.5f;
		if(shakeTime < 0.2f)
			shakeTime = 0.2f;
	}
	
	
	/// <summary>
	/// Starts at speed 0.2 with deceleration v²/(2d), which would stop exactly at the target. If
	/// stopping would take under 1 s, the speed becomes a*1. The extra 0.05 carries the size past 3
	/// so Update clamps there. Example: size 2.7, d = 0.3, a = 0.0667, v/a = 3, final speed 0.25.
	/// </summary>
	public void strechFar()
	{
        float targetSize = 3f;
        float ds = mDynamicSize;
		mSizeSpd = 0.2f;
		
		float dis = Mathf.Abs(targetSize - mDynamicSize);
		if(dis <= 0)
			return;
		mSizeSpdA = mSizeSpd*mSizeSpd/(2.0f*dis);
		
		float m = 1f;
		// The raise occurs when d < 0.1. Example: d = 0.05 gives a = 0.4 and v/a = 0.5, so the
		// speed becomes 0.4.
		if(mSizeSpd/mSizeSpdA < m)
		{
			mSizeSpd = mSizeSpdA*m;
		}
		mSizeSpd += 0.05f;
	}
	
	/// <summary>
	/// Same calculation as strechFar, toward 2.7.
	/// </summary>
	public void strechNear()
	{
		float targetSize = 2.7f;
		float ds = mDynamicSize;
		mSizeSpd = 0.2f;
		
		float dis = Mathf.Abs(targetSize - mDynamicSize);
		if(dis <= 0)
			return;
		mSizeSpdA = mSizeSpd*mSizeSpd/(2.0f*dis);
		
		float m = 1f;
		if(mSizeSpd/mSizeSpdA < m)
		{
			mSizeSpd = mSizeSpdA*m;
		}
		mSizeSpd += 0.05f;
		
		// Negated so that Update shrinks the size toward mSize.
		mSizeSpd = -mSizeSpd;
	}
	
	/// <summary>
	/// While mApplicationFirstLauch is false, a call sets it, credits stamina for the time since
	/// mExitTime and returns without saving. Otherwise, pausing stores the time and saves, and
	/// resuming applies the elapsed time to the task and stamina timers.
	/// </summary>
	public void OnApplicationPause(bool pauseStatus) {
		Global.mApplicationPause = pauseStatus; 
		if(Global.mApplicationFirstLauch == false)
		{
			Global.mApplicationFirstLauch = true;
			if(!Global.mNeedLoad)
			{
				int delta;
				// Seconds since the Unix epoch in UTC, the same base used when mExitTime is
				// stored.
				System.TimeSpan ts = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
				double m_passTime=ts.TotalSeconds-PlayerData.mExitTime;
				// The cast applies before the division, so whole seconds are divided by 360 and
				// truncated: 1000 s gives 2 points. The credit is applied only below 10 and is
				// capped at 10.
				delta = (int)m_passTime/360;
				if(PlayerData.Phy < 10)
				{
					PlayerData.Phy += delta;
					if(PlayerData.Phy > 10)
						PlayerData.Phy = 10;
				}
				// If the elapsed time uses up mPhyTime, it restarts at 360. Example: 100 left and
				// 1000 elapsed gives -900, reset to 360.
				PlayerData.mPhyTime -= (float)m_passTime;
				if(PlayerData.mPhyTime <= 0)
				{
					PlayerData.mPhyTime = 360f;
				}
				Global.mUpdatePhy = true;
			}
			return;
		}
		if(Global.mApplicationPause == true)
		{
			System.TimeSpan ts = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
			PlayerData.mExitTime = ts.TotalSeconds;
			PlayerData.savtoFile();
			PlayerData.saveSaleItem();
		}
		else
		{
			System.TimeSpan ts = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
			double m_passTime=ts.TotalSeconds-PlayerData.mExitTime;
			// However much time has passed, each slot advances at most one step of its cycle here.
			PlayerData.mTaskLevelTime0 -= (float)m_passTime;
			PlayerData.mTaskLevelTime1 -= (float)m_passTime;
			if(PlayerData.mTaskLevelTime0 <= 0)
			{
				if(PlayerData.mTaskLevelId0>=0)
				{
					PlayerData.mTaskLevelId0 = -1;
					PlayerData.mTaskLevelTime0 = Global.TaskLevel_Delta0;
				}
				else
				{
					PlayerData.mTaskLevelTime0 = Global.TaskLevelDis_Delta;
					PlayerData.getEnableTaskLevel(level_Type.level_reward1);
					if(PlayerData.mTaskLevelId0 < 0)
						PlayerData.mTaskLevelTime0 = Global.TaskLevel_Delta0;
				}
			}
			
			if(PlayerData.mTaskLevelTime1 <= 0)
			{
				if(PlayerData.mTaskLevelId1>=0)
				{
					PlayerData.mTaskLevelId1 = -1;
					PlayerData.mTaskLevelTime1 = Global.TaskLevel_Delta1;
				}
				else
				{
					PlayerData.mTaskLevelTime1 = Global.TaskLevelDis_Delta;
					PlayerData.getEnableTaskLevel(level_Type.level_reward2);
					if(PlayerData.mTaskLevelId1 < 0)
						PlayerData.mTaskLevelTime1 = Global.TaskLevel_Delta1;
				}
			}
			if(!Global.mNeedLoad)
			{
				int delta = (int)m_passTime/360;
				if(PlayerData.Phy < 10)
				{
					PlayerData.Phy += delta;
					if(PlayerData.Phy > 10)
						PlayerData.Phy = 10;
				}
				PlayerData.mPhyTime -= (float)m_passTime;
				if(PlayerData.mPhyTime <= 0)
				{
					PlayerData.mPhyTime = 360f;
				}
				Global.mUpdatePhy = true;
			}
		}
	}
}
