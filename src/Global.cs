using UnityEngine;
using System;
using lormeRel;
using System.Collections.Generic;
using ixbeNex;
public enum MAP_STATE {
	MAP_STATE_NORMAL,
	MAP_STATE_PICEKILLOUT,
	MAP_STATE_WUJINBEGIN,
	MAP_STATE_WUJINING,
	MAP_STATE_KILLMONSTER,
	MAP_STATE_CHANGEING,
	MAP_STATE_CHANGEOVER
}
public enum Game_State{
	Game_State_Init,
	Game_State_BattleStart,
	Game_State_BattleFaild,
	Game_State_BattleSuccess,
	Game_State_DelayMapMonsterReset,
	Game_State_WaitCleanGarbage,
	Game_State_none,
	Game_State_Runing,
	Game_State_Pause,
	Game_State_BuyDialog,
	Game_State_HeroDie,
	Game_State_success,
	Game_State_faild,
	Game_State_end
}

public enum GAME_MODE{
	GAME_MODE_NORMAL, //main game
	GAME_MODE_MULITI_KILLMONSTER,//in level
	GAME_MODE_PIECEKILL,//in mishi game
	GAME_MODE_WUJING,
	GAME_MODE_WUJING2, // teach
	GAME_MODE_WUJING_Complicated,
	GAME_MODE_ENDLESS,
	GAME_MODE_MULITY,
	GAME_MODE_CHALLENGE,
	GAME_MODE_TEACH,
	GAME_MODE_STORY = GAME_MODE_NORMAL //the story mode is the main game
}
public enum Camera_state{
	Camera_state_normal, //主游戏场景
	Camera_state_wait_FreeTrial,	//快读使用武器阶段
	Camera_state_wait_Glance_House,	//远距离侦查房间阶段
	Camera_state_wait_FreeTrial2,	//近距离使用武器阶段
	Camera_state_wait_Glance_House2,//近距离侦查房间阶段
	Camera_state_moveAction
}

#if RES_LOCATION_IN_GLOBAL // a second, shorter copy of res_Location.cs's enum, left out of the build
public enum res_Location{
	res_Location_en,
	res_Location_ch
};
#endif
public class Global{
    public static MAP_STATE mMapState = MAP_STATE.MAP_STATE_NORMAL;
    public static Game_State mGameState =  Game_State.Game_State_none;
    public static float mFireParticLen  = 0;
    public static bool mEnableMonsterTrigger  = true;            // 怪物是否可以触发行动，刷出怪物，解锁房间的使用会和此参数之间有联系。
    public static bool mLockGameCamer  = false;
    public static int mKillNum  = 0;
    public static string faildType = "killed by monster";
    public static bool mRequestIntisAds = false;    //排行榜中等级池数据是否请求过广告的标志
    public static bool mFaceBookShareReward = false;
    public static bool mFaceBookinviteReward = false;
    public static bool mFaceBookWebReward = true;//官网分享奖励，一次性！
    public static bool mBuySth = false;
    public static int mAdsNum = 15;
    public static bool showFbDialog = false;
    public static bool showsuipianflag = false;
	public static string mResRoottPath = "";
    public static res_Location resType = res_Location.res_Location_en;
    public static GAME_MODE mGameMode = GAME_MODE.GAME_MODE_NORMAL;
    
	public static int TaskLevel_Delta0 = 900;//900,1200(17级前解锁)  // 攻城区域升级到ATKLEVEL0需要的关卡数
	public static int TaskLevel_Delta1 = 600;//900(16级前解锁),  1500(17级前解锁)  // 攻城区域升级到ATKLEVEL1需要的关卡数
	public static int TaskLevelDis_Delta = 300;//300,600(17级前解锁) // 蛰伏区域到攻城区任务需要多间隔的关卡数

	public static bool mApplicationPause = false;
	public static bool mApplicationFirstLauch = false;
	public static bool mNeedLoad = true;	// MainUiScript显示之前加载
	public static bool mSoundEnable = true;	//播放音效
	public static bool mMusicEnable = true;	
	public static bool mBloodEnable = true;		// 即将要逐级下降为false,代表又连接一级的顺序。
	public static bool mShowGift = true;
	public static bool mupdateBuy = false;		//更新购物界面
	public static int mcurBuyidx = -1;	//购物界面项更新的index
	public static string mWritePath = "";
	public static string StreamingAssetsPath = "";
	public static bool mSkipTeach = false;
	public static bool misdoingChangeGun = false;
	public static bool mUpdateCivilianMsg = true;
	public static bool mAutoContral = true;			//是否手动模式
    public static bool mIsUseFreeGun = false;
    public static float mTrialUseTime = 100f;
    public static bool isteachChangeContral  = false;
    public static bool isteachingChangeContral = false;
    public static int m_FreeUseGunIdx = -1;
    public static bool mIsTeachMove = true;
    public static bool mIsTeachAddBullet = true;
    public static bool mIsTeachAtk = true;
    public static bool mIsGetGun = true;
    public static bool mIsTeachedBuyBullet = false;
    //武器使用
    public static Camera_state mCameraState = Camera_state.Camera_state_normal;
	public static int mSanDangQiangBulletNum = 9;
    public static int mLMGBulletNum = 3;
	public static int mMaxBagSize = 20;                 //背包大小
	public static Dictionary<int,int> mCollectedBoxNum = new Dictionary<int,int>();
	public static Dictionary<int,int> mCollectionNum = new Dictionary<int,int>();	//收集物品的数量
	public static int mSaveCivilianNum = 0;
	public static float mHpPecnet = 0;          //玩家无伤百分比

