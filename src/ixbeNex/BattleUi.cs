/*
 * Runs the in-battle heads-up display: Awake and Start cache scene children and Spine graphics,
 * then public update methods that gameplay code calls refresh cash, diamonds, bombs, potions,
 * health, bullets, the gun icon and the task text. Most state lives in the static Global and
 * PlayerData classes, which this component both reads and writes. Purchase, trial and reward
 * dialogs switch Global.mGameState to BuyDialog or Pause, and their callbacks set it back. Update
 * ticks the trial-gun countdown and, in endless mode, the kill-streak timer, which resets the
 * score multiplier and banks the streak bonus into the score. In challenge mode setLittleMap must
 * run before FixedUpdate, because it is the only place mMinCanmera is assigned.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using DG.Tweening;
using Spine;
using System.Collections.Generic;

using UnityEngine.SceneManagement;
using Spine.Unity;
using lormeRel;

namespace ixbeNex
{
    /// <summary>
    /// Battle HUD component. Awake publishes the instance through Global.mbattleui, so other
    /// scripts reach it there rather than holding their own reference.
    /// </summary>
    public class BattleUi : BaseUI
    {
        /// <summary>
        /// Gate for the hurt Spine effect. showHurtEft clears it when it starts a play, and
        /// hurtEftComplete sets it again, so repeated hits during one play do not restart the clip.
        /// </summary>
        private bool mCanupdatehurtEft = true;
        [Tooltip("血条图片")]
        public GameObject mHpImage;
        [Tooltip("能量条图片")]
        public GameObject mSkillImage;

        [Tooltip("血量文字")]
        public GameObject mHpTextObj;
        [Tooltip("现金文字")]
        public GameObject mGoldTextObj;
        [Tooltip("金币文字")]
        public Text mTxtDiamond;

        [Tooltip("当前使用的枪支Icon")]
        public GameObject mCurGunIocn;
        [Tooltip("子弹数量对象")]
        public GameObject mBulletNumObject;
        [Tooltip("子弹价格对象")]
        public GameObject mBulletPriceObject;

        [Tooltip("炸弹数量对象")]
        public GameObject mTextBomb1Obj;
        [Tooltip("减速弹数量对象")]
        public GameObject mTextBomb2Obj;

        [Tooltip("上子弹动画")]
        public GameObject mBulletEffect;
        [Tooltip("主角受伤动画")]
        public GameObject mRoleHurt;

        [Tooltip("任务描述")]
        public Text mTxtTaskDes;
        [Tooltip("显示任务的面板")]
        public GameObject mTaskMsgObj;
        [Tooltip("任务面板上的文字")]
        public Text mTaskMsgTxt;

        [Tooltip("拾取道具spine动画")]
        public GameObject mGetPropEft;
        /// <summary>
        /// Spine graphic taken from mGetPropEft in Start. ShowGetProp reuses it when no pickup text
        /// tween is running; otherwise a clone is used.
        /// </summary>
        private SkeletonGraphic mPropEft;
        [Tooltip("道具拾取的文字")]
        public Text mGetPropTxt;

        [Tooltip("获得宝箱动画")]
        public SkeletonGraphic mBoxEft;
        [Tooltip("获得宝箱动画中文")]
        public SkeletonGraphic mBoxEftCh;
        [Tooltip("获得宝箱图标")]
        public Image mBoxIcon;
        [Tooltip("宝箱图标动画")]
        public Image mBoxIocnTemp;

        [Tooltip("任务结束动画")]
        public SkeletonGraphic mMissionEndEft;
        [Tooltip("任务结束动画中文")]
        public SkeletonGraphic mMissionEndEftCh;

        [HideInInspector]
        public GameObject mTeachObj;
        [Tooltip("血瓶数量")]
        public Text mHptxt;
        [Tooltip("游戏的文字提示框背景")]
        public Image mMsgBg;
        [Tooltip("游戏的文字提示框")]
        public Text mTxtMsg;
        [Tooltip("杀敌数的文字框")]
        public Text mTxtKill;
        [Tooltip("子弹数量过少")]
        public Text mTxtLowBullet;
        [Tooltip("教学提示面板")]
        public Image mAtkTips;
        [Tooltip("任务详情信息文本")]
        public Text mCivilianMsg;
        [Tooltip("boss血条")]
        public Image mBossHp;
        [Tooltip("boss警告")]
        public SkeletonGraphic mBossWaring;

        /// <summary>
        /// Countdown label under the trial-gun button. Start and showFreeGun assign it, and Update
        /// rewrites it each frame while a timed trial runs.
        /// </summary>
        private Text mFreeGunTime;//限时枪的时间

        /// <summary>
        /// Once true, cheackBullet does not start a second blink sequence on the low-ammo text.
        /// Nothing in this class sets it back to false.
        /// </summary>
        private bool mshowLowBullet;
        /// <summary>
        /// Background of the bullet-buy area, found in Awake. cheackBullet uses its world position
        /// to place the buy-bullet arrow.
        /// </summary>
        private RectTransform mBuletBg;

        [HideInInspector]
        public GameObject mEventSystem;
        [HideInInspector]
        public playerContral mPlayer;

        /// <summary>
        /// destoryOnComplete searches this list by each object's current track entry to find which
        /// clone's animation just ended.
        /// </summary>
        List<GameObject> mRemovedObject = new List<GameObject>();//spine动画销毁后会把源对象也销毁，所以多个实例的时候需要把实例保存下来。

        #region 枪的选择

        /// <summary>
        /// Sized in initGunState to the number of equipped weapon slots, with each entry holding a
        /// scene object found by name.
        /// </summary>
        private GameObject[] mGunNumPoint;

        #endregion


        #region 技能
        private SkeletonGraphic mBulletEft;
        private SkeletonGraphic mHurtEft;
        private SkeletonGraphic mTaskMsgEft;
        private Camera mMinCanmera;
        /// <summary>
        /// True while the reload Spine clip plays. showBulletEft refuses to restart the clip until
        /// bulletEftAnimaOver clears the flag.
        /// </summary>
        private bool mIsChangeBullet;

        #endregion
        /// <summary>
        /// Loading overlay created by changeMap and destroyed by the LoadMap coroutine once the new
        /// map has been built.
        /// </summary>
        private GameObject MapLoading;
        /// <summary>
        /// Created on the first low-ammo check and afterwards only shown or hidden, never rebuilt
        /// while the reference is non-null.
        /// </summary>
        private GameObject buyBuletArrow;//点击购买子弹的指引箭头


        /// <summary>
        /// Number of boxes picked up this battle. showGetBox increments it, and BoxEftComplete
        /// prints it as "x N" on the box icon.
        /// </summary>
        private int mNum = 0;

        private Sequence bulletBgAction;

        #region 无尽战斗

        /// <summary>
        /// The endless-mode widget references below are filled in Start only when Global.mGameMode
        /// is endless, and stay null in other modes.
        /// </summary>
        Text mLianshaShu;
        Text mScoreMole;
        Text mBounce;
        Text mScore;

        SkeletonGraphic mBounceEft;

        Text mHpText;
        Image mHPpecent;
        Image mLianShaPecent;

        SkeletonGraphic mPecentEft;

        SkeletonGraphic mNextWaveEft;

        /// <summary>
        /// Pause presses counted since Awake. From the second press on, keyPause sets
        /// m_canshowInterstital on the pause view.
        /// </summary>
        int m_numOfPause = 0;

        /// <summary>
        /// Label that updateActivityItemNum fills with Global.mGetActivityItem.
        /// </summary>
        public Text m_activityItemText;
        #endregion

        /// <summary>
        /// Awake runs before Start, so Global.mbattleui is set before any other script's Start can
        /// reach it. The cast to RectTransform assumes img_gunbg_3 under img_gunbg_1 is a UI
        /// element.
        /// </summary>
        void Awake()
        {
            mBuletBg = (RectTransform)this.transform.Find("img_gunbg_1").Find("img_gunbg_3");
            Global.mbattleui = this;
            m_numOfPause = 0;
        }

        // Use this for initialization
        void Start()
        {
            // The order matters here: Spine components and the player reference must be cached
            // before initGunState and the counter refreshes use them. mPlayer is looked up by the
            // name in Global.mcurBattleRoleObjectName, so that object must already exist and be
            // active when Start runs.
            AdsScript.DisBanner();

            mEventSystem = GameObject.Find("EventSystem");
            mBulletEft = mBulletEffect.GetComponent<SkeletonGraphic>();
            mHurtEft = mRoleHurt.GetComponent<SkeletonGraphic>();
            mRoleHurt.SetActive(false);
            mTaskMsgEft = mTaskMsgObj.GetComponent<SkeletonGraphic>();
            mPropEft = mGetPropEft.GetComponent<SkeletonGraphic>();
            mPlayer = GameObject.Find(Global.mcurBattleRoleObjectName).GetComponent<playerContral>();
            initGunState();
            updateGold();
            updateCrystal();
            updateBomb1Num();
            updateBomb2Num();
            updateHpNum();
            mBulletEffect.SetActive(false);

            // Only the two Chinese-text resource types overwrite the kill counter title; every
            // other type keeps the text baked into the prefab.
            if(Global.resType == res_Location.res_Location_cht)
            {
                this.transform.Find("Text_killTitle").GetComponent<Text>().text = "消滅僵屍數量:";
            }
            else if(Global.resType == res_Location.res_Location_ch)
            {
                this.transform.Find("Text_killTitle").GetComponent<Text>().text = "消灭僵尸数量:";
            }

            // The trial-gun art and button start hidden. showFreeGun reveals them only when the
            // level and weapon-ownership conditions match.
            Image freeGunPic = this.transform.Find("wpbg").GetComponent<Image>();
            Button freeGunHit = this.transform.Find("btnwp").GetComponent<Button>();
            mFreeGunTime = freeGunHit.transform.Find("times").GetComponent<Text>();
            freeGunPic.gameObject.SetActive(false);
            freeGunHit.gameObject.SetActive(false);
            // When PlayerData.mIsTeachGame0 is false, both joystick panels, the gun panel, the
            // three prop buttons, the heal button and the cash button are hidden. Only the two
            // joystick panels are null-checked, so the other children must exist in the prefab.
            if(!lormeRel.PlayerData.mIsTeachGame0)
            {
                Transform btnAttack = this.transform.Find("img_battlebg_1");
                Transform btnSetMap = this.transform.Find("img_battlebg_2");
                if (btnAttack != null)
                {
                    btnAttack.gameObject.SetActive(false);
                }
                if (btnSetMap != null)
                {
                    btnSetMap.gameObject.SetActive(false);
                }

                this.transform.Find("img_gunbg_1").gameObject.SetActive(false);
                this.transform.Find("btn_prop_1").gameObject.SetActive(false);
                this.transform.Find("btn_prop_2").gameObject.SetActive(false);
                this.transform.Find("btn_prop_3").gameObject.SetActive(false);
                this.transform.Find("btnaddhp").gameObject.SetActive(false);
                this.transform.Find("img_gold_1").Find("btn_gold_1").gameObject.SetActive(false);

            }

            // After level 3 is opened, the attack tutorial panel is destroyed whenever
            // Global.mIsTeachAtk is set. mAtkTips then refers to a destroyed object, and
            // showBuyBulletTeach returns early at that level before touching it.
            if(Global.mIsTeachAtk)
            {
                if(PlayerData.OpenedLevel >= 3)
                {
                    GameObject.Destroy(mAtkTips.gameObject);
                }
            }

            reflshShoot();

            // Endless mode hides the minimap art and the minimap camera. The camera is found
            // through the parent because it is a sibling of this UI. Endless mode then shows
            // endlessUI and caches its streak, score, health and progress widgets.
            if(Global.mGameMode == GAME_MODE.GAME_MODE_ENDLESS)
            {
                this.transform.Find("minMapbg").gameObject.SetActive(false);

                this.transform.Find("img_map_1").gameObject.SetActive(false);
                this.transform.Find("img_map_00").gameObject.SetActive(false);
                this.transform.Find("img_map_00 (1)").gameObject.SetActive(false);
                this.transform.parent.Find("minMapCramer").gameObject.SetActive(false);
                Transform endlessUI = this.transform.Find("endlessUI");
                endlessUI.gameObject.SetActive(true);

                mLianshaShu = endlessUI.Find("liansha").GetComponent<Text>();
                mScoreMole = endlessUI.Find("scoremole").GetComponent<Text>();
                mBounce = endlessUI.Find("bounce").GetComponent<Text>();
                mScore = endlessUI.Find("score").GetComponent<Text>();
                mBounceEft = endlessUI.Find("SkeletonGraphic (skeleton)").GetComponent<SkeletonGraphic>();

                mHpText = endlessUI.Find("hptext").GetComponent<Text>();

                mHPpecent = endlessUI.Find("hppecent").GetComponent<Image>();
                mLianShaPecent = endlessUI.Find("linajipecent").GetComponent<Image>();


                mPecentEft = endlessUI.Find("pecenteft").GetComponent<SkeletonGraphic>();
                mNextWaveEft = endlessUI.Find("monsterconming").GetComponent<SkeletonGraphic>();

                // The next-wave banner stays hidden until showNextWave activates and restarts it.
                mNextWaveEft.gameObject.SetActive(false);

                // Seeds the streak tier display and the score text from the current Global values
                // so the panel is correct before the first kill.
                updateLiansha();

                updateWuJinScore();

                //查看无尽连杀教学
                if(PlayerData.WujinScore == 0)
                {
                    // The endless aiming tutorial is spawned only while the saved endless score is
                    // still 0. It is not parented or kept, so it manages its own lifetime.
                    GameObject TeachEffect = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/endlessAimTeach"));
                }
            }
            else
            {
                this.transform.Find("endlessUI").gameObject.SetActive(false);
            }

            // One-time control-switch tutorial on level 3, and only while level 3 is the highest
            // opened level. Setting isteachChangeContral first keeps later Starts from repeating
            // it. Both joysticks stay disabled until keyPause or a cinemaCallback re-enables them.
            if(PlayerData.OpenedLevel == 3 && PlayerData.mCurFightLevel == 3 && !Global.isteachChangeContral)
            {
                Global.isteachChangeContral = true;
                Global.isteachingChangeContral = true;
                this.transform.Find("img_battlebg_1").gameObject.GetComponent<JoyStick>().enabled = false;
                this.transform.Find("img_battlebg_2").gameObject.GetComponent<JoyStick>().enabled = false;

                GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/teachPanel"));
                RectTransform rect = obj.GetComponent<RectTransform>();
                // Assigning Transform.parent keeps the world position, so the next two lines reset
                // the local position and scale to centre the panel at its native size.
                rect.parent = (RectTransform)this.transform;
                rect.localPosition = Vector2.zero;
                rect.localScale = Vector3.one;

                GuidView guid = obj.GetComponent<GuidView>();

                GameObject targetObj = this.transform.Find("img_gold_1").Find("btn_gold_1").gameObject;

                // Points the tutorial's guide at the cash button and hides the guide's own text
                // panel. The panel is kept in mTeachObj so keyPause can destroy it.
                guid.setTargetObject(targetObj, (RectTransform)this.transform, false);

                guid.mTxtPanel.SetActive(false);

                mTeachObj = obj;
            }
        }

        /// <summary>
        /// Shows the count with an "x" prefix, for example 3 becomes "x3".
        /// </summary>
        public void updateActivityItemNum()
        {
            m_activityItemText.text = "x" + Global.mGetActivityItem;
        }

        /// <summary>
        /// Hides the attack panel and turns the player to 90 degrees while it walks to local x -2.6
        /// over one second. Only when that move completes is the head-icon picker spawned under
        /// this UI, with exitSetIcon hooked to the picker's exit callback.
        /// </summary>
        public void showInsertName()
        {
            this.transform.Find("img_battlebg_1").gameObject.SetActive(false);
            this.mPlayer.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90f));
            this.mPlayer.spineAnimationState.SetAnimation(0, "normal_move", true);
            this.mPlayer.transform.DOLocalMoveX(-2.6f, 1f).OnComplete(() => {
                GameObject InputNameObj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/SelectedHeadIcon"));
                InputNameObj.transform.parent = this.transform;
                InputNameObj.transform.localPosition = Vector2.zero;
                InputNameObj.transform.localScale = Vector3.one;
                InputNameObj.GetComponent<InputName>().mExitCallback += exitSetIcon;
            }
                );
        }

        
        /// <summary>
        /// Brings the attack panel back and spawns a pointer arrow at the UI centre. The arrow
        /// slides to (-404, -196) while shrinking from 2.5x to 1x over 0.5 s. It is stored in
        /// mTeachObj, so the first keyEquipBullet call destroys it.
        /// </summary>
        private void exitSetIcon()
        {
            this.transform.Find("img_battlebg_1").gameObject.SetActive(true);

            GameObject targetPoint = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/teachArrow"));
            RectTransform targetRect = targetPoint.GetComponent<RectTransform>();
            targetRect.parent = (RectTransform)this.transform;
            targetRect.localPosition = Vector2.zero;

            targetRect.DOLocalMove(new Vector2(-404f, -196f), 0.5f);
            targetRect.localScale = Vector3.one * 2.5f;
            targetRect.DOScale(Vector3.one, 0.5f);

            mTeachObj = targetPoint;
            this.mPlayer.spineAnimationState.SetAnimation(0, "normal_standby", true);
        }
      
        /// <summary>
        /// Challenge mode only: the minimap camera copies the player's x and y each physics step,
        /// with z pinned at -5 so its depth never changes.
        /// </summary>
        void FixedUpdate()
        {
            if(GAME_MODE.GAME_MODE_CHALLENGE == Global.mGameMode)
            {
                Vector3 pos = mPlayer.transform.position;
                pos.z = -5f;
                mMinCanmera.transform.position = pos;
            }
        }

        //刷新是否是自动射击
        public void reflshShoot()
        {
            // With automatic control on, the inner stick knob is made fully transparent and the
            // pad uses the battle_bg_9 sprite. Manual control restores a white knob and
            // battle_bg_1. The method is public so a settings change can refresh the pad
            // mid-battle.
            Image imgMap = this.transform.Find("img_battlebg_2").GetComponent<Image>();
            if (Global.mAutoContral)
            {
                imgMap.transform.Find("img_battlebutton_2").GetComponent<Image>().color = Color.clear;
                imgMap.sprite = Resources.Load<Sprite>("UITexture/battle/battle_bg_9");
            }
            else
            {
                imgMap.transform.Find("img_battlebutton_2").GetComponent<Image>().color = Color.white;
                imgMap.sprite = Resources.Load<Sprite>("UITexture/battle/battle_bg_1");
            }
        }
        /// <summary>
        /// 获得碎片
        /// </summary>
        /// <param name="idx"></param>
        /// <param name="num"></param>
        public void showGetSuiPian(int idx, int num)
        {
            // Pieces are offered only while the game is running. The current state is saved in
            // gamestateLast, the game is paused, and suiPianDialogexit puts the saved state back
            // when the dialog closes. idx indexes Global.mSuiPians.
            if (Game_State.Game_State_Runing != Global.mGameState)
            {
                return;
            }
            suiPianData data = Global.mSuiPians[idx];
            gamestateLast = Global.mGameState;
            Global.mGameState = Game_State.Game_State_Pause;
            DialogGet getSuipian = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_watchad")).GetComponent<DialogGet>();
            getSuipian.num = num;
            Text txt = getSuipian.bg.Find("txt_mission_1").GetComponent<Text>();
            txt.text = data.mDescrib;
            getSuipian.mRewardicom = data.mIcon;
            getSuipian.mCallback += suiPianDialogexit;
            // Zeroing the body velocity and disabling the joystick keep the player from drifting
            // while the dialog covers the screen.
            this.mPlayer.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            this.mPlayer.DisJoyStick();

            // Reports the piece name together with the current level name and the amount received.
            androidMethd.onEvent("Suipian:" + data.mName, "getlevel," + Global.mLevelData[PlayerData.mCurFightLevel].mName + ";getNum," + num);//记录获得碎片的关卡和数目
        }

        /// <summary>
        /// State saved by showGetSuiPian before it pauses. Given that method's guard, it is always
        /// Running when written.
        /// </summary>
        Game_State gamestateLast;
        void suiPianDialogexit()
        {
            Global.mGameState = gamestateLast;
        }

        #region 丧尸枪支

        //显示枪支丧尸
        public void showFreeGun()
        {

            // The first branch covers level 2 as the newest opened level with weapon 31 not owned.
            // The second covers levels 5 or 6 as the newest level with weapon 25 not owned. The
            // second branch also sets Global.mIsUseFreeGun right away and swaps the button sprite,
            // so keyUseFreeGun later logs the sale event for it.
            Image freeGunPic = this.transform.Find("wpbg").GetComponent<Image>();
            Button freeGunHit = this.transform.Find("btnwp").GetComponent<Button>();
            mFreeGunTime = freeGunHit.transform.Find("times").GetComponent<Text>();
            if(PlayerData.mCurFightLevel == PlayerData.OpenedLevel && PlayerData.mCurFightLevel == 2 && !PlayerData.isGetWeapon(31))
            {
                freeGunPic.gameObject.SetActive(true);
                freeGunHit.gameObject.SetActive(true);

                // Endless linear spin of the background: 180 degrees over 2 s, repeating
                // indefinitely.
                var Tween1 = freeGunPic.transform.DOLocalRotate(new Vector3(0, 0, 180), 2, DG.Tweening.RotateMode.Fast).SetLoops(-1).SetEase(Ease.Linear);
                freeGunHit.onClick.AddListener(keyUseFreeGun);
                mFreeGunTime.text = "Free Trial";

                //处理与任务栏的逻辑
                Vector3 pos1 = freeGunPic.transform.localPosition;
                // Pop-in effect: both widgets jump to the parent centre and grow to 2x over 0.3 s.
                // After a 1.3 s delay they shrink back to 1x and fly to their saved positions over
                // 0.5 s, settling at 1.8 s.
                Vector3 pos2 = freeGunHit.transform.localPosition;
                freeGunPic.transform.localPosition = Vector3.zero;
                freeGunHit.transform.localPosition = Vector3.zero;

                freeGunPic.transform.DOScale(Vector3.one * 2f, 0.3f);
                freeGunHit.transform.DOScale(Vector3.one * 2f, 0.3f);

                Tweener tweener = freeGunPic.transform.DOScale(Vector3.one, 0.5f);
                Tweener tweener1 = freeGunHit.transform.DOScale(Vector3.one, 0.5f);
                
                Tweener tweener2 = freeGunPic.transform.DOLocalMove(pos1, 0.5f);
                Tweener tweener3 = freeGunHit.transform.DOLocalMove(pos2, 0.5f);


             
                tweener.SetDelay(1.3f);
                tweener1.SetDelay(1.3f);
                tweener2.SetDelay(1.3f);
                tweener3.SetDelay(1.3f);

                return;
            }

            if (PlayerData.mCurFightLevel == PlayerData.OpenedLevel)
            {
                if(PlayerData.mCurFightLevel == 5 || PlayerData.mCurFightLevel == 6)
                {
                    if(!PlayerData.isGetWeapon(25))
                    {
                        Global.mIsUseFreeGun = true;
                        freeGunPic.gameObject.SetActive(true);
                        freeGunHit.gameObject.SetActive(true);

                        var Tween1 = freeGunPic.transform.DOLocalRotate(new Vector3(0, 0, 180), 2, DG.Tweening.RotateMode.Fast).SetLoops(-1).SetEase(Ease.Linear);
                        freeGunHit.onClick.AddListener(keyUseFreeGun);
                        freeGunHit.GetComponent<Image>().sprite = Resources.Load<Sprite>("UITexture/battle/battle_free_3");
                        mFreeGunTime.text = "Free Trial";

                        //处理与任务栏的逻辑
                        Vector3 pos1 = freeGunPic.transform.localPosition;
                        Vector3 pos2 = freeGunHit.transform.localPosition;
                        freeGunPic.transform.localPosition = Vector3.zero;
                        freeGunHit.transform.localPosition = Vector3.zero;

                        freeGunPic.transform.DOScale(Vector3.one * 2f, 0.3f);
                        freeGunHit.transform.DOScale(Vector3.one * 2f, 0.3f);

                        Tweener tweener = freeGunPic.transform.DOScale(Vector3.one, 0.5f);
                        Tweener tweener1 = freeGunHit.transform.DOScale(Vector3.one, 0.5f);

                        Tweener tweener2 = freeGunPic.transform.DOLocalMove(pos1, 0.5f);
                        Tweener tweener3 = freeGunHit.transform.DOLocalMove(pos2, 0.5f);

                        tweener.SetDelay(1.3f);
                        tweener1.SetDelay(1.3f);
                        tweener2.SetDelay(1.3f);
                        tweener3.SetDelay(1.3f);
                    }
                }
            }
        }

        //枪支试用点击
        public void keyUseFreeGun()
        {

            // On the level-2 trial, clicks are ignored once a trial is already in use. Every case
            // also needs the running state, because the dialog switches the state to BuyDialog and
            // stops the player.
            if (PlayerData.mCurFightLevel == PlayerData.OpenedLevel && PlayerData.mCurFightLevel == 2 && Global.mIsUseFreeGun)
            {
                return;
            }
            if(Global.mGameState != Game_State.Game_State_Runing)
            {
                return;
            }
            Global.mGameState = Game_State.Game_State_BuyDialog;
            mPlayer.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            mPlayer.DisJoyStick();
            // The event name depends on whether a trial has started; on levels 5 and 6 showFreeGun
            // has already set the flag, so those clicks log the sale event.
            if (!Global.mIsUseFreeGun)
            {
                androidMethd.onEvent("clickTrialWeapon", "param,1");
            }
            else
            {
                androidMethd.onEvent("clickTrialWeaponSell", "param,1");
            }
            Camera.main.SendMessage("playClickSound");
            // The dialog is given weapon 31 on level 2 and weapon 25 on levels 5 and 6. On the
            // level-2 first use it also calls dissExit and sets Global.mMonsterOftLevel to -1.
            // Whatever the dialog passes to useCallback arrives in useFreeGun.
            WeaponTrialDialog dialog = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/"+Global.mResRoottPath+"TrialDialog")).GetComponent<WeaponTrialDialog>();
            if (PlayerData.mCurFightLevel == PlayerData.OpenedLevel && PlayerData.mCurFightLevel == 2)//疯狂射被打试用
            {
                dialog.weaponIdx = 31;
                if(!Global.mIsUseFreeGun)
                {
                    dialog.dissExit();
                    Global.mMonsterOftLevel = -1;
                }
            }
            else if(PlayerData.mCurFightLevel == PlayerData.OpenedLevel)
            {
                if (PlayerData.mCurFightLevel == 5 || PlayerData.mCurFightLevel == 6)
                {
                    dialog.weaponIdx = 25;
                }
            }
            dialog.useCallback += useFreeGun;
        }

        //枪支试用完成
        public void useFreeGun(int idx)
        {
            // The bullet grant defaults to 100, or 300 for weapon 25. It becomes 1000 when the
            // weapon is already owned, and in that case the trial widgets are hidden as well. For
            // example, weapon 25 not owned yields 300.
            int useTimeNum = 100;
            if(idx == 25)
            {
                useTimeNum = 300;
            }

            if (lormeRel.PlayerData.isGetWeapon(idx))
            {
                useTimeNum = 1000;
                mFreeGunTime.gameObject.SetActive(false);
                Image freeGunPic = this.transform.Find("wpbg").GetComponent<Image>();
                Button freeGunHit = this.transform.Find("btnwp").GetComponent<Button>();
                freeGunPic.gameObject.SetActive(false);
                freeGunHit.gameObject.SetActive(false);

            }
            Global.mGameState = Game_State.Game_State_Runing;
            Global.mIsUseFreeGun = true;
            // A TriedGunIdx of -1 means no trial gun is held, so the player picks one up with the
            // grant. Otherwise 1000 rounds are added to the trial gun already held, and the ammo
            // display is refreshed.
            if(mPlayer.TriedGunIdx == -1)
            {
                mPlayer.PickUpGun(idx, useTimeNum);
            }
            else//使用现有枪支
            {
                mPlayer.CurTriedGun.BulletNum += 1000;
                updateBulletNum(mPlayer.CurUsedGun);
            }
        }

        #endregion

        #region 无尽模式数据显示处理

        // Update is called once per frame
        void Update()
        {
            // Nothing ticks unless the game is running and the camera is in its normal state, so
            // paused, dialog and camera-transition time consume neither trial time nor streak
            // time.
            if (Game_State.Game_State_Runing != Global.mGameState)
            {
                return;
            }
            if(Camera_state.Camera_state_normal != Global.mCameraState)
            {
                return;
            }

            #region 限时试用枪
            //限时试用枪的状态显示
            if(Global.mIsUseFreeGun && Global.mTrialUseTime >= 0)
            {
                Global.mTrialUseTime -= Time.deltaTime;
                int min = (int)Global.mTrialUseTime / 60;
                int sec = (int)Global.mTrialUseTime % 60;
                string str = "Flash Sale";
                str += System.Environment.NewLine;
                if (min < 10)
                {
                    str += "0";
                }
                str += min;
                str += ":";
                if (sec < 10)
                {
                    str += "0";
                }
                str += sec;
                mFreeGunTime.text = str;

            }
            else if(Global.mIsUseFreeGun && Global.mTrialUseTime < 0 && mFreeGunTime.gameObject.activeSelf)
            {
                mFreeGunTime.gameObject.SetActive(false);
                Image freeGunPic = this.transform.Find("wpbg").GetComponent<Image>();
                Button freeGunHit = this.transform.Find("btnwp").GetComponent<Button>();
                freeGunPic.gameObject.SetActive(false);
                freeGunHit.gameObject.SetActive(false);

            }
            #endregion

            #region 无尽模式
            if (Global.mGameMode == GAME_MODE.GAME_MODE_ENDLESS)
            {
                // mGamePassTime accumulates total endless play time. mLianShaTiming measures time
                // against mLianShaDelta, and reaching it ends the streak.
                Global.mGamePassTime += Time.deltaTime;
                Global.mLianShaTiming += Time.deltaTime;

                // On streak expiry the kill count and timer reset. If a bonus was earned, a copy
                // of the bonus label flies to local (0, 240) over 1 s and is destroyed at 1.1 s,
                // after the tween's OnComplete has banked the bonus. Bonus and multiplier then
                // drop to 0 and 1.
                if(Global.mLianShaTiming >= Global.mLianShaDelta)
                {
                    Global.mLianShaShu = 0;
                    Global.mLianShaTiming = 0f;

                    if(Global.Bounce > 0)
                    {
                        // The bonus is captured here because Global.Bounce is zeroed below, before
                        // the fly-up tween completes and adds the bonus to the score.
                        mBounceTmp = Global.Bounce;

                        GameObject bounse = GameObject.Instantiate(mBounce.gameObject);
                        bounse.transform.parent = mBounce.gameObject.transform.parent;
                        bounse.transform.position = mBounce.gameObject.transform.position;
                        bounse.transform.localScale = Vector3.one;

                        bounse.transform.DOLocalMove(new Vector3(0, 240f, 0), 1f).OnComplete(bounceActionComplete);

                        GameObject.Destroy(bounse, 1.1f);
                    }

                    Global.Bounce = 0;
                    Global.mScoreMole = 1f;


                    updateLiansha();
                }

                //进度条处理
                float progress = (Global.mLianShaDelta - Global.mLianShaTiming) / Global.mLianShaDelta;

                mLianShaPecent.fillAmount = progress;

                float AimX = -465f + progress * 180f;

                Vector2 posTmp = mPecentEft.transform.localPosition;
                posTmp.x = AimX;
                mPecentEft.transform.localPosition = posTmp;

            }
            #endregion
        }

        /// <summary>
        /// Bonus waiting to be added to the score when the fly-up label finishes.
        /// </summary>
        int mBounceTmp;
        //连杀压力动画播放完成
        public void bounceActionComplete()
        {
            Global.WuJinScore += mBounceTmp;
            updateWuJinScore();
        }

        //显示下一波怪物出现提示
        public void showNextWave()
        {
            // Challenge mode shows no banner. Initialize(true) rebuilds the Spine graphic, so the
            // clip replays from its first frame on every call.
            if(Global.mGameMode == GAME_MODE.GAME_MODE_CHALLENGE)
            {
                return;
            }
            mNextWaveEft.gameObject.SetActive(true);
            mNextWaveEft.startingAnimation = "animation";
            mNextWaveEft.Initialize(true);
        }

        public void updateLiansha()
        {
            // Tiers by streak count: 10-19 gives x1.1 and +300, 20-49 gives x1.3 and +500, 50-79
            // gives x1.5 and +700, 80-99 gives x2.0 and +1000, 100-149 gives x2.5 and +1500, 150
            // and up gives x3.0 and +2000. A tier is detected as new when Global.Bounce differs
            // from its bonus, so the sound and animation fire only on entering that tier.
            mLianshaShu.text = Global.mLianShaShu + "";
            if (Global.mLianShaShu >= 10 && Global.mLianShaShu < 20)
            {
                if(Global.Bounce != 300)
                {
                    Global.Bounce = 300;
                    Global.mScoreMole = 1.1f;
                    mScoreMole.text = "x 1.1";
                    mBounce.text = "+300";

                    mBounceEft.gameObject.SetActive(true);
                    TrackEntry entry = mBounceEft.AnimationState.SetAnimation(0, "1-0", false);
                    // The intro clip "N-0" plays once, and the looping "N-1" is queued with a
                    // delay equal to the intro's duration so the loop starts as the intro ends.
                    mBounceEft.AnimationState.AddAnimation(0, "1-1", true, entry.Animation.duration);
                    Camera.main.SendMessage("playeSound", "kill_up");
                }
            }
            else if (Global.mLianShaShu >= 20 && Global.mLianShaShu < 50)
            {
                Global.mScoreMole = 1.3f;
                mScoreMole.text = "x 1.3";
                if (Global.Bounce != 500)
                {
                    TrackEntry entry = mBounceEft.AnimationState.SetAnimation(0, "2-0", false);
                    mBounceEft.AnimationState.AddAnimation(0, "2-1", true, entry.animation.duration);

                    Global.Bounce = 500;
                    mBounce.text = "+500";

                    Camera.main.SendMessage("playeSound", "kill_up");
                }
            }
            else if (Global.mLianShaShu >= 50 && Global.mLianShaShu < 80)
            {
                if(Global.Bounce != 700)
                {
                    Global.mScoreMole = 1.5f;
                    mScoreMole.text = "x 1.5";
                    TrackEntry entry = mBounceEft.AnimationState.SetAnimation(0, "3-0", false);
                    mBounceEft.AnimationState.AddAnimation(0, "3-1", true, entry.animation.duration);
                    Global.Bounce = 700;
                    mBounce.text = "+700";

                    Camera.main.SendMessage("playeSound", "kill_up");
                }
            }
            else if (Global.mLianShaShu >= 80 && Global.mLianShaShu < 100)
            {
                if(Global.Bounce != 1000)
                {
                    Global.mScoreMole = 2f;
                    mScoreMole.text = "x 2.0";
                    TrackEntry entry = mBounceEft.AnimationState.SetAnimation(0, "4-0", false);
                    mBounceEft.AnimationState.AddAnimation(0, "4-1", true, entry.animation.duration);
                    Global.Bounce = 1000;
                    mBounce.text = "+1000";
                    Camera.main.SendMessage("playeSound", "kill_up");
                }

            }
            else if (Global.mLianShaShu >= 100 && Global.mLianShaShu < 150)
            {
                if(Global.Bounce != 1500)
                {
                    Global.mScoreMole = 2.5f;
                    mScoreMole.text = "x 2.5";
                    TrackEntry entry = mBounceEft.AnimationState.SetAnimation(0, "5-0", false);
                    mBounceEft.AnimationState.AddAnimation(0, "5-1", true, entry.animation.duration);
                    Global.Bounce = 1500;
                    mBounce.text = "+1500";

                    Camera.main.SendMessage("playeSound", "kill_up");
                }

            }
            else if (Global.mLianShaShu >= 150)
            {
                if(Global.Bounce != 2000)
                {
                    Global.mScoreMole = 3f;
                    mScoreMole.text = "x 3.0";
                    TrackEntry entry = mBounceEft.AnimationState.SetAnimation(0, "6-0", false);
                    mBounceEft.AnimationState.AddAnimation(0, "6-1", true, entry.animation.duration);
                    Global.Bounce = 2000;
                    mBounce.text = "+2000";

                    Camera.main.SendMessage("playeSound", "kill_up");
                }


            }
            else
            {
                // Below 10 kills the effect is hidden, the bonus and multiplier return to 0 and 1,
                // and the labels read "+0" and "x 1.0". Update's streak expiry lands here as well.
                mBounceEft.gameObject.SetActive(false);
                Global.Bounce = 0;
                Global.mScoreMole = 1f;
                mBounce.text = "+0";
                mScoreMole.text = "x 1.0";
            }
            
        }
        /// <summary>
        /// Shows the running endless score as plain integer text.
        /// </summary>
        public void updateWuJinScore()
        {
            mScore.text = Global.WuJinScore + "";
        }


        #endregion

        #region 子弹相关处理
        //显示子弹加载动画
        public void showBulletEft()
        {
            // A reload animation needs a held gun and is not restarted mid-play. The time scale
            // stretches the clip to the reload time: a 1.2 s clip with mBulletTime 2 gets scale
            // 0.6 and lasts 2 s.
            if (!Global.mIsGetGun)
            {
                return;
            }
            if (mIsChangeBullet)
            {
                return;
            }
            mIsChangeBullet = true;
            mBulletEffect.SetActive(true);
            mBulletEft.startingAnimation = "animation";
            mBulletEft.Initialize(true);
            float aimTime = mBulletEft.AnimationState.GetCurrent(0).Animation.Duration / mPlayer.mBulletTime;
            mBulletEft.AnimationState.GetCurrent(0).TimeScale = aimTime;
            mBulletEft.AnimationState.Complete += bulletEftAnimaOver;
            // The reload sound name comes from the current weapon's data, so each weapon type can
            // have its own sound.
            Camera.main.SendMessage("playeSound", mPlayer.CurWeaponData.mLoadBulletSound);
            
        }

        /// <summary>
        /// Replaces the task detail text with the given message.
        /// </summary>
        public void updateCiviLianMsg(string msg)
        {
            mCivilianMsg.text = msg;
        }

        /// <summary>
        /// Spine Complete handler that re-allows showBulletEft once the reload clip ends.
        /// </summary>
        public void bulletEftAnimaOver(TrackEntry entry)
        {
            mIsChangeBullet = false;
        }
        #endregion


        #region 枪支选择代码
        /// <summary>
        /// The minimap camera is skipped in endless mode, where Start disables it and
        /// GameObject.Find would not return an inactive object. Elsewhere this fills mMinCanmera
        /// for FixedUpdate.
        /// </summary>
        public void setLittleMap()
        {
            if(Global.mGameMode == GAME_MODE.GAME_MODE_ENDLESS)
            {
                return;
            }
            mMinCanmera = GameObject.Find("minMapCramer").GetComponent<Camera>();
        }

        public void initGunState()
        {
            // Equipped slots are those in the current role's mCurUsedWeapon that are not -1. One
            // gun uses the first marker and removes both gun-switch buttons. Two guns use the
            // first and third markers. Any other count fills all three entries.
            mCurGunIocn.GetComponent<Image>().raycastTarget = false;
            PlayerRole mPlayerData = PlayerData.mListRole[PlayerData.mCurUsedPlayIdx];
            int gunEquipNum = 0;
            for (int i = 0; i < mPlayerData.mCurUsedWeapon.Length; i++)
            {
                if (mPlayerData.mCurUsedWeapon[i] != -1)
                {
                    gunEquipNum++;
                }
            }

            mGunNumPoint = new GameObject[gunEquipNum];

            string[] GunBulletpointIndex = { "img_battle1", "img_battle2", "img_battle3" };

            if (gunEquipNum == 1)
            {
                mGunNumPoint[0] = GameObject.Find(GunBulletpointIndex[0]);
                Destroy(GameObject.Find("btn_gunbg_1"));
                Destroy(GameObject.Find("btn_gunbg_2"));
            }
            else if (gunEquipNum == 2)
            {
                mGunNumPoint[0] = GameObject.Find(GunBulletpointIndex[0]);
                mGunNumPoint[1] = GameObject.Find(GunBulletpointIndex[2]);
            }
            else
            {
                mGunNumPoint[0] = GameObject.Find(GunBulletpointIndex[0]);
                mGunNumPoint[1] = GameObject.Find(GunBulletpointIndex[1]);
                mGunNumPoint[2] = GameObject.Find(GunBulletpointIndex[2]);
            }

        }

        /// <summary>
        /// The left and right buttons differ only in the direction flag passed to changeGun: false
        /// for left, true for right.
        /// </summary>
        public void BtnChangeGunLeft()
        {
            mPlayer.changeGun(false);
            Camera.main.SendMessage("playeSound", "reload_mg1");//换枪的声音

        }
        public void BtnChangeGunRight()
        {
            mPlayer.changeGun(true);
            Camera.main.SendMessage("playeSound", "reload_mg1");
        }

        /// <summary>
        /// idx is an equipped slot, resolved through the role's slot table to a playerWeapon and
        /// then to its static data. The price label is localized for the two Chinese-text types.
        /// Otherwise it reads sell count then price, for example 30 and 50 giving "30For $50".
        /// </summary>
        public void updateGunIcon(int idx)
        {
            mBulletPriceObject.SetActive(true);
            playerWeapon wp = PlayerData.getWeaponByGetIdx(PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedWeapon[idx]);
            structWeapon data = Global.mWeapons[wp.mWeaponId];
            Image tmpimg1 = mCurGunIocn.GetComponent<Image>();
            tmpimg1.sprite = Resources.Load<Sprite>(data.mIcon);
            tmpimg1.SetNativeSize();
            Text txt = mBulletPriceObject.GetComponent<Text>();
            if (Global.resType == res_Location.res_Location_cht)
            {
                txt.text = "現金" + Global.getBulletPrice((int)data.mGunType) + "子彈" + Global.getBulletSellNum((int)data.mGunType);
            }
            else if (Global.resType == res_Location.res_Location_ch)
            {
                txt.text = "现金" + Global.getBulletPrice((int)data.mGunType) + "子弹" + Global.getBulletSellNum((int)data.mGunType);
            }
            else
            {
                txt.text = Global.getBulletSellNum((int)data.mGunType) + "For $" + Global.getBulletPrice((int)data.mGunType);
            }
            updateBulletNum(idx);

            // Slides the selector dot under the active slot: x -31 for slot 0, 0 for slot 1, and
            // 31 for any other slot.
            RectTransform mRectSelect = (RectTransform)mCurGunIocn.transform.parent.Find("imgdian");
            Vector3 posSelect = mRectSelect.localPosition;
            if (idx == 0)
            {
                posSelect.x = -31f;
            }
            else if (idx == 1)
            {
                posSelect.x = 0f;
            }
            else
            {
                posSelect.x = 31f;
            }
            mRectSelect.localPosition = posSelect;
        }

        /// <summary>
        /// 更改子弹数量显示
        /// </summary>
        public void updateBulletNum(int idx)
        {
            // Weapon ids 0 and 1, and challenge levels of type 3, show only the magazine as "N /",
            // with the reserve shown by the child Text. Their reserve is set back to 100 on every
            // refresh. Other weapons show magazine over reserve, for example "12/60".
            playerWeapon wp = PlayerData.getWeaponByGetIdx(PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedWeapon[idx]);

            Text txt = mBulletNumObject.GetComponent<Text>();
            bool isEndressChallenge = false;
            if (Global.mLevelData[PlayerData.mCurFightLevel].mType == 3 && Global.mGameMode == GAME_MODE.GAME_MODE_CHALLENGE)
            {
                isEndressChallenge = true;
            }
            if (wp.getWpData().mId == 0 || wp.getWpData().mId == 1 || isEndressChallenge == true)
            {
                txt.text = wp.BulletNumInCharger + " /";
                wp.BulletNum = 100;
                txt.transform.Find("Text").gameObject.SetActive(true);
            }
            else
            {
                txt.text = wp.BulletNumInCharger + "/" + wp.BulletNum;
                txt.transform.Find("Text").gameObject.SetActive(false);
            }

            cheackBullet(wp);
        }
        /// <summary>
        /// 更改子弹数量显示
        /// </summary>
        /// <param name="wp">不播放动画.</param>
        public void updateBulletNum(playerWeapon wp)
        {
            // Same display rules as the slot overload, but the weapon is passed in directly, which
            // covers the trial gun that is not in the slot table.
            Text txt = mBulletNumObject.GetComponent<Text>();
            bool isEndressChallenge = false;
            if (Global.mLevelData[PlayerData.mCurFightLevel].mType == 3 && Global.mGameMode == GAME_MODE.GAME_MODE_CHALLENGE)
            {
                isEndressChallenge = true;
            }
            if (wp.getWpData().mId == 0 || wp.getWpData().mId == 1 || isEndressChallenge == true)
            {
                txt.text = wp.BulletNumInCharger + " / ";
                wp.BulletNum = 100;
                txt.transform.Find("Text").gameObject.SetActive(true);
            }
            else
            {
                txt.text = wp.BulletNumInCharger + "/" + wp.BulletNum;
                txt.transform.Find("Text").gameObject.SetActive(false);
            }

            cheackBullet(wp);
        }

        //检测子弹不足
        void cheackBullet(playerWeapon wp)
        {
            // Ammo counts as low when the reserve is at or below one full magazine, for example a
            // reserve of 30 with a 30-round magazine, unless the held gun is the trial gun. The
            // warning text appears and starts blinking once.
            if (wp.BulletNum <= wp.getMaxBulletNumInCharge() && mPlayer.TriedGunIdx != mPlayer.UsedGunIdx)
            {
                if(!mTxtLowBullet.gameObject.activeSelf)
                {
                    this.mTxtLowBullet.gameObject.SetActive(true);
                }

                if(!mshowLowBullet)
                {
                    mshowLowBullet = true;
                    // The blink is a fade to 0 then back to 1, each 0.2 s, looped 1,000,000 times,
                    // which is about 400,000 s of blinking.
                    Tweener tweener0 = mTxtLowBullet.DOFade(0, 0.2f);
                    Tweener tweener1 = mTxtLowBullet.DOFade(1f, 0.2f);

                    var sequence = DOTween.Sequence();
                    sequence.Append(tweener0);
                    sequence.Append(tweener1);

                    sequence.SetLoops(1000000);
                }

                if(buyBuletArrow == null)
                {
                    // The arrow is built once from the teachArrow prefab with a looping Spine
                    // clip. It is placed 24 units above the bullet-buy background at 0.8 scale,
                    // and later low-ammo checks only reactivate it.
                    GameObject arrow = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/teachArrow"));
                    SkeletonGraphic arrowEft = arrow.GetComponent<SkeletonGraphic>();

                    arrowEft.startingAnimation = "animation";
                    arrowEft.startingLoop = true;
                    arrowEft.Initialize(true);

                    RectTransform arrowRect = arrow.GetComponent<RectTransform>();
                    arrowRect.parent = this.gameObject.transform;

                    Vector3 targetPos = mBuletBg.position;

                    targetPos.y += 24f;

                    arrowRect.position = targetPos;
                    arrowRect.localScale = Vector3.one * 0.8f;

                    buyBuletArrow = arrow;
                }
                else
                {
                    buyBuletArrow.SetActive(true);
                }

                
            }
            else
            {
                // When ammo is no longer low, the text and arrow are hidden only if the text is
                // currently showing.
                if (mTxtLowBullet.gameObject.activeSelf)
                {
                    this.mTxtLowBullet.gameObject.SetActive(false);
                    if (buyBuletArrow != null)
                    {
                        buyBuletArrow.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// 更改图标和子弹数量
        /// </summary>
        public void updateGunIcon(lormeRel.playerWeapon wp, bool ispickup = false)
        {

            // Used for weapons that do not come from a slot. When ispickup is true the price label
            // is hidden. Otherwise the label always uses the English "NFor $P" form.
            Image tmpimg1 = mCurGunIocn.GetComponent<Image>();
            structWeapon data = wp.getWpData();
            tmpimg1.sprite = Resources.Load<Sprite>(data.mIcon);
            tmpimg1.SetNativeSize();
            if (!ispickup)
            {
                mBulletPriceObject.SetActive(true);
                Text txt = mBulletPriceObject.GetComponent<Text>();
                txt.text = Global.getBulletSellNum((int)data.mGunType) + "For $" + Global.getBulletPrice((int)data.mGunType);
            }
            else
            {
                mBulletPriceObject.SetActive(false);
            }
            updateBulletNum(wp);
        }
        #endregion

        #region 金币和钻石
        //刷新金币
        public void updateGold()
        {
            // Both currency labels show the raw PlayerData values as integer text.
            mGoldTextObj.GetComponent<Text>().text = lormeRel.PlayerData.Gold + "";
        }

        //刷新钻石
        public void updateCrystal()
        {
            mTxtDiamond.text = lormeRel.PlayerData.Diamond + "";
        }



        #endregion


        #region 玩家技能相关处理

        /// <summary>
        /// pecent is a 0-1 fill fraction and curHp is the value printed. Endless mode uses the
        /// endlessUI bar and re-resolves it if it is still null, for example when called before
        /// Start. Challenge mode returns early without mHpImage.
        /// </summary>
        public void updateHpPectet(float pecent, float curHp)
        {
            if (mHpImage == null && Global.mGameMode == GAME_MODE.GAME_MODE_CHALLENGE)
            {
                return;
            }

            if(mHPpecent == null && Global.mGameMode == GAME_MODE.GAME_MODE_ENDLESS)
            {
                Transform endlessUI = this.transform.Find("endlessUI");
                mHpText = endlessUI.Find("hptext").GetComponent<Text>();
                mHPpecent = endlessUI.Find("hppecent").GetComponent<Image>();
            }

            Image hpImg = null;
            if (Global.mGameMode == GAME_MODE.GAME_MODE_ENDLESS)
            {
                
                hpImg = mHPpecent;
            }
            else
            {
                hpImg = mHpImage.GetComponent<Image>();
            }

            hpImg.fillAmount = pecent;
            //血量颜色切换
            if (pecent < 0.6f && pecent >= 0.3f)
            {
                Color hpColor = hpImg.color;
                hpColor.a = 0.68f;
                hpColor.r = 0.811f;
                hpColor.g = 1;
                hpColor.b = 0.07f;
                hpImg.color = hpColor;
            }
            else if (pecent < 0.3f)
            {
                Color hpColor = hpImg.color;
                hpColor.a = 1;
                hpColor.r = 0.98f;
                hpColor.g = 0.325f;
                hpColor.b = 0.095f;
                hpImg.color = hpColor;
            }
            else
            {
                Color hpColor = hpImg.color;
                hpColor.a = 0.64f;
                hpColor.r = 0.035f;
                hpColor.g = 0.86f;
                hpColor.b = 0.211f;
                hpImg.color = hpColor;
            }

            //放大动画
            if (!DOTween.IsTweening(hpImg.rectTransform) && Global.mGameMode == GAME_MODE.GAME_MODE_CHALLENGE)
            {
                var tween = hpImg.rectTransform.DOScale(1.1f, 0.2f);
                tween = hpImg.rectTransform.DOScale(1f, 0.2f);
                tween.SetDelay(0.2f);
            }


            Text hptext = null;

            if (Global.mGameMode == GAME_MODE.GAME_MODE_ENDLESS)
            {
                hptext = mHpText;
            }
            else
            {
                hptext = mHpTextObj.GetComponent<Text>();
            }

            // Health is truncated for display, so 37.8 shows as "37".
            hptext.text = (int)(curHp) + "";

            //限时枪显示逻辑
            if(pecent <= 0.6f && PlayerData.mCurFightLevel == PlayerData.OpenedLevel && PlayerData.mCurFightLevel == 2 && !PlayerData.isGetWeapon(31) && !Global.mIsUseFreeGun)
            {
                keyUseFreeGun();
            }


        }

        /// <summary>
        /// 受伤动画
        /// </summary>
        public void showHurtEft()
        {
            // The effect object is activated on the first hit. A new play starts only when the
            // previous one has completed, always at normal speed.
            if (!mRoleHurt.activeSelf)
            {
                mRoleHurt.SetActive(true);
            }

            if (mCanupdatehurtEft)
            {
                mCanupdatehurtEft = false;
                mHurtEft.Initialize(true);
                mHurtEft.AnimationState.Complete += hurtEftComplete;
                mHurtEft.AnimationState.TimeScale = 1f;
            }
        }

        /// <summary>
        /// Re-opens the gate. While the player is at or below 25% health, it also replays the
        /// effect at half speed and re-subscribes, so the effect keeps cycling slowly until health
        /// recovers or hits stop.
        /// </summary>
        public void hurtEftComplete(TrackEntry entry)
        {
            mCanupdatehurtEft = true;
            if (mPlayer.HpPecent() <= 0.25f)
            {
                mHurtEft.Initialize(true);
                mHurtEft.AnimationState.Complete += hurtEftComplete;
                mHurtEft.AnimationState.TimeScale = 0.5f;
            }
        }

        #endregion

        #region 购物相关处理

        //购买子弹的指引
        public void showBuyBulletTeach()
        {
            
            // The buy-bullet lesson runs only before any level is opened past 0. Otherwise it is
            // simply marked as taught.
            if(PlayerData.OpenedLevel >= 1)
            {
                Global.mIsTeachedBuyBullet = true;
                return;
            }

            Text Txt = mAtkTips.transform.Find("Text").GetComponent<Text>();
            if(Global.resType == 0)
            {
                Txt.text = "Tap to buy bullets";
            }
            else if(Global.resType == res_Location.res_Location_cht)
            {
                Txt.text = "點擊購買子彈";
            }
            else
            {
                Txt.text = "点击购买子弹";
            }

            // Nudges the tips panel 50 left and 40 down and scales it open over 0.5 s. It stops
            // the player and disables both joysticks, and buyBullet re-enables them on the first
            // purchase.
            Vector3 pos = mAtkTips.rectTransform.localPosition;
            pos.x -= 50;
            pos.y -= 40;
            mAtkTips.rectTransform.localPosition = pos;

            mAtkTips.rectTransform.DOScaleY(1f, 0.5f);
            mPlayer.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            findUiByName(gameObject, "img_battlebg_1").GetComponent<JoyStick>().enabled = false;
            findUiByName(gameObject, "img_battlebg_2").GetComponent<JoyStick>().enabled = false;
        }
        /// <summary>
        /// 购买子弹
        /// </summary>
        public void buyBullet()
        {
            // Pressing buy while holding the trial gun throws that gun away instead of buying
            // rounds.
            if(mPlayer.UsedGunIdx == mPlayer.TriedGunIdx)
            {
                mPlayer.ThrowGun();
                return;
            }

			lormeRel.playerWeapon wp = PlayerData.getWeaponByGetIdx(PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedWeapon[mPlayer.UsedGunIdx]);
			lormeRel.structWeapon data = Global.mWeapons[wp.mWeaponId];
			int bulletPrice = Global.getBulletPrice((int)data.mGunType);

            // The first purchase after the lesson is free. It re-enables the joysticks, removes
            // the tips panel and saves preferences so the taught state persists.
            if(!Global.mIsTeachedBuyBullet)
            {
                findUiByName(gameObject, "img_battlebg_1").GetComponent<JoyStick>().enabled = true;
                findUiByName(gameObject, "img_battlebg_2").GetComponent<JoyStick>().enabled = true;
                bulletPrice = 0;
                Global.mIsTeachedBuyBullet = true;
                GameObject.Destroy(mAtkTips.gameObject);
                PlayerPrefs.Save();

            }

			// With too little cash, the shop opens only while the game is running. Otherwise the
			// press does nothing. BuyCashCallBack puts the state back to Running afterwards.
			if (lormeRel.PlayerData.Gold < bulletPrice)
			{
				if(Global.mGameState != Game_State.Game_State_Runing)
				{
					return;
				}
				Camera.main.SendMessage("playSoundError");
				GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shop1")).GetComponent<ShopDialog>().mCallBack += BuyCashCallBack;
				Global.mGameState = Game_State.Game_State_BuyDialog;
				this.mPlayer.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                this.mPlayer.DisJoyStick();
				return;
			}
			// On a purchase, cash is spent (none for the tutorial's one), one sale pack of rounds
			// is added, and the running total for achievement 16 goes up by the same count.
			lormeRel.PlayerData.Gold -= bulletPrice;
			wp.BulletNum += Global.getBulletSellNum((int)data.mGunType);
			PlayerData.setAvhiveValue(16, PlayerData.getAchiveValues(16) + Global.getBulletSellNum((int)data.mGunType));
			updateBulletNum(mPlayer.UsedGunIdx);
			updateGold();
			Camera.main.SendMessage("playClickSound");
			androidMethd.onUse("Cash", Global.getBulletPrice((int)data.mGunType));
            androidMethd.onEvent("buyBullet", "GameName," + Global.mLevelData[PlayerData.mCurFightLevel].mName);
		}

        /// <summary>
        /// Shop close handler: refreshes both currencies, resumes the game and unloads assets the
        /// shop left unused.
        /// </summary>
        void BuyCashCallBack()
        {
            updateGold();
            updateCrystal();
            Global.mGameState = Game_State.Game_State_Runing;
            Resources.UnloadUnusedAssets();
        }
        /// <summary>
        /// 炸弹投放
        /// </summary>
        public void ThrowBomb()
        {
            // With no bombs left, the buy dialog opens regardless of state. The running check only
            // decides whether to switch to BuyDialog and stop the player.
            if (PlayerData.Bomb1 <= 0)
            {
                Camera.main.SendMessage("playSoundError");
                GameObject dialog = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "ui_BuyDialog"));
                dialog.GetComponent<BuyDialog>().mBuyType = buyType.buyType_bomb;
                dialog.GetComponent<BuyDialog>().buyCallback += buyItemCallback;
				if(Global.mGameState != Game_State.Game_State_Runing)
				{
					return;
				}
                Global.mGameState = Game_State.Game_State_BuyDialog;
                mPlayer.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                mPlayer.DisJoyStick();
            }
            else
            {
                PlayerData.Bomb1--;
                //创建子弹
                GameObject obj1 = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/bomb1"));
                // The bomb spawns at the player position with z -0.4 and is pushed along the
                // facing angle plus 90 degrees. At 0 degrees rotation that angle is 90 degrees, so
                // (cos, sin) is (0, 1) and the force is (0, 700). Normalizing cancels the factor
                // of 6. A fixed torque of 15 adds spin.
                Vector3 pos = mPlayer.gameObject.transform.position;
                pos.z = -0.4f;
                obj1.transform.position = pos;
                Rigidbody2D rg = obj1.GetComponent<Rigidbody2D>();
                Vector3 rt = mPlayer.gameObject.transform.rotation.eulerAngles;
                Vector2 objpos = mPlayer.gameObject.transform.position;
                float s = Mathf.Sin((rt.z + 90f) * Mathf.Deg2Rad);
                float c = Mathf.Cos((rt.z + 90f) * Mathf.Deg2Rad);

                Vector2 dt = Vector2.zero;
                dt.x = 6 * c;
                dt.y = 6 * s;
                rg.AddForce(dt.normalized * 700, ForceMode2D.Force);

                rg.AddTorque(15);

                updateBomb1Num();
                Camera.main.SendMessage("playeSound", "player_throw_grenade");
                androidMethd.onUse("bomb1", 1);
            }
        }
        /// <summary>
        /// 投放减速弹
        /// </summary>
        public void ThrowBomb2()
        {
            // Unlike ThrowBomb, the running check comes before the dialog, so nothing opens unless
            // the game is running.
            if (PlayerData.Bomb2 <= 0)
            {
                Camera.main.SendMessage("playSoundError");

                if(Global.mGameState != Game_State.Game_State_Runing)
                {
                    return;
                }
                Global.mGameState = Game_State.Game_State_BuyDialog;
                this.mPlayer.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                this.mPlayer.DisJoyStick();
                GameObject dialog = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "ui_BuyDialog"));
                dialog.GetComponent<BuyDialog>().mBuyType = buyType.buyType_bomb1;
                dialog.GetComponent<BuyDialog>().buyCallback += buyItemCallback;
            }
            else
            {
                // Throws the slowing bomb with the same spawn, force and torque maths as
                // ThrowBomb, using the bomb2 prefab and counter.
                PlayerData.Bomb2--;
                //创建子弹
                GameObject obj1 = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/bomb2"));
                Vector3 pos = mPlayer.gameObject.transform.position;
                pos.z = -0.4f;
                obj1.transform.position = pos;
                Rigidbody2D rg = obj1.GetComponent<Rigidbody2D>();
                Vector3 rt = mPlayer.gameObject.transform.rotation.eulerAngles;
                Vector2 objpos = mPlayer.gameObject.transform.position;
                float s = Mathf.Sin((rt.z + 90f) * Mathf.Deg2Rad);
                float c = Mathf.Cos((rt.z + 90f) * Mathf.Deg2Rad);

                Vector2 dt = Vector2.zero;
                dt.x = 6 * c;
                dt.y = 6 * s;
                rg.AddForce(dt.normalized * 700, ForceMode2D.Force);

                rg.AddTorque(15);

                updateBomb2Num();
                Camera.main.SendMessage("playeSound", "player_throw_grenade");
                androidMethd.onUse("bomb2", 1);
            }
        }
        //炸弹购买完成回调
        void buyItemCallback(buyType type)
        {
            // Buy dialog callback: refreshes the counter for the item type bought, then both
            // currencies, since either may have paid for it.
            if (type == buyType.buyType_bomb)
            {
                updateBomb1Num();
            }
            else if (type == buyType.buyType_bomb1)
            {
                updateBomb2Num();
            }
            else if (type == buyType.buyType_hp)
            {
                updateHpNum();
            }
            updateCrystal();
            updateGold();
        }
        //刷新炸弹数量
        public void updateBomb1Num()
        {
            mTextBomb1Obj.GetComponent<Text>().text = lormeRel.PlayerData.Bomb1 + "";
        }
        //刷新减速弹数量
        public void updateBomb2Num()
        {
            mTextBomb2Obj.GetComponent<Text>().text = lormeRel.PlayerData.Bomb2 + "";
        }
        #endregion

        #region 关卡中的宝箱
        /// <summary>
        /// obj must hold a structBox, since the cast fails otherwise. Each call restarts the box
        /// Spine clip and counts one more box; BoxEftComplete shows the total.
        /// </summary>
        public void showGetBox(object obj)
        {
            //播放动画
            structBox box = (structBox)obj;
            mBoxEft.gameObject.SetActive(true);
            mBoxEft.Initialize(true);
            mBoxEft.AnimationState.Complete += BoxEftComplete;
            mNum++;
        } 
        #endregion

        #region 关卡任务
        //显示关卡任务的文字信息
        public void showLevelTaskMsg(object obj)
        {
            // obj must be a string. An empty message hides the description panel. A non-empty
            // message re-shows the panel when its current text is empty.
            string msg = (string)obj;

            string curMsg = mTxtTaskDes.text;

            if (msg.Length <= 0)
            {
                mTxtTaskDes.gameObject.transform.parent.gameObject.SetActive(false);
            }
            else if (curMsg.Length <= 0)
            {
                mTxtTaskDes.gameObject.transform.parent.gameObject.SetActive(true);
            }
            mTxtTaskDes.text = msg;
        }
        #endregion

        #region 道具获得
        /// <summary>
        /// Empty messages are ignored. While the previous pickup text is still tweening, a clone
        /// plays instead, so back-to-back pickups each get their own notice.
        /// </summary>
        public void ShowGetProp(string msg, string anima)
        {
            if (msg.Length <= 0)
                return;
            if (DOTween.IsTweening(mGetPropTxt.rectTransform))
            {
                showGetPropByCloneObj(msg, anima);
                return;
            }
            mGetPropEft.SetActive(true);

            mPropEft.startingAnimation = anima;
            mPropEft.Initialize(true);
            mGetPropTxt.text = msg;
            // The text starts collapsed at (54.7, 34), scales open and fades. The scale-in and
            // fade-out are also chained in a Sequence, and after a 2.2 s delay the text rises to y
            // 144 over 0.55 s.
            mGetPropTxt.rectTransform.localScale = new Vector3(1, 0, 1);
            Tweener tween = mGetPropTxt.rectTransform.DOScaleY(1, 0.3f);
            Tweener tween3 = mGetPropTxt.DOFade(1, 0.7f);
            Tweener tween4 = mGetPropTxt.DOFade(0, 1f);
            mGetPropTxt.rectTransform.localPosition = new Vector3(54.7f, 34f, 0);
            Tweener tween5 = mGetPropTxt.rectTransform.DOLocalMoveY(144, 0.55f, false);



            tween.SetDelay(0.2f);
            tween4.SetDelay(1.5f);
            tween5.SetDelay(2.2f);

            var sequence = DOTween.Sequence();
            sequence.Append(tween);
            sequence.Append(tween4);
        }

        /// <summary>
        /// Clones the whole pickup effect at the same parent and position, plays the requested
        /// Spine clip and runs the same text tweens. Registering the clone in mRemovedObject lets
        /// destoryOnComplete destroy it when its clip ends.
        /// </summary>
        void showGetPropByCloneObj(string msg, string anima)
        {
            GameObject obj = GameObject.Instantiate(mGetPropEft);
            obj.transform.parent = mGetPropEft.transform.parent;
            obj.transform.position = mGetPropEft.transform.position;
            SkeletonGraphic mPropEft1 = obj.GetComponent<SkeletonGraphic>();
            mPropEft1.startingAnimation = anima;
            mPropEft1.Initialize(true);
            mPropEft1.AnimationState.Complete += destoryOnComplete;
            Text mGetPropTxt1 = obj.transform.Find("PropDescrib").GetComponent<Text>();
            mGetPropTxt1.text = msg;
            mGetPropTxt1.rectTransform.localScale = new Vector3(1, 0, 1);



            Tweener tween = mGetPropTxt1.rectTransform.DOScaleY(1, 0.3f);

            Tweener tween3 = mGetPropTxt1.DOFade(1, 0.7f);
            Tweener tween4 = mGetPropTxt1.DOFade(0, 1f);

            mGetPropTxt1.rectTransform.localPosition = new Vector3(54.7f, 34f, 0);
            Tweener tween5 = mGetPropTxt1.rectTransform.DOLocalMoveY(144, 0.55f, false);



            tween.SetDelay(0.2f);
            tween4.SetDelay(1.5f);
            tween5.SetDelay(2.2f);

            var sequence = DOTween.Sequence();
            sequence.Append(tween);
            sequence.Append(tween4);



            mRemovedObject.Add(obj);
        }

        /// <summary>
        /// The background starts at zero height and opens over 0.5 s. A second tween closes it
        /// after a 1.5 s delay, so it is fully open from 0.5 s to 1.5 s and shut by 2 s.
        /// </summary>
        public void showMsg2(string msg)//没有动画效果
        {
            Vector3 scale = Vector3.one;
            scale.y = 0;
            mMsgBg.rectTransform.localScale = scale;
            mTxtMsg.text = msg;

            mMsgBg.rectTransform.DOScaleY(1, 0.5f);
            mMsgBg.rectTransform.DOScaleY(0, 0.5f).SetDelay(1.5f);
        }

        /// <summary>
        /// Each message gets its own clone of the task panel, centred on the original's parent, so
        /// several messages can overlap. The clone is destroyed through mRemovedObject when its
        /// Spine clip completes.
        /// </summary>
        public void showMsg(string msg)
        {
            GameObject prePropobj = GameObject.Instantiate(mTaskMsgObj);

            RectTransform proprect = prePropobj.GetComponent<RectTransform>();
            proprect.parent = mTaskMsgObj.GetComponent<RectTransform>().parent;
            proprect.localPosition = Vector3.zero;

            SkeletonGraphic mPropEft1 = prePropobj.GetComponent<SkeletonGraphic>();
            mPropEft1.Initialize(true);

            mPropEft1.AnimationState.Complete += destoryOnComplete;

            Text mGetPropTxt1 = proprect.Find("taskMsg").GetComponent<Text>();
            mGetPropTxt1.rectTransform.localScale = Vector3.one;
            mGetPropTxt1.text = msg;
            mGetPropTxt1.rectTransform.localScale = new Vector3(1, 0, 1);

            // The text opens over 0.6 s, and the separate close tween starts after a 2 s delay.
            Tweener tweener1 = mGetPropTxt1.rectTransform.DOScaleY(1, 0.6f);
            Tweener tween2 = mGetPropTxt1.rectTransform.DOScaleY(0f, 0.6f).SetDelay(2f);

            Sequence seq = DOTween.Sequence();
            seq.Append(tweener1);

            mRemovedObject.Add(prePropobj);
        }

        //销毁指定spine动画，因为共用了动画，所以不能使用提示动画完成后的动画
        public void destoryOnComplete(TrackEntry entry)
        {
            // Destroys the first listed object whose current track-0 entry is the one that just
            // completed. Returning right after Remove keeps the loop from walking a shifted list,
            // and entries with no match are ignored.
            for (int i = 0; i < mRemovedObject.Count; i++)
            {
                GameObject obj = mRemovedObject[i];
                if (obj.GetComponent<SkeletonGraphic>().AnimationState.GetCurrent(0) == entry)
                {
                    mRemovedObject.Remove(obj);
                    GameObject.Destroy(obj);
                    return;
                }
            }
        }

        //手动刷新任务信息
        public void keyShowTaskMsg()
        {
            // Replays the shared task panel: restarts its Spine clip, then opens the text over 0.6
            // s, holds it for 2 s and closes it over 0.6 s, chained in a Sequence.
            mTaskMsgObj.SetActive(true);
            mTaskMsgEft.Initialize(true);
            mTaskMsgTxt.rectTransform.localScale = new Vector3(1, 0, 1);
            Tweener tweener1 = mTaskMsgTxt.rectTransform.DOScaleY(1, 0.6f);
            Tweener tween2 = mTaskMsgTxt.rectTransform.DOScaleY(0f, 0.6f);

            tween2.SetDelay(2f);

            Sequence seq = DOTween.Sequence();
            seq.Append(tweener1);
            seq.Append(tween2);
            Camera.main.SendMessage("playClickSound");
        }

        /// <summary>
        /// 显示信息弹框
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="isfirst">判断是否是开场动画中的提示</param>
        public void showTaskMsgPanel(string msg, bool isfirst = false)
        {
            // Until movement has been taught, the message is only stored in mTaskMsgTxt, and
            // cinemaCallback(0) reads it back later. While paused, only the description changes;
            // the first message then calls TaskEftAnimaComplete directly because no animation will
            // play.
            if (!Global.mIsTeachMove)
            {
                mTaskMsgTxt.text = msg;
                return;
            }
            if(Global.mGameState == Game_State.Game_State_Pause)
            {
                mTxtTaskDes.text = msg;
                if(isfirst)
                {
                    TaskEftAnimaComplete(null);
                }
                return;
            }
            // Normal path: restarts the panel clip and writes the message to both texts. For the
            // first message it hooks TaskEftAnimaComplete to the clip's end, then opens, holds and
            // closes the panel text.
            mTaskMsgObj.SetActive(true);
            mTaskMsgEft.Initialize(true);
            mTxtTaskDes.text = msg;
            if (isfirst)
            {
                mTaskMsgEft.AnimationState.Complete += TaskEftAnimaComplete;
            }

            mTaskMsgTxt.text = msg;
            mTaskMsgTxt.rectTransform.localScale = new Vector3(1, 0, 1);
            Tweener tweener1 = mTaskMsgTxt.rectTransform.DOScaleY(1, 0.6f);
            Tweener tween2 = mTaskMsgTxt.rectTransform.DOScaleY(0f, 0.6f);

            tween2.SetDelay(2f);

            Sequence seq = DOTween.Sequence();
            seq.Append(tweener1);
            seq.Append(tween2);

        }

        /// <summary>
        /// Reveals the description panel by growing it from zero scale at the centre to full size
        /// at its saved position over 0.6 s. entry is unused, so the direct null call works.
        /// </summary>
        void TaskEftAnimaComplete(TrackEntry entry)
        {
            mTxtTaskDes.rectTransform.parent.gameObject.SetActive(true);
            Image addbg = mTxtTaskDes.rectTransform.parent.gameObject.GetComponent<Image>();
            Vector3 pos = addbg.transform.localPosition;
            addbg.rectTransform.localPosition = new Vector3(0, 0, 0);
            addbg.rectTransform.localScale = new Vector3(0, 0, 0);
            addbg.rectTransform.DOScale(1, 0.6f);
            addbg.rectTransform.DOLocalMove(pos, 0.6f);
        }
        #endregion

        #region 点击装弹按钮
        public void keyEquipBullet()
        {
            // The first reload press during the tutorial logs events and removes the pointer
            // arrow. The "teachbullet" preference makes the "teach" event fire only once across
            // runs.
            if (!Global.mIsTeachAddBullet)
            {
                androidMethd.onEvent("teach-equipBullet", "param,1");
                if(PlayerPrefs.GetString("teachbullet","0") == "0")
                {
                    androidMethd.onEvent("teach", "tid,2");
                    PlayerPrefs.SetString("teachbullet", "1");
                    PlayerPrefs.Save();
                }
                androidMethd.onEvent("teach-1", "tid,2");
                GameObject.Destroy(mTeachObj);
                Global.mIsTeachAddBullet = true;
            }

            playerWeapon wp = PlayerData.getWeaponByGetIdx(PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].mCurUsedWeapon[mPlayer.UsedGunIdx]);
            // A press is ignored while a reload timer is running and the magazine is empty.
            // Otherwise the magazine rounds go back to the reserve: 7 loaded and 40 reserve
            // becomes 0 and 47. The reload timer then restarts from the weapon's reload time.
            if (mPlayer.mBulletTime > 0 && wp.BulletNumInCharger <= 0)
            {
                return;
            }
            int crutBullet = wp.BulletNumInCharger;
            wp.BulletNum += crutBullet;
            wp.BulletNumInCharger = 0;
            mPlayer.mBulletTime = wp.getBulletTime();
            updateBulletNum(mPlayer.UsedGunIdx);
            showBulletEft();
        }


        #endregion

        #region 任务结束的处理
        /// <summary>
        /// The temporary icon flies from the centre to the box counter in 0.5 s. It then hides, and
        /// the real icon shows the total, for example "x 2".
        /// </summary>
        public void BoxEftComplete(TrackEntry entry)
        {
            mBoxIocnTemp.gameObject.SetActive(true);
            mBoxIocnTemp.rectTransform.localPosition = Vector3.zero;

            mBoxIocnTemp.rectTransform.DOLocalMove(mBoxIcon.rectTransform.localPosition, 0.5f).OnComplete(() =>
            {
                mBoxIocnTemp.gameObject.SetActive(false);
                mBoxIcon.gameObject.SetActive(true);
                mBoxIcon.transform.Find("box_num").gameObject.GetComponent<Text>().text = "x " + mNum;
            });
        }


        /// <summary>
        /// Switches the state to success, plays the win clip on the localized or default graphic,
        /// and stops the player body. MissionSpineComplete decides what follows.
        /// </summary>
        public void showMissionSuccess()
        {
            Camera.main.SendMessage("playeSound", "Win");
            Global.mGameState = Game_State.Game_State_success;

            if (Global.resType == res_Location.res_Location_ch || Global.resType == res_Location.res_Location_cht)
            {
                mMissionEndEftCh.gameObject.SetActive(true);
                mMissionEndEftCh.startingAnimation = "win_1";
                mMissionEndEftCh.Initialize(true);

                mMissionEndEftCh.AnimationState.Complete += MissionSpineComplete;
            }
            else
            {
                mMissionEndEft.gameObject.SetActive(true);
                mMissionEndEft.startingAnimation = "win_1";
                mMissionEndEft.Initialize(true);

                mMissionEndEft.AnimationState.Complete += MissionSpineComplete;
            }
            mPlayer.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        }

        /// <summary>
        /// In endless mode a loss goes straight to the Settlement scene. Other modes play the lose
        /// clip and continue through MissionSpineComplete.
        /// </summary>
        public void showMissionFaild()
        {
            if (Global.mGameMode == GAME_MODE.GAME_MODE_ENDLESS)
            {
                //显示无尽模式的结算界面
                SceneManager.LoadScene("Settlement");
                Global.mGameState = Game_State.Game_State_faild;
            }
            else
            {
                if (Global.resType == res_Location.res_Location_ch || Global.resType == res_Location.res_Location_cht)
                {
                    Camera.main.SendMessage("playeSound", "Lose");
                    Global.mGameState = Game_State.Game_State_faild;
                    mMissionEndEftCh.gameObject.SetActive(true);
                    mMissionEndEftCh.startingAnimation = "failed_1";
                    mMissionEndEftCh.Initialize(true);

                    mMissionEndEftCh.AnimationState.Complete += MissionSpineComplete;
                }
                else
                {
                    Camera.main.SendMessage("playeSound", "Lose");
                    Global.mGameState = Game_State.Game_State_faild;
                    mMissionEndEft.gameObject.SetActive(true);
                    mMissionEndEft.startingAnimation = "failed_1";
                    mMissionEndEft.Initialize(true);

                    mMissionEndEft.AnimationState.Complete += MissionSpineComplete;
                }
            }

            mPlayer.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        }

        /// <summary>
        /// When the level just finished is the newest one and certain conditions hold, a gift
        /// dialog opens first. Level 2 qualifies when weapon 31 is not owned; levels 5 and 8
        /// qualify when the free-use gun is not owned. The gun index picks Shpoidx, and an unlisted
        /// index leaves it at its default. Every other case loads Settlement immediately.
        /// </summary>
        private void MissionSpineComplete(TrackEntry entry)
        {
            if (PlayerData.mCurFightLevel == PlayerData.OpenedLevel && PlayerData.mCurFightLevel == 2 && !PlayerData.isGetWeapon(31))//疯狂射杀试用
            {
                GiftDialog dialog = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shopgift")).GetComponent<GiftDialog>();
                dialog.mCallBack = GunPackgeCallBack;
                dialog.Shpoidx = 21;
            }
            else if(PlayerData.mCurFightLevel == PlayerData.OpenedLevel && PlayerData.mCurFightLevel == 5 && Global.m_FreeUseGunIdx >= 0 && !PlayerData.isGetWeapon(Global.m_FreeUseGunIdx))
            {
                GiftDialog dialog = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shopgift")).GetComponent<GiftDialog>();
                dialog.mCallBack = GunPackgeCallBack;
                if (Global.m_FreeUseGunIdx == 31)//疯狂射被打
                {
                    dialog.Shpoidx = 21;
                }
                else if (Global.m_FreeUseGunIdx == 29)//疯狂火推
                {
                    dialog.Shpoidx = 24;
                }
                else if (Global.m_FreeUseGunIdx == 34)//小手枪
                {
                    dialog.Shpoidx = 22;
                }
                else if(Global.m_FreeUseGunIdx == 25)//Im43
                {
                    dialog.Shpoidx = 23;
                }
                else if (Global.m_FreeUseGunIdx == 10)//M60
                {
                    dialog.Shpoidx = 25;
                }
            }
            else if(PlayerData.mCurFightLevel == PlayerData.OpenedLevel && PlayerData.mCurFightLevel == 8 && Global.m_FreeUseGunIdx >= 0 && !PlayerData.isGetWeapon(Global.m_FreeUseGunIdx))
            {
                GiftDialog dialog = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shopgift")).GetComponent<GiftDialog>();
                dialog.mCallBack = GunPackgeCallBack;
                if (Global.m_FreeUseGunIdx == 31)//疯狂射被打
                {
                    dialog.Shpoidx = 21;
                }
                else if (Global.m_FreeUseGunIdx == 28)//多管猎枪
                {
                    dialog.Shpoidx = 26;
                }
                else if (Global.m_FreeUseGunIdx == 29)//疯狂火推
                {
                    dialog.Shpoidx = 24;
                }
                else if (Global.m_FreeUseGunIdx == 34)//小手枪
                {
                    dialog.Shpoidx = 22;
                }
                else if (Global.m_FreeUseGunIdx == 25)//Im43
                {
                    dialog.Shpoidx = 23;
                }
                else if (Global.m_FreeUseGunIdx == 10)//M60
                {
                    dialog.Shpoidx = 25;
                }
            }
            else
            {
                SceneManager.LoadScene("Settlement");
            }
        }

        /// <summary>
        /// Gift dialog close handler: refreshes cash, diamonds, potions and bombs, then loads
        /// Settlement, so both paths end on that scene.
        /// </summary>
        private void GunPackgeCallBack()
        {
            updateGold();
            updateCrystal();
            updateHpNum();
            updateBomb1Num();
            SceneManager.LoadScene("Settlement");
        }
        //显示或隐藏指定ui
        public void setUIEnable(string objname, bool visiable)
        {
            // objname must exist somewhere under this object, because a null result from
            // findUiByName would fail on SetActive.
            findUiByName(gameObject, objname).SetActive(visiable);
        }


        public GameObject findUiByName(GameObject parent, string objname)
        {
            // Transform.Find resolves a direct child or a slash path, inactive ones included.
            // Failing that, a depth-first search matches exact names at any depth and returns the
            // first hit, or null when none matches.
            Transform useItemItemdesc = parent.transform.Find(objname);
            if (useItemItemdesc != null)
            {
                return useItemItemdesc.gameObject;
            }
            else
            {
                for (int i = 0; i < parent.transform.childCount; i++)
                {
                    Transform child = parent.transform.GetChild(i);
                    if (child.name == objname)
                    {
                        return child.gameObject;
                    }
                    else
                    {
                        GameObject obj = findUiByName(child.gameObject, objname);
                        if (obj != null)
                        {
                            return obj;
                        }
                    }
                }
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Enabling or disabling the EventSystem object turns all UI input on or off. It relies on
        /// Start having found that object.
        /// </summary>
        public void enableTouch(bool param)
        {
            mEventSystem.SetActive(param);
        }

        /// <summary>
        /// 点击暂停按钮
        /// </summary>
        public void keyPause()
        {
            // Spawns the pause view with a back-reference to this HUD. From the second press in
            // this battle on, the pause view may show an interstitial.
            Camera.main.SendMessage("playClickSound");
            PauseView pauseview = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_paused")).GetComponent<PauseView>();
            pauseview.mBulletUi = this;

            m_numOfPause++;
            if(m_numOfPause > 1)
            {
                pauseview.m_canshowInterstital = true;
            }
            //教学中点击暂停直接加载
            if(PlayerData.OpenedLevel == 3 && PlayerData.mCurFightLevel == 3 && Global.isteachingChangeContral)
            {
                // Pausing during the level-3 control tutorial ends it: both joysticks are
                // re-enabled and the tutorial panel is destroyed.
                this.transform.Find("img_battlebg_1").gameObject.GetComponent<JoyStick>().enabled = true;
                this.transform.Find("img_battlebg_2").gameObject.GetComponent<JoyStick>().enabled = true;
                GameObject.Destroy(mTeachObj);
            }



        }

        #region 更换地图
        public void changeMap(string mapName)
        {
            // StartCoroutine runs LoadMap up to its one-second wait, so the overlay below is
            // assigned before the coroutine destroys it.
            Global.hasBox = false;
            StartCoroutine(LoadMap(mapName));
            MapLoading = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/LoadingAnima"));
            MapLoading.transform.parent = this.transform;
            ((RectTransform)MapLoading.transform).localPosition = Vector2.zero;

        }


        /// <summary>
        /// After one second the object pool is cleared, the map prefab at the given Resources path
        /// is created, and its map and scene files are read before the overlay is removed.
        /// </summary>
        IEnumerator LoadMap(string str)
        {
            yield return new WaitForSeconds(1f);
            GameObjectPool.getInstance().ClearAll();
            GameObject obj1 = GameObject.Instantiate(Resources.Load<GameObject>(str));
            MapScript s1 = obj1.GetComponent<MapScript>();
            s1.ReadMapFile();
            s1.ReadScnFile();
            GameObject.Destroy(MapLoading);
            yield return obj1;
        } 
        #endregion

        #region 教学触发事件回调
        public void cinemaCallback(int idx)
        {
            // Index 0 replays the stored task text as the first message; index 1 shows the
            // starting item notices. Both re-enable the joysticks. Index 12 leaves everything
            // unchanged, and any other index only re-enables the joysticks.
            if (idx == 0)//教学提示任务
            {
                string msg = mTaskMsgTxt.text;

                showTaskMsgPanel(msg, true);
                this.transform.Find("img_battlebg_1").gameObject.GetComponent<JoyStick>().enabled = true;
                this.transform.Find("img_battlebg_2").gameObject.GetComponent<JoyStick>().enabled = true;
            }
            else if (idx == 1)
            {
                // Started by name, which must match the coroutine method below.
                StartCoroutine("showTeachStr");
                this.transform.Find("img_battlebg_1").gameObject.GetComponent<JoyStick>().enabled = true;
                this.transform.Find("img_battlebg_2").gameObject.GetComponent<JoyStick>().enabled = true;
            }
            else if (idx == 12)//电影膜反馈
            {
            }
            else//其他恢复枪状态
            {
                this.transform.Find("img_battlebg_1").gameObject.GetComponent<JoyStick>().enabled = true;
                this.transform.Find("img_battlebg_2").gameObject.GetComponent<JoyStick>().enabled = true;
            }
        }

        IEnumerator showTeachStr()
        {
            // Three pickup notices 1.5 s apart, localized by resource type. Notices that arrive
            // while the previous text is still tweening go through the clone path in ShowGetProp.
            if (Global.resType == res_Location.res_Location_cht)
            {
                ShowGetProp("手槍 X1", "prop3");
            }
            else if (Global.resType == res_Location.res_Location_ch)
            {
                ShowGetProp("手枪 X1", "prop3");
            }
            else
            {
                ShowGetProp("Pistol X1", "prop3");
            }
            yield return new WaitForSeconds(1.5f);
            if (Global.resType == res_Location.res_Location_cht || Global.resType == res_Location.res_Location_ch)
            {
                ShowGetProp("背心 X1", "prop3");
            }
            else
            {
                ShowGetProp("Vest X1", "prop2");
            }
            yield return new WaitForSeconds(1.5f);
            if (Global.resType == res_Location.res_Location_cht)
            {
                ShowGetProp("對講機 X1", "prop3");
            }
            else if (Global.resType == res_Location.res_Location_ch)
            {
                ShowGetProp("对讲机 X1", "prop3");
            }
            else
            {
                ShowGetProp("Intercom X1", "prop1");
            }
            yield return null;
        } 
        #endregion

        public void showRelifeDialog()
        {
            // Endless mode with three or more revives used fails the run directly. Otherwise the
            // revive dialog opens with a back-reference to this HUD. The state is HeroDie in both
            // cases.
            if(Global.mGameMode == GAME_MODE.GAME_MODE_ENDLESS && Global.mRelifeNum >= 3)
            {
                Global.mGameState = Game_State.Game_State_HeroDie;
                showMissionFaild();
            }
            else
            {
                Global.mGameState = Game_State.Game_State_HeroDie;
                GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_relifeDialog")).GetComponent<ui_relifeDialog>().mBulletUi = this;
            }
            

            
        }

        #region 血量瓶购买

        /// <summary>
        /// 刷新血瓶数量
        /// </summary>
        public void updateHpNum()
        {
            // Potion count shown with an "x" prefix.
            mHptxt.text = "x" + PlayerData.HpNum;
        }

        #endregion

        #region 杀敌计数
        public void updateKillNum()
        {
        }
        #endregion

        #region boss相关

        public void updateBossHp(float Pecent)
        {
            // The first update after the bar is hidden ignores Pecent and animates the fill from 0
            // to 1 over 0.2 s. In endless mode it also shows the boss warning. Later calls set the
            // fill directly.
            if (mBossHp.transform.parent.gameObject.activeSelf == false)
            {
                mBossHp.transform.parent.gameObject.SetActive(true);
                mBossHp.fillAmount = 0;
                mBossHp.DOFillAmount(1f, 0.2f);

                if (Global.mGameMode == GAME_MODE.GAME_MODE_ENDLESS)
                {
                    showBossWaring();
                }
            }
            else
            {
                mBossHp.fillAmount = Pecent;
            }

            // In endless mode an empty bar hides the boss bar, so the next boss starts again with
            // the intro fill and warning.
            if (Pecent <= 0 && Global.mGameMode == GAME_MODE.GAME_MODE_ENDLESS)
            {
                mBossHp.transform.parent.gameObject.SetActive(false);
            }
        }
        #endregion

        #region 血量瓶加血
        /// <summary>
        /// 加血
        /// </summary>
        public void keyAddhp()
        {
            // With no potions, the heal-potion buy dialog opens only while the game is running.
            // Otherwise mPlayer.useHpNum decides; a false result consumes nothing, and a success
            // costs one potion and refreshes the counter.
            if (PlayerData.HpNum <= 0)
            {
                //购买血量瓶
                Camera.main.SendMessage("playSoundError");

                if (Global.mGameState != Game_State.Game_State_Runing)
                {
                    return;
                }
                Global.mGameState = Game_State.Game_State_BuyDialog;
                mPlayer.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                mPlayer.DisJoyStick();

                GameObject dialog = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "ui_BuyDialog"));
                dialog.GetComponent<BuyDialog>().mBuyType = buyType.buyType_hp;
                dialog.GetComponent<BuyDialog>().buyCallback += buyItemCallback;
                return;
            }
            if(!mPlayer.useHpNum())
            {
                return;
            }
            androidMethd.onUse("HP", 1);
            PlayerData.HpNum--;
            updateHpNum();
        }
        #endregion

        #region boss警告
        //显示boss警告
        public void showBossWaring()
        {
            // The completion handler is subscribed only on the first call, while the count is 0,
            // so repeated warnings do not stack handlers. The count then restarts at 1.
            mBossWaring.gameObject.SetActive(true);
            if (waringcount == 0)
            {
                mBossWaring.AnimationState.Complete += bossWaringColplete;
            }
            waringcount = 1;

        }
        /// <summary>
        /// Completions counted since the warning was last shown, starting at 1.
        /// </summary>
        int waringcount = 0;//出现boss警告的播放次数

        /// <summary>
        /// The warning hides after three completions: the count goes from 1 to 2, 3 and 4, and at 4
        /// the warning is hidden and the count reset to 1.
        /// </summary>
        void bossWaringColplete(TrackEntry entry)
        {
            waringcount++;
            if (waringcount >= 4)
            {
                waringcount = 1;
                mBossWaring.gameObject.SetActive(false);
            }
        } 
        #endregion
    }
}
