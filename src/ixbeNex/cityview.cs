/*
 * Drives the main city screen, the hub from which the player picks a campaign level, opens task
 * levels, claims online-time boxes and reaches the shop, equipment, upgrade, arsenal and
 * achievement views. Start wires every button, runs entrance tweens, fills the level list through
 * the ScrollList callbacks listCellAtIdx, ListCellNum and cellTouched, then shows at most one
 * tutorial guide and at most one startup popup. Update refreshes the time-box bars, the one-second
 * task timers, purchase effects, the automatic daily-reward popup and the sale countdown. Leaving
 * the screen always goes setNextView, then actionExit's exit tweens, then actionExitCallback,
 * which calls loadView. The flags mExit, showdaily and showfbdialog are shared between these paths
 * and keep the daily popup from opening during a transition, a second time, or over the Facebook
 * dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using ixbeNex;
using lormeRel;
using DG.Tweening;
using System;

namespace ixbeNex
{
    public class CityView : BaseUI
    {
        /// <summary>
        /// Root "Canvas" child of this object, assigned at the top of Start. Every later Find on a
        /// button or label goes through it, so methods that use it must run after Start.
        /// </summary>
        GameObject mCanvas;
        /// <summary>
        /// Level list. Start replaces its cell-count, cell-build and touch delegates with this
        /// class's methods before the first reloadData.
        /// </summary>
        ScrollList mList;
  
        /// <summary>
        /// Seconds left until the next updateTaskTime call. Update counts it down by frame time and
        /// resets it to 1, so the task labels refresh about once per second.
        /// </summary>
        [HideInInspector]
        public float mTimeTemp;

        /// <summary>
        /// Guide overlay made by Start for the current tutorial step, or null when no step applies.
        /// Several checks use it as "a tutorial is on screen", for example to hold back the
        /// daily-reward and sale popups.
        /// </summary>
        RectTransform mTeachPanel;

        /// <summary>
        /// Set by actionExit. After that, Update no longer opens the daily-reward popup while the
        /// exit tweens run.
        /// </summary>
        bool mExit;

        Text mtxtGunTime;

        GameObject mtxtGunTimeParent;

        [Tooltip("未开启的关卡图标材质")]
        public Material _material;

        /// <summary>
        /// Latch set once the daily-reward dialog has been opened by any path, so the per-frame
        /// check in Update does not create another copy.
        /// </summary>
        bool showdaily;
        /// <summary>
        /// Set when the Facebook dialog is shown. It blocks Update's automatic daily-reward popup,
        /// which that dialog's own buttons open instead.
        /// </summary>
        bool showfbdialog;

        [Tooltip("礼包时间倒计时")]
        public Text m_Time;

        [Tooltip("头像")]
        public Image mHeadIcon;

        [Tooltip("宝箱进度时间")]
        public Image[] m_timePecent;
        /// <summary>
        /// One Spine box per online-time reward, indexed the same as the five thresholds. "close"
        /// plus number loops while a box is ready to claim, and "closed" plus number marks it as
        /// claimed.
        /// </summary>
        public Spine.Unity.SkeletonGraphic[] m_boxAnimations;
        public Spine.Unity.SkeletonGraphic m_packageeft;
        /// <summary>
        /// Per box: 1 once today's online time has reached its threshold, else 0. Start and
        /// updateTimeGift set entries to 1, and keyGetTimeGift refuses any box whose entry is still
        /// 0.
        /// </summary>
        int[] m_boxTimeFlag = new int[5];
        /// <summary>
        /// Allows the unlock animation on the newest level cell to play once. Start clears it when
        /// fewer than 2 levels are open or a tutorial step runs, and listCellAtIdx clears it after
        /// playing it.
        /// </summary>
        bool showOpen = true;

        void Start()
        {
            // Sets normal game speed in case the previous scene left the game paused or slowed.
            Time.timeScale = 1;

            // A pending interstitial request is consumed here, with the flag cleared first so it
            // is asked for once per set flag.
            if(Global.mRequestIntisAds)
            {
                Global.mRequestIntisAds = false;
                AdsScript.RequestInterstitial(); 
            }                   

            if (PlayerData.OpenedLevel < 2)
            {
                showOpen = false;
            }
            mExit = false;
            mCanvas = this.transform.Find("Canvas").gameObject;
           
            GameObject btn1 = mCanvas.transform.Find("btn_cityequip_1").gameObject;
            Button b1 = btn1.GetComponent<Button>();
            b1.onClick.AddListener(keyEquip);

            // eq flag
            GameObject node = b1.transform.Find("Image").gameObject;
            // Red dot on the equipment button, on when either check says a weapon or an item can
            // be put on.
            node.SetActive(Global.cheackWeaponPutOn() || Global.cheackEquipPutOn());
            // upgrade button
            Button btn2 = mCanvas.transform.Find("btn_cityupgrade_1").GetComponent<Button>();
            btn2.onClick.AddListener(keyUpgrade);
            // skill button
            Button btn3 = mCanvas.transform.Find("btn_cityskill_1").GetComponent<Button>();
            btn3.onClick.AddListener(keySkillView);

            // Copies daily-reward availability into a global flag read elsewhere.
            Global.showsuipianflag = PlayerData.mCanGetDailyReward;
           
            // shop button
            Button btnShop = mCanvas.transform.Find("btn_cityshop").GetComponent<Button>();
            btnShop.onClick.AddListener(delegate { keyShop(); });

            // Shop red dot, shown during an activity while weapon 42 is not owned and the global
            // tips flag is on.
            if (Global.isInActivity() && (!PlayerData.isGetWeapon(42)) && Global.m_showM16Tips)
            {
                GameObject nodeShop = btnShop.transform.Find("Image").gameObject;
                nodeShop.SetActive(true);
            }
            
            Button btn4 = mCanvas.transform.Find("btnachive").GetComponent<Button>();
            btn4.onClick.AddListener(delegate { keyAchivement(); });


            //daily reward
            mCanvas.transform.Find("btnDaily").GetComponent<Button>().onClick.AddListener(keyDailyReward);

            // goldpanel
            mCanvas.transform.Find("img_citybg_1").Find("img_gold_1").Find("img_gold_3").GetComponent<Button>().onClick.AddListener(keyShopDialog);
            mCanvas.transform.Find("img_citybg_1").Find("img_gold_1").Find("img_gold_1 (1)").Find("img_gold_2").GetComponent<Button>().onClick.AddListener(keyShopDialog);


            // ads
            Button btnAds = mCanvas.transform.Find("btn_ads").GetComponent<Button>();
            btnAds.onClick.AddListener(keyAds);
            // With no ad views left the ad button is hidden. Otherwise it starts 200 units to the
            // right and slides back to its layout position in 0.4 s.
            if (Global.mAdsNum <= 0)
            {
                btnAds.gameObject.SetActive(false);
            }
            else
            {
                RectTransform t = btnAds.transform as RectTransform;
                Vector3 v = t.localPosition;
                v.x += 200;
                t.localPosition = v;
                t.DOLocalMoveX(v.x - 200, 0.4f);
            }


            // packge btn
            Button btn5 = mCanvas.transform.Find("package").GetComponent<Button>();
            btn5.onClick.AddListener(keyPackage);          

            // Pulsing gift button: grow to 1.1x over 0.8 s, shrink back over 0.8 s, looped forever
            // by the Sequence below.
            Tweener t1 = btn5.transform.DOScale(Vector3.one * 1.1f, 0.8f);
            Tweener t2 = btn5.transform.DOScale(Vector3.one, 0.8f);

            Sequence seq = DOTween.Sequence();   // 创建Sequence
            seq.Append(t1);  // 添加动画1              
            seq.Append(t2);   // 添加动画2
            seq.SetLoops(-1);  // 设置循环次数（-1表示无限循环）

            // Picks the gift offer. getCurSaleItem gives a sale index or a negative value. Offer
            // 11 takes over when it is the first current sale item and fewer than mSaleItemDelta
            // seconds have passed since its start time. For example, if the offer started 1000 s
            // ago and mSaleItemDelta is 3600, idx becomes 11. A non-negative idx means a timed
            // sale, so the countdown text is shown. Otherwise a regular shop offer is used and the
            // timer stays hidden.
            int idx = Global.getCurSaleItem();
            this.m_Time.gameObject.SetActive(false);
            if (Global.mCurSaleItem.Count > 0 && Global.mCurSaleItem[0]==11)
            {
                // Seconds since the Unix epoch in UTC minus the stored start time, truncated to
                // int.
                int subtime = (int)((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds - Global.m_zhongjilibaoTime);
                if (subtime < Global.mSaleItemDelta)
                {
                    idx = 11;
                }
            }

            if (idx >= 0)
            {
                Global.mPackageIdx = idx;
                this.m_Time.gameObject.SetActive(true);
            }
            else
            {
                Global.mPackageIdx = Global.getShopIdxForDialog();                
            }
            this.m_packageeft.gameObject.SetActive(false);
            // The button image follows the chosen offer. Offers 16 and 20 share one picture with
            // Spine effect "2", offer 17 uses effect "3", and any index not listed keeps the
            // prefab's own sprite with no effect.
            if (Global.mPackageIdx == 11)
            {
                btn5.image.sprite = Resources.Load<Sprite>("UITexture/city/city_btn_12");
            }
            else if (Global.mPackageIdx == 8)
            {
                btn5.image.sprite = Resources.Load<Sprite>("UITexture/city/city_btn_6");
            }
            else if (Global.mPackageIdx == 9)
            {
                btn5.image.sprite = Resources.Load<Sprite>("UITexture/city/city_btn_7");
            }
            else if (Global.mPackageIdx == 10)
            {
                btn5.image.sprite = Resources.Load<Sprite>("UITexture/city/city_btn_8");
            }
            else if(Global.mPackageIdx == 15)
            {
                btn5.image.sprite = Resources.Load<Sprite>("UITexture/city/city_btn_9");
            }
            else if (Global.mPackageIdx == 16 || Global.mPackageIdx == 20)
            {
                btn5.image.sprite = Resources.Load<Sprite>("UITexture/city/city_btn_10");
                this.m_packageeft.gameObject.SetActive(true);
                this.m_packageeft.AnimationState.SetAnimation(0, "2", true);
            }
            else if(Global.mPackageIdx == 17)
            {
                btn5.image.sprite = Resources.Load<Sprite>("UITexture/city/city_btn_11");
                this.m_packageeft.gameObject.SetActive(true);
                this.m_packageeft.AnimationState.SetAnimation(0, "3", true);
            }
            // contact button
            Button btn6 = mCanvas.transform.Find("btn_fb").GetComponent<Button>();
            btn6.onClick.AddListener(keyFaceBook);
            // The contact button is turned on when no ad views remain, so it takes the place of
            // the hidden ad button.
            if (Global.mAdsNum <= 0)
            {
                btn6.gameObject.SetActive(true);
            }


            //Active Code
            mCanvas.transform.Find("btn_acode").GetComponent<Button>().onClick.AddListener(keyActiveCode);
            // settings
            Button btn7 = mCanvas.transform.Find("img_citybg_1").Find("img_gold_1").Find("btn_instll_1").GetComponent<Button>();
            btn7.onClick.AddListener(keySet);


            // Entrance animation: the equipment, upgrade, arsenal, achievement and shop buttons
            // are moved 140 units down and tweened back up over 0.4 s, each starting at a
            // different delay.
            RectTransform t2rr1 = btn1.GetComponent<RectTransform>();
            RectTransform t2rr2 = btn2.GetComponent<RectTransform>();
            RectTransform t2rr3 = btn3.GetComponent<RectTransform>();
            RectTransform t2rr4 = btn4.GetComponent<RectTransform>();
            RectTransform t2rr5 = btnShop.GetComponent<RectTransform>();

            Vector3 v1 = t2rr1.localPosition;
            Vector3 v2 = t2rr2.localPosition;
            Vector3 v3 = t2rr3.localPosition;
            Vector3 v4 = t2rr4.localPosition;
            Vector3 v5 = t2rr5.localPosition;

            v1.y -= 140;
            v2.y -= 140;
            v3.y -= 140;
            v4.y -= 140;
            v5.y -= 140;

            t2rr1.localPosition = v1;
            t2rr2.localPosition = v2;
            t2rr3.localPosition = v3;
            t2rr4.localPosition = v4;
            t2rr5.localPosition = v5;

            // Delays are 0 for equipment, 0.1 shop, 0.2 upgrade, 0.3 arsenal and 0.4 achievement.
            // The achievement tween ends last, so its completion callback actionIn runs once every
            // button has reached its final place.
            t2rr1.DOLocalMoveY(v1.y + 140, 0.4f);
            Tweener moveUI1 = t2rr2.DOLocalMoveY(v2.y + 140, 0.4f);
            Tweener moveUI2 = t2rr5.DOLocalMoveY(v5.y + 140, 0.4f);
            Tweener moveUI3 = t2rr4.DOLocalMoveY(v4.y + 140, 0.4f);

            Tweener moveUI4 = t2rr3.DOLocalMoveY(v3.y + 140, 0.4f);
            moveUI1.SetDelay(0.2f);
            moveUI2.SetDelay(0.1f);
            moveUI4.SetDelay(0.3f);
            moveUI3.SetDelay(0.4f);
            moveUI3.OnComplete(actionIn);


            // task buttons
            Button but5 = mCanvas.transform.Find("img_citybg_5").GetComponent<Button>();
            Button but6 = mCanvas.transform.Find("img_citybg_6").GetComponent<Button>();
            but5.onClick.AddListener(keyTask1);
            but6.onClick.AddListener(keyTask2);
            RectTransform r1 = but5.GetComponent<RectTransform>();
            // The two task panels start turned 90 degrees about X in opposite directions and flip
            // flat over 0.5 s. actionExit turns them back the same way.
            r1.localRotation = Quaternion.Euler(new Vector3(-90, 0, 0));
            r1.DOLocalRotate(Vector3.zero, 0.5f);
            RectTransform r2 = but6.GetComponent<RectTransform>();
            r2.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
            r2.DOLocalRotate(Vector3.zero, 0.5f);
            mCanvas.transform.Find("img_citybg_7").gameObject.SetActive(false);


            // list
            mList = mCanvas.transform.Find("ListView").GetComponent<ScrollList>();

            // The role panel and the currency bar start 100 units higher and slide down into place
            // over 0.5 s.
            RectTransform t3 = mCanvas.transform.Find("img_role").GetComponent<RectTransform>();
            RectTransform t4 = mCanvas.transform.Find("img_citybg_1").Find("img_gold_1").GetComponent<RectTransform>();


            Vector3 vr1 = t3.localPosition;
            Vector3 vr2 = t4.localPosition;

            vr1.y += 100;
            vr2.y += 100;
            t3.localPosition = vr1;
            t4.localPosition = vr2;

            t3.DOLocalMoveY( vr1.y - 100, 0.5f);
            t4.DOLocalMoveY(vr2.y - 100, 0.5f);


            // info
            Button sellChangeGunButton = mCanvas.transform.Find("img_role").Find("img_role_1").GetComponent<Button>();
            sellChangeGunButton.onClick.AddListener(keyInfo);


            // Each delegate is removed from the list's own default before this class's handler is
            // added. For the count and cell delegates, a multicast call returns the last handler's
            // value, so leaving the defaults attached would add extra calls. reloadData must
            // follow so the list is built with these handlers.
            mList.fCellNumber -= mList.cellNumber;
            mList.fCellNumber += ListCellNum;            
            mList.fcellAtIndex -= mList.tabCellAtIndex;
            mList.fcellAtIndex += listCellAtIdx;
            mList.fcellTouched += cellTouched;
            mList.reloadData();


            // Fills the gold, diamond, experience and level displays from PlayerData.
            updateGold();
            updateCrystal();
            updateExp();
            updateLevel();

            // Scrolls the list toward the newest open level: 280 units per level past the first,
            // capped at 3800. For OpenedLevel 5, curx is 1120 and the loop calls setOffSet with 0,
            // -2, ... up to -1118, so the list ends at about -1118.
            if (PlayerData.OpenedLevel >= 2)
            {
                float curx = (PlayerData.OpenedLevel - 1) * 280;
                if(curx > 3800)
                {
                    curx = 3800;
                }
                for (int i = 0; i < curx / 2; i++)
                {
                    mList.setOffSet(0 - i * 2);
                }
            }

            // The node variable is reused here for the achievement button's red dot.
            node = btn4.transform.Find("Image").gameObject;
            node.SetActive(Global.hasAchivement);

            // Tutorial selection. The first step in this else-if chain whose condition holds
            // creates a teachPanel guide, and later steps wait for a later visit. The first-battle
            // step and the OpenedLevel 1 step also disable every navigation button and horizontal
            // scrolling, so the highlighted level cell is the only target. Each guide text is
            // chosen by the resource language.
            if (!PlayerData.mIsTeachGame0)
            {
                b1.enabled = false;
                btn2.enabled = false;
                btn3.enabled = false;
                btnShop.enabled = false;
                btn7.enabled = false;
                but5.enabled = false;
                but6.enabled = false;
                sellChangeGunButton.enabled = false;
                showOpen = false;
                mList.mScrollRect.horizontal = false;
                GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/teachPanel"));
                mTeachPanel = go.GetComponent<RectTransform>();
                mTeachPanel.parent = mCanvas.transform as RectTransform;
                mTeachPanel.localPosition = Vector2.zero;
                mTeachPanel.localScale = Vector3.one;
                GuidView gView = go.GetComponent<GuidView>();
                // Points the guide at the first level cell. This relies on reloadData above having
                // already created that cell.
                gView.setTargetObject(mList.getCellAtIdx(0), mCanvas.transform as RectTransform);
                if (Global.resType == res_Location.res_Location_cht)
                {
                    gView.setDescrib("選擇戰鬥的關卡", 0.3f);
                }
                else if (Global.resType == res_Location.res_Location_ch )
                {
                    gView.setDescrib("选择战斗的关卡", 0.3f);
                }
                else
                {
                    gView.setDescrib("choose battle level", 0.3f);
                }
                gView.setTextPanelPos(new Vector2(0, 115));
            }
            else if (!PlayerData.mIsTeachAddeuip && !PlayerData.isGetWeapon(4))
            {
                showOpen = false;
                GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/teachPanel"));
                mTeachPanel = go.GetComponent<RectTransform>();
                mTeachPanel.parent = mCanvas.transform as RectTransform;
                mTeachPanel.localPosition = Vector2.zero;
                mTeachPanel.localScale = Vector3.one;
                GuidView gView = go.GetComponent<GuidView>();
                gView.setTargetObject(btn3.gameObject, mCanvas.transform as RectTransform, false);
                if (Global.resType == res_Location.res_Location_cht)
                {
                    gView.setDescrib("合成武器", 0.3f);
                }
                else if (Global.resType == res_Location.res_Location_ch)
                {
                    gView.setDescrib("合成武器", 0.3f);
                }
                else
                {
                    gView.setDescrib("Try get your new weapon", 0.3f);
                }
                gView.setTextPanelPos(new Vector2(0, 0));
            }
            else if (!PlayerData.mIsTeachAddeuip)
            {
                showOpen = false;
                GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/teachPanel"));
                mTeachPanel = go.GetComponent<RectTransform>();
                mTeachPanel.parent = mCanvas.transform as RectTransform;
                mTeachPanel.localPosition = Vector2.zero;
                mTeachPanel.localScale = Vector3.one;
                GuidView gView = go.GetComponent<GuidView>();
                gView.setTargetObject(b1.gameObject, mCanvas.transform as RectTransform, false);
                if (Global.resType == res_Location.res_Location_cht)
                {
                    gView.setDescrib("更換武器", 0.3f);
                }
                else if (Global.resType == res_Location.res_Location_ch)
                {
                    gView.setDescrib("更换武器", 0.3f);
                }
                else
                {
                    gView.setDescrib("Try to change your weapon", 0.3f);
                }
                gView.setTextPanelPos(new Vector2(0, 0));
            }
            else if (!PlayerData.mIsTeachUpgrade && PlayerData.OpenedLevel==2)
            {
                
                showOpen = false;
                GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/teachPanel"));
                mTeachPanel = go.GetComponent<RectTransform>();
                mTeachPanel.parent = mCanvas.transform as RectTransform;
                mTeachPanel.localPosition = Vector2.zero;
                mTeachPanel.localScale = Vector3.one;
                GuidView gView = go.GetComponent<GuidView>();
                gView.setTargetObject(btn2.gameObject, mCanvas.transform as RectTransform, false);
                if (Global.resType == res_Location.res_Location_cht)
                {
                    gView.setDescrib("點擊前往強化界面", 0.3f);
                }
                else if (Global.resType == res_Location.res_Location_ch)
                {
                    gView.setDescrib("点击前往强化界面", 0.3f);
                }
                else
                {
                    gView.setDescrib("Tap here go to Upgrade page", 0.3f);
                }
                gView.setTextPanelPos(new Vector2(0, 0));
            }
            else if (PlayerData.OpenedLevel == 1)
            {
                
                showOpen = false;
                b1.enabled = false;
                btn2.enabled = false;
                btn3.enabled = false;
                btnShop.enabled = false;
                btn7.enabled = false;
                but5.enabled = false;
                but6.enabled = false;
                sellChangeGunButton.enabled = false;
                mList.mScrollRect.horizontal = false;
                GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/teachPanel"));
                mTeachPanel = go.GetComponent<RectTransform>();
                mTeachPanel.parent = mCanvas.transform as RectTransform;
                mTeachPanel.localPosition = Vector2.zero;
                mTeachPanel.localScale = Vector3.one;
                GuidView gView = go.GetComponent<GuidView>();                
                gView.setTargetObject(mList.getCellAtIdx(1), mCanvas.transform as RectTransform);
                if (Global.resType == res_Location.res_Location_cht)
                {
                    gView.setDescrib("選擇戰鬥關卡", 0.3f);
                }
                else if (Global.resType == res_Location.res_Location_ch )
                {
                    gView.setDescrib("选择战斗关卡", 0.3f);
                }
                else
                {
                    gView.setDescrib("choose battle level", 0.3f);
                }
                gView.setTextPanelPos(new Vector2(0, 115));
                
            }
            else if (!PlayerData.mIsTeachEquip && PlayerData.mListEquip.Count > 0)
            {
                showOpen = false;
                if (PlayerData.mListEquip.Count > 0)
                {
                    GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/teachPanel"));
                    mTeachPanel = go.GetComponent<RectTransform>();
                    mTeachPanel.parent = mCanvas.transform as RectTransform;
                    mTeachPanel.localPosition = Vector2.zero;
                    mTeachPanel.localScale = Vector3.one;
                    GuidView gView = go.GetComponent<GuidView>();
                    gView.setTargetObject(btn1.gameObject, mCanvas.transform as RectTransform, false);
                    if (Global.resType == res_Location.res_Location_cht)
                    {
                        gView.setDescrib("添加您的裝備", 0.3f);
                    }
                    else if (Global.resType == res_Location.res_Location_ch)
                    {
                        gView.setDescrib("添加您的装备", 0.3f);
                    }
                    else
                    {
                        gView.setDescrib("Try to add your amor", 0.3f);
                    }
                    gView.setTextPanelPos(new Vector2(0, 0));
                }
            }
            else if (Global.techEndless)
            {
                GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/teachPanel"));
                mTeachPanel = go.GetComponent<RectTransform>();
                mTeachPanel.parent = mCanvas.transform as RectTransform;
                mTeachPanel.localPosition = Vector2.zero;
                mTeachPanel.localScale = Vector3.one;
                GuidView gView = go.GetComponent<GuidView>();
                gView.setTargetObject(btn7.gameObject, mCanvas.transform as RectTransform, false);
                if (Global.resType == res_Location.res_Location_cht)
                {
                    gView.setDescrib("無盡模式已開啟", 0.3f);
                }
                else if (Global.resType == res_Location.res_Location_ch)
                {
                    gView.setDescrib("无尽模式已开启", 0.3f);
                }
                else
                {
                    gView.setDescrib("New game mode has opened,let's try.", 0.3f);
                }
                
                gView.setTextPanelPos(new Vector2(0, 0));
            }
            else if (PlayerData.OpenedLevel >= 8 && !PlayerPrefs.HasKey("teachmuliti") && Global.m_mulitiIsOpen)
            {
                GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/teachPanel"));
                mTeachPanel = go.GetComponent<RectTransform>();
                mTeachPanel.parent = mCanvas.transform as RectTransform;
                mTeachPanel.localPosition = Vector2.zero;
                mTeachPanel.localScale = Vector3.one;
                GuidView gView = go.GetComponent<GuidView>();
                gView.setTargetObject(btn7.gameObject, mCanvas.transform as RectTransform, false);
                if (Global.resType == res_Location.res_Location_cht)
                {
                    gView.setDescrib("多人模式已開啟", 0.3f);
                }
                else if (Global.resType == res_Location.res_Location_ch)
                {
                    gView.setDescrib("多人模式已开启", 0.3f);
                }
                else
                {
                    gView.setDescrib("A new battle mode unlock,let's try it now", 0.3f);
                }
                gView.setTextPanelPos(new Vector2(0, 0));
                androidMethd.onEvent("muliti_teach_cityview_back", "param,1");
            }else if(PlayerData.mTaskLevelId1 >= 0 && !PlayerPrefs.HasKey("isteachtimetask"))
            {
                GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/teachPanel"));
                mTeachPanel = go.GetComponent<RectTransform>();
                mTeachPanel.parent = mCanvas.transform as RectTransform;
                mTeachPanel.localPosition = Vector2.zero;
                mTeachPanel.localScale = Vector3.one;
                GuidView gView = go.GetComponent<GuidView>();
                gView.setTargetObject(but6.gameObject, mCanvas.transform as RectTransform, false);
                if (Global.resType == res_Location.res_Location_cht)
                {
                    gView.setDescrib("限时模式已经开启", 0.3f);
                }
                else if (Global.resType == res_Location.res_Location_ch)
                {
                    gView.setDescrib("限时模式已开启", 0.3f);
                }
                else
                {
                    gView.setDescrib("Play time limit level to get extra reward.", 0.3f);
                }
                gView.setTextPanelPos(new Vector2(0, 165));
                m_isteachTimeMode = true;
            }

            updateHeadIcon();

            // On Android, when the two signature strings in Global differ, the saved weapon list
            // is emptied and saved, and the "Signaturedb" pref is set to 1.
            if (Application.platform == RuntimePlatform.Android && Global.mSignaturestr != Global.mSignaturestr2)
            {
                PlayerData.mListWeapon.Clear();
                PlayerData.savtoFile();
                PlayerPrefs.SetInt("Signaturedb", 1);
                PlayerPrefs.Save();
            }

            // Startup popup: only the first matching branch runs. The branches are the Facebook
            // dialog, the current sale offer, a shop gift dialog, and the rate prompt. Each clears
            // its global flag so it does not come back on the next visit.
            if (PlayerData.OpenedLevel > 2 && Global.showFbDialog)
            {
                Global.showFbDialog = false;
                showFacebookDialog();
            }
            else if (Global.mshowSaleShop && idx >= 0 && this.mTeachPanel == null && PlayerData.OpenedLevel >= 3)
            {
                Global.mshowSaleShop = false;
                keyPackage();
            }
            else if (PlayerData.OpenedLevel >= 3 && Global.m_showcitypackage)
            {
                Global.m_showcitypackage = false;
                // Gift dialogs for shop indices 28 and up use the UI_M16gift prefab, lower
                // non-negative indices use UI_shopgift, and a negative index shows nothing.
                int sidx = Global.getShopIdxForDialog();
                if (sidx >= 28)
                {
                    GiftDialog gdialog2 = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_M16gift")).GetComponent<GiftDialog>();
                    gdialog2.mCallBack = packageCallBack;
                    gdialog2.Shpoidx = sidx;
                }
                else if (sidx >= 0)
                {
                    GiftDialog gdialog = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shopgift")).GetComponent<GiftDialog>();
                    gdialog.mCallBack = packageCallBack;
                    gdialog.Shpoidx = sidx;
                }
            }
            else if (PlayerData.mRewardDay > 1 && Global.m_successCount >= 3 && Global.m_ratecount < 5 && !PlayerPrefs.HasKey("rate"))
            {
                Global.m_successCount = 0;
                GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_appraise"));
                androidMethd.onEvent("Rate_popup_3_5", "param,1");
                dialog.GetComponent<RateView>().exitCallBack += delegate ()
                {
                    if (PlayerPrefs.HasKey("rate"))
                    {
                        androidMethd.onEvent("Rate_click_3_5", "param,1");
                    }
                };
            }

            // Online-time boxes. Thresholds are 5, 10, 15, 35 and 60 minutes, compared in hours
            // against today's online seconds. A reached box gets a full bar and either the claimed
            // or the ready-to-open animation, read from bit i of m_curGetGiftIdx. An unreached box
            // shows the time since the previous threshold divided by its own whole threshold.
            // Example with 700 s online: boxes 0 and 1 are reached (600 s ≤ 700 s), and box 2
            // shows (700 − 600) / 900 ≈ 0.11.
            float[] curGetTimeNeed = { 5, 10, 15, 35, 60 };
            float curHour = (float)Global.m_onLineTimeAllDay / 3600;
            float lastSecond = 0;
           
            for (int i = 0; i < 5; i++)
            {
                if (curGetTimeNeed[i] / 60 <= curHour)
                {
                    int flag2 = Global.m_curGetGiftIdx & (1 << i);
                    m_boxTimeFlag[i] = 1;
                    if (flag2 != 0)
                    {
                        m_boxAnimations[i].AnimationState.SetAnimation(0, "closed" + (i + 1), false);
                    }
                    else
                    {
                        m_boxAnimations[i].AnimationState.SetAnimation(0, "close" + (i + 1), true);
                    }

                    m_timePecent[i].fillAmount = 1;
                }
                else
                {
                    float p = (Global.m_onLineTimeAllDay - lastSecond) / (curGetTimeNeed[i] * 60);
                    m_timePecent[i].fillAmount = p;
                }
                lastSecond = curGetTimeNeed[i] * 60;
            }
        }

        /// <summary>
        /// Looks up the avatar sprite from the "headicon" pref, an index into the four paths below.
        /// PlayerPrefs.GetInt returns 0 when the key is missing, so the first portrait is the
        /// default.
        /// </summary>
        void updateHeadIcon()
        {
            string[] imgIcon = {
                    "UITexture/pvp_ready/ready_role_1",
                    "UITexture/pvp_ready/ready_role_2",
                    "UITexture/pvp_ready/ready_role_3",
                    "UITexture/pvp_ready/ready_role_4",
                };
            int idx = PlayerPrefs.GetInt("headicon");
            mHeadIcon.sprite = Resources.Load<Sprite>(imgIcon[idx]);
        }

        /// <summary>
        /// Builds the Facebook promotion dialog, with its background dropping in from 800 units
        /// above using an OutBack ease, and sets showfbdialog so Update's daily popup waits.
        /// Closing hands over to the daily-reward dialog if it is available: the promotion is
        /// destroyed at once and the daily dialog opens. Otherwise the panel and the character
        /// animate out and the object is destroyed after 0.5 s, matching the tween length. The
        /// Facebook button grants 2 diamonds the first time, saves the cleared flag as a string
        /// under "fbWeb", shows a toast and reward dialog in that order, then opens the page. Later
        /// presses skip the reward and only open the daily dialog if it is due.
        /// </summary>
        void showFacebookDialog()
        {
            GameObject dg = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_FbDialog"));
            Transform trs = dg.transform.Find("Canvas").Find("bg");
            showfbdialog = true;
            Vector3 v1 = trs.localPosition;
            v1.y += 800;
            trs.localPosition = v1;
            trs.DOLocalMoveY(v1.y - 800, 0.4f).SetEase(Ease.OutBack);
            Transform trsrole = dg.transform.Find("Canvas").Find("npc");
            trs.Find("exit").GetComponent<Button>().onClick.AddListener(delegate {
                if (PlayerData.mCanGetDailyReward)
                {
                    Destroy(dg);
                    showdaily = true;
                    GameObject dailydialog = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_register"));
                    dailydialog.GetComponent<DailyReward>().exitCallBack += DailyRewardExit;
                }
                else
                {

                    Destroy(dg, 0.5f);
                    trs.DOLocalMoveY(1000, 0.5f).SetEase(Ease.InBack);
                    trsrole.DOLocalMoveX(-650, 0.5f);
                }

                Camera.main.SendMessage("playClickSound");
            });

            trs.Find("btnFb").GetComponent<Button>().onClick.AddListener(delegate
            {
                Destroy(dg);
                if (Global.mFaceBookWebReward)
                {
                    Global.mFaceBookWebReward = false;
                    PlayerPrefs.SetString("fbWeb", Global.mFaceBookWebReward.ToString());
                    PlayerPrefs.Save();
                    PlayerData.Diamond += 2;
                    androidMethd.onTdReward("ToFbWeb", 2);
                    PlayerData.savtoFile();
                    if (res_Location.res_Location_cht == Global.resType)
                    {
                        ShowToast(mCanvas.transform as RectTransform, "首次前往主頁獎勵2金幣", Color.white, "UITexture/img_toastbg", 20);
                    }
                    else if (Global.resType == res_Location.res_Location_ch)
                    {
                        ShowToast(mCanvas.transform as RectTransform, "首次前往主页奖励2金币", Color.white, "UITexture/img_toastbg", 20);
                    }
                    else
                    {
                        ShowToast(mCanvas.transform as RectTransform, "Reward 2 gold for the first time", Color.white, "UITexture/img_toastbg", 20);
                    }
                    

                    GameObject a = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_watchad"));
                    a.GetComponent<DialogGet>().num = 2;
                    a.GetComponent<DialogGet>().mCallback += rewardDialogExitCallBack;
                }
                else if (PlayerData.mCanGetDailyReward)
                {
                   showdaily = true;
                   GameObject dailydialog = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_register"));
                   dailydialog.GetComponent<DailyReward>().exitCallBack += DailyRewardExit;
                }

                Camera.main.SendMessage("playClickSound");
                androidMethd.toWeb("https://fanpage.example/game-page");
            });
        }

        public void keyActivityDialog()
        {
        }

        void showActivityDialog()
        {
        }

        /// <summary>
        /// Opens the mission dialog for level index 27, the fixed level used for the activity.
        /// </summary>
        public void keyActivityLevel()
        {
            Camera.main.SendMessage("playClickSound");
            PlayerData.mCurFightLevel = 27;
            GameObject a = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_mission"));
        }
        /// <summary>
        /// Called when the first-visit Facebook reward dialog closes. It opens the daily reward
        /// next when it is still available.
        /// </summary>
        void rewardDialogExitCallBack()
        {
            if (PlayerData.mCanGetDailyReward)
            {
                showdaily = true;
                GameObject dailydialog = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_register"));
                dailydialog.GetComponent<DailyReward>().exitCallBack += DailyRewardExit;
            }
        }

        /// <summary>
        /// Runs every frame from Update. It checks only boxes whose flag is still 0, so a box
        /// reached while the screen is open switches to full bar and ready animation just once. For
        /// boxes not yet reached, it redraws the progress with the same formula as Start.
        /// lastSecond is advanced for every box, even skipped ones, so the next box's progress
        /// counts from the correct earlier threshold.
        /// </summary>
        public void updateTimeGift()
        {
            float[] curGetTimeNeed = { 5, 10, 15, 35, 60 };
            float curHour = (float)Global.m_onLineTimeAllDay / 3600;
            float lastSecond = 0;
            for (int i = 0; i < 5; i++)
            {
                if (m_boxTimeFlag[i] == 0)
                { 
                    if (curGetTimeNeed[i] / 60 <= curHour)
                    {
                        m_boxTimeFlag[i] = 1;
                        m_timePecent[i].fillAmount = 1;
                        m_boxAnimations[i].AnimationState.SetAnimation(0, "close" + (i + 1), true);
                    }
                    else
                    {
                        float p = (Global.m_onLineTimeAllDay - lastSecond) / (curGetTimeNeed[i] * 60);
                        m_timePecent[i].fillAmount = p;
                    }
                }
                lastSecond = curGetTimeNeed[i] * 60;
            }
        }

        /// <summary>
        /// Claims online-time box idx (0 to 4). A box that has not been reached gets an error sound
        /// and a wait message. The message shows seconds when fewer than 2 whole minutes remain: 95
        /// s left gives "Play 95 s more", and 300 s gives "Play 5 min more". A box whose bit is
        /// already set in m_curGetGiftIdx gets only an error sound. Otherwise the bit is set before
        /// anything else (idx 2 sets 4), the rewards are added, the reward dialog is filled with
        /// one to three icon rows, the box switches to its claimed animation, and data is saved
        /// before the currency labels refresh.
        /// </summary>
        public void keyGetTimeGift(int idx)
        {
            float[] curGetTimeNeed = { 5, 10, 15, 35, 60 };
            if (m_boxTimeFlag[idx] == 0)
            {
                Camera.main.SendMessage("playSoundError");
                float lastTime = curGetTimeNeed[idx] * 60 - Global.m_onLineTimeAllDay;

                int needmins = (int)lastTime / 60;
                if (needmins < 2)
                {
                    ShowToast(mCanvas.transform as RectTransform, "Play " + (int)lastTime + " s more can get next reward box", Color.white, "UITexture/img_toastbg", 20);
                }
                else
                {
                    ShowToast(mCanvas.transform as RectTransform, "Play " + (int)needmins + " min more can get next reward box", Color.white, "UITexture/img_toastbg", 20);
                }
                return;
            }
            int flag = Global.m_curGetGiftIdx & (1 << idx);
            if (flag != 0)
            {
                Camera.main.SendMessage("playSoundError");
                return;
            }
            // Marks the box as claimed in the bitmask that Start reads on the next visit to choose
            // the claimed animation.
            Global.m_curGetGiftIdx |= 1 << idx;
            DialogGet2 dialog = Instantiate(Resources.Load<GameObject>("Prefabs/UI_showReward")).GetComponent<DialogGet2>();
            if (idx == 0)
            {
                PlayerData.Gold += 500;
               dialog.m_typeNum = 1;
                dialog.m_icon1.sprite = Resources.Load<Sprite>("UITexture/achievement/achievevment_gift_1");
                dialog.m_icon1.SetNativeSize();
                dialog.m_txt1.text = "X 500";
                dialog.m_spineAction.AnimationState.SetAnimation(0, "open1", false);
            }
            if (idx == 1)
            {
                PlayerData.Gold += 800;
                dialog.m_typeNum = 1;
                dialog.m_icon1.sprite = Resources.Load<Sprite>("UITexture/achievement/achievevment_gift_1");
                dialog.m_icon1.SetNativeSize();
                dialog.m_txt1.text = "X 800";
                dialog.m_spineAction.AnimationState.SetAnimation(0, "open2", false);
            }
            if (idx == 2)
            {
                PlayerData.Gold += 1000;
                PlayerData.Bomb2 += 3;           
                dialog.m_typeNum = 2;
                dialog.m_icon1.sprite = Resources.Load<Sprite>("UITexture/achievement/achievevment_gift_1");
                dialog.m_icon1.SetNativeSize();
                dialog.m_txt1.text = "X 1000";
                dialog.m_icon2.sprite = Resources.Load<Sprite>("UITexture/achievement/achievevment_gift_4");
                dialog.m_icon2.SetNativeSize();
                dialog.m_txt2.text = "X 3";
                dialog.m_spineAction.AnimationState.SetAnimation(0, "open3", false);
            }
            if (idx == 3)
            {
                PlayerData.Diamond += 4;
                PlayerData.Bomb2 += 3;
                PlayerData.Bomb1 += 2;
                dialog.m_typeNum = 3;
                dialog.m_icon1.sprite = Resources.Load<Sprite>("UITexture/achievement/achievevment_gift_2");
                dialog.m_icon1.SetNativeSize();
                dialog.m_txt1.text = "X 4";
                dialog.m_icon2.sprite = Resources.Load<Sprite>("UITexture/achievement/achievevment_gift_4");
                dialog.m_icon2.SetNativeSize();
                dialog.m_txt2.text = "X 3";
                dialog.m_icon3.sprite = Resources.Load<Sprite>("UITexture/achievement/achievevment_gift_3");
                dialog.m_icon3.SetNativeSize();
                dialog.m_txt3.text = "X 2";
                dialog.m_spineAction.AnimationState.SetAnimation(0, "open4", false);
            }

            if (idx == 4)
            {
                PlayerData.HpNum += 2;
                PlayerData.Bomb1 += 3;
                PlayerData.Diamond += 6;
                dialog.m_typeNum = 3;
                dialog.m_icon1.sprite = Resources.Load<Sprite>("UITexture/achievement/achievevment_gift_2");
                dialog.m_icon1.SetNativeSize();
                dialog.m_txt1.text = "X 6";
                dialog.m_icon2.sprite = Resources.Load<Sprite>("UITexture/achievement/achievevment_gift_5");
                dialog.m_icon2.SetNativeSize();
                dialog.m_txt2.text = "X 2";
                dialog.m_icon3.sprite = Resources.Load<Sprite>("UITexture/achievement/achievevment_gift_3");
                dialog.m_icon3.SetNativeSize();
                dialog.m_txt3.text = "X 3";
                dialog.m_spineAction.AnimationState.SetAnimation(0, "open5", false);
            }
            androidMethd.onEvent("GettimeGift", "param," + idx);
            Camera.main.SendMessage("playeSound", "timebox");
            this.m_boxAnimations[idx].AnimationState.SetAnimation(0, "closed" + (idx + 1), false);
            PlayerData.savtoFile();

            updateCrystal();
            updateGold();
        }

        /// <summary>
        /// Opens the weapon trial dialog for weapon index 25 and sets the global free-gun flag
        /// first.
        /// </summary>
        void keyBuyWp()
        {
            Camera.main.SendMessage("playClickSound");
            Global.mIsUseFreeGun = true;
            GameObject trialDialog = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "TrialDialog"));
            WeaponTrialDialog wdialog = trialDialog.GetComponent<WeaponTrialDialog>();
            wdialog.weaponIdx = 25;
        }

        /// <summary>
        /// The daily-reward dialog opened from the button has no exit callback attached, so closing
        /// it does not refresh the currency labels or trigger the follow-up popups in
        /// DailyRewardExit.
        /// </summary>
        void keyDailyReward()
        {
            Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_register"));
            Camera.main.SendMessage("playClickSound");
        }

        /// <summary>
        /// Opens the gift dialog for the offer chosen in Start. Its callback refreshes gold and
        /// diamonds after a purchase.
        /// </summary>
        void keyPackage()
        {
            GiftDialog gdialog = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shopgift")).GetComponent<GiftDialog>();
            gdialog.mCallBack = packageCallBack;
            gdialog.Shpoidx = Global.mPackageIdx;
            Camera.main.SendMessage("playClickSound");
            androidMethd.onEvent("click_gift", "shopidx," + Global.mPackageIdx + ";view,cityview");
        }

        void packageCallBack()
        {
            updateGold();
            updateCrystal();
        }

        void keyFaceBook()
        {
            Camera.main.SendMessage("playClickSound");
            Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_contact")).GetComponent<FaceBookDialog>().cityView = this;
            androidMethd.onEvent("click_contractus", "param,1");
        }

        /// <summary>
        /// Starts a rewarded video unless one is already showing. All earlier ad delegates are
        /// cleared before AdsCallback is added, so one result reaches one handler.
        /// </summary>
        void keyAds()
        {
            if(AdsScript.hasVideoView)
            {
                return;
            }
            AdsScript.clearDelegate();
            androidMethd.onEvent("click_ads", "view,cityView");
            Camera.main.SendMessage("playClickSound");            
            AdsScript.mVideoCallback += AdsCallback;
            AdsScript.RequestVideo();
        }

        /// <summary>
        /// Result of the rewarded video. On success: 2 diamonds, one fewer remaining ad view saved
        /// to the "AdsNum" pref, the ad button hidden when the count reaches 0, and a toast whose
        /// text depends on whether resType is value 0. On failure a message dialog appears. Either
        /// way the handler removes itself, so a later request does not pay out twice.
        /// </summary>
        void AdsCallback(bool success,string payloadstr)
        {
            if (success)
            {
                PlayerData.Diamond += 2;
                updateCrystal();
                Global.mAdsNum -= 1;
                PlayerPrefs.SetInt("AdsNum", Global.mAdsNum);
                PlayerPrefs.Save();

                if (Global.mAdsNum <= 0)
                {
                    mCanvas.transform.Find("btn_ads").gameObject.SetActive(false);
                }

                androidMethd.onTdReward("ads", 2);
                if ((int)Global.resType == 0)
                {
                    ShowToast(mCanvas.transform as RectTransform, " Gold X 2 ", Color.white, "UITexture/img_toastbg", 28);
                }
                else
                {
                    ShowToast(mCanvas.transform as RectTransform, " 金幣 X 2 ", Color.white, "UITexture/img_toastbg", 28);
                }

                Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_watchad"));
                androidMethd.onEvent("ads_reward_success", "view,cityview");
            }
            else
            {
                Instantiate(Resources.Load<GameObject>("Prefabs/UI_msgDialog"));
                androidMethd.onEvent("ads_reward_faild", "view,cityview");
            }
            AdsScript.mVideoCallback -= AdsCallback;
        }

        /// <summary>
        /// Runs when the last entrance tween ends. It asks the tutorial guide to recompute its
        /// cut-out around the target, which has moved into its final position by then.
        /// </summary>
        void actionIn()
        {
            if (this.mTeachPanel != null)
            {
                this.mTeachPanel.GetComponent<GuidView>().updateClip();
            }
        }

        /// <summary>
        /// Opens the activation-code dialog. Its reward callback reuses shopDialogExit to refresh
        /// gold and diamonds.
        /// </summary>
        public void keyActiveCode()
        {
            Camera.main.SendMessage("playClickSound");
            GameObject activeCodeDialog = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_activeCodeView"));
            activeCodeView acodeView = activeCodeDialog.GetComponent<activeCodeView>();
            acodeView.mRewardCallBack += shopDialogExit;

        }

        void keyInfo()
        {
            Camera.main.SendMessage("playClickSound");
            GameObject infoDialog = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_info")); 

        }

        void keyShopDialog()
        {
            GameObject shopdialog = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_shop1"));
            shopdialog.GetComponent<ShopDialog>().mCallBack += shopDialogExit;
            Camera.main.SendMessage("playClickSound");
        }

        void shopDialogExit()
        {
            updateGold();
            updateCrystal();
        }

        public void keyBuyPhy()
        {
            Camera.main.SendMessage("playClickSound");
            GameObject down = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "ui_BuyPhyDialog"));
            down.GetComponent<BuyPowerDialog>().buyCallback += phyDialogCallback;
        }

        /// <summary>
        /// Sets a global flag that tells other code to refresh stamina, then redraws the diamond
        /// count, since buying stamina changes it.
        /// </summary>
        void phyDialogCallback(buyType btype)
        {
            Global.mUpdatePhy = true;
            this.updateCrystal();
        }

        /// <summary>
        /// True only while the time-limited task guide from Start is on screen.
        /// </summary>
        bool m_isteachTimeMode = false;
        /// <summary>
        /// Opens the second task level. If the time-task guide is showing, it is destroyed first.
        /// Unity's Destroy takes effect at the end of the frame, so mTeachPanel still tests
        /// non-null below and the "isteachtimetask" key gets written, which stops that guide from
        /// coming back. A negative task id means no level is available, and the tap only plays an
        /// error sound.
        /// </summary>
        public void keyTask2()
        {
            if(m_isteachTimeMode && this.mTeachPanel != null)
            {
                m_isteachTimeMode = false;
                Destroy(this.mTeachPanel.gameObject);
            }
            if (PlayerData.mTaskLevelId1 < 0)
            {
                Camera.main.SendMessage("playSoundError");
                return;
            }
            if(!PlayerPrefs.HasKey("isteachtimetask") && this.mTeachPanel != null)
            {
                PlayerPrefs.SetString("isteachtimetask", "1");
                PlayerPrefs.Save();
            }
            
            Camera.main.SendMessage("playClickSound");
            PlayerData.mCurFightLevel = PlayerData.mTaskLevelId1;
            GameObject a = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_mission"));
        }
        /// <summary>
        /// First task slot: same as keyTask2 but with no tutorial handling. A negative id means
        /// there is no task yet.
        /// </summary>
        public void keyTask1()
        {
            if (PlayerData.mTaskLevelId0 < 0)
            {
                Camera.main.SendMessage("playSoundError");
                return;
            }
            Camera.main.SendMessage("playClickSound");
            PlayerData.mCurFightLevel = PlayerData.mTaskLevelId0;
            GameObject a = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_mission"));
        }

        /// <summary>
        /// Cell builder for the list. It reuses a dequeued cell or instantiates the template.
        /// Indices at or past mNormalLevelNum get the "more levels" picture with name, stars and
        /// rank hidden, and the method returns early. Normal levels show their name, icon, earned
        /// stars and rank. A level counts as open when idx ≤ OpenedLevel, so with OpenedLevel 3,
        /// cells 0 to 3 are open and cell 3 gets the unlock effect. Locked cells show the lock icon
        /// and the grey material.
        /// </summary>
        public GameObject listCellAtIdx(TabviewView tbv, int idx)
        {
            GameObject cell = tbv.dequeueCell();
            if (cell == null)
            {
                cell = Instantiate(mList.mCellItem as GameObject);
            }

            Image img = cell.GetComponent<Image>();
            img.raycastTarget = false;
            Button bt = cell.GetComponent<Button>();

            cell.transform.Find("mission").GetComponent<Text>().text = "MISSION-" + (idx + 1);
            Text txt_1 = cell.transform.Find("txt_city_1").GetComponent<Text>();

            // Chinese resources, simplified or traditional, load the placeholder from the language
            // subfolder.
            if (idx >= PlayerData.mNormalLevelNum)
            {
                if (Global.resType == res_Location.res_Location_ch || Global.resType == res_Location.res_Location_cht)
                {
                    img.sprite = Resources.Load<Sprite>("UITexture/" + Global.mResRoottPath + "city/city_mission_9");
                }
                else
                {
                    img.sprite = Resources.Load<Sprite>("UITexture/city/city_mission_9");
                }
                txt_1.gameObject.SetActive(false);

                for (int i = 0; i < 3; i++)
                {
                    string node = "img_citystar_" + (i + 1);
                    cell.transform.Find(node).gameObject.SetActive(false);
                }
                Text grank2 = cell.transform.Find("txt_city_1 (1)").GetComponent<Text>();
                grank2.gameObject.SetActive(false);
                return cell;
            }

            txt_1.gameObject.SetActive(true);
            txt_1.text = Global.mLevelData[idx].mName;
            img.sprite = Resources.Load<Sprite>(Global.mLevelData[idx].mIcon);
            int num = 0;
            // Stars come from three flags per level, where 1 means earned. The first num star
            // images show the filled sprite.
            for (int i = 0; i < 3; i++)
            {
                if (PlayerData.mStarNum[idx][i] == 1)
                {
                    num++;
                }
            }

            for (int i = 0; i < 3; i++)
            {
                string node = "img_citystar_" + (i + 1);
                Image star = cell.transform.Find(node).GetComponent<Image>();
                star.gameObject.SetActive(true);
                if (i < num)
                {
                    star.sprite = Resources.Load<Sprite>("UITexture/mission/settle_star");
                }
                else
                {
                    star.sprite = Resources.Load<Sprite>("UITexture/mission/settle_star1");
                }
            }

            Text grank = cell.transform.Find("txt_city_1 (1)").GetComponent<Text>();
            // Score 0 to 5 maps to E through S. A negative score hides the rank, for example on a
            // level never cleared.
            string[] rank = { "E", "D", "C", "B", "A", "S" };
            if (PlayerData.mLevelScore[idx] < 0)
            {
                grank.gameObject.SetActive(false);
            }
            else
            {
                grank.gameObject.SetActive(true);
                grank.text = rank[PlayerData.mLevelScore[idx]];
            }

            ColorBlock cb = bt.colors;
            Spine.Unity.SkeletonGraphic sgopen = cell.transform.Find("openeft").GetComponent<Spine.Unity.SkeletonGraphic>();

            sgopen.gameObject.SetActive(false);
            if (PlayerData.OpenedLevel >= idx)
            {
                cell.transform.Find("img_citylucked_1").gameObject.SetActive(false);
                cb.normalColor = Color.white;
                bt.image.material = null;

                // The newest open level plays the one-time "open" animation and then "standby2"
                // after 1.5 s. Later builds, or any build after showOpen was cleared, loop
                // "standby2" right away.
                if (PlayerData.OpenedLevel == idx)
                {
                    Spine.Unity.SkeletonGraphic sg = cell.transform.Find("openeft").GetComponent<Spine.Unity.SkeletonGraphic>();
                    sg.gameObject.SetActive(true);

                    if (showOpen)
                    {
                        showOpen = false;
                        sg.AnimationState.SetAnimation(0, "open", false);
                        sg.AnimationState.AddAnimation(0, "standby2", true, 1.5f);
                    }
                    else
                    {
                        sg.AnimationState.SetAnimation(0, "standby2", true);
                    }
                }

            }
            else
            {
                cell.transform.Find("img_citylucked_1").gameObject.SetActive(true);
                cb.normalColor = Color.white;
                bt.image.material = _material;

            }

            bt.colors = cb;
            return cell;
        }

        public int ListCellNum()
        {
            return PlayerData.mNormalLevelNum + 1;  // one item for more level
        }


        /// <summary>
        /// Per-frame work: time-box progress, the one-second task timer refresh, purchase
        /// follow-ups, the automatic daily-reward popup and the sale countdown text.
        /// </summary>
        void Update()
        {
            updateTimeGift();

            mTimeTemp -= Time.deltaTime;
            if (mTimeTemp <= 0)
            {
                mTimeTemp = 1;
                updateTaskTime();
            }

            // After a purchase of shop index 8 or above, a success animation plays for 2.4 s.
            // Indices 16/20, 17, 11 and 15 also open a box dialog with a set box type and count.
            // Index 11 opens two kinds of box, 20 of each. The dialog gets this view's object as
            // the view to return to.
            if (Global.mupdateBuy && Global.mcurBuyidx >= 8)
            {
                GameObject e = Instantiate(Resources.Load<GameObject>("Prefabs/buy_inShopSuccess"));
                Spine.Unity.SkeletonGraphic m_spineAction = e.GetComponent<Spine.Unity.SkeletonGraphic>();
                e.transform.parent = mCanvas.transform;
                e.transform.localPosition = Vector3.zero;
                m_spineAction.startingAnimation = "buy1";
                m_spineAction.Initialize(true);
                Destroy(e, 2.4f);
                if (Global.mcurBuyidx == 16 || Global.mcurBuyidx == 20)
                {
                    
                    OpenBoxDialog d = Instantiate(Resources.Load<GameObject>("Prefabs/ui_openBoxDialog")).GetComponent<OpenBoxDialog>();
                    d.m_BoxIdx = 1;
                    d.m_BoxNum = 5;
                    d.m_LastViewObject = this.gameObject;
                }
                else if(Global.mcurBuyidx==17)
                {
                    OpenBoxDialog d = Instantiate(Resources.Load<GameObject>("Prefabs/ui_openBoxDialog")).GetComponent<OpenBoxDialog>();
                    d.m_BoxIdx = 2;
                    d.m_BoxNum = 5;
                    d.m_LastViewObject = this.gameObject;
                }
                else if(Global.mcurBuyidx==11)
                {
                    OpenBoxDialog d = Instantiate(Resources.Load<GameObject>("Prefabs/ui_openBoxDialog")).GetComponent<OpenBoxDialog>();
                    d.m_BoxIdx = 4;
                    d.m_BoxNum = 20;
                    d.m_BoxIdx2 = 5;
                    d.m_BoxNum2 = 20;
                    d.m_LastViewObject = this.gameObject;
                }else if(Global.mcurBuyidx==15)
                {
                    OpenBoxDialog d = Instantiate(Resources.Load<GameObject>("Prefabs/ui_openBoxDialog")).GetComponent<OpenBoxDialog>();
                    d.m_BoxIdx = 0;
                    d.m_BoxNum = 5;
                    d.m_LastViewObject = this.gameObject;
                }
            }

            // Buying item 12 sets the global trial gun time to zero.
            if (Global.mupdateBuy && Global.mcurBuyidx == 12)
            {
                Global.TrialGunTimeInCity = 0;
            }


            // Opens daily reward by itself once its conditions all hold: reward available, no
            // tutorial guide, more than one level open, not already opened, not leaving the
            // screen, and no Facebook dialog shown.
            if (PlayerData.mCanGetDailyReward && this.mTeachPanel == null && PlayerData.OpenedLevel > 1 && showdaily == false && !mExit && showfbdialog == false)
            {
                showdaily = true;
                GameObject dailydialog = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_register"));
                dailydialog.GetComponent<DailyReward>().exitCallBack += DailyRewardExit;
            }

            // Countdown for a timed sale: mSaleItemDelta minus the seconds since
            // mCurSaleItemTime[0], shown as zero-padded hours, minutes and seconds. For 3725 s
            // left the text is "01 : 02 : 05". Once the package index no longer counts as a sale
            // item, the timer is hidden.
            if (Global.isSaleItem(Global.mPackageIdx))
            {
                double startTime = Global.mCurSaleItemTime[0];
                TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                double subTime = ts.TotalSeconds - startTime;
                int lastSecond = (int)(Global.mSaleItemDelta - subTime);

                int hour = lastSecond / 3600;
                int minute = (lastSecond - hour * 3600) / 60;
                int second = (lastSecond - hour * 3600) % 60;
                string str = "";
                if (hour < 10)
                {
                    str += "0";
                }
                str += hour;

                str += " : ";
                if (minute < 10)
                {
                    str += "0";
                }

                str += minute;
                str += " : ";

                if (second < 10)
                {
                    str += "0";
                }
                str += second;

                this.m_Time.text = str;
            }            
            else
            {
                this.m_Time.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Exit handler for daily-reward dialogs. Currency is refreshed either way. Follow-ups run
        /// only when a reward was collected: the first time after level 2, with no "rate" key, the
        /// rate prompt appears and the sale offer waits until it closes. Otherwise the sale offer
        /// opens right away if still flagged.
        /// </summary>
        void DailyRewardExit(bool getreward)
        {
            updateGold();
            updateCrystal();

            if (getreward)
            {
                if (!PlayerPrefs.HasKey("rate") && PlayerData.OpenedLevel > 2)
                {
                    androidMethd.onEvent("Rate_popup_signin", "param,1");
                    GameObject dialog = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_appraise"));
                    dialog.GetComponent<RateView>().exitCallBack += delegate ()
                    {
                        if (PlayerPrefs.HasKey("rate"))
                        {
                            androidMethd.onEvent("Rate_click_signin", "param,1");
                        }
                        if (Global.mshowSaleShop && Global.isSaleItem(Global.mPackageIdx) && PlayerData.OpenedLevel >= 2)
                        {
                            Global.mshowSaleShop = false;
                            keyPackage();
                        }
                    };
                }
                else
                {
                    if (Global.mshowSaleShop && Global.isSaleItem(Global.mPackageIdx) && PlayerData.OpenedLevel >= 2)
                    {
                        Global.mshowSaleShop = false;
                        keyPackage();
                    }
                }
            }
        }

        /// <summary>
        /// Navigation to the main view. Like every navigation handler, it sets the next view before
        /// actionExit, because the exit tween's callback loads whatever view is stored.
        /// </summary>
        void keySet()
        {
            Camera.main.GetComponent<UIManager>().setNextView(ui_view.ui_view_mian);
            actionExit();
            if (Global.techEndless)
            {
                androidMethd.onEvent("endlessteach-cityview-clickBack", "param,1");
            }
            Camera.main.SendMessage("playClickSound");
        }


        /// <summary>
        /// Fills both task panels and is called about once per second from Update. Each time value
        /// is split as value/60 and value%60 and prefixed with "00:". For example, 125 becomes
        /// "00:02:05". Slot 0 labels follow the language setting, while slot 1 labels are fixed
        /// English. The slot 1 Spine animation is re-initialized only when the task switches
        /// between available and not available, so the animation is not restarted every second.
        /// </summary>
        public void updateTaskTime()
        {
            Text text_1 = mCanvas.transform.Find("img_citybg_5").Find("txt_city_11").GetComponent<Text>();
            Text text_2 = mCanvas.transform.Find("img_citybg_5").Find("txt_comingsoon").GetComponent<Text>();
            Text text_3 = mCanvas.transform.Find("img_citybg_5").Find("txt_citytime_1").GetComponent<Text>();

            Text text_4 = mCanvas.transform.Find("img_citybg_6").Find("txt_city_11").GetComponent<Text>();
            Text text_5 = mCanvas.transform.Find("img_citybg_6").Find("txt_comingsoon").GetComponent<Text>();
            Text text_6 = mCanvas.transform.Find("img_citybg_6").Find("txt_citytime_1").GetComponent<Text>();

            if (PlayerData.mTaskLevelId0 >= 0)
            {
                text_2.text = Global.mLevelData[PlayerData.mTaskLevelId0].mName;

                if ((int)Global.resType == 0)
                {
                    text_1.text = "Expires In";
                }
                else
                {
                    text_1.text = "任務倒計時"; 
                }
                
            }
            else
            {
                if ((int)Global.resType == 0)
                {
                    text_2.text = "Coming Soon";
                    text_1.text = "Available In:";
                }
                else
                {
                    text_2.text = "即將到來";
                    text_1.text = "出現倒計時:";
                }

            }

            int hour_1 = (int)PlayerData.mTaskLevelTime0 / 60;
            int minute_1 = (int)PlayerData.mTaskLevelTime0  % 60;
            string str_1 = "00:";
            if (hour_1 >= 10)
            {
                str_1 += hour_1;
            }
            else
            {
                str_1 += "0";
                str_1 += hour_1;
            }
            str_1 += ":";
            if (minute_1 >= 10)
            {
                str_1 += minute_1;
            }
            else
            {
                str_1 += "0";
                str_1 += minute_1;
            }
            text_3.text = str_1;

            Spine.Unity.SkeletonGraphic timeSpin = mCanvas.transform.Find("img_citybg_6").Find("bhj").GetComponent<Spine.Unity.SkeletonGraphic>();
            if (PlayerData.mTaskLevelId1 >= 0)
            {
                text_5.text = Global.mLevelData[PlayerData.mTaskLevelId1].mName;
                text_4.text = "Expires In";

                if (timeSpin.startingAnimation == "animation")
                {
                    timeSpin.startingAnimation = "animation2";
                    timeSpin.Initialize(true);
                }
            }
            else
            {
                text_5.text = "Coming Soon";
                text_4.text = "Available In:";
                
                if (timeSpin.startingAnimation == "animation2")
                {
                    timeSpin.startingAnimation = "animation";
                    timeSpin.Initialize(true);
                }
            }

            int hour_2 = (int)PlayerData.mTaskLevelTime1 / 60;
            int minute_2 = (int)PlayerData.mTaskLevelTime1 % 60;
            string str_2 = "00:";
            if (hour_2 >= 10)
            {
                str_2 += hour_2;
            }
            else
            {
                str_2 += "0";
                str_2 += hour_2;
            }
            str_2 += ":";
            if (minute_2 >= 10)
            {
                str_2 += minute_2;
            }
            else
            {
                str_2 += "0";
                str_2 += minute_2;
            }
            text_6.text = str_2;

        }

        /// <summary>
        /// Goes to the equipment view and logs tutorial analytics when either equipment tutorial is
        /// still unfinished at the time of the tap.
        /// </summary>
        void keyEquip()
        {
            Camera.main.GetComponent<UIManager>().setNextView(ui_view.ui_view_equip);
            actionExit();
            Camera.main.SendMessage("playClickSound");
            if (!PlayerData.mIsTeachAddeuip)
            {
                androidMethd.onEvent("teach-cityview-keyEquip_addweapon", "param,1");
            }
            if (!PlayerData.mIsTeachEquip && PlayerData.mListEquip.Count > 0)
            {
                androidMethd.onEvent("teach-cityviewkeyequip_addequip", "param,1");
            }
        }

        void keyUpgrade()
        {
            Camera.main.GetComponent<UIManager>().setNextView(ui_view.ui_view_upgrade);
            actionExit();
            Camera.main.SendMessage("playClickSound");
        }

        /// <summary>
        /// Touch on a level cell. Cells above OpenedLevel give an error sound. Index 16 is handled
        /// apart: with 16 or more levels open it shows the ending view, otherwise it gives an
        /// error. A level whose star requirement is above the player's total stars is refused.
        /// During the first-battle tutorial the guide is destroyed before the mission dialog for
        /// the chosen level opens.
        /// </summary>
        public void cellTouched(GameObject cell, int idx)
        {
            Debug.Log("PlayerData.OpenedLevel:" + PlayerData.OpenedLevel);
            if (idx > PlayerData.OpenedLevel || idx == 16)
            {
                if(idx == 16 && PlayerData.OpenedLevel >=16) 
                {
                    Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "EndingView"));
                    Camera.main.SendMessage("playClickSound");
                }
                else
                {
                    Camera.main.SendMessage("playSoundError");
                }
                
                return;
            }

            if (Global.mLevelData[idx].mStarNum > getStarNum())
            {
                Camera.main.SendMessage("playSoundError");
                return;
            }

            if (!PlayerData.mIsTeachGame0)
            {
                Destroy(this.mTeachPanel.gameObject);
            }

            if (PlayerData.OpenedLevel == 1)
            {
                androidMethd.onEvent("teach-cityviewSelecteLvele2", "param,1");
            }
            PlayerData.mCurFightLevel = idx;
            GameObject a = Instantiate(Resources.Load<GameObject>("Prefabs/" + Global.mResRoottPath + "UI_mission"));

            Camera.main.SendMessage("playClickSound");
        }

        /// <summary>
        /// Total stars earned on levels of type 0, three flags per level summed. This is the number
        /// compared with each level's mStarNum in cellTouched.
        /// </summary>
        int getStarNum()
        {
            int all = 0;
            for (int i = 0; i < Global.mLevelData.Count; i++)
            {
                if (Global.mLevelData[i].mType == 0)
                {
                    int a = PlayerData.mStarNum[i][0] + PlayerData.mStarNum[i][1] + PlayerData.mStarNum[i][2];
                    all += a;
                }
            }
            return all;
        }

        public void keySkillView()
        {
            if (!PlayerData.mIsTeachAddeuip)
            {
                androidMethd.onEvent("teach-cityview-keyArsenal_getweapon", "param,1");
            }
            Camera.main.GetComponent<UIManager>().setNextView(ui_view.ui_view_arsenal);
            actionExit();
            Camera.main.SendMessage("playClickSound");
        }

        public void keyAchivement()
        {
            Camera.main.GetComponent<UIManager>().setNextView(ui_view.ui_view_achive);
            actionExit();
            Camera.main.SendMessage("playClickSound");
        }

        public void keyShop()
        {
            Camera.main.GetComponent<UIManager>().setNextView(ui_view.ui_view_shop);
            actionExit();
            Camera.main.SendMessage("playClickSound");
        }
        
        public void updateGold()
        {
            Text text = mCanvas.transform.Find("img_citybg_1").Find("img_gold_1").Find("img_gold_1 (1)").Find("txt_strength_3").GetComponent<Text>();
            text.text = "" + PlayerData.Gold;
        }

        public void updateCrystal()
        {
            Text text2 = mCanvas.transform.Find("img_citybg_1").Find("img_gold_1").Find("txt_strength_1 (1)").GetComponent<Text>();
            text2.text = "" + PlayerData.Diamond;
        }

        public void updateLevel()
        {
            Text text2 = mCanvas.transform.Find("img_role").Find("txt_lv_1").GetComponent<Text>();
            // Role levels are stored from zero, so 1 is added for display: stored 4 shows "LV. 5".
            text2.text = "LV. " + (PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Level + 1);
        }

        /// <summary>
        /// Experience bar fill is current experience over the amount for the next level. For
        /// example, 150 of 600 fills a quarter.
        /// </summary>
        public void updateExp()
        {
            Image text2 = mCanvas.transform.Find("img_role").Find("role_blood_2").GetComponent<Image>();
            int a1 = PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].Experience;
            int nxtExp = PlayerData.mListRole[PlayerData.mCurUsedPlayIdx].nextLevelExp();
            float x = ((float)a1) / ((float)nxtExp);
            text2.fillAmount = x;
        }

        public void keyBack()
        {
            Application.Quit();
            Camera.main.SendMessage("playClickSound");
            return;
        }

        /// <summary>
        /// Leave animation, started by each navigation handler. It sets mExit, destroys any
        /// tutorial guide and turns off the scene's EventSystem so no more taps arrive during the
        /// transition. It hides side widgets, slides the five main buttons 200 units down with the
        /// same staggered delays as the entrance, flips the task panels, raises the role and
        /// currency bars, fades the list and shrinks up to 16 existing cells one after another, 0.1
        /// s apart. The achievement tween, with the longest delay, calls actionExitCallback to load
        /// the next view.
        /// </summary>
        public void actionExit()//used for ui change
        {
            mExit = true;
            if (mTeachPanel != null)
            {
                Destroy(mTeachPanel.gameObject);
            }
            GameObject.Find("EventSystem").SetActive(false);

            mCanvas.transform.Find("wpbg").gameObject.SetActive(false);
            m_Time.gameObject.SetActive(false);
            mCanvas.transform.Find("btn_ads").gameObject.SetActive(false);
            mCanvas.transform.Find("package").gameObject.SetActive(false);
            mCanvas.transform.Find("btn_fb").gameObject.SetActive(false);
            mCanvas.transform.Find("btn_acode").gameObject.SetActive(false);

            mCanvas.transform.Find("btnDaily").gameObject.SetActive(false);
            mCanvas.transform.Find("timebarbg").gameObject.SetActive(false);


            GameObject btn1 = mCanvas.transform.Find("btn_cityequip_1").gameObject;
            Button b1 = btn1.GetComponent<Button>();


            Button btn2 = mCanvas.transform.Find("btn_cityupgrade_1").GetComponent<Button>();
            Button btn3 = mCanvas.transform.Find("btn_cityskill_1").GetComponent<Button>();
            Button btnShop = mCanvas.transform.Find("btn_cityshop").GetComponent<Button>();
            Button btn7 = mCanvas.transform.Find("btnachive").GetComponent<Button>();

            RectTransform t2rr1 = b1.GetComponent<RectTransform>();
            RectTransform t2rr2 = btn2.GetComponent<RectTransform>();
            RectTransform t2rr3 = btn3.GetComponent<RectTransform>();
            RectTransform t2rr5 = btnShop.GetComponent<RectTransform>();
            RectTransform t2rr6 = btn7.GetComponent<RectTransform>();

            Vector3 v1 = t2rr1.localPosition;
            Vector3 v2 = t2rr2.localPosition;
            Vector3 v5 = t2rr5.localPosition;
            Vector3 v3 = t2rr3.localPosition;
            Vector3 v6 = t2rr6.localPosition;


            t2rr1.localPosition = v1;
            t2rr2.localPosition = v2;
            t2rr5.localPosition = v5;
            t2rr3.localPosition = v3;
            t2rr6.localPosition = v6;

            t2rr1.DOLocalMoveY(v1.y - 200, 0.4f);
            Tweener moveUI1 = t2rr2.DOLocalMoveY(v2.y - 200, 0.4f);
            Tweener moveUI2 = t2rr5.DOLocalMoveY(v5.y - 200, 0.4f);
            Tweener moveUI4 = t2rr3.DOLocalMoveY(v3.y - 200, 0.4f);
            Tweener moveUI3 = t2rr6.DOLocalMoveY(v6.y - 200, 0.4f);

            moveUI1.SetDelay(0.2f);
            moveUI2.SetDelay(0.1f);
            moveUI4.SetDelay(0.3f);
            moveUI3.SetDelay(0.4f);
            moveUI3.OnComplete(actionExitCallback);


            Button but5 = mCanvas.transform.Find("img_citybg_5").GetComponent<Button>();
            Button but6 = mCanvas.transform.Find("img_citybg_6").GetComponent<Button>();
            but5.GetComponent<RectTransform>().DOLocalRotate(new Vector3(-90, 0, 0), 0.5f);
            but6.GetComponent<RectTransform>().DOLocalRotate(new Vector3(90, 0, 0), 0.5f);
            RectTransform r3 = mCanvas.transform.Find("img_citybg_7") as RectTransform;

            if (r3.gameObject.activeSelf)
            {
                r3.DOLocalRotate(new Vector3(90, 0, 0), 0.5f);
            }
            RectTransform t3 = mCanvas.transform.Find("img_role").GetComponent<RectTransform>();
            RectTransform t4 = mCanvas.transform.Find("img_citybg_1").Find("img_gold_1").GetComponent<RectTransform>();

            Vector3 vr1 = t3.localPosition;
            Vector3 vr2 = t4.localPosition;

            t3.localPosition = vr1;
            t4.localPosition = vr2;

            t3.DOLocalMoveY(vr1.y + 100, 0.5f);
            t4.DOLocalMoveY(vr2.y + 100, 0.5f);
            mList.GetComponent<Image>().DOFade(0, 0.5f);
            mCanvas.transform.Find("img_cityjiantou_1").gameObject.SetActive(false);
            mCanvas.transform.Find("img_cityjiantou_2").gameObject.SetActive(false);
            mCanvas.transform.Find("img_citybg_2").gameObject.SetActive(false);

            // idx counts only cells that exist, so the shrink delays stay evenly spaced even when
            // getCellAtIdx returns null for some indices.
            int idx = 0;
            for (int i = 0; i < 16; i++)
            {
                GameObject cell = mList.getCellAtIdx(i);
                if (cell != null)
                {
                    RectTransform crt = cell.GetComponent<RectTransform>();
                    crt.DOScale(0, 0.1f).SetDelay(idx * 0.1f);
                    idx++;
                }
            }
        }

        /// <summary>
        /// Loads the view stored earlier with setNextView, once the exit tweens are done.
        /// </summary>
        void actionExitCallback()
        {
            Camera.main.GetComponent<UIManager>().loadView();
        }

        /// <summary>
        /// Clears the ad video flag and every ad delegate when this view goes away, so a late video
        /// result is not sent to handlers of a destroyed view.
        /// </summary>
        void OnDestroy()
        {
            AdsScript.hasVideoView = false;
            AdsScript.clearDelegate();
        }
        
    }
}