	public static int mPassedMonsterNum = 0;	//通关怪物数
	public static bool mKeepUseHandGun = false;
	public static int mKeepUseGunId = -1;
	public static bool mUpdatePhy = false;
    //秘室
	public static bool mKeepUseGun = false;
	public static bool mOpenHideDoor = false;
	public static bool mIsInMishi = false;		//是否在秘室
    //应急>>>>>
    public static float mVipHpPecent = 1;
	public static float mGamePassTime = 0;
	
	public static int mVideoRelifeNum = 0;
    //<<<<<<<<
	public static GameObject mMapObject;
	public static float mMapWidth;
	public static float mMApHight;
	public static float mMapMinX;
	public static float mMapMinY;

	public static MapScript mcurActivedMap;
	//------- sdk secure-----------
	public static bool hasAchivement = false;
	public static float TrialGunTimeInCity = 0f;
	public static string mSignaturestr;
	public static string mSignaturestr2 = "308201943081fea003020102020453049b3b300d06092a864886f70d0101050500300e310c300a060355040313037973743020170d3134303231393131353333315a180f33303133303632323131353333315a300e310c300a0603550403130379737430819f300d06092a864886f70d010101050003818d0030818902818100b2f4803e7d8b700ff6406d298d03d638e5465f9dcaef71b0ce0d1dbddbefeaf0b903da3dcc2bf6c9e9af897cb39e2b936f45eabcb214354dc541a44a1089bfe68ad4a2b88d26600db5be202d4031ff3c89fc500153b71012d9e842733e632e1503def93406c4929b6d068b478fcd2790fe9a2778c488108fff16ff4d8ae524cb0203010001300d06092a864886f70d010105050003818100af58d0f00893f1762f8cdc034952d3a5ff3b6f477eb1f66876a631aecbf87eb81efbc75d52ce30b81f048d2d0d47283070e3c5ab6d6deb55515fb487c413d2b17aae0ccfb6240f3277232738a711074ce99c97fab7153f78b9d9c59d84beb680785f42d5bb7bf9996b3f8a1a15fe2a9549e34f46aaf40a122320affc7f61b029";
	
	public static Dictionary<int,structWeapon> mWeapons;
	public static Dictionary<int,structEquip> mEquips;
	public static Dictionary<int,structSkill> mSkills;
	public static Dictionary<int,structBox> mBox;
	public static Dictionary<int,roleData> mRoledata;
	public static Dictionary<int,wujingBufferData> mWujinBuffer;
	public static Dictionary<int,LevelData> mLevelData;
	public static Dictionary<int,levelStarTast> mStarTasks;
	public static Dictionary<int,shopData> mShopDatas;
	public static Dictionary<int,Cinema> mCiname;
	public static Dictionary<int,AchivementData> mAchives;
	public static Dictionary<int,suiPianData> mSuiPians;
	public static float mComboTime;
	public static BattleUi mbattleui;
	
	public static bool hasBox = false;
	
	private static int[] bulletPrice = new int[7]{111111, 111111, 111111, 111111, 111111, 111111, 111111};
	private static int[] bylletPriceKey = new int[7]{11, 11, 11, 11, 11, 11, 11};
	private static int[] bulletSellNum = new int[7]{10, 10, 10, 10, 10, 10, 10};
	private static int[] bulletSellNumKey = new int[7]{10, 10, 10, 10, 10, 10, 10};
	public static bool mUpdateBullet = false;	//更新子弹购买的数量和信息

	public static List<int> mCurSaleItem = new List<int>();
	public static List<double> mCurSaleItemTime = new List<double> ();
	public static double m_zhongjilibaoTime;
	public static int mSaleItemDelta = 14400;	//促销/折扣品持续3小时 59分
	
	public static int m_playerPayNumber = 0;
	
	public static string mGunPathHead = "gun";
	public static string mCapPathHead = "cap";
	public static string mVestPathHead = "vest";
	public static string mGlovePathHead = "";
	public static string mcurBattleRoleObjectName = "";
	public static bool mFlushMulitiGun = true;



	public static bool m_mulitiIsOpen = true;
	public static int m_hutuiCount= 0;

	public static int[] mRoleHpData = new int[]{1900,2200,1800};
	public static int[] mRoleMovepData = new int[]{300,250,350};

