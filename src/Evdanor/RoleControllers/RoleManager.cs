/*
 * Drives one networked fighter, either a player or an AI, in a Photon match. Awake and Start give
 * the role its own Spine skin, load its guns and clothes, and work out its HP. Attachment alpha is
 * then switched so that only the equipped cap, vest and gun show. Each frame, joystick input or an
 * AI state machine feeds FireLocalClient, which spawns bullets through PhotonNetwork and keeps the
 * ammo counts. Hits, pickups, gun switches, kills and drops travel as RPCs. HP, animation state,
 * clothes and level reach remote copies through OnPhotonSerializeView.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityStandardAssets.CrossPlatformInput;
using Spine;
using Photon;
using Spine.Unity;


using lormeRel;
namespace Evdanor.RoleControllers
{
	/// <summary>
	/// Player manager.
	/// Handles fire input, animation, damage and AI.
	/// </summary>
	public class RoleManager : Photon.PunBehaviour, IPunObservable
	{

		#region Public Properties


		/// <summary>
		/// Awake sets this for the first owned view when no local instance exists yet. Update sets
		/// it again when an owned non-AI role registers in the roster.
		/// </summary>
		[Tooltip("The local player instance. Use this to know if the local player is represented in the Scene")]
		public static GameObject LocalPlayerInstance;

		/// <summary>
		/// Set together with LocalPlayerInstance, in both Awake and Update.
		/// </summary>
		public static RoleManager s_LocalInstance;

		#endregion

		/// <summary>
		/// 0 means standby and 2 means moving, as SetAnimaState maps them. The value is streamed so
		/// remote copies play the same loop.
		/// </summary>
		int m_animaState;
		private SkeletonAnimation m_spineAnimation;

		/// <summary>
		/// Fetched in Awake. Aiming writes rotations into it, Start scales its speed, and the AI
		/// writes its patrol vector here.
		/// </summary>
		NetRoleMovement			movement;

		/// <summary>
		/// Seconds between shots, computed as 1 / mFireRate of the current gun. For example, a fire
		/// rate of 10 gives 0.1. Every path that changes curUsedGunId recomputes it, except
		/// onGunChanged and the gun-pickup branch that only stores a slot.
		/// </summary>
		float m_shootDelta = 0.1f;
		/// <summary>
		/// Grows by deltaTime in Update. canFire fires only once it reaches m_shootDelta, and each
		/// shot resets it to 0.
		/// </summary>
		float m_shootTiming;
		public GameObject      m_BulletPrefab;

		bool isInMaskLayer = false;
		[Tooltip("血条进度")]public HPProgress    mHpPecent;
		[Tooltip("开枪动画特效")]public Spine.Unity.SkeletonAnimation mFireEft;
		[Tooltip("小地图")]public SpriteRenderer mLittleMap;
		[Tooltip("加血特效")]public Spine.Unity.SkeletonAnimation m_addHpEft;

		/// <summary>
		/// mCurHp is the live health and mAllHp the maximum. resetAllHp rebuilds mAllHp, and both
		/// are streamed to remote copies.
		/// </summary>
		float mCurHp = 100;
		float mAllHp = 100;
		/// <summary>
		/// Guards the one-time registration in GameManager.mRoles and BattleView inside Update.
		/// </summary>
		bool m_insertToPool = false;

		public bool m_isAI = false;
		[HideInInspector]public GameManager.Player_AI_State m_AiState;
		RoleManager mTargetAiEnemy;
		public string m_aiPlayerName;
		/// <summary>
		/// Seconds left in the current patrol leg. When it reaches 0, AILogic picks a new
		/// direction.
		/// </summary>
		float m_AiPatrolMoveTime = 0;
		/// <summary>
		/// Countdown for the red hit tint that setDamageEft starts. Update restores white when it
		/// expires.
		/// </summary>
		float m_ChangeColorTime = 0;
		/// <summary>
		/// Duration of the quick-run buff. When it runs out, Update clears m_isquickRun, which
		/// hides mRunEft.
		/// </summary>
		[HideInInspector]public float m_speedBufTime = 0;

		// 轻机枪的弹道记录
		int m_LMGBulletIdx = 0;
		[HideInInspector]public bool m_isquickRun = false;
		/// <summary>
		/// Key into Global.mWeapons and NetWeaponData for the gun in hand. Start replaces the
		/// initial 4 with m_curScendGunIdx.
		/// </summary>
		byte curUsedGunId = 4;
		[Tooltip("快跑特效")]public GameObject mRunEft;
		[Tooltip("升级特效")]public Spine.Unity.SkeletonAnimation upgredeEft;

		[Tooltip("开枪音效")]public AudioSource mFireSound;
		/// <summary>
		/// Stops FireLocalClient from restarting the muzzle animation until its Complete callback
		/// sets this back to true.
		/// </summary>
		bool mIsFireEftCopmlete = true;

		[Tooltip("受伤的火")]public GameObject mHurtFire;
		/// <summary>
		/// Magazine of the second gun. The handgun magazine is m_curHandGunBullet, whose reserve
		/// counts as unlimited.
		/// </summary>
		int m_curGunBullet;
		[HideInInspector]public byte m_curScendGunIdx = 4;
		[HideInInspector]public byte m_curHandGunIdx = 0;
		int m_curHandGunBullet;
		/// <summary>
		/// Five equipment ids, where -1 leaves a slot empty. Slot 0 decides cap visibility and slot
		/// 1 vest visibility. The array is streamed to remote copies.
		/// </summary>
		[HideInInspector]public int[] m_clothes;
		public byte m_aiPlayerIdx = 9;
		int m_fireIdx = 0;

		bool isInit = false;

		byte mHeadIcon = 0;
		/// <summary>
		/// Reserve ammo for the second gun. addBulletSecondGun moves rounds from here into the
		/// magazine.
		/// </summary>
		int m_bulletNumInCharge = 100;
		Vector3 m_startPos;

		/// <summary>
		/// Starting loadout of a player. setDamage restores these clothes and guns on death.
		/// </summary>
		int[] m_srcClothes = new int[5];
		int m_srcHandgun;
		int m_srcSecondGun;

		/// <summary>
		/// Clip names picked by gun type in Start and onGunChanged. SetAnimaState plays them for
		/// states 0 and 2.
		/// </summary>
		string mStandbyAnima = "standby2";
		string mMoveAnima = "feet_move_slow2";

		int m_roleLevel = 1;
		int m_roleExp;

		/// <summary>
		/// Countdown in seconds to the next sendGameTime broadcast from the owner.
		/// </summary>
		float m_compareTime;
		/// <summary>
		/// Nearest visible target found by searchTargetEmeny. Auto-aim faces it.
		/// </summary>
		GameObject m_ShootTarget;
		bool mEnableFire;
		/// <summary>
		/// Position saved whenever setAIState runs. Chase and runaway measure how far the AI has
		/// moved since that change.
		/// </summary>
		Vector2 m_recordPosistion = Vector2.zero;
		/// <summary>
		/// Seconds since the shoot stick was last touched, counted while firing is off. It starts
		/// large, so enableChangeRotate returns true before any input.
		/// </summary>
		float m_firUneContralTime = 11111;
		/// <summary>
		/// While true, setDamage ignores hits and Update blinks the skeleton by flipping its alpha
		/// every frame.
		/// </summary>
		[HideInInspector]public bool isIngroHurt = false;

		public int AnimaState{get{return m_animaState;}}
		public RoleManager TargetAiEnemy{get{return mTargetAiEnemy;}}


		#region MonoBehaviour CallBacks

		/// <summary>
		/// MonoBehaviour method called on GameObject by Unity during early initialization phase.
		/// </summary>
		void Awake ()
		{
			
			// Requiring a null s_LocalInstance lets only the first owned view claim the statics
			// here.
			if ( photonView.isMine && RoleManager.s_LocalInstance == null ) {


                LocalPlayerInstance = this.gameObject;
                s_LocalInstance = this;
			}

			// #Critical
			// we flag as don't destroy on load so that instance survives level synchronization, thus giving a seamless experience when levels load.
			DontDestroyOnLoad (this.gameObject);
			// Uses the placeholder gun id 4. Start recomputes the interval once the real gun is
			// known.
			m_shootDelta = 1 / NetWeaponData.s_Instance.getWeaponData (curUsedGunId).mFireRate;
			// Fallback clothes for a role that has none assigned. Start overwrites them for owned
			// roles.
			if (m_clothes == null || m_clothes.Length == 0) {
				m_clothes = new int[5] { 3, 0, -1, -1, -1 };
			}
			movement = GetComponent<NetRoleMovement> ();
			#region 优化骨骼格式以节省内存占用
			// Adds a clone of the default skin to the skeleton data and makes it current, so later
			// alpha changes go through this role's own skin object. OnDestroy removes it from the
			// list again.
			m_spineAnimation = GetComponent<SkeletonAnimation> ();
			cloneSpineAttachments ();
			#endregion
			if (photonView.isMine) {
				// Only the owner reads its level and experience from the selected role. Other
				// copies receive them through the stream.
				m_roleLevel = PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].Level;
				m_roleExp = PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].Experience;
			}
			// The first game-time broadcast happens 10 seconds after spawn.
			m_compareTime = 10;

		}

		/// <summary>
		/// 克隆骨骼
		/// </summary>
		void cloneSpineAttachments(){
			Spine.Skin curskin = m_spineAnimation.skeleton.data.DefaultSkin.clone ();
			m_spineAnimation.skeleton.data.Skins.Add (curskin);
			m_spineAnimation.initialSkinName = curskin.Name;
			m_spineAnimation.skeleton.SetSkin (curskin);
		}
		/// <summary>
		/// Forwards the build index of each loaded scene to CalledOnLevelWasLoaded. Start
		/// subscribes this handler and OnDestroy unsubscribes it.
		/// </summary>
		void SceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode loadingMode)
		{
			this.CalledOnLevelWasLoaded(scene.buildIndex);
		}

		void Start ()
		{
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += SceneLoaded;
			// Re-arms the muzzle effect each time its shoot animation finishes.
			mFireEft.state.Complete += spineFireEftComplete;
			string[] aa = {"maplayer"};
			// Layer mask for the line-of-sight raycasts in searchTargetEmeny. A hit on this layer
			// blocks the target.
			targetMask = LayerMask.GetMask(aa);
			// Starting magazines. setDamage restores the same counts on respawn.
			m_curGunBullet = 20;
			m_curHandGunBullet = 10;
			// An owned player takes its guns from PlayerData and its head icon from PlayerPrefs,
			// and colours its minimap marker green.
			if(photonView.isMine && !m_isAI){
				m_curHandGunIdx = (byte)PlayerData.m_curMulityUsedHandgun;
				m_curScendGunIdx = (byte)PlayerData.m_curMulityUsedOtherGunIdx;
				for(int i=0;i<5;++i){
					m_srcClothes[i] = m_clothes[i];
				}
				mHeadIcon= (byte)PlayerPrefs.GetInt("headicon");
				mLittleMap.color =Color.green;
			}
			if(photonView.isMine){
				if(m_isAI){
					// Only the master client rolls AI guns and clothes. Other copies learn the
					// AI's clothes from the stream.
					if(PhotonNetwork.isMasterClient){
						m_curHandGunIdx = (byte)NetWeaponData.s_Instance.getAIHnadGun();
						m_curScendGunIdx = (byte)NetWeaponData.s_Instance.getAIOtherGun();
						for(int i=0;i<5;++i){
							m_clothes [i] = NetEquipData.s_Instance.getAiEquip(i);
							m_srcClothes[i] = m_clothes[i];
						}
					}
				}else{
					// Records the player's loadout so that death can restore it.
					m_srcHandgun = m_curHandGunIdx;
					m_srcSecondGun = m_curScendGunIdx;
					for(int i=0;i<5;++i){
						m_clothes [i] = PlayerData.m_curMulityUsedEquip [i];
						m_srcClothes[i] = m_clothes[i];
					}
				}

			}
			// Every role starts holding its second gun. The gun type picks the clips: handgun uses
			// standby1, LMG uses standby3, and anything else uses standby2.
			curUsedGunId = m_curScendGunIdx;
			structWeapon bb = Global.mWeapons [curUsedGunId];
			if (bb.mGunType == GUN_TYPE.GUN_TYPE_HANDGUN) {
				mStandbyAnima = "standby1";
				mMoveAnima = "feet_move_slow";
			} else if (bb.mGunType == GUN_TYPE.GUN_TYPE_LMG) {
				mStandbyAnima = "standby3";
				mMoveAnima = "feet_move_slow3";
			} else {
				mStandbyAnima = "standby2";
				mMoveAnima = "feet_move_slow2";
			}
			// Computes maximum HP, then fills health. updateClothes below runs resetAllHp again
			// with the same clothes.
			resetAllHp();
			mCurHp = mAllHp;
			updateClothes ();
			changeWeaponShow ();
			if (photonView.isMine && !m_isAI) {
				BattleView.s_instance.updateGuntextture (curUsedGunId);
				// Scales speed once by the getJunjie value: 5 gives +2%, 6 gives +4%, 7 gives +6%,
				// 8 to 14 give +8%, and 15 to 17 give +10%. For example, a speed of 3 at value 15
				// becomes 3.3. Any other value leaves the speed unchanged.
				int mCurJunxian = PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].getJunjie ();
				if (mCurJunxian == 5 ) {
					movement.m_Speed += movement.m_Speed * 0.02f;
				}else if(mCurJunxian == 6){
					movement.m_Speed += movement.m_Speed * 0.04f;
				}else if(mCurJunxian == 7){
					movement.m_Speed += movement.m_Speed * 0.06f;
				}else if(mCurJunxian == 8){
					movement.m_Speed += movement.m_Speed * 0.08f;
				}else if(mCurJunxian == 9){
					movement.m_Speed += movement.m_Speed * 0.08f;
				}else if(mCurJunxian == 10){
					movement.m_Speed += movement.m_Speed * 0.08f;
				}else if(mCurJunxian == 11){
					movement.m_Speed += movement.m_Speed * 0.08f;
				}else if(mCurJunxian == 12){
					movement.m_Speed += movement.m_Speed * 0.08f;
				}else if(mCurJunxian == 13){
					movement.m_Speed += movement.m_Speed * 0.08f;
				}else if(mCurJunxian == 14){
					movement.m_Speed += movement.m_Speed * 0.08f;
				}else if(mCurJunxian == 15){
					movement.m_Speed += movement.m_Speed * 0.10f;
				}else if(mCurJunxian == 16){
					movement.m_Speed += movement.m_Speed * 0.10f;
				}else if(mCurJunxian == 17){
					movement.m_Speed += movement.m_Speed * 0.10f;
				}
			}
			// OnPhotonSerializeView refreshes attachments only after this is set, because the skin
			// and clothes are ready only from here on.
			isInit = true;
			m_startPos = this.transform.position;

			// Final fire interval for the gun actually held.
			m_shootDelta = 1/NetWeaponData.s_Instance.getWeaponData (curUsedGunId).mFireRate;
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		void OnDestroy ()
		{
			#region 优化骨骼格式以节省内存占用 释放骨骼资源
			// Removes whichever skin is current, which is the clone from Awake, from the shared
			// data's skin list.
			Spine.Skin curskin = m_spineAnimation.skeleton.Skin;
			m_spineAnimation.skeleton.data.skins.Remove (curskin);
			#endregion
			UnityEngine.SceneManagement.SceneManager.sceneLoaded -= SceneLoaded;
		}

		/// <summary>
		/// 更新换装
		/// </summary>
		void updateClothes(){
			// Walks every attachment of the current skin. Region attachments under the cap or vest
			// path get alpha 1 or 0 from the check functions, and all other region attachments are
			// forced visible. HP is recomputed at the end because equipment adds HP. mCurHp is
			// left unchanged.
			foreach (KeyValuePair<Skin.AttachmentKeyTuple,Spine.Attachment> myAttachment in m_spineAnimation.skeleton.Skin.Attachments)
			{

				var mRegionAttachment = myAttachment.Value as RegionAttachment;
				if (mRegionAttachment != null)
				{
					bool isShowEquip = true;
					if( mRegionAttachment.Path.Contains(Global.mCapPathHead) ){
						isShowEquip = cheackCapShow(mRegionAttachment.Path);
					}else if(mRegionAttachment.Path.Contains(Global.mVestPathHead) ){
						isShowEquip = cheackVestShow(mRegionAttachment.Path);
					}
					if(isShowEquip){
						mRegionAttachment.A = 1;
					}else{
						mRegionAttachment.A = 0;
					}
				}
			}
			resetAllHp ();
		}

		/// <summary>
		/// 更新武器
		/// </summary>
		void changeWeaponShow(){
			// Only attachments under the gun path are touched, so the clothes set by updateClothes
			// keep their alpha.
			foreach (KeyValuePair<Skin.AttachmentKeyTuple,Spine.Attachment> myAttachment in m_spineAnimation.skeleton.skin.Attachments)
			{
				
				var mRegionAttachment = myAttachment.Value as RegionAttachment;
				if (mRegionAttachment != null  && mRegionAttachment.Path.Contains(Global.mGunPathHead) )
				{
					if(cheackWeaponShow(mRegionAttachment.Path)){
						mRegionAttachment.A = 1;
					}else{
						mRegionAttachment.A = 0;
					}
				}
			}
		}

		/// <summary>
		/// 检测武器是否显示
		/// </summary>
		/// <returns><c>true</c>, if weapon show was cheacked, <c>false</c> otherwise.</returns>
		/// <param name="attachmentPath">Attachment path.</param>
		bool cheackWeaponShow(string attachmentPath){
			// Returns true only if some weapon's texture equals the path and that weapon's id is
			// curUsedGunId. A path that matches no weapon stays hidden.
			bool isShow = false;
			foreach(KeyValuePair<int,structWeapon> item in Global.mWeapons){
				if(attachmentPath == item.Value.mSpineTexture){
					if(curUsedGunId == item.Value.mId){
						isShow = true;
						break;
					}else{
						isShow = false;
					}
				}
			}
			return isShow;
		}

		/// <summary>
		/// 检测帽子是否显示
		/// </summary>
		/// <returns><c>true</c>, if cap show was cheacked, <c>false</c> otherwise.</returns>
		/// <param name="attachmentPath">Attachment path.</param>
		bool cheackCapShow(string attachmentPath){
			// The first equip whose texture equals the path decides: it shows only if its id is in
			// slot 0. isInPackage turns true on the first iteration, so the check after the loop
			// applies only when Global.mEquips is empty. A cap path that matches no equip stays
			// visible.
			bool isShow = true;
			bool isInPackage = false;
			foreach(KeyValuePair<int,structEquip> item in Global.mEquips){
				isInPackage = true;
				if(attachmentPath == item.Value.mSpineTexture){
					if(item.Value.mId == m_clothes[0]){
						isShow = true;
						break;
					}else{
						isShow = false;
						break;
					}
				}
			}
			if(!isInPackage && m_clothes[0] >= 0 ){
				isShow = false;
			}
			return isShow;
		}

		/// <summary>
		/// 检测马甲显示
		/// </summary>
		/// <returns><c>true</c>, if vest show was cheacked, <c>false</c> otherwise.</returns>
		/// <param name="attachmentPath">Attachment path.</param>
		bool cheackVestShow(string attachmentPath){
			// Also matches when an equip texture merely contains the path. The vest shows only if
			// the matching id is in slot 1. A path that matches nothing is hidden, unlike in the
			// cap check.
			bool isShow = true;
			bool isInPackage = false;
			foreach(KeyValuePair<int,structEquip> item in Global.mEquips){
				if(attachmentPath == item.Value.mSpineTexture || item.Value.mSpineTexture.Contains(attachmentPath)){
					isInPackage = true;
					if(item.Value.mId == m_clothes[1]){
						isShow = true;
						break;
					}else{
						isShow = false;
						break;
					}
				}
			}
			if(!isInPackage){
				isShow = false;
			}
			return isShow;
		}

		/// <summary>
		/// Move-stick callbacks that Update hooks up. Touching the stick plays the move loop and
		/// releasing it returns to standby.
		/// </summary>
		void MoveStickActive(){
			SetAnimaState (2);
		}
		void MoveStickDisActive(){
			SetAnimaState (0);
		}
		/// <summary>
		/// The magazine of the held gun type must be non-empty. Firing must be enabled and at least
		/// m_shootDelta seconds must have passed since the last shot.
		/// </summary>
		bool canFire(){
			structWeapon curGun = Global.mWeapons [curUsedGunId];
			if (m_curGunBullet <= 0 && curGun.mGunType != GUN_TYPE.GUN_TYPE_HANDGUN) {
				return false;
			}
			if (m_curHandGunBullet <= 0 && curGun.mGunType == GUN_TYPE.GUN_TYPE_HANDGUN) {
				return false;
			}
			return mEnableFire && m_shootTiming >= m_shootDelta;
		}

		public bool EnableFire{get{return mEnableFire;}}
		// Update is called once per frame
		void Update ()
		{
			// Per-frame work is skipped while no BattleView exists, while the game is ended or
			// paused, and after game time runs out.
			if(BattleView.s_instance == null){
				return;
			}
			if(Global.mGameState == Game_State.Game_State_end){
				return;
			}
			if(Global.mGameState == Game_State.Game_State_Pause){
				return;
			}
			if(BattleView.s_instance.m_GameTime <= 0){
				return;
			}
			// Hit immunity blinks the role by alternating skeleton alpha between 0 and 1 each
			// frame. Otherwise it stays fully opaque.
			if(isIngroHurt){
				if(m_spineAnimation.Skeleton.A == 0){
					m_spineAnimation.Skeleton.A = 1;
				}else{
					m_spineAnimation.Skeleton.A = 0;
				}
			}else{
				m_spineAnimation.Skeleton.A = 1;
			}
			// Registers the role once in the roster and the BattleView player list. An owned role
			// waits until the roster is non-empty, the game is offline, or it is an AI in a
			// one-player game. A remote role registers on its first frame. AI roles use their own
			// name and index instead of the Photon owner.
			if (GameManager.Instance != null && !m_insertToPool) {
				if (this.photonView.isMine) {
					if (GameManager.Instance.mRoles.Count >= 1 || PhotonNetwork.offlineMode ||  (m_isAI &&  Global.m_MulitiPlayerNumToGame == 1 )) {
						GameManager.Instance.mRoles.Add (this);
						m_insertToPool = true;
						if (!m_isAI) {
							RoleManager.LocalPlayerInstance = this.gameObject;
							RoleManager.s_LocalInstance = this;
							BattleView.s_instance.addPlayer (photonView.owner.NickName, photonView.owner.ID,mHeadIcon,m_roleLevel,m_roleExp);
							mHpPecent.setPlayerName (photonView.owner.NickName);
						} else {
							BattleView.s_instance.addPlayer (m_aiPlayerName, m_aiPlayerIdx,0,m_roleLevel,0);
							mHpPecent.setPlayerName (m_aiPlayerName);
						}
					}
				} else {
					GameManager.Instance.mRoles.Add (this);
					m_insertToPool = true;
					if (!m_isAI) {
						BattleView.s_instance.addPlayer (photonView.owner.NickName, photonView.owner.ID,mHeadIcon,m_roleLevel,m_roleExp);
						mHpPecent.setPlayerName (photonView.owner.NickName);
					} else {
						BattleView.s_instance.addPlayer (m_aiPlayerName, m_aiPlayerIdx,0,m_roleLevel,0);
						mHpPecent.setPlayerName (m_aiPlayerName);
					}
				}
			}
			// Ends the red hit tint that setDamageEft started.
			if (m_ChangeColorTime > 0) {
				m_ChangeColorTime -= Time.deltaTime;
				if(m_ChangeColorTime <= 0) {
					m_spineAnimation.skeleton.SetColor(Color.white);
				}
			}
			// Expires the quick-run buff. The run effect below then follows m_isquickRun.
			if (this.m_speedBufTime > 0) {
				this.m_speedBufTime -= Time.deltaTime;
				if (this.m_speedBufTime <= 0) {
					this.m_isquickRun = false;
				}
			}
			if (this.m_isquickRun) {
				if (!mRunEft.activeSelf) {
					mRunEft.SetActive (true);
				}
			} else {
				if (mRunEft.activeSelf) {
					mRunEft.SetActive (false);
				}
			}
			// Advances the fire timer before the AI return, so AI roles also cool down.
			m_shootTiming += Time.deltaTime;
			// AI roles are run only by the master client and never reach the input handling below.
			if (this.m_isAI) {
				if (PhotonNetwork.isMasterClient) {
					AILogic ();
				}
				return;
			}
			if (photonView.isMine) {
				// Every 10 seconds the owner sends its game time to the others, who keep the
				// smaller value.
				m_compareTime -= Time.deltaTime;
				if(m_compareTime <= 0){
					m_compareTime = 10;
					photonView.RPC ("sendGameTime",PhotonTargets.Others,BattleView.s_instance.m_GameTime);
				}
				// In auto mode the role turns each frame toward the nearest visible target while
				// the fire stick is held.
				if (mEnableFire && Global.mAutoContral) {
					m_ShootTarget = searchTargetEmeny ();
					if (m_ShootTarget) {
						LookAt (m_ShootTarget.transform.position);
					}
				}
				if(!mEnableFire){
					m_firUneContralTime += Time.deltaTime;
				}
				if (canFire()) {
					m_shootTiming = 0;
					// Bullets start at the gun bone. Adding 90 to the facing z gives the bullet
					// heading, so a role with z 0 fires at 90°, direction (0,1). From the fourth
					// shot of a burst, an integer spread of -3 to +2 degrees is added.
					// ShootStickActive resets m_fireIdx.
					Vector3 startShootPosition = m_spineAnimation.skeleton.FindBone("gun_pistol_1").GetWorldPosition(transform);
					Vector3 targetPoint = this.transform.rotation.eulerAngles;
					m_fireIdx++;
					if(m_fireIdx > 3){
						targetPoint.z += UnityEngine.Random.Range (0, 6) - 3;
					}

					Vector3 playerRotate = Vector3.zero;
					playerRotate.z = targetPoint.z + 90;
					float y = Mathf.Sin ((targetPoint.z + 90)* Mathf.Deg2Rad);
					float x = Mathf.Cos ((targetPoint.z + 90)* Mathf.Deg2Rad);
					Vector2 shootDir = Vector2.zero;
					shootDir.x = x;
					shootDir.y = y;
					setShootTiming (0);
					float damage = getDamage ();
					float range = getBulletRange ();
					FireLocalClient (startShootPosition, playerRotate, shootDir,damage,range);
				}
			}
			// Subscribes to the stick events only while the stick has no delegate, so the handlers
			// are not stacked every frame.
			if (photonView.isMine && BattleView.s_instance.m_moveStick != null && !BattleView.s_instance.m_moveStick.hasDelegate()) {
				BattleView.s_instance.m_moveStick.onActive += MoveStickActive;
				BattleView.s_instance.m_moveStick.onDisActive += MoveStickDisActive;
			}

			if (photonView.isMine && BattleView.s_instance.m_shootStick != null && !BattleView.s_instance.m_shootStick.hasDelegate()) {
				BattleView.s_instance.m_shootStick.onActive += ShootStickActive;
				BattleView.s_instance.m_shootStick.onMove += ShootStickDrag;
				BattleView.s_instance.m_shootStick.onDisActive += ShootStickDisActive;
			}
		}
		[PunRPC]
		private void sendGameTime(float time){
			if (BattleView.s_instance == null) {
				return;
			}
			if (time < BattleView.s_instance.m_GameTime){
				BattleView.s_instance.m_GameTime = time;
			}
		}
		private void spineFireEftComplete(TrackEntry trackEntry){
			mIsFireEftCopmlete = true;
		}

		#endregion

		#region 左右手射击棒

		/// <summary>
		/// Setting the fire timer to m_shootDelta lets the first shot fire on the next Update
		/// without waiting. In manual mode the stick direction sets the facing at once.
		/// </summary>
		void ShootStickActive(){
			m_firUneContralTime = 0;
			mEnableFire = true;
			m_fireIdx = 0;
			setShootTiming (m_shootDelta);
			if (Global.mAutoContral) {
				m_ShootTarget = searchTargetEmeny ();
				if (m_ShootTarget) {
					LookAt (m_ShootTarget.transform.position);
				}
			} else {
				Vector2 AttackVector = BattleView.s_instance.m_shootStick.m_dir;
				// Vector2.Angle is unsigned, from 0 to 180, so the angle is negated below the x
				// axis. The -90 offset is undone by the +90 in the firing code. For example, a
				// stick at (0,1) gives 90, so z is 0 and the shot goes up.
				float angle = Vector2.Angle(Vector2.right, AttackVector);
 				if (AttackVector.y < 0){ 
					angle = -angle; 
				}
				Vector3 angles = Vector3.zero;
				angles.z = angle - 90;
				movement.Rigidbody.rotation =  angles.z;
				this.transform.rotation = Quaternion.Euler(angles);
				movement.m_curRotate = this.transform.rotation;
			}
		}

		/// <summary>
		/// Same angle math as the stick, aimed at a world point. Unlike the stick handlers, it
		/// leaves the rigidbody rotation alone.
		/// </summary>
		void LookAt(Vector2 p){
			Vector2 dir = p - (Vector2)this.transform.position;
			float angle = Vector2.Angle(Vector2.right, dir);
			if (dir.y < 0){ 
				angle = -angle; 
			}
			Vector3 angles = Vector3.zero;
			angles.z = angle - 90;
			this.gameObject.transform.rotation = Quaternion.Euler(angles);
			movement.m_curRotate = this.transform.rotation;
		}

		void setShootTiming(float t){
			m_shootTiming = t;
		}

		/// <summary>
		/// Any drag keeps the input timer at 0. In auto mode the drag direction is ignored, so
		/// aiming stays with LookAt.
		/// </summary>
		void ShootStickDrag(Vector2 dir){
			m_firUneContralTime = 0;
			if (Global.mAutoContral) {
				return;
			}
			float angle = Vector2.Angle(Vector2.right, dir);
			if (dir.y < 0){ 
				angle = -angle; 
			}
			Vector3 angles = Vector3.zero;
			angles.z = angle - 90;
			movement.Rigidbody.rotation =  angles.z;
			this.transform.rotation = Quaternion.Euler(angles);
			movement.m_curRotate = this.transform.rotation;
		}

		/// <summary>
		/// Stops firing. m_firUneContralTime then counts up in Update toward the 1.5 second limit
		/// in enableChangeRotate.
		/// </summary>
		void ShootStickDisActive(){
			m_firUneContralTime = 0;
			mEnableFire = false;
		}

		#endregion

		#region 换弹夹
		/// <summary>
		/// For the handgun, the magazine is emptied and the display shows an unlimited reserve.
		/// Otherwise the magazine returns to the reserve: 7 in the magazine and 93 in reserve
		/// become 0 and 100. addGunBullet is then asked to refill it.
		/// </summary>
		public void reloadBullet(){
			if (this.curUsedGunId == this.m_curHandGunIdx) {
				this.m_curHandGunBullet = 0;
				BattleView.s_instance.updateBulletNum (0, 10000000);
			} else {
				this.m_bulletNumInCharge += m_curGunBullet;
				this.m_curGunBullet = 0;
				BattleView.s_instance.updateBulletNum (0, m_bulletNumInCharge);
			}
			BattleView.s_instance.addGunBullet (curUsedGunId);
		}
		#endregion

		#region 开枪
		/// <summary>
		/// Bullet count is 1 by default. An LMG cycles 1, 2, 3 per call, and a shotgun fires
		/// mSanDangQiangBulletNum - 2. Multiple bullets fan across count*5 degrees centred on the
		/// aim. For example, 3 bullets span 15 degrees at -7.5, 0 and +7.5.
		/// </summary>
		public void FireLocalClient(Vector3 startPos,Vector3 rotate,Vector2 dir,float damage,float range){
			if(Global.mGameState == Game_State.Game_State_end ){
				return;
			}
			m_shootTiming = 0;
			structWeapon mCurGun = Global.mWeapons [curUsedGunId];
			int mBulletNum = 1;
			if (mCurGun.mGunType == GUN_TYPE.GUN_TYPE_LMG) {
				m_LMGBulletIdx ++ ;
				mBulletNum = m_LMGBulletIdx;
				if (m_LMGBulletIdx >= 3) {
					m_LMGBulletIdx = 0;
				}
			}
			if(mCurGun.mGunType == GUN_TYPE.GUN_TYPE_SANDANG){
				mBulletNum = Global.mSanDangQiangBulletNum -2;
			}
			float bulletStepAngle = mBulletNum * 5;
			for (int i = 0; i < mBulletNum; i++) {
				// Fixed depth so bullets draw at a set z in front of the map.
				startPos.z = -2.1f;
				Vector3 mm = rotate;
				Vector2 mAA = dir;
				if (mBulletNum > 1) {
					mm.z += i * (bulletStepAngle / (mBulletNum - 1)) - (bulletStepAngle / 2);
					float y = Mathf.Sin ((mm.z)* Mathf.Deg2Rad);
					float x = Mathf.Cos ((mm.z)* Mathf.Deg2Rad);
					mAA.x = x;
					mAA.y = y;
				}
				// The spawn is networked through PhotonNetwork. Pellets in a multi-bullet shot get
				// a random speed from 5 to 8, and a single bullet moves at 6.5.
				GameObject bullet = PhotonNetwork.Instantiate(m_BulletPrefab.name,startPos,Quaternion.Euler(mm),0);
				bullet.transform.position = startPos;
				bullet.transform.rotation = Quaternion.Euler (mm);
				NetBullet netBullet = bullet.GetComponent<NetBullet> ();
				float bulletVecX = 6.5f ;
				if (mBulletNum > 1) {
					bulletVecX = UnityEngine.Random.Range (5.0f, 8.0f);
				}
				bullet.GetComponent<Rigidbody2D> ().velocity = mAA * bulletVecX;
				netBullet.transform.rotation = Quaternion.Euler (mm);
				netBullet.mDamage = damage;
				netBullet.maxDis = range;
				// The bullet carries the shooter id, either the AI index or the Photon owner ID.
				// These are the same ids that setDamage passes on to killEvent.
				if (this.m_isAI) {
					netBullet.playerid = this.m_aiPlayerIdx;
				} else {
					netBullet.playerid = photonView.owner.ID;
				}
				netBullet.startShoot ();
			}
			// Flushes the bullet spawns to the network immediately instead of waiting for the next
			// send tick.
			PhotonNetwork.SendOutgoingCommands ();
			if (mIsFireEftCopmlete) {
				mIsFireEftCopmlete = false;
				mFireEft.state.SetAnimation (0, "SMG_shoot", false);
			}
			// The shot sound plays only when the role is inside the fixed camera rectangle, and at
			// lower volume when multiple speakers are enabled.
			if (isInCamera ()) {
				
				if (Global.m_enableMulitiSpeaker) {
					mFireSound.volume = 0.2f;
				} else {
					mFireSound.volume = 1;
				}
				AudioManager.playAudio (mFireSound,mCurGun.mShootSound);
			}
			// Only an owned player tracks ammo in the UI. Magazines are clamped at 0, and an empty
			// one asks BattleView to add bullets. The second gun does so only while reserve
			// remains.
			if (photonView.isMine && !m_isAI) {
				if (this.curUsedGunId == this.m_curHandGunIdx) {
					m_curHandGunBullet --;
					if (m_curHandGunBullet < 0) {
						m_curHandGunBullet = 0;
					}
					BattleView.s_instance.updateBulletNum (m_curHandGunBullet, 10000000);
					if (m_curHandGunBullet <= 0) {
						BattleView.s_instance.addGunBullet (curUsedGunId);
					}
				} else {
					m_curGunBullet --;
					if (m_curGunBullet < 0) {
						m_curGunBullet = 0;
					}
					BattleView.s_instance.updateBulletNum (m_curGunBullet, m_bulletNumInCharge);
					if (m_curGunBullet <= 0 && m_bulletNumInCharge > 0) {
						BattleView.s_instance.addGunBullet (curUsedGunId);
					}
				}
			}
			// An AI's magazine refills to 30 three seconds after it empties. Meanwhile canFire
			// blocks its non-handgun shots.
			if (m_isAI) {
				m_curGunBullet --;
				if (m_curGunBullet <= 0) {
					Invoke ("addAIBullet", 3);
				}
			}
		}
		#endregion

		public void addAIBullet(){
			m_curGunBullet = 30;
		}

		#region MonoBehaviour Callbacks

		/// <summary>
		/// Keeps the main camera on the local player.
		/// </summary>
		void FixedUpdate ()
		{
			// Moves the main camera to the owned player each physics step, keeping z at -10 so the
			// camera stays in front of the scene.
			if (m_isAI) {
				return;
			}
			if (photonView.isMine) {
				Vector3 v = transform.position;
				v.z = -10;
				Camera.main.transform.position = v;
			}
		}

		#endregion

		#region 属性获取
		/// <summary>
		/// Result is weapon damage times a step bonus times (1 + 0.3 × level). The step bonus is
		/// +1% for values 10 to 13, +2% for 14 to 16 and +3% for 17. Level and step are read only
		/// on the owner. For example, damage 20, value 14 and level 2 give 20.4 × 1.6 = 32.64.
		/// </summary>
		public float getDamage(){
			float damage = 0;
			int mRoleJunjieLev = 0;
			damage = NetWeaponData.s_Instance.getWeaponData (this.curUsedGunId).mDamage;
			int mLevel = 0;
			if (photonView.isMine) {
				if (m_isAI) {
					mLevel = BattleView.s_instance.getLevel (this.m_aiPlayerIdx);
				} else {
					mLevel = BattleView.s_instance.getLevel (photonView.owner.ID);
					mRoleJunjieLev = PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].getJunjie ();
				}

			}
			if (mRoleJunjieLev == 10) {
				damage += damage * 0.01f;
			}else if(mRoleJunjieLev == 11){
				damage += damage * 0.01f;
			}else if(mRoleJunjieLev == 12){
				damage += damage * 0.01f;
			}else if(mRoleJunjieLev == 13){
				damage += damage * 0.01f;
			}else if(mRoleJunjieLev == 14){
				damage += damage * 0.02f;
			}else if(mRoleJunjieLev == 15){
				damage += damage * 0.02f;
			}else if(mRoleJunjieLev == 16){
				damage += damage * 0.02f;
			}else if(mRoleJunjieLev == 17){
				damage += damage * 0.03f;
			}
			return damage * (1 + mLevel * 0.3f);
		}

		public float getBulletRange(){
			return NetWeaponData.s_Instance.getWeaponData (this.curUsedGunId).mRange;
		}

		/// <summary>
		/// Adds the weapon's movement modifier to the modifiers of all five equipment slots. Slots
		/// for which getEquipData returns null add nothing.
		/// </summary>
		public float getSpdMole(){
			float moveSpdMole = 0;
			moveSpdMole += NetWeaponData.s_Instance.getWeaponData (this.curUsedGunId).mMoveSpdMole;
			for(int i=0;i<5;++i){
				NetEquipData.EquipDataInNet d = NetEquipData.s_Instance.getEquipData (this.m_clothes [i]);
				if (d != null) {
					moveSpdMole += d.m_MoveSpdMole;
				}
			}
			return moveSpdMole;
		}

		/// <summary>
		/// Maximum HP is base role HP plus equipment HP, then raised by the getJunjie step table,
		/// then scaled by (1 + 0.3 × level). For example, 100 + 20 gives 120, value 8 adds 3% for
		/// 123.6, and level 1 gives 160.68. Remote copies use level 0 but overwrite mAllHp from the
		/// stream.
		/// </summary>
		void resetAllHp(){
			mAllHp = Global.mRoledata[0].HP;
			for(int i=0;i<5;++i){
				NetEquipData.EquipDataInNet d = NetEquipData.s_Instance.getEquipData (this.m_clothes [i]);
				if (d != null) {
					mAllHp += d.m_Hp;
				}
			}
			int mLevel = 0;
			int mJunjie = 0;
			if (photonView.isMine) {
				if (m_isAI) {
					mLevel = BattleView.s_instance.getLevel (this.m_aiPlayerIdx);
				} else {
					mLevel = BattleView.s_instance.getLevel (photonView.owner.ID);
					mJunjie = PlayerData.mListRole [PlayerData.mCurUsedPlayIdx].getJunjie ();
				}

			}
			if (mJunjie == 2) {
				mAllHp += mAllHp * 0.01f;
			}else if(mJunjie == 3){
				mAllHp += mAllHp * 0.015f;
			}else if(mJunjie == 4){
				mAllHp += mAllHp * 0.02f;
			}else if(mJunjie == 5){
				mAllHp += mAllHp * 0.02f;
			}else if(mJunjie == 6){
				mAllHp += mAllHp * 0.02f;
			}else if(mJunjie == 7){
				mAllHp += mAllHp * 0.025f;  
			}else if(mJunjie == 8){
				mAllHp += mAllHp * 0.03f;  
			}else if(mJunjie == 9){
				mAllHp += mAllHp * 0.035f;
			}else if(mJunjie == 10){
				mAllHp += mAllHp * 0.035f;
			}else if(mJunjie == 11){
				mAllHp += mAllHp * 0.04f;
			}else if(mJunjie == 12){
				mAllHp += mAllHp * 0.05f;
			}else if(mJunjie == 13){
				mAllHp += mAllHp * 0.05f;
			}else if(mJunjie == 14){
				mAllHp += mAllHp * 0.05f;
			}else if(mJunjie == 15){
				mAllHp += mAllHp * 0.05f;
			}else if(mJunjie == 16){
				mAllHp += mAllHp * 0.07f;
			}else if(mJunjie == 17){
				mAllHp += mAllHp * 0.07f;
			}

			mAllHp = mAllHp * (1 + mLevel * 0.3f);
		}

		/// <summary>
		/// Summed defense of the five equipped items, used by setDamage.
		/// </summary>
		float getDefense(){
			float def = 0;
			for(int i=0;i<5;++i){
				NetEquipData.EquipDataInNet d = NetEquipData.s_Instance.getEquipData (this.m_clothes [i]);
				if (d != null) {
					def += d.m_Defense;
				}
			}
			return def;
		}
		#endregion

		#region 受到伤害
		/// <summary>
		/// Damage is cut by sqrt(defense)/100. For example, defense 25 removes 5%, so 40 damage
		/// becomes 38. Immune roles take nothing.
		/// </summary>
		public void setDamage(float damage,int playerIdx = -1){
			if (isIngroHurt) {
				return;
			}
			float def = getDefense ();
			damage = damage * (1 - Mathf.Sqrt (def) / 100);
			mCurHp -= damage;
			// On death, the master is asked to drop one gun, chosen by coin flip between the
			// handgun and the second gun, and one item from slots 0 to 3. Two distinct random
			// slots are picked, and the second is used only when the first is empty.
			if (mCurHp <= 0) {
				//死亡 
				Vector3 dropPos = this.transform.position;
				Vector2 dir = Vector2.zero;
				if(UnityEngine.Random.Range(0,2) == 1){
					dir.x = UnityEngine.Random.Range (0, 1000) - 500;
					dir.y = UnityEngine.Random.Range (0, 1000) - 500;
					photonView.RPC ("DropItem", PhotonTargets.MasterClient, this.transform.position, dir.normalized, (byte)PROP_ITEM.PROP_ITEM_GUN, this.m_curHandGunIdx);
				}else{
					dir.x = UnityEngine.Random.Range (0, 1000) - 500;
					dir.y = UnityEngine.Random.Range (0, 1000) - 500;
					photonView.RPC ("DropItem", PhotonTargets.MasterClient, this.transform.position, dir.normalized, (byte)PROP_ITEM.PROP_ITEM_GUN, this.m_curScendGunIdx);
				}
				int mpos = UnityEngine.Random.Range (0, 4);
				int cc = UnityEngine.Random.Range (0, 4);
				while (cc == mpos) {
					cc = UnityEngine.Random.Range (0, 4);
				}
				if (this.m_clothes [mpos] >= 0) {
					dir.x = UnityEngine.Random.Range (0, 1000) - 500;
					dir.y = UnityEngine.Random.Range (0, 1000) - 500;
					photonView.RPC ("DropItem", PhotonTargets.MasterClient, this.transform.position, dir.normalized, (byte)PROP_ITEM.PROP_ITEM_EQUIP, (byte)this.m_clothes [mpos]);
				}else if (this.m_clothes [cc] >= 0) {
					dir.x = UnityEngine.Random.Range (0, 1000) - 500;
					dir.y = UnityEngine.Random.Range (0, 1000) - 500;
					photonView.RPC ("DropItem", PhotonTargets.MasterClient, this.transform.position, dir.normalized, (byte)PROP_ITEM.PROP_ITEM_EQUIP, (byte)this.m_clothes [cc]);
				}
				dropPos.x = 0;dropPos.y = 0;
				// Respawns at one of seven spawn points, indices 0 to 6.
				this.transform.position = GameManager.Instance.mPlayersPostion [UnityEngine.Random.Range (0, 7)].position;
				if (m_isAI) {
					// Every client hears of the kill, with the killer id and this role's id. A
					// player also gets the relife screen and hit immunity.
					photonView.RPC ("killEvent", PhotonTargets.All, playerIdx, (int)this.m_aiPlayerIdx);
				} else {
					photonView.RPC ("killEvent", PhotonTargets.All, playerIdx, photonView.owner.ID);
					BattleView.s_instance.showRelife ();
					isIngroHurt = true;
				} 
				// A player gets their original loadout back. Every role then holds the second gun
				// again with fresh ammo and full HP, where mAllHp was recomputed by updateClothes.
				if (!m_isAI) {
					for (int i = 0; i < 5; ++i) {
						m_clothes [i] = m_srcClothes [i];
					}
					this.m_curHandGunIdx = (byte)this.m_srcHandgun;
					this.m_curScendGunIdx = (byte)this.m_srcSecondGun;
				}
				this.curUsedGunId = this.m_curScendGunIdx;
				updateClothes ();
				changeWeaponShow ();
				m_curGunBullet = 20;
				m_curHandGunBullet = 10;
				m_bulletNumInCharge = 100;
				mCurHp = mAllHp;
				if (!m_isAI) {
					BattleView.s_instance.updateGuntextture (curUsedGunId);
					BattleView.s_instance.updateBulletNum (this.m_curGunBullet,this.m_bulletNumInCharge);
					// Tells all copies about the restored gun so their animation sets match.
					photonView.RPC ("onGunChanged", PhotonTargets.All, curUsedGunId);
					NetWeaponData.GunDataInNet mdd = NetWeaponData.s_Instance.getWeaponData (this.curUsedGunId);
					m_shootDelta = 1 / mdd.mFireRate;
				}
				if (Global.m_enableMulitiSpeaker) {
					mFireSound.volume = 0.5f;
				} else {
					mFireSound.volume = 1;
				}
				AudioManager.playAudio (mFireSound, "player_die");
			}
			// Refreshes the HP bar after every hit, including the respawn refill.
			updateHp ();
		}

		[PunRPC]
		public void onGunChanged(byte curusedGun){
			// Switches the gun and picks the clip set by gun type. SetAnimaState is called with
			// the check off so the new clip replaces the running one even when the state is
			// unchanged.
			curUsedGunId = curusedGun;
			structWeapon bb = Global.mWeapons [curUsedGunId];

			if (bb.mGunType == GUN_TYPE.GUN_TYPE_HANDGUN) {
				mStandbyAnima = "standby1";
				mMoveAnima = "feet_move_slow";
			} else if (bb.mGunType == GUN_TYPE.GUN_TYPE_LMG) {
				mStandbyAnima = "standby3";
				mMoveAnima = "feet_move_slow3";
			} else {
				mStandbyAnima = "standby2";
				mMoveAnima = "feet_move_slow2";
			}
			SetAnimaState (m_animaState,false);
		}

		[PunRPC]
		public void setDamageRpc(float damage,int playerIdx){
			// Only the owner applies damage, and its HP then reaches the others through the
			// stream. Every copy shows the red flash.
			if (photonView.isMine) {
				this.setDamage (damage,playerIdx);
			}
			setDamageEft ();
		}

		public void setDamageEft(){
			m_ChangeColorTime = 0.1f;
			m_spineAnimation.skeleton.SetColor (Color.red);
		}
		[PunRPC]
		public void killEvent(int killer,int killed){
			// The killer's level is read before BattleView.KillEvent so the previous level is
			// known. The owner of the killed role then finds the killer in the roster and sends it
			// updateLevel, stopping at the first role whose AI index or owner ID equals the killer
			// id.
			int levToused = BattleView.s_instance.getLevel (killer);
			BattleView.s_instance.KillEvent (killer, killed);
			int mLevel = 0;
			if (m_isAI)
				mLevel = BattleView.s_instance.getLevel (this.m_aiPlayerIdx);
			else
				mLevel = BattleView.s_instance.getLevel (photonView.owner.ID);
			mHpPecent.setPlayerLevel (mLevel);
			if (photonView.isMine) {

				int count = GameManager.Instance.mRoles.Count;
				for (int i = 0; i < count; i++) {
					RoleManager userplayer = GameManager.Instance.mRoles [i];
					if ((userplayer.m_isAI && userplayer.m_aiPlayerIdx == killer) || (userplayer.photonView.owner != null && userplayer.photonView.owner.ID == killer)) {
						userplayer.photonView.RPC ("updateLevel", PhotonTargets.All,levToused);
						return;
					}
				}
			}
		}

		[PunRPC]
		void updateLevel(int levelbf){
			// A level above the value passed in means the kill raised it. Only the owning player
			// then plays the upgrade effect and sound. Each call adds another Complete handler
			// that hides the effect.
			int mLevel = 0;
			if (m_isAI)
				mLevel = BattleView.s_instance.getLevel (this.m_aiPlayerIdx);
			else
				mLevel = BattleView.s_instance.getLevel (photonView.owner.ID);
			mHpPecent.setPlayerLevel (mLevel);
			if (mLevel > levelbf) {
				//升级啦;
				if (photonView.isMine && !m_isAI) {
					upgredeEft.gameObject.SetActive (true);
					upgredeEft.AnimationState.SetAnimation (0, "animation", false);
					upgredeEft.AnimationState.Complete += delegate(TrackEntry trackEntry) {
						upgredeEft.gameObject.SetActive (false);
					};
					AudioManager.playAudio (mFireSound, "levelup_PVP");
				}
			}
		}
		#endregion

		#region 扔手雷
		[PunRPC]
		public void throwBomb(Vector2 dir){
			// Each receiving client creates the grenade locally from Resources, pushes it along
			// the normalized direction with force 500 and spin 15, and tags it with the owner ID
			// via BroadcastMessage.
			GameObject bullet = (GameObject)GameObject.Instantiate (Resources.Load<GameObject> ("Prefabs/net_bomb1"));
			Vector3 startPos = this.transform.position;
			startPos.z = -0.4f;
			bullet.transform.position = startPos;
			Rigidbody2D rig = bullet.GetComponent<Rigidbody2D>();
			rig.AddForce(dir.normalized * 500);
			rig.AddTorque(15);
			bullet.BroadcastMessage ("setPlayerId", photonView.owner.ID);
			Camera.main.SendMessage ("playeSound", "player_throw_grenade");
		}
		#endregion

		#region 包子
		/// <summary>
		/// Heals 40% of maximum, capped at the maximum. For example, 100 of 150 would reach 160 and
		/// is capped to 150. Returns false and does nothing when already full.
		/// </summary>
		public bool useHpNum(){
			if (mCurHp >= mAllHp) {
				return false;
			}
			mCurHp += mAllHp * 0.4f;
			if (mCurHp > mAllHp) {
				mCurHp = mAllHp;
			}
			updateHp ();
			m_addHpEft.gameObject.SetActive(true);
			m_addHpEft.AnimationState.SetAnimation(0,"effect",false);
			return true;
		}
		#endregion

		#region 吃到道具物品
		[PunRPC]
		public void ColletItem(byte itemtype,byte idx){
			//吃包子
			if (itemtype == (byte)PROP_ITEM.PROP_ITEM_HP) {
				useHpNum ();
			} else if (itemtype == (byte)PROP_ITEM.PROP_ITEM_GUN) {//吃枪
				if (m_isAI) {
					return;
				}
				structWeapon bb = Global.mWeapons [idx];
				structWeapon aa = Global.mWeapons [curUsedGunId];
				// A handgun replaces the handgun slot and becomes active only if a handgun is
				// held. Any other gun replaces the second slot with a fresh magazine and 100
				// reserve, and becomes active only if a non-handgun is held.
				if (bb.mGunType == GUN_TYPE.GUN_TYPE_HANDGUN) {
					if (aa.mGunType == GUN_TYPE.GUN_TYPE_HANDGUN) {
						curUsedGunId = idx;
						this.m_curHandGunIdx = idx;
						NetWeaponData.GunDataInNet mdd = NetWeaponData.s_Instance.getWeaponData (this.curUsedGunId);
						m_shootDelta = 1 / mdd.mFireRate;
						changeWeaponShow ();
					} else {
						this.m_curHandGunIdx = idx;
					}
				} else {
					if (aa.mGunType != GUN_TYPE.GUN_TYPE_HANDGUN) {
						curUsedGunId = idx;
						this.m_curScendGunIdx = idx;
						m_curGunBullet = bb.BulletNUm;
						m_bulletNumInCharge = 100;
						NetWeaponData.GunDataInNet mdd = NetWeaponData.s_Instance.getWeaponData (this.curUsedGunId);
						m_shootDelta = 1 / mdd.mFireRate;
						changeWeaponShow ();
						if (photonView.isMine) {
							BattleView.s_instance.updateBulletNum (m_curGunBullet, m_bulletNumInCharge);
						}
					} else {
						this.m_curScendGunIdx = idx;
						m_curGunBullet = bb.BulletNUm;
						m_bulletNumInCharge = 100;
					}
				}
				if (photonView.isMine) {
					BattleView.s_instance.updateGuntextture (curUsedGunId);
					photonView.RPC ("onGunChanged", PhotonTargets.All, curUsedGunId);
				}
			} else if (itemtype == (byte)PROP_ITEM.PROP_ITEM_EQUIP) {
				if (m_isAI) {
					return;
				}
				structEquip bb = Global.mEquips [idx];
				// The slot is chosen by equip type. A new item replaces the current one when the
				// slot has no data or the new item's Junjie value is higher. Only cap and cloth
				// types redraw the skin, and that redraw also recomputes maximum HP.
				NetEquipData.EquipDataInNet ee = NetEquipData.s_Instance.getEquipData (this.m_clothes [(int)bb.mEquipTpe]);
				if (ee == null || NetEquipData.s_Instance.getEquipData(idx).Junjie > ee.Junjie) {
					this.m_clothes [(int)bb.mEquipTpe] = idx;
					if (bb.mEquipTpe == EQUIP_TYPE.EQUIP_TYPE_TOUKUI || bb.mEquipTpe == EQUIP_TYPE.EQUIP_TYPE_CLOTH) {
						updateClothes ();
						changeWeaponShow ();
					}
				}
			} else if (itemtype == (byte)PROP_ITEM.PROP_ITEM_BULLET) {//收集子弹
				// Reserve grows by 100. If the second gun is held, the UI is refreshed. If the
				// handgun is held and the second magazine is empty, one magazine of mBulletNum
				// moves from the reserve.
				m_bulletNumInCharge += 100;
				if (this.m_curScendGunIdx == this.curUsedGunId && photonView.isMine) {
					BattleView.s_instance.updateBulletNum (m_curGunBullet, m_bulletNumInCharge);
					if (m_curGunBullet <= 0) {
						BattleView.s_instance.addGunBullet (curUsedGunId);
					}
				}
				if (this.m_curScendGunIdx != this.curUsedGunId && photonView.isMine && m_curGunBullet <= 0) {
					m_curGunBullet = NetWeaponData.s_Instance.getWeaponData (m_curScendGunIdx).mBulletNum;
					m_bulletNumInCharge -= m_curGunBullet;
				}
			} else if (itemtype == (byte)PROP_ITEM.PROP_ITEM_BOMB1) {
				if (photonView.isMine) {
					Global.mColletcBombInMulity ++;
					BattleView.s_instance.updateBombNum ();
				}
			}
			// The owning player sees a pickup effect: none for HP, "animation2" for bombs and
			// "animation" for everything else.
			if (photonView.isMine && !m_isAI) {
				if (itemtype == (byte)PROP_ITEM.PROP_ITEM_HP) {
					return;
				} else if (itemtype == (byte)PROP_ITEM.PROP_ITEM_BOMB1) {
					BattleView.s_instance.showGetEft ("animation2");
				} else {
					BattleView.s_instance.showGetEft ("animation");
				}
			}
		}
		#endregion

		#region 切換武器
		[PunRPC]
		public void changeGun(){
			// Toggles between the handgun and the second gun, then shows the matching ammo,
			// recomputes the fire interval, redraws the gun and broadcasts onGunChanged.
			if (this.curUsedGunId == this.m_curHandGunIdx) {
				this.curUsedGunId = this.m_curScendGunIdx;
			} else {
				this.curUsedGunId = this.m_curHandGunIdx;
			}
			if (photonView.isMine) {
				if (this.curUsedGunId == this.m_curHandGunIdx) {
					BattleView.s_instance.updateBulletNum (this.m_curHandGunBullet, 10000000);
				} else {
					BattleView.s_instance.updateBulletNum (m_curGunBullet, m_bulletNumInCharge);
				}
				BattleView.s_instance.updateGuntextture (curUsedGunId);
			}
			NetWeaponData.GunDataInNet mdd = NetWeaponData.s_Instance.getWeaponData (this.curUsedGunId);

			m_shootDelta = 1 / mdd.mFireRate;
			changeWeaponShow ();
			photonView.RPC ("onGunChanged", PhotonTargets.All, curUsedGunId);
		}
		#endregion

		#region 添加当前使用的手枪的子弹
		/// <summary>
		/// Adds one full magazine of the current handgun. The reserve is shown as 10000000 because
		/// the handgun never runs dry.
		/// </summary>
		public void addBulletHandGun(){
			NetWeaponData.GunDataInNet mdd = NetWeaponData.s_Instance.getWeaponData (m_curHandGunIdx);
			m_curHandGunBullet += mdd.mBulletNum;
			BattleView.s_instance.updateBulletNum (m_curHandGunBullet, 10000000);
		}
		#endregion

		#region
		/// <summary>
		/// Moves up to one magazine from reserve into the second gun. For example, a size of 30
		/// with 12 left in reserve gives +12 and a reserve of 0.
		/// </summary>
		public void addBulletSecondGun(){
			NetWeaponData.GunDataInNet mdd = NetWeaponData.s_Instance.getWeaponData (m_curScendGunIdx);
			if (m_bulletNumInCharge < mdd.mBulletNum) {
				m_curGunBullet += m_bulletNumInCharge;
				m_bulletNumInCharge = 0;
			} else {
				m_curGunBullet += mdd.mBulletNum;
				m_bulletNumInCharge -= mdd.mBulletNum;
			}
			BattleView.s_instance.updateBulletNum (m_curGunBullet, m_bulletNumInCharge);
		}
		#endregion

		#region 掉落
		[PunRPC]
		public void DropItem(Vector3 pos,Vector2 forceDir,byte itemtype,byte idx){
			// Only the master spawns drops, as scene objects, so they outlive the player who died.
			// Money is worth 200, and gun and equipment drops receive their id by RPC on all
			// clients.
			if (!PhotonNetwork.isMasterClient) {
				return;
			}
			PROP_ITEM mItemType = (PROP_ITEM)itemtype;
			GameObject go = null;
			NetDropItem netDrop = null;
			if (mItemType == PROP_ITEM.PROP_ITEM_BOMB1) {
				//调用网络生成
				go = PhotonNetwork.InstantiateSceneObject ("net_prop_box2", pos, Quaternion.identity, 0, null);
				netDrop = go.GetComponent<NetDropItem> ();
				netDrop.mPropType = PROP_ITEM.PROP_ITEM_BOMB1;
			} else if (mItemType == PROP_ITEM.PROP_ITEM_BULLET) {
				go = PhotonNetwork.InstantiateSceneObject ("net_prop_box2", pos, Quaternion.identity, 0, null);
				netDrop = go.GetComponent<NetDropItem> ();
				netDrop.mPropType = PROP_ITEM.PROP_ITEM_BULLET;
			} else if (mItemType == PROP_ITEM.PROP_ITEM_HP) {
				go = PhotonNetwork.InstantiateSceneObject ("net_prop_bloodbox", pos, Quaternion.identity, 0, null);
				netDrop = go.GetComponent<NetDropItem> ();
				netDrop.mPropType = PROP_ITEM.PROP_ITEM_HP;
			} else if (mItemType == PROP_ITEM.PROP_ITEM_MONEY) {
				go = PhotonNetwork.InstantiateSceneObject ("net_prop_money", pos, Quaternion.identity, 0, null);
				netDrop = go.GetComponent<NetDropItem> ();
				netDrop.mPropType = PROP_ITEM.PROP_ITEM_MONEY;
				netDrop.mNum = 200;
			} else if (mItemType == PROP_ITEM.PROP_ITEM_GUN) {
				go = PhotonNetwork.InstantiateSceneObject ("net_prop_gun", pos, Quaternion.identity, 0, null);
				netDrop = go.GetComponent<NetDropItem> ();
				netDrop.photonView.RPC ("setEquipAndWeaponIdx", PhotonTargets.All, idx);
			} else if (mItemType == PROP_ITEM.PROP_ITEM_EQUIP) {
				go = PhotonNetwork.InstantiateSceneObject ("net_prop_equip", pos, Quaternion.identity, 0, null);
				netDrop = go.GetComponent<NetDropItem> ();
				netDrop.photonView.RPC ("setEquipAndWeaponIdx", PhotonTargets.All, idx);
			}
			// The drop is thrown along the given direction with force 300. mWaiteTime is set to
			// 0.5.
			go.GetComponent<Rigidbody2D>().AddForce(forceDir * 300);
			netDrop.mWaiteTime = 0.5f;
			netDrop.transform.position = pos;
		}
		#endregion

		#region Animation
		public void SetAnimaState(int state,bool cheacksate = true)
		{
			// State 0 loops standby and state 2 loops move. Other values are stored without
			// changing the clip. cheacksate false forces a replay even when the state is
			// unchanged.
			if (state == m_animaState && cheacksate ) {
				return;
			}
			m_animaState = state;
			if (state == 0) {
				m_spineAnimation.state.SetAnimation(0,mStandbyAnima,true);
			} else if (state == 2) {
				m_spineAnimation.state.SetAnimation(0,mMoveAnima,true);
			}
		}
		#endregion

		public bool InMask{ get{ return isInMaskLayer;} set{ isInMaskLayer = value; } }

		#region IPunObservable implementation
		void IPunObservable.OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
		{
			// Reads must mirror writes in order and count. The AI name is written only for AI
			// roles, so the reader decides from the m_isAI value it has just read, which must
			// therefore come first.
			if (stream.isWriting)
			{
				stream.SendNext (m_isAI);
				stream.SendNext (mCurHp);
				stream.SendNext (mAllHp);
				stream.SendNext(m_animaState);
				stream.SendNext(isInMaskLayer);
				stream.SendNext(m_aiPlayerIdx);
				stream.SendNext(m_isquickRun);
				stream.SendNext(m_clothes);
				if (m_isAI) {
					stream.SendNext(m_aiPlayerName);
				}
				stream.SendNext(mHeadIcon);
				stream.SendNext(isIngroHurt);
				stream.SendNext(m_roleLevel);
				stream.SendNext(m_roleExp);
			}
			else
			{
				m_isAI = (bool)stream.ReceiveNext ();
				float mCurHpbf = (float)stream.ReceiveNext ();
				mAllHp = (float)stream.ReceiveNext ();
				// The HP bar is redrawn only when the received health differs.
				if (mCurHpbf != mCurHp) {
					mCurHp = mCurHpbf;
					updateHp ();
				}
				int animaStatebf = (int)stream.ReceiveNext ();
				if (animaStatebf != m_animaState) {
					SetAnimaState (animaStatebf);
				}
				bool isInMaskLayerbf = (bool)stream.ReceiveNext ();
				InMask = isInMaskLayerbf;
				m_aiPlayerIdx = (byte)stream.ReceiveNext ();
				m_isquickRun = (bool)stream.ReceiveNext ();
				int[] equipment = (int[])stream.ReceiveNext ();
				bool isEquipChange = false;
				// Copies at most one differing equipment slot per message before breaking out, so
				// several changed slots catch up over successive messages.
				if (m_clothes == null || m_clothes.Length < 5) {
					m_clothes = new int[5] { -1, -1, -1, -1, -1 };
					isEquipChange = true;
				}
				for (int i = 0; i < 5; ++i) {
					if (m_clothes [i] != equipment [i]) {
						m_clothes [i] = equipment [i];
						isEquipChange = true;
						break;
					}
				}
				// Redraws attachments only after Start has built the skin state.
				if (isEquipChange && isInit) {
					updateClothes ();
					changeWeaponShow ();
				}

				if (m_isAI) {
					m_aiPlayerName = (string)stream.ReceiveNext ();
				}
				mHeadIcon = (byte)stream.ReceiveNext ();
				isIngroHurt = (bool)stream.ReceiveNext ();
				int roleLevelbf = (int)stream.ReceiveNext ();
				int roleExpbf = (int)stream.ReceiveNext ();
				// Level and experience are applied, and passed to BattleView, only when the level
				// itself changed.
				if (roleLevelbf != m_roleLevel && BattleView.s_instance != null) {
					m_roleLevel = roleLevelbf;
					m_roleExp = roleExpbf;
					if (m_isAI) {
						BattleView.s_instance.resetLevelandExp (m_roleLevel, m_roleExp, m_aiPlayerIdx);
					} else {
						BattleView.s_instance.resetLevelandExp (m_roleLevel, m_roleExp, photonView.owner.ID);
					}
				}
			}

		}
		#endregion
	

	#region MonoBehaviour CallBacks

		/// <summary>
		/// Sends the current health as a fraction of maximum to the HP bar. For example, 75 of 150
		/// gives 0.5.
		/// </summary>
		void updateHp(){
			mHpPecent.UpdateBlood (mCurHp/mAllHp); 
		}

		void CalledOnLevelWasLoaded(int level)
		{
			// When scene build index 2 loads, the owning player's gun icon is refreshed.
			if (level == 2 && photonView.isMine && !m_isAI) {
				BattleView.s_instance.updateGuntextture (curUsedGunId);
			}
		}
		#endregion

		#region AI

		/// <summary>
		/// Stores the state, records the current position and plays the move loop. Patrol picks a 3
		/// to 5 second leg at an integer angle from 5 to 359 and sets the velocity along it. For
		/// example, angle 90 at speed 2 gives (0,2).
		/// </summary>
		void setAIState(GameManager.Player_AI_State state){
			m_AiState = state;
			m_recordPosistion = this.transform.position;
			SetAnimaState (2);
			if (state == GameManager.Player_AI_State.Player_AI_State_patrol) {
				m_AiPatrolMoveTime = UnityEngine.Random.Range (3,6);
				movement.m_patrolStartPos = this.transform.position;
				movement.m_aiMoveAngle = UnityEngine.Random.Range (5,360);
				float x = Mathf.Cos ((movement.m_aiMoveAngle)* Mathf.Deg2Rad);
				float y = Mathf.Sin ((movement.m_aiMoveAngle)* Mathf.Deg2Rad);
				movement.m_AIStateSpeed.x = movement.m_Speed * x;
				movement.m_AIStateSpeed.y = movement.m_Speed * y;
			}
		}

		#endregion

		#region 地图碰撞
		/// <summary>
		/// One-second cooldown between reactions to map collisions. Only AILogic counts it down.
		/// </summary>
		float m_CollisionMapTime = 0;
		/// <summary>
		/// An AI that touches a map collider starts a new patrol leg, unless the cooldown is still
		/// running.
		/// </summary>
		private void OnCollisionEnter2D(Collision2D other){
			if (m_isAI) {
				if (other.gameObject.CompareTag ("map") ) {
					if (m_CollisionMapTime <= 0) {
						m_CollisionMapTime = 1;
						setAIState (GameManager.Player_AI_State.Player_AI_State_patrol);
					}
				}
			}
		}
		/// <summary>
		/// While a role stays against the map, a patrolling AI reverses its velocity, and a chasing
		/// or fleeing one drops back to patrol.
		/// </summary>
		private void OnCollisionStay2D(Collision2D other){
			if (other.gameObject.CompareTag ("map") ) {
				if (m_CollisionMapTime <= 0) {
					m_CollisionMapTime = 1;
					if (m_AiState == GameManager.Player_AI_State.Player_AI_State_patrol) {
						movement.m_AIStateSpeed = Vector2.zero - movement.m_AIStateSpeed;
					} else if (m_AiState == GameManager.Player_AI_State.Player_AI_State_chase || m_AiState == GameManager.Player_AI_State.Player_AI_State_runaway) {
						setAIState (GameManager.Player_AI_State.Player_AI_State_patrol);
					}
				}	
			}
		}
		#endregion
		#region AI 逻辑

		/// <summary>
		/// Treats a fixed 11.6 by 7.4 rectangle centred on the main camera as the visible area.
		/// </summary>
		bool isInCamera(){
			Vector2 cameraMinPoint = (Vector2)Camera.main.transform.position;// Camera 的最小位置
			cameraMinPoint.x -=  5.8f;
			cameraMinPoint.y -= 3.7f;
			Rect cameraWIn = new Rect ();
			cameraWIn.size =new Vector2( 11.6f,7.4f);
			cameraWIn.position = cameraMinPoint;
			Vector2 sg = (Vector2)this.transform.position;
			return cameraWIn.Contains (sg);
		}

		int targetMask;
		/// <summary>
		/// Picks the nearest other role within 6 units, skipping any role whose ray is blocked by
		/// targetMask. Only non-AI roles fall back to the nearest attackable monster under the same
		/// rules. AI callers therefore only ever get roles.
		/// </summary>
		GameObject searchTargetEmeny(){
			Vector2 curPositor = (Vector2)this.transform.position;
			float minDis = 11111111;
			RoleManager targetPlayer = null;
			for (int i = 0; i < GameManager.Instance.mRoles.Count; i++) {
				RoleManager player = GameManager.Instance.mRoles [i];
				if (player == this || player == null) {
					continue;
				}
				Vector2 posPlayer = player.transform.position;
				float id = Vector2.Distance (curPositor,posPlayer);
				if (id <=  6) {
					if (id < minDis) {
						RaycastHit2D hitInfo = Physics2D.Raycast (curPositor,posPlayer - curPositor,id,targetMask);
						if (hitInfo.collider == null) {
							minDis = id;
							targetPlayer = player;
						}
					}
				}
			}
			if (targetPlayer == null && !m_isAI) {
				NetMonsterAi targetEnemy = null;
				minDis = 11111111;
				for (int i = 0; i < GameManager.Instance.mMonsters.Count; i++) {
					NetMonsterAi ai = GameManager.Instance.mMonsters [i];
					if (ai == null) {
						continue;
					}
					if (!ai.atttackable ()) {
						continue;
					}
					Vector2 monsterPostion = ai.transform.position;
					float id = Vector2.Distance (curPositor,monsterPostion);
					if (id <= 6) {
						if (id < minDis) {
							RaycastHit2D distanceInfos = Physics2D.Raycast (curPositor,monsterPostion - curPositor,id,targetMask);
							if (distanceInfos.collider == null) {
								minDis = id;
								targetEnemy = ai;
							}
						}
					}
				}
				if (targetEnemy == null) {
					return null;
				}
				return targetEnemy.gameObject;
			}
			if (targetPlayer == null) {
				return null;
			}
			return targetPlayer.gameObject;
		}

		[PunRPC]
		public void closeLoading(){
			// RPC that hides the loading panel on the receiving client.
			BattleView.s_instance.m_loadingPanel.SetActive (false);
		}

		/// <summary>
		/// Becomes true once the fire stick has been idle for more than 1.5 seconds.
		/// </summary>
		public bool enableChangeRotate(){
			if (m_firUneContralTime > 1.5f) {
				return true;
			}
			return false;
		}
		/// <summary>
		/// Runs on the master for each AI. Firing is always enabled and the reserve is pinned at
		/// 1000. The cooldown ticks down, then the current state decides the next move.
		/// </summary>
		void AILogic(){
			mEnableFire = true;
			if (m_CollisionMapTime > 0) {
				m_CollisionMapTime -= Time.deltaTime;
			}
			m_bulletNumInCharge = 1000;
			switch (m_AiState) {
			case GameManager.Player_AI_State.Player_AI_State_patrol:
				{
					m_AiPatrolMoveTime -= Time.deltaTime;
					GameObject target = searchTargetEmeny ();
					RoleManager pp = null;
					if (target != null) {
						pp = target.GetComponent<RoleManager> ();
					}
					// A role seen nearby becomes the target. The AI flees when at or below a fifth
					// of its HP and chases otherwise. With no target, a new patrol leg starts
					// whenever the timer expires.
					if (pp != null) {
						mTargetAiEnemy = pp ;
						if (mCurHp <= mAllHp / 5) {
							setAIState (GameManager.Player_AI_State.Player_AI_State_runaway);
						} else {
							setAIState (GameManager.Player_AI_State.Player_AI_State_chase);
						}
					} else {
						if(m_AiPatrolMoveTime <= 0){
							m_AiPatrolMoveTime = UnityEngine.Random.Range (3,6);
							movement.m_patrolStartPos = this.transform.position;
							movement.m_aiMoveAngle = UnityEngine.Random.Range (5,360);
							float x = Mathf.Cos ((movement.m_aiMoveAngle)* Mathf.Deg2Rad);
							float y = Mathf.Sin ((movement.m_aiMoveAngle)* Mathf.Deg2Rad);
							movement.m_AIStateSpeed.x = movement.m_Speed * x;
							movement.m_AIStateSpeed.y = movement.m_Speed * y;
						}
					}
				}
				break;
			case GameManager.Player_AI_State.Player_AI_State_chase:
				{
					// The chase ends at 6 units or more from the target, or when HP drops to a
					// fifth. After moving 3 units from the recorded spot, the AI flees if the
					// target is under 4 units away and patrols otherwise.
					if (mTargetAiEnemy == null) {
						setAIState (GameManager.Player_AI_State.Player_AI_State_patrol);
						return;
					}
					Vector2 pos = mTargetAiEnemy.transform.position;
					Vector2 cur = (Vector2)this.transform.position;
					float id = Vector2.Distance (cur, pos);
					if (id >= 6) {
							setAIState (GameManager.Player_AI_State.Player_AI_State_patrol);
					} else if (mCurHp <= mAllHp / 5) {
						setAIState (GameManager.Player_AI_State.Player_AI_State_runaway);
					} else if (Vector2.Distance (cur, m_recordPosistion) >= 3) {
						if (id < 4) {
							setAIState (GameManager.Player_AI_State.Player_AI_State_runaway);
						} else {
							setAIState (GameManager.Player_AI_State.Player_AI_State_patrol);
						}
					}
					// Within 3.5 units the AI fires along its current facing, with no burst
					// spread. When canFire says no, because of the cooldown or an empty magazine,
					// it flees instead.
					if (id <= 3.5f) {
						//进入开枪
						if (canFire()) {
							m_shootTiming = 0;
							Vector3 startShootPosition = m_spineAnimation.skeleton.FindBone("gun_pistol_1").GetWorldPosition(transform);
							Vector3 targetPoint = this.transform.rotation.eulerAngles;

							Vector3 playerRotate = Vector3.zero;
							playerRotate.z = targetPoint.z + 90;
							float y = Mathf.Sin ((targetPoint.z + 90)* Mathf.Deg2Rad);
							float x = Mathf.Cos ((targetPoint.z + 90)* Mathf.Deg2Rad);
							Vector2 shootDir = Vector2.zero;
							shootDir.x = x;
							shootDir.y = y;
							setShootTiming (0);
							float damage = getDamage ();
							float range = getBulletRange ();
							FireLocalClient (startShootPosition, playerRotate, shootDir,damage,range);
						} else {
							setAIState (GameManager.Player_AI_State.Player_AI_State_runaway);
						}
					}
				}
				break;
			case GameManager.Player_AI_State.Player_AI_State_runaway:
				{
					// Fleeing ends 4 units from where it began. Until then the AI still shoots
					// back at a target within 3.5 units.
					Vector2 positionTTank = (Vector2)this.transform.position;
					if (Vector2.Distance (positionTTank, m_recordPosistion) > 4) {
						setAIState (GameManager.Player_AI_State.Player_AI_State_patrol);
					}
					if (mTargetAiEnemy != null) {
						Vector2 ai = mTargetAiEnemy.transform.position;
						if (Vector2.Distance (positionTTank, ai) <= 3.5f) {
							if (canFire()) {
								m_shootTiming = 0;
								Vector3 startShootPosition = m_spineAnimation.skeleton.FindBone("gun_pistol_1").GetWorldPosition(transform);
								Vector3 targetPoint = this.transform.rotation.eulerAngles;

								Vector3 playerRotate = Vector3.zero;
								playerRotate.z = targetPoint.z + 90;
								float y = Mathf.Sin ((targetPoint.z + 90)* Mathf.Deg2Rad);
								float x = Mathf.Cos ((targetPoint.z + 90)* Mathf.Deg2Rad);
								Vector2 shootDir = Vector2.zero;
								shootDir.x = x;
								shootDir.y = y;
								setShootTiming (0);
								float damage = getDamage ();
								float range = getBulletRange();
								FireLocalClient (startShootPosition, playerRotate, shootDir,damage,range);
							}
						}
					}
				}
				break;
			}
		}

	#endregion
	}

}
