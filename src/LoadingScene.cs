/*
 * Bridges into the game scene: it resets the per-run values in Global, then loads the scene and
 * the map prefab in parallel. The scene loads with activation held back, and Update lets it
 * activate only once the map has been instantiated, set up and kept across the scene change. A
 * random tip and a percentage text are shown meanwhile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using lormeRel;

public class LoadingScene : MonoBehaviour {

	private AsyncOperation async = null;
	public Text mTxt;

	public List<string> mTips = new List<string>();

	public Text mTipText;

	GameObject mMap;
	ResourceRequest req;

	bool mapLoad = false;

	bool misinstanceMap = false;


	void Start () {
		Global.mcurActivedMap = null;
		Global.mTrialUseTime = 240;
		Global.mCollectionNum.Clear ();
		Global.mSaveCivilianNum = 0;
		Global.mHpPecnet = 1;
		Global.mPassedMonsterNum = 0;
		Global.mKeepUseHandGun = true;
		Global.mOpenHideDoor = false;
		Global.mIsInMishi = false;
		Global.misdoingChangeGun = false;
		Global.mVipHpPecent = 1;
		Global.mKillNum = 0;
		Global.mVideoRelifeNum = 0;
		Global.mGetActivityItem = 0;
		Global.mCollectedBoxNum.Clear ();
		Resources.UnloadUnusedAssets ();
		StartCoroutine (loadScene ());
		StartCoroutine (loadMap ());
		BulletPool.getInstance ().clear ();

		// mTips must hold at least one entry; with an empty list index 0 is out of range.
		mTipText.text = mTips[Random.Range(0,mTips.Count)];

		Global.mGamePassTime= 0;
		Global.mCameraState = Camera_state.Camera_state_normal;
		Global.mGameState = Game_State.Game_State_none;
		Global.mEnableMonsterTrigger = true;
		Global.mLockGameCamer = false;
		Global.mUpdateCivilianMsg = true;
		Global.mKeepUseGun = false;
		Global.mIsUseFreeGun = false;
		Global.hasBox = false;
		Global.mKeepUseGunId = -1;
		Global.mMonsterOftLevel = 0;
		Global.faildType = "user quit";
		lormeRel.AudioManager.addClip ("player_throw_grenade");
		lormeRel.AudioManager.addClip ("explode_grenade1");
		lormeRel.AudioManager.addClip ("explode_rocket1");
		Global.mRelifeNum = 0;

		Global.mBuffer2BulletTime = 0;
		Global.mBufferBulletTime = 0;
		Global.mWujinMonsterNum = 0;

		if(Global.mGameMode == GAME_MODE.GAME_MODE_ENDLESS){
			Global.WuJinScore = 0;
			Global.mWujinMonsterNum = 0;
			Global.mLianShaShu = 0;
			Global.mLianShaTiming = 0;
			Global.mLianShaDelta = 5;
			Global.mScoreMole = 0;
			Global.Bounce = 0;
			Global.mAutoContral = false;
		}else{
			// The stored value must read as True or False, since bool.Parse throws on any other
			// text; without the key it defaults to on.
			Global.mAutoContral = bool.Parse(PlayerPrefs.GetString("contral","True"));
		}

		if (lormeRel.PlayerData.OpenedLevel >= 3) {
			AdsScript.showBanner ();
		}
			
	}

	IEnumerator loadScene(){
		
		yield return new WaitForEndOfFrame ();

			async = SceneManager.LoadSceneAsync ("GameScene");
			// With activation off, Unity holds the load at progress 0.9 until allowSceneActivation
			// is set, which Update does.
			async.allowSceneActivation = false;

			yield return async;

	}
	void Update(){

			
		if ((async != null)) {
			mTxt.text = "" + (int)(async.progress*100) + "%";
			// Both gates are needed: the scene at 0.9 and mapLoad, which InstantdMap sets at least
			// two seconds after the map asset is ready.
			if (async.progress >= 0.9f && mapLoad) {
				System.GC.Collect ();
				mTxt.text = "100%";
				async.allowSceneActivation = true;
			}
		}
		// misinstanceMap makes the instantiation run once even though Update sees isDone on every
		// later frame.
		if ((req != null) && req.isDone && (!misinstanceMap)) {
			misinstanceMap = true;

			StartCoroutine(InstantdMap ());
		}
	}
	IEnumerator loadMap(){
		if(Global.mGameMode == GAME_MODE.GAME_MODE_ENDLESS){
			string url = "Prefabs/mapendless";
			req = Resources.LoadAsync<GameObject>(url);
		}else{
			// Other modes take the prefab path from the level data of the current level.
			req = Resources.LoadAsync<GameObject>(Global.mLevelData [PlayerData.mCurFightLevel].mPrefab);
		}

		yield return req;
	}

	IEnumerator InstantdMap(){
		mMap = Instantiate (req.asset) as GameObject;
		// Kept across the switch to GameScene and reachable there through Global.mMapObject; it is
		// left inactive.
		DontDestroyOnLoad (mMap);
		Global.mMapObject = mMap;
		MapScript mscript = mMap.GetComponent<MapScript> ();
		mscript.ReadScnFile ();
		mscript.ReadMapFile ();
		mMap.SetActive (false);

		yield return new WaitForSeconds (2);
		mapLoad = true;

		yield return 0;
	}

}