	/// <summary>
	/// A shop index counts as on sale only while it is in mCurSaleItem and fewer than
	/// mSaleItemDelta seconds have passed since the Unix-epoch time stored at the same index of
	/// mCurSaleItemTime. The two lists must stay index-aligned.
	/// </summary>
	public static bool isSaleItem(int shopidx){

		if (mCurSaleItem.Contains (shopidx)) {
			int idx = mCurSaleItem.IndexOf(shopidx);
			// The elapsed time is measured in UTC seconds since 1970, the same clock AddSaleItem
			// uses to stamp the start time. With mSaleItemDelta = 14400, a sale started at t =
			// 1000 still counts at t = 15399 but not at t = 15400.
			TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);  
			double tseconds = ts.TotalSeconds;
			int usedtime = (int)(tseconds - mCurSaleItemTime[idx]);
			if (usedtime < mSaleItemDelta) {		
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the first item whose sale window is still open, or -1 when none is open or the lists
	/// are empty.
	/// </summary>
	public static int getCurSaleItem(){
		// The loop runs over mCurSaleItemTime, so a time entry with no matching item would break
		// the mCurSaleItem[i] lookup. CmpDate only adds such an entry with the value -1, which
		// always reads as expired and is never indexed.
		for (int i = 0; i < mCurSaleItemTime.Count; i++) {
			TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);  
			double tseconds = ts.TotalSeconds;
			int usedtime = (int)(tseconds - mCurSaleItemTime[i]);
			if (usedtime < mSaleItemDelta) {		
				return mCurSaleItem[i];
			}
		}
		return -1;
	}
	/// <summary>
	/// Sets the daily-reward flag when the given date is later than the stored last date. Every
	/// daily counter is reset in one place below, so a new counter that must refresh each day
	/// belongs in that block.
	/// </summary>
	public static void CmpDate(int y,int m,int d)
	{
		PlayerData.mCurYear = y;
		PlayerData.mCurMonth = m;
		PlayerData.mCurDay = d;
		// A reward still due from an earlier day stays due; it is set aside while the dates are
		// compared, so the flag below is set only on the call that finds a new day.
		bool rewardDue = PlayerData.mCanGetDailyReward;
		PlayerData.mCanGetDailyReward = false;
		// A stored year of 0 means no date has been saved yet, so the first call takes the
		// same-year path.
		if (PlayerData.mCurYear == PlayerData.mLastYear || PlayerData.mLastYear == 0) 
		{
			PlayerData.mLastYear = PlayerData.mCurYear;
			if (PlayerData.mCurMonth > PlayerData.mLastMonth)
			{
				PlayerData.mLastMonth =PlayerData.mCurMonth;
				PlayerData.mLastDay = PlayerData.mCurDay;
				PlayerData.mCanGetDailyReward = true;
			}
			else if (PlayerData.mCurMonth == PlayerData.mLastMonth && PlayerData.mCurDay - PlayerData.mLastDay >= 1)
			{
                PlayerData.mCanGetDailyReward = true;
                PlayerData.mLastDay = PlayerData.mCurDay;
			}
		}
		else
		{
			
			// Any change of year grants the reward, and the stored date is replaced either way.
			if (PlayerData.mCurMonth == 0 && PlayerData.mCurDay == 1 && PlayerData.mLastMonth == 11 && PlayerData.mLastDay == 31)
			{
				PlayerData.mCanGetDailyReward = true;
			}
			else
			{
				PlayerData.mCanGetDailyReward = true;
			}
			PlayerData.mLastMonth = PlayerData.mCurMonth;
			PlayerData.mLastDay = PlayerData.mCurDay;
			PlayerData.mLastYear = PlayerData.mCurYear;
		}
		
		// The daily counters are reset once, on the call that finds a new day. Clearing the flag
		// after the reward is claimed happens elsewhere.
		if (PlayerData.mCanGetDailyReward == true)
		{
            AdsScript.clearAdsWightNum();

            mFaceBookShareReward = true;

			mFaceBookinviteReward = true;

			mCanShowActivityDialog = true;
            showFbDialog = true;
			m_onLineTimeAllDay = 0;
			m_curGetGiftIdx = 0;
			mAdsNum = 15;
			// These PlayerPrefs keys are reset together, and Save is called so the reset persists
			// even if the app is killed before its next save.
			PlayerPrefs.SetInt ("AdsNum", mAdsNum);
			PlayerPrefs.SetString ("fbshre", mFaceBookShareReward.ToString ());
			PlayerPrefs.SetString ("fbinvite", mFaceBookShareReward.ToString ());
			PlayerPrefs.SetString ("fbWeb", mFaceBookWebReward.ToString ());//今天已获得奖励
			PlayerPrefs.SetInt ("unityads", 0);
			PlayerPrefs.SetInt ("vungle", 0); 
			PlayerPrefs.SetInt ("admob", 0);
            PlayerPrefs.SetInt("AppLovin", 0);
            PlayerPrefs.SetInt("phyads", 0);
			PlayerPrefs.Save ();

			// The previous sale item is remembered before the lists are cleared, so that
			// AddSaleItem can leave it out of the new draw and the same offer does not run two
			// days in a row.
			int lastitem = -1;
			if (mCurSaleItem.Count > 0)
			{
				lastitem = mCurSaleItem[0];
			}
			mCurSaleItem.Clear ();
			mCurSaleItemTime.Clear();
			AddSaleItem(lastitem) ;
		}
		PlayerData.mCanGetDailyReward |= rewardDue;
		// The -1 entry keeps mCurSaleItemTime non-empty. Since the current time minus -1 is far
		// beyond mSaleItemDelta, it always reads as expired.
		if (mCurSaleItem.Count == 0)
		{
			mCurSaleItemTime.Add(-1);
		}
		
		// Setting the start time to -1 closes the ZhongJi sale's window at once. The item stays in
		// the list, so isSaleItem and getCurSaleItem treat it as not on sale.
		if (mCurSaleItem.Count > 0 && mCurSaleItem[0] == (int)ENUM_SaleItem.SaleItem_ZhongJi)
		{
			mCurSaleItemTime[0] = -1;
		}
	}

	/// <summary>
	/// Picks one shop item at random for a dialog, skipping the item already on sale. The list is
	/// never empty, because the current sale item cannot equal both ZhongJi and ShouQiang, so the
	/// division below is safe.
	/// </summary>
	public static int getShopIdxForDialog(){
		List<int> t_shopitem = new List<int>();
		List<int> t_shopiratenum = new List<int>();
		int t_curSaleItem = getCurSaleItem ();
		if ( t_curSaleItem != (int)ENUM_SaleItem.SaleItem_ZhongJi)
		{
			t_shopitem.Add((int)ENUM_SaleItem.SaleItem_ZhongJi);
			t_shopiratenum.Add(25);
		}
		if ( t_curSaleItem != (int)ENUM_SaleItem.SaleItem_ShouQiang)
		{
			t_shopitem.Add((int)ENUM_SaleItem.SaleItem_ShouQiang);
			t_shopiratenum.Add(25);
		}
		
		// Glove and sniper offers are only added while the player owns none of equips 15 to 19.
		if (!(PlayerData.isGetEquip (15) || PlayerData.isGetEquip (16) || PlayerData.isGetEquip (17) || PlayerData.isGetEquip (18) || PlayerData.isGetEquip (19))) 
		{
			
			if ( t_curSaleItem != (int)ENUM_SaleItem.SaleItem_ShouTao)
			{
				t_shopitem.Add((int)ENUM_SaleItem.SaleItem_ShouTao);
				t_shopiratenum.Add(20);
			}
			if (!PlayerData.isGetWeapon(43))	
			{
				t_shopitem.Add((int)ENUM_SaleItem.Sale_SniverRiflr);
				t_shopiratenum.Add(15);
			}
			if (!PlayerData.isGetWeapon(25))		
			{
				t_shopitem.Add((int)ENUM_SaleItem.Sale_SniverRiflr_max);
				t_shopiratenum.Add(15);
			}
			
		}
		
		int t_shopitemsize = t_shopiratenum.Count;
		int t_suiji;
		int t_bili = 0;
		for (int i = 0; i < t_shopitemsize; i++)
		{
			t_bili += t_shopiratenum[i];
		}
		// Any weight total below 100 is spread evenly, and the remainder goes to the last entry,
		// so the weights always sum to 100. For example, with only ZhongJi and ShouQiang: 25 + 25
		// = 50, the leftover 50 / 2 gives 25 each, and the weights become 50 and 50.
		if (t_bili < 100)
		{
			int t_subnum = 100 - t_bili;
			int t_averagenum = t_subnum/t_shopitemsize;
			for (int i = 0; i < t_shopitemsize; i++)
			{
				t_shopiratenum[i] += t_averagenum;
			}
			int t_lastnum = t_subnum%t_shopitemsize;
			t_shopiratenum[t_shopitemsize-1] +=t_lastnum;
		}
		
		// The int overload of Random.Range excludes its maximum, so the draw falls in 1 to 99.
		// Because the cumulative weights reach 100, the loop always returns before reaching -1. A
		// total above 100 would skew the odds toward earlier entries.
		t_suiji = UnityEngine.Random.Range(1,100);
		int t_ratenumtmp = 0;
		for (int i = 0; i < t_shopitemsize; i++)
		{
			t_ratenumtmp += t_shopiratenum[i];
			
			if (t_ratenumtmp >= t_suiji)
			{
				return t_shopitem[i];
			}
		}
		return -1;
	}

	
	/// <summary>
	/// Draws a new timed sale only when none is stored. The chosen item and its UTC start second
	/// are appended together, keeping the lists aligned.
	/// </summary>
	public static void AddSaleItem(int lastitem){
		if (mCurSaleItem.Count >= 1)
		{
			return;
		}
		TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);  
		double tseconds = ts.TotalSeconds;  
		List<int> t_shopitem = new List<int>();
		List<int> t_shopiratenum = new List<int>();
		if (lastitem != (int)ENUM_SaleItem.Sale_LimitPackage)
		{
			t_shopitem.Add((int)ENUM_SaleItem.Sale_LimitPackage);
			t_shopiratenum.Add(15);
		}
		
		if (lastitem != (int)ENUM_SaleItem.SaleItem_ShouQiang  )
		{
			t_shopitem.Add((int)ENUM_SaleItem.SaleItem_ShouQiang);
			t_shopiratenum.Add(20);
		}
		
		
		// The full set of weights sums to 15 + 20 + 20 + 15 + 30 = 100. If the last item was
		// ZhongJi and the player owns gloves, only 15 and 20 remain: the leftover 65 gives 32 each
		// plus 1 to the last entry, so the weights become 47 and 53.
		if (!(PlayerData.isGetEquip (15) || PlayerData.isGetEquip (16) || PlayerData.isGetEquip (17) || PlayerData.isGetEquip (18) || PlayerData.isGetEquip (19))) 
		{
			if (lastitem != (int)ENUM_SaleItem.SaleItem_ShouTao)
			{
				t_shopitem.Add((int)ENUM_SaleItem.SaleItem_ShouTao);
				t_shopiratenum.Add(20);
			}
			if (!(PlayerData.isGetEquip(2)
			      || PlayerData.isGetEquip(5)
			      || PlayerData.isGetEquip(8)
			      || PlayerData.isGetEquip(11)
			      || PlayerData.isGetEquip(14))
			    && lastitem != (int)ENUM_SaleItem.SaleItem_AnZhoubu)
			{
				t_shopitem.Add((int)ENUM_SaleItem.SaleItem_AnZhoubu);
				t_shopiratenum.Add(15);
			}
			
		}
		
		if (lastitem != (int)ENUM_SaleItem.SaleItem_ZhongJi)
		{
			t_shopitem.Add((int)ENUM_SaleItem.SaleItem_ZhongJi);
			t_shopiratenum.Add(30);
		}
		
		int t_shopitemsize = t_shopiratenum.Count;
		int t_suiji;
		int t_bili = 0;
		for (int i = 0; i < t_shopitemsize; i++)
		{
			t_bili += t_shopiratenum[i];
		}
		if (t_bili < 100)
		{
			int t_subnum = 100 - t_bili;
			int t_averagenum = t_subnum/t_shopitemsize;
			for (int i = 0; i < t_shopitemsize; i++)
			{
				t_shopiratenum[i] += t_averagenum;
			}
			int t_lastnum = t_subnum%t_shopitemsize;
			t_shopiratenum[t_shopitemsize-1] +=t_lastnum;
		}
		t_suiji = UnityEngine.Random.Range(1,100);
		int t_ratenumtmp = 0;
		for (int i = 0; i < t_shopitemsize; i++)
		{
			t_ratenumtmp += t_shopiratenum[i];
			
			if (t_ratenumtmp >= t_suiji)
			{
				mCurSaleItem.Add(t_shopitem[i]);
				mCurSaleItemTime.Add(tseconds);
				break;
			}
		}
		
		// This line reads index 0, which relies on the draw above always adding an entry. The 1 to
		// 99 roll against weights totalling 100 ensures that, provided at least one item was
		// offered.
		if (mCurSaleItem[0] == (int)ENUM_SaleItem.SaleItem_ZhongJi)
		{
			m_zhongjilibaoTime = mCurSaleItemTime[0];
		}
		// The sale is persisted right away, so the start time survives a restart.
		PlayerData.saveSaleItem ();
	}

	/// <summary>
	/// The value is stored XORed with a fresh random key, so the raw field never holds the real
	/// number in memory. Reading it back XORs again: with key 5 and price 300, the stored value is
	/// 300 ^ 5 = 297, and 297 ^ 5 = 300. Always write through the setter so that the key and the
	/// value change together.
	/// </summary>
	public static void setBulletPrice(int idx,int price){
		bylletPriceKey[idx] = UnityEngine.Random.Range(0, 65535);
		bulletPrice [idx] = bylletPriceKey[idx] ^ price;
	}
	
	public static int getBulletPrice(int idx){
		return bulletPrice[idx] ^ bylletPriceKey[idx];
	}
	
	public static void setBulletSellNum(int idx,int num){
		bulletSellNumKey[idx] = UnityEngine.Random.Range(0, 65535);
		bulletSellNum [idx] = bulletSellNumKey[idx] ^ num;
	}
	
	public static int getBulletSellNum(int idx){
		return bulletSellNum[idx] ^ bulletSellNumKey[idx];
	}
	/// <summary>
	/// abs(int.MinValue) stays negative, because its negation overflows in unchecked integer
	/// arithmetic.
	/// </summary>
	public static int abs(int v){
		if (v <= 0)
		{
			return -v;
		}
		else
		{
			return v;
		}
	}

	public static float absF(float v){
		if (v > 0)
		{
			return v;
		}
		else
		{
			return -v;
		}
	}

	/// <summary>
	/// The first four package names are weighted 3, 1, 1, 1. Each installed game drops its weight
	/// from the cycle length of 6. With nothing installed, counts 0 to 2 pick the first game and
	/// count 3 picks the second; the counter wraps back to 0 when it reaches the cycle length.
	/// </summary>
	public static string getHutuiUrl(){
		string[] offerlist = new string[5]{"com.calletia.fangkong","com.calletia.killplane2","com.calletia.mht2gp","com.calletia.fungames.bouncecutiejumpfever","com.calletia.monster.gp"};
		int[] hutuilist = new int[5]{3,1,1,1,1};//互推同一个url 每次推5个
		int total = 0;
		int idxGametotal = 6;
		int startIdx = 0;
		// The loop stops before the last package name, so that entry is never chosen or counted.
		for (int i=0; i<(offerlist.Length-1); i++) {
			total+=hutuilist[i];
			if(!androidMethd.isInstallGame(offerlist[i])){
				if(m_hutuiCount < total){
					m_hutuiUrl = offerlist[i];
					startIdx = i;
					break;
				}
			}else{
				total -= hutuilist[i];
				idxGametotal -= hutuilist[i];
			}
		}

		// Installed games after the chosen one still shorten the cycle, so the counter wraps
		// sooner.
		for (int i=startIdx; i<(offerlist.Length-1); i++) {
			if(androidMethd.isInstallGame(offerlist[i])){
				idxGametotal -= hutuilist[i];
			}
		}
		// If no game was ever chosen, the counter restarts. The previous URL is kept, because
		// m_hutuiUrl is not cleared on each call.
		if (string.IsNullOrEmpty (m_hutuiUrl)) {
			m_hutuiCount = 0;
		}
		m_hutuiCount++;
		if (m_hutuiCount>=idxGametotal) {
			m_hutuiCount=0;
		}
		return m_hutuiUrl;
	}
	/// <summary>
	/// Returns true when a weapon slot is empty and the player owns a gun that could fill it. Slot
	/// 0 is for handguns, while slots 1 and 2 take any of the listed types.
	/// </summary>
	public static bool cheackWeaponPutOn()
	{
		PlayerRole ply = PlayerData.mListRole[PlayerData.mCurUsedPlayIdx];

		if(ply.mCurUsedWeapon[0] == -1 && PlayerData.isGetWeaponType(GUN_TYPE.GUN_TYPE_HANDGUN,false))
		{
			
			return true;
		}
		if(ply.mCurUsedWeapon[1] == -1 || ply.mCurUsedWeapon[2] == -1)
		{
			if(PlayerData.isGetWeaponType(GUN_TYPE.GUN_TYPE_FIREGUN,false)
			   || PlayerData.isGetWeaponType(GUN_TYPE.GUN_TYPE_SUBMACHINE,false)
			   || PlayerData.isGetWeaponType(GUN_TYPE.GUN_TYPE_BAZOOKA,false)
			   || PlayerData.isGetWeaponType(GUN_TYPE.GUN_TYPE_LMG,false)
			   || PlayerData.isGetWeaponType(GUN_TYPE.GUN_TYPE_RIFLE,false)
			   || PlayerData.isGetWeaponType(GUN_TYPE.GUN_TYPE_SANDANG,false))
			{
				return true;
			}
		}
		return false;
	}
	
	public static bool cheackEquipPutOn()
	{
		PlayerRole ply = PlayerData.mListRole[PlayerData.mCurUsedPlayIdx];
		if(ply.mCurUsedCap == 	-1 && PlayerData.isGetEquipByType(EQUIP_TYPE.EQUIP_TYPE_TOUKUI))
		{
			return true;
		}
		if(ply.mCurUsedVest == 	-1 && PlayerData.isGetEquipByType(EQUIP_TYPE.EQUIP_TYPE_CLOTH))
		{
			return true;
		}
		if(ply.mCurUsedGloves == -1 && PlayerData.isGetEquipByType(EQUIP_TYPE.EQUIP_TYPE_SHOUTAO))
		{
			return true;
		}
		if(ply.mCurUsedTrousers == 	-1 && PlayerData.isGetEquipByType(EQUIP_TYPE.EQUIP_TYPE_KUZI))
		{
			return true;
		}
		if(ply.mCurUsedBoots == -1 && PlayerData.isGetEquipByType(EQUIP_TYPE.EQUIP_TYPE_XIEZI))
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// This assumes mWeapons has keys 0 to Count-1. A gap in the keys makes the indexer throw
	/// KeyNotFoundException.
	/// </summary>
	public static bool cheackWeaponHecheng()
	{
		for(int i = 0;i<mWeapons.Count;i++)
		{
			if(mWeapons[i].BuyType >= 0)
			{
				if(mWeapons[i].enableHeCheng())
				{
					return true;
				}
			}
		}
		return false;
	}

	public static bool cheackEquipHecheng()
	{
		for(int i =0;i<mEquips.Count;i++)
		{
			if(mEquips[i].BuyType >=0)
			{
				if(mEquips[i].enableHeCheng())
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Every two levels raise the rank by one, clamped to 0 to 18. For example, level 10 gives 4,
	/// levels 0 to 3 give 0, and level 40 or higher gives 18.
	/// </summary>
	public static int getJunjieByLevel(int level)
	{
		int idx = level/2 - 1;
		if (idx < 0) 
		{
			idx = 0;
		}
		if (idx > 18) 
		{
			idx = 18;
		}
		return idx;
	}

	public static int mMonsterOftLevel = 0;

	public static bool isInActivity()
	{
		return false;
	}
	
	
	public static int mLianShaShu = 0;
	public static float mLianShaTiming = 0;
	public static float mLianShaDelta = 3;
	public static float mScoreMole = 0;
	
	private static int mBounce;
	private static int mBounceKey;
	/// <summary>
	/// Uses the same XOR-with-random-key storage as the bullet prices. The key changes on every
	/// write.
	/// </summary>
	public static int Bounce{
		set{
			mBounceKey = UnityEngine.Random.Range (0, 65535);
			mBounce = value ^ mBounceKey;
		}
		get{
			return mBounce ^ mBounceKey;
		}
	}
	
	
	
	private static int mWuJinScore =0;
	private static int mWuJinScoreKey = 0;
	
	public static int mWujinMonsterNum = 0;
	public static int mBuyBuffer = 0;
	
	public static int WuJinScore{
		set{
			mWuJinScoreKey = UnityEngine.Random.Range (0, 65535);
			mWuJinScore = mWuJinScoreKey ^ value;
		}
		get{
			return (mWuJinScore ^ mWuJinScoreKey);
		}
	}
	//wujing
	public static int m_faildCount = 0;
    public static bool m_showcitypackage = false;
	public static int m_successCount = 0;
	public static int m_ratecount = 0;
	public static bool m_endlessShowRate = false;
	public static bool m_mulitiShowRate = false;
	public static int m_endlessNum = 0;
	public static int m_mulitiNum = 0;
	public static int mColletcBombInMulity = 0;
	public static int mGetActivityItem = 0;
	public static int mRelifeNum = 0;
    //BufferBullet
    public static float mBufferBulletTime = 0.0f;
    public static float mBufferBulletFirerate =6;
    public static float mBufferBulletDamage = 400;
    public static float mBufferBulletDelta = 10;
	public static bool m_showMulitiTeach1 = false;
	//BufferBullet 2
	public static float mBuffer2BulletTime = 0.0f;
	public static float mBuffer2BulletFirerate =4;
	public static float mBuffer2BulletDamage = 300;
	public static float mBuffer2ChildBulletDamage = 100;


	public static bool techEndless = false;
	public static float m_onLineTime = 0;
	public static float m_onLineTimeAllDay = 0;
	public static int m_curGetGiftIdx = 0;
	public static bool mshowSaleShop = true;
	public static bool mCanShowActivityDialog = false;
	public static int m_MulitiPlayerNumToGame = 0;
	public static int mPackageIdx = 0;

	public static List<roomData> m_AiDatas = new List<roomData> ();
	public static bool m_enableMulitiRecoder = false;
	public static bool m_enableMulitiSpeaker = false;
	public static bool m_showM16Gun = true;
	public static bool m_showM16Tips=true;
    public static string m_hutuiUrl = "";

    public static string[] m_names = new string[]{
        "donald","geoxrge","kenneth","stezven","edward",
        "brian","ronaxlxd","anthony","kexvin","jason",
        "matthew","gary","timothy","jose","larryx",
        "jeffrey","frank","scotxt","eric","stephen",
        "andsrew","raymond","gregory","josdhua","jerry",
        "dennis","walter","patrick","peter","harold",
        "douglas","hfenry","carl","arthur","ryanf",
        "roger","jowse","juanq","jack2","alberst",
        "jonathan","justin3"};
}


/// <summary>
/// A lazy singleton around the Facebook SDK. A share requested before login is stored and replayed
/// once login succeeds.
/// </summary>
public class FaceBookUtils
{
    public delegate void FBInitComplete(bool islogin, bool isinit);
    public FBInitComplete mInitCallBack;
    public delegate void FBLoginComplete(string result);
    public FBLoginComplete mLoginCallBack;

    public delegate void InviteResult(bool success, string result);
    public delegate void ShareResult(bool success,string result);
    public ShareResult mShareCallBack;
    public ShareResult mInviteCallBack;
    
    
    private static FaceBookUtils mInstance = null;

    private bool isInit;
    public bool isLogin;

    private bool initWithLogin;
    public static FaceBookUtils FaceBookInstance
    {
        get
        {
            if (mInstance == null) mInstance = new FaceBookUtils();
            return mInstance;
        }
    }
    public bool IsInit()
    {
        return isInit;
    }

    private st_FbLinkShareData mShareLinkData;
    private st_FbFeedShareData mShareFeedData;
    private st_FbInviteData mInviteData;
    private FaceBookUtils()
    {
        isInit = false;
        isLogin = false;
        mShareFeedData.enable = false;
        mShareLinkData.enable = false;
        mInviteData.enable = false;

        initWithLogin = false;
        // FB.Init must run once per session. When the SDK is already initialised, the app only
        // reports an activation.
        if (Facebook.Unity.FB.IsInitialized)
        {
            Facebook.Unity.FB.ActivateApp();
        }
        else
        {
            Facebook.Unity.FB.Init(this.OnInitComplete, this.OnHideUnity, null);
        }
        
    }

    private void OnInitComplete()
    {
        this.isLogin = Facebook.Unity.FB.IsLoggedIn;
        this.isInit = Facebook.Unity.FB.IsInitialized;
        if(mInitCallBack != null)
        {
            mInitCallBack(this.isLogin, this.isInit);
        }
        // A Login call made before initialisation finished is resumed here.
        if (isInit && initWithLogin)
        {
            initWithLogin = false;
            Login();
        }
        Facebook.Unity.FB.ActivateApp();
    }

    
    private void OnHideUnity(bool isGameShown)
    {
    }
    /// <summary>
    /// If the SDK is not initialised, this only starts Init and returns. Login continues from
    /// OnInitComplete.
    /// </summary>
    public void Login()
    {
        if (!Facebook.Unity.FB.IsInitialized)
        {
            this.initWithLogin = true;
                Facebook.Unity.FB.Init(this.OnInitComplete, this.OnHideUnity, null);
            return;
        }
        List<string> permissions = new List<string>();
        permissions.Add("publish_actions");
        Facebook.Unity.FB.LogInWithPublishPermissions(permissions,FaceBookLogCallBack);
    }

    /// <summary>
    /// The login callback receives null for a failure or empty result, "Cancelled:" plus the raw
    /// result for a cancel, and "Success" plus the raw result otherwise.
    /// </summary>
    private void FaceBookLogCallBack(Facebook.Unity.IResult result)
    {
        this.isLogin = Facebook.Unity.FB.IsLoggedIn;
        if (result == null)
        {
            if(mLoginCallBack != null)
            {
                mLoginCallBack(null);
            }
            return;
        }

        // Some platforms return the empty string instead of null.
        if (!String.IsNullOrEmpty(result.Error))
        {
            if (mLoginCallBack != null)
            {
                mLoginCallBack(null);
            }
        }
        else if (result.Cancelled)
        {
            if (mLoginCallBack != null)
            {
                mLoginCallBack("Cancelled:" +result.RawResult);
            }
        }
        else if (!String.IsNullOrEmpty(result.RawResult))
        {
            if (mLoginCallBack != null)
            {
                mLoginCallBack("Success"+result.RawResult);
            }
        }
        else
        {
            if (mLoginCallBack != null)
            {
                mLoginCallBack(null);
            }
        }
        // Only one pending action is replayed, in the order link, then feed, then invite. All
        // three are then cleared, so any others are dropped.
        if (Facebook.Unity.FB.IsLoggedIn)
        {
            if (mShareLinkData.enable)
            {
                shareLink(mShareLinkData.url, mShareLinkData.title, mShareLinkData.Description, mShareLinkData.imageurl);
            }else if (mShareFeedData.enable)
            {
                shareFeed(mShareFeedData.url, mShareFeedData.title, mShareFeedData.caption, mShareFeedData.Description, mShareFeedData.imageurl);
            }else if (mInviteData.enable)
            {
                InviteFriends( mInviteData.url,  mInviteData.imgurl);
            }
            
            mShareLinkData.enable = false;
            mShareFeedData.enable = false;
            mInviteData.enable = false;
            
            
            androidMethd.onEvent("fbLoginSuccess", "param,1");
        }
    }

    /// <summary>
    /// When the user is not logged in, the share arguments are stored and sent from
    /// FaceBookLogCallBack after login. Both url and imageurl must be valid absolute URIs, or the
    /// Uri constructor throws.
    /// </summary>
    public void shareLink(string url,string title,string Description,string imageurl)
    {
        if (!Facebook.Unity.FB.IsLoggedIn)
        {
            mShareLinkData.url = url;
            mShareLinkData.title = title;
            mShareLinkData.Description = Description;
            mShareLinkData.imageurl = imageurl;
            mShareLinkData.enable = true;
            Login();
        }
        else
        {
            mShareLinkData.enable = false;
            Facebook.Unity.FB.ShareLink(new Uri(url),"Zombie Shoot:Pandemic Survivor",Description, new Uri(imageurl), FaceBookSharCallBack);
        }
    }

    public void shareFeed(string url, string title, string caption, string Description, string imageurl)
    {
        if (!Facebook.Unity.FB.IsLoggedIn)
        {
            mShareFeedData.url = url;
            mShareFeedData.title = title;
            mShareFeedData.caption = caption;
            mShareFeedData.Description = Description;
            mShareFeedData.imageurl = imageurl;
            mShareFeedData.enable = true;
            Login();
        }
        else
        {
            mShareFeedData.enable = false;
            Facebook.Unity.FB.FeedShare(
            string.Empty,
            new Uri(url),
            "Zombie Shoot:Pandemic Survivor",
            caption,
            Description,
            new Uri(imageurl),
            imageurl,
            FaceBookSharCallBack);
        }
    }
    /// <summary>
    /// A share counts as a success only with a non-empty raw result, no error, and no cancel. A
    /// null result reports failure with a null message.
    /// </summary>
    private void FaceBookSharCallBack(Facebook.Unity.IShareResult result)
    {
        // Some platforms return the empty string instead of null.
        if (result != null && !string.IsNullOrEmpty(result.RawResult) && (result.Error == null || result.Error.Length <= 0) && !result.Cancelled)
        {
            if (mShareCallBack!=null)
            {
                mShareCallBack(true,result.RawResult);
            }
        }
        else if (result != null && result.Cancelled)
        {
            if (mShareCallBack != null)
            {
                mShareCallBack(false, "Cancelled");
            }
        }
        else
        {
            if (mShareCallBack != null)
            {
                mShareCallBack(false, result != null ? result.Error : null);
            }
        }
    }

    public	void InviteFriends(string linkurl, string imgurl= null)
	{
    }
    /// <summary>
    /// Parameters are written as "key,value;key,value". A pair without a comma throws
    /// IndexOutOfRangeException, and a repeated key throws from Dictionary.Add.
    /// </summary>
    public void LogEvent(string key,string param)
    {
        Dictionary<string, object> param2 = new Dictionary<string, object>();
        foreach (string hoge2 in param.Split(';'))
        {
            string[] hoge4 = hoge2.Split(',');
            param2.Add(hoge4[0], hoge4[1]);
        }
        Facebook.Unity.FB.LogAppEvent(key, null, param2);
    }

    public void LogPuches(float price)
    {
        Facebook.Unity.FB.LogPurchase(price, "USD", null);
    }
}
